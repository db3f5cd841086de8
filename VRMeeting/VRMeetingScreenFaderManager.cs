/*
 * Covers the view of every HMD eye camera with a ScreenFader and uncovers it once the last caller
 * lets go, counting callers in screenFaderCount. The first AddScreenFader starts a coroutine that
 * waits for all eye cameras, puts a fader on each and then runs the waiting callbacks;
 * FadeFromTextureToScreen at a count of zero fades back to the scene, waiting first if adding is
 * still under way. A camera rig rebuilt while covered gets new faders at once.
 */
using CommonComponent;
//using CommonComponent.Recording;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//using VRMeeting.Lobby.UI;

namespace VRMeeting
{
    public class VRMeetingScreenFaderManager : MonoBehaviour
    {
        public static VRMeetingScreenFaderManager instance
        {
            get
            {
                // Unity's bool test also treats a destroyed manager as missing, so it searches
                // again; with no active manager it logs an error and returns null.
                if (!screenFaderManager)
                {
                    screenFaderManager = FindObjectOfType(typeof(VRMeetingScreenFaderManager)) as VRMeetingScreenFaderManager;
                    if (!screenFaderManager)
                        Debug.LogError("There need to be one active VRMeetingScreenFaderManager script on a GameObject in your scene.");
                }
                return screenFaderManager;
            }
        }
        static VRMeetingScreenFaderManager screenFaderManager;

        /// <summary>
        /// Faders now on the eye cameras; the list is cleared as soon as they begin fading back,
        /// while the components themselves are destroyed later.
        /// </summary>
        List<ScreenFader> faders = new List<ScreenFader>();
        /// <summary>
        /// How many callers hold the cover: two callers that add make it 1, then 2; the first
        /// release brings it to 1 and nothing happens; the second brings it to 0 and the view fades
        /// back.
        /// </summary>
        int screenFaderCount = 0;
        float fadeInDuration;
        IEnumerator addScreenFaderCoroutine;
        IEnumerator removeScreenFaderCoroutine;
        Action onScreenFaderAddedCallbacks;
        bool curShowLogo;
        void OnEnable()
        {
            EventBus.StartListeningEvent<CameraRigBuiltEvent>(OnCameraRigBuilt);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<CameraRigBuiltEvent>(OnCameraRigBuilt);
        }
        bool CheckAllCamerasCreated()
        {
            for (var i = 0; i < VRSystem.instance.HmdManager.CameraEyeObjs.Length; i++)
            {
                if (VRSystem.instance.HmdManager.CameraEyeObjs[i] == null)
                {
                    return false;
                }
            }
            return true;
        }

        public void AddScreenFader(UnityEngine.Object caller, float fadeOutDuration, float fadeInDuration, bool showLogo = false, Action onScreenFaderAddedCallback = null)
        {
            screenFaderCount++;
            Debug.Log("[VRMeetingScreenFaderManager::AddScreenFader] screenFaderCount: " + screenFaderCount.ToString() + ", caller: " + caller);
            this.fadeInDuration = fadeInDuration;
            // A caller that arrives while the cover is already up starts nothing: its callback
            // runs now when no add coroutine is running, or joins the ones the add coroutine will
            // run.
            if (screenFaderCount > 1)
            {
                if (addScreenFaderCoroutine == null)
                {
                    if (onScreenFaderAddedCallback != null)
                        onScreenFaderAddedCallback();
                }
                else
                {
                    onScreenFaderAddedCallbacks += onScreenFaderAddedCallback;
                }
                return;
            }
            else if (screenFaderCount < 1)
            {
                Debug.LogError("[VRMeetingScreenFaderManager::AddScreenFader] screenFaderCount number is incorrect: " + screenFaderCount.ToString() + ", caller: " + caller);
                return;
            }

            // A previous add coroutine can still be running when the count fell back to zero while
            // it waited for cameras; its pending callbacks move to the new run before it is
            // stopped, and a removal waiting on it is stopped as well.
            if (addScreenFaderCoroutine != null)
            {
                onScreenFaderAddedCallback += onScreenFaderAddedCallbacks;
                StopCoroutine(addScreenFaderCoroutine);
            }
            if (removeScreenFaderCoroutine != null)
            {
                StopCoroutine(removeScreenFaderCoroutine);
            }


            this.addScreenFaderCoroutine = WaitCamerasAndAddScreenFaderCoroutine(fadeOutDuration, fadeInDuration, showLogo, onScreenFaderAddedCallback);
            StartCoroutine(addScreenFaderCoroutine);
        }

