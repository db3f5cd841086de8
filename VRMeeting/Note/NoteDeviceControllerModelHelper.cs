/*
 * Keeps the controller's note mode in step with the note menus and with annotation hovering. Note
 * button events count how many note modes are open, and annotation hover events count hovers per
 * hand. The counts are only updated while the component is enabled and listening, and they keep
 * their values across disable.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.UI;
using VRMeeting.Menu;

namespace VRMeeting.Note
{
    public class NoteDeviceControllerModelHelper : MonoBehaviour
    {
        private int rightHoverCount;
        private int leftHoverCount;
        /// <summary>
        /// Equals the clicks minus the cancels of both note buttons. For example, personal clicked
        /// gives 1, team clicked gives 2, personal canceled gives 1, and team canceled gives 0.
        /// Only that last step switches note mode off.
        /// </summary>
        private int noteModeCount;
        
        private void OnEnable()
        {
            EventBus.StartListeningEvent<GeneiButtonPressEvent>(OnGeneiButtonPress);
            EventBus.StartListeningEvent<VRMeeting.Events.Annotation.AnnotationHoverEvent>(OnAnnotationHover);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<GeneiButtonPressEvent>(OnGeneiButtonPress);
            EventBus.StopListeningEvent<VRMeeting.Events.Annotation.AnnotationHoverEvent>(OnAnnotationHover);
        }

        private void OnGeneiButtonPress(GeneiButtonPressEvent geneiButtonPressEvent)
        {
            string buttonId = geneiButtonPressEvent.buttonId;
            if (buttonId == "BtnPersonalNote" || buttonId == "BtnTeamNote")
            {
                if (geneiButtonPressEvent.btnState == BtnState.Clicked)
                {
                    noteModeCount += 1;
                }
                else if (geneiButtonPressEvent.btnState == BtnState.Canceled)
                {
                    noteModeCount -= 1;

                    // The check runs only on a cancel, so only the last note mode to close turns
                    // the note model mode off.
                    if (noteModeCount == 0)
                    {
                        VRMeetingControllerModelManager.instance.SwitchModelMode(ControllerModel.Mode.Note, false);
                    }
                }
            }
        }

        private void OnAnnotationHover(VRMeeting.Events.Annotation.AnnotationHoverEvent evt)
        {
            // While no note mode is open, hover events are dropped entirely and the per-hand
            // counts do not change.
            if (noteModeCount > 0)
            {
                // Any hand value other than RIGHT is counted as the left hand.
                bool isRight = evt.hand == Hand.RIGHT;
                if (evt.enter)
                {
                    if (isRight)
                    {
                        rightHoverCount++;
                    }
                    else
                    {
                        leftHoverCount++;
                    }
                }
                else
                {
                    if (isRight)
                    {
                        rightHoverCount--;
                    }
                    else
                    {
                        leftHoverCount--;
                    }
                }

                // A hand counts as hovering while its count is above zero and the current
                // annotation is unpublished. For example, two enters and one exit leave a count of
                // 1, which is still hovering.
                bool hovering = (isRight ? rightHoverCount : leftHoverCount) > 0 && !evt.isPublished;
                VRMeetingControllerModelManager.instance.SwitchModelModeStatus(isRight, ControllerModel.Mode.Note, hovering);
            }
        }
    }

}
