/*
 * Presents a model's name card: the name text, the three buttons, and a row whose width sets the
 * hover colliders. Its controller sets the name and the facing target and asks for refreshes.
 * RefreshButtonStatus then works out, from the model and the room data, which buttons are active,
 * enabled and pressed. Setting the name starts a coroutine that resizes the colliders after layout
 * has run.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu.ContextMenu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.ModelInteraction;
// using VRMeeting.PermissionManagement;
using VRMeeting.Users;
// using VRMeeting.Segmentation;
// using VRMeeting.SlideShows;

namespace VRMeeting.Menu.NameCard
{
    public class ModelNameCardView : MenuView
    {
        public TextMeshProUGUI modelNameText;

        public GameObject ToggleContextMenuBtn;
        [SerializeField]
        public GameObject RequestControlBtn;
        [SerializeField]
        public GameObject ReleaseCoOwnerBtn;

        [SerializeField]
        private LayoutElement layoutElement;
        [SerializeField]
        private RectTransform modelNameTextTransform;
        [SerializeField]
        private RectTransform contextMenuButtonTransform;
        [SerializeField]
        private RectTransform releaseCoOwnerTransform;

        /// <summary>
        /// Transform the card turns to face in UpdateViewTransform; null leaves the rotation alone.
        /// </summary>
        private Transform faceTarget;

        [SerializeField]
        private BoxCollider[] collidersToResize = new BoxCollider[0];
        private BoxCollider boxCollider;

        public void SetModelNameText(string modelName)
        {
            modelNameText.text = modelName;
            StartCoroutine(ResizeCollider());
        }

        public void SetFacingTarget(Transform faceTarget)
        {
            this.faceTarget = faceTarget;
        }

        public void UpdateViewTransform()
        {
            if(null != faceTarget)
            {
                // The direction runs from the target to the card with height dropped, so the card
                // turns only about the vertical axis and stays upright whatever the heights.
                var dir = this.transform.position - faceTarget.position;
                dir.y = 0;
                this.transform.forward = dir;
            }
        }

        public void RefreshButtonStatus(ModelControl modelControl)
        {
            Debug.Log("[ModelNameCardView][RefreshButtonStatus]");
            // A null model leaves every button as it was.
            if (null != modelControl)
            {
                RefreshLayoutStatus(modelControl);

                bool isMyOwnModel = modelControl.IsMyOwnModel();

                RefreshToggleContextMenuBtnStatus(modelControl, isMyOwnModel);
                RefreshRequestControlStatus(modelControl, isMyOwnModel);
                RefreshReleaseCoOwnerBtnStatus(modelControl);
            }
        }

        private void RefreshLayoutStatus(ModelControl modelControl)
        {
            Debug.Log("[ModelNameCardView][RefreshLayoutStatus] modelName: " + modelControl.modelName
                + " permanentPublicWindows: " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows
                + " isPublishedByRoomCreator: " + modelControl.isPublishedByRoomCreator);

            // The row is hidden for models the room creator published in a room with permanent
            // public windows. RefreshRequestControlStatus hides its button on the same test.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && modelControl.isPublishedByRoomCreator)
            {
                layoutElement.gameObject.SetActive(false);
            }
            else
            {
                layoutElement.gameObject.SetActive(true);
            }
        }

        private void RefreshToggleContextMenuBtnStatus(ModelControl modelControl, bool isMyOwnModel)
        {
            // The toggle button shows only when the model allows the gizmo, and it looks pressed
            // while that model's context menu is open.
            bool aBtnEnabled = modelControl.CanUseGizmo();
            ToggleContextMenuBtn.SetActive(aBtnEnabled);

            bool aBtnPressedState = VRMeetingModelContextMenuManager.Instance.IsContextMenuOpened(modelControl.gameObject);
            SetButtonPressedState(ToggleContextMenuBtn, aBtnPressedState);
        }

        private void RefreshRequestControlStatus(ModelControl modelControl, bool isMyOwnModel)
        {
            // Owners and co-owners have nothing to request, so the button is hidden for them.
            if (isMyOwnModel || modelControl.IsCoOwner())
            {
                RequestControlBtn.SetActive(false);
            }
            else if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && modelControl.isPublishedByRoomCreator)
            {
                RequestControlBtn.SetActive(false);
            }
            else
            {
                // This stays true when the owner isn't found among online users, so only an online
                // owner who disallows requests hides the button.
                bool aBtnEnabled = true;

                User aOwner = VRMeetingDataManager.instance.UsersData.GetOnlineUser(modelControl.modelControlOwner);
                if(null != aOwner)
                {
                    aBtnEnabled = aOwner.AllowPermissionRequest;
                }

                if (!aBtnEnabled)
                {
                    RequestControlBtn.SetActive(false);
                }
                else
                {
                    RequestControlBtn.SetActive(true);

                    InteractButton aRequestControlBtn = RequestControlBtn.GetComponent<InteractButton>();
                    bool aIsCoOwnerEmpty = modelControl.modelCoOwnerData.IsCoOwnerEmpty();
                    bool aIsRequestingUserEmpty = string.IsNullOrEmpty(modelControl.modelCoOwnerData.requestingUser);

                    // The button is enabled and pressed while this user is the pending requester.
                    // It is enabled and unpressed when the model has neither co-owner nor request.
                    // It is disabled while someone else holds or requests control.
                    if (modelControl.IsCoOwnRequestingUser())
                    {
                        aRequestControlBtn.SetBtnEnable(true);
                        aRequestControlBtn.ForceBtnStateToPressed(true);
                    }
                    else if (aIsCoOwnerEmpty && aIsRequestingUserEmpty)
                    {
                        aRequestControlBtn.SetBtnEnable(true);
                        aRequestControlBtn.ForceBtnStateToPressed(false);
                    }
                    else
                    {
                        aRequestControlBtn.SetBtnEnable(false);
                    }
                }
            }
        }

        private void RefreshReleaseCoOwnerBtnStatus(ModelControl modelControl)
        {
            ReleaseCoOwnerBtn.SetActive(modelControl.IsCoOwner());
            SetButtonPressedState(ReleaseCoOwnerBtn, false);
        }

        private void SetButtonPressedState(GameObject btn, bool pressed)
        {
            InteractButton aButtonEnableComp = btn.GetComponent<InteractButton>();
            aButtonEnableComp.ForceBtnStateToPressed(pressed);
        }

        IEnumerator ResizeCollider()
        {
            // Waits for the end of the frame, so the name text's rect has its new width before it
            // is read.
            yield return new WaitForEndOfFrame();
            var width = modelNameTextTransform.rect.width;
            if (width < layoutElement.minWidth)
            {
                width = layoutElement.minWidth;
            }
            // Example: a text 300 wide (above its minimum), button offsets 20 and 20 and widths 60
            // and 60 give totalWidth 460, posX (460 - 300) / 2 = 80, size 0.46 and centerX 0.08. A
            // shorter name is widened to layoutElement.minWidth first.
            var totalWidth = width + contextMenuButtonTransform.anchoredPosition.x + contextMenuButtonTransform.rect.width + releaseCoOwnerTransform.anchoredPosition.x + releaseCoOwnerTransform.rect.width;
            var posX = (totalWidth - width) / 2.0f;
            var size = totalWidth / 1000.0f;
            var centerX = posX / 1000.0f;
            foreach (var col in collidersToResize)
            {
                // Only the x of size and center change; each collider keeps its own height and
                // depth.
                col.size = new Vector3(size, col.size.y, col.size.z);
                col.center = new Vector3(centerX, col.center.y, col.center.z);
            }
        }
    }
}