        /// <summary>
        /// Lets a coroutine yield until the faders are on the cameras; it also records showLogo for
        /// a rig rebuild.
        /// </summary>
        public IEnumerator AddScreenFaderCoroutine(UnityEngine.Object caller, float fadeOutDuration, float fadeInDuration, bool showLogo = false)
        {
            curShowLogo = showLogo;
            bool isScreenFaderAdded = false;
            AddScreenFader(caller, fadeOutDuration, fadeInDuration, showLogo, () =>
            {
                isScreenFaderAdded = true;
            });

            while (!isScreenFaderAdded)
            {
                yield return null;
            }
        }
        private IEnumerator WaitCamerasAndAddScreenFaderCoroutine(float fadeOutDuration, float fadeInDuration, bool showLogo = false, Action onScreenFaderAddedCallback = null)
        {
            onScreenFaderAddedCallbacks = onScreenFaderAddedCallback;
            if (faders.Count > 0)
            {
                ClearFaders();
            }
            while (!CheckAllCamerasCreated())
            {
                Debug.Log("[VRMeetingScreenFaderManager::WaitCamerasAndAddScreenFaderCoroutine] While wait");
                yield return null;
            }
            for (var i = 0; i < VRSystem.instance.HmdManager.CameraEyeObjs.Length; i++)
            {
                Debug.Log("[VRMeetingScreenFaderManager::WaitCamerasAndAddScreenFaderCoroutine] Add ScreenFader " + VRSystem.instance.HmdManager.CameraEyeObjs[i].name);
                ScreenFader fader = VRSystem.instance.HmdManager.CameraEyeObjs[i].AddComponent<ScreenFader>();
                if (showLogo)
                {
                    fader.fadeTexture = Resources.Load("LoadingSkybox/LoadingScreen") as Texture2D;
                    fader.fadeColor = Color.white;
                }
                else
                {
                    fader.fadeColor = Color.black;
                }
                fader.fadeOutDuration = fadeOutDuration;
                fader.fadeInDuration = fadeInDuration;
                fader.BeginFadeFromScreenToTexture();
                faders.Add(fader);
            }

            // The callbacks run only after every camera has a fader; clearing the coroutine
            // reference afterwards tells AddScreenFader and RemoveScreenFaderCoroutine that adding
            // is finished.
            if(onScreenFaderAddedCallbacks != null)
                onScreenFaderAddedCallbacks();
            addScreenFaderCoroutine = null;
        }

        public void FadeFromTextureToScreen(UnityEngine.Object caller)
        {
            screenFaderCount--;

            Debug.Log("[VRMeetingScreenFaderManager::FadeFromTextureToScreen] screenFaderCount: " + screenFaderCount.ToString() + ", caller: " + caller);
            if (screenFaderCount > 0)
            {
                return;
            }
            else if (screenFaderCount < 0)
            {
                Debug.LogError("[VRMeetingScreenFaderManager::FadeFromTextureToScreen] screenFaderCount number is incorrect: " + screenFaderCount.ToString() + ", caller: " + caller + ", force number to 0.");
                screenFaderCount = 0;
                return;
            }

            // When adding is still under way, fading back waits for it, so the faders it is about
            // to create are faded out too instead of being left behind.
            if (addScreenFaderCoroutine != null)
            {
                removeScreenFaderCoroutine = RemoveScreenFaderCoroutine();
                StartCoroutine(removeScreenFaderCoroutine);
                return;
            }
            FadeFromTextureToScreenImmediate();
        }

        private IEnumerator RemoveScreenFaderCoroutine()
        {
            while (addScreenFaderCoroutine != null)
            {
                yield return null;
            }

            this.FadeFromTextureToScreenImmediate();
            removeScreenFaderCoroutine = null;
        }

        /// <summary>
        /// Stops any add coroutine, then starts each fader's fade back to the scene; when a fade
        /// completes the fader stops itself and is destroyed fadeInDuration + 1 seconds later, for
        /// example 1.5 s after completion for a 0.5 s fade-in.
        /// </summary>
        private void FadeFromTextureToScreenImmediate()
        {
            if (addScreenFaderCoroutine != null)
            {
                StopCoroutine(addScreenFaderCoroutine);
                addScreenFaderCoroutine = null;
            }
            if (faders != null)
            {
                foreach (var fader in faders)
                {
                    if (fader != null)
                    {
                        fader.fadeToScreenCompleteFunc += () =>
                        {
                            fader.StopFadeFromTextureToScreen();
                            Destroy(fader, fader.fadeInDuration + 1);
                        };
                        fader.BeginFadeFromTextureToScreen();
                    }
                }
                faders.Clear();
            }
        }

        /// <summary>
        /// Destroys the faders at once with no fade and empties the list; the count is left as it
        /// is.
        /// </summary>
        public void ClearFaders()
        {
            foreach (var fader in faders)
            {
                Destroy(fader);
            }
            faders.Clear();
        }
        /// <summary>
        /// A rebuilt rig has new eye cameras without faders, so while anyone holds the cover the
        /// add coroutine is restarted with a zero fade-out to cover them at once; callbacks of an
        /// add still under way are passed along, otherwise none.
        /// </summary>
        void OnCameraRigBuilt(CameraRigBuiltEvent eventArg)
        {
            if (screenFaderCount > 0)
            {
                Action pendingCallbacks = null;
                if (addScreenFaderCoroutine != null)
                {
                    pendingCallbacks = onScreenFaderAddedCallbacks;
                    StopCoroutine(addScreenFaderCoroutine);
                }
                this.addScreenFaderCoroutine = WaitCamerasAndAddScreenFaderCoroutine(0, fadeInDuration, curShowLogo, pendingCallbacks);
                StartCoroutine(addScreenFaderCoroutine);
            }
        }
    }
}
