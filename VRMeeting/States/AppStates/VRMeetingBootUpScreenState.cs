/*
 * Does nothing of its own on entry: EnterState picks the next state at once from the device mode,
 * while ExitState and UpdateState are empty.
 */
using System;
using System.IO;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    public class VRMeetingBootUpScreenState : IState
    {
        readonly Vector3 spawnPos = new Vector3(0f, 0f, 1.0f);
        float timer;
        private Texture2D tex;

        public override void EnterState()
        {
            // The state change is raised from inside EnterState, so the switch happens during
            // entry.
            GotoNextState();
        }

        public override void ExitState()
        {
        }

        public override void UpdateState()
        {
        }

        bool LoadBootUpImageFormFile(out Texture2D bootUpImage)
        {
            // Trick: To share the apk directory, in StreamingAssets directory, to access the path, need to seperate OS platform.
            string path = Application.streamingAssetsPath + "/BootUpImage.png";
            try
            {
                // Trick: On Mobile platform, cannot access the path directly, need to use WWW instead.
                if (Application.platform == RuntimePlatform.Android)
                {
                    WWW www = new WWW(path);
                    while (!www.isDone);
                    if (www.error == null)
                    {
                        Texture2D texture = www.texture;
                        bootUpImage = texture;
                        return true;
                    }
                    else
                    {
                        bootUpImage = null;
                        return false;
                    }
                }
                else
                {
                    byte[] data = File.ReadAllBytes(path);
                    Texture2D texture = new Texture2D(2, 2);
                    if (texture.LoadImage(data))
                    {
                        bootUpImage = texture;
                        return true;
                    }
                    else
                    {
                        bootUpImage = null;
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                bootUpImage = null;
                return false;
            }
        }

        bool IsShowBootUpImage()
        {
            if (NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                return false; // Skip boot up image and go to the next state directly.
            }
            return true;
        }

        void GotoNextState()
        {
            // Non-VR mobile mode goes to the popup dialog wait state; every other mode goes to the
            // login check state.
            if (NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingWaitPopupDialog));
            }
            else
            {
                EventBus.TriggerEvent(new StateToChangeEvent(AppStateType.VRMeetingCheckAndWaitViveportState));
            }
        }
    }
}
