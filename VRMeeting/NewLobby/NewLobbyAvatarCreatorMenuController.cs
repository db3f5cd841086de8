/*
 * Runs the avatar picker of the new lobby. InitAvatarData must be called first, because it stores
 * the confirm callback, reads the user's avatar index and fills in preset clothes when the user's
 * data has none. A head pick replaces the index and resets the clothes to that preset's own.
 * Outfit and shoe picks write into the user's CurrentUsedAvatarData and, when a self avatar
 * exists, re-dress it at once. The dresses menu displays that same CurrentUsedAvatarData, and the
 * confirm button copies it into the creator manager's avatar data before uploading it and marking
 * it active. Every confirm path (success, failure or no avatar data) ends by invoking the confirm
 * callback.
 */
using System;
using UnityEngine;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The new lobby's avatar menu: it shows the user's avatar (made in front of the mirror from the user's avatar
    /// index), the heads (preset avatars) and the dresses (outfits in their colours and shoes) to pick from, and its confirm button keeps the picks (the
    /// avatar goes to the avatar service as the user's active avatar) and ends the selection.
    /// </summary>
    public class NewLobbyAvatarCreatorMenuController : MenuController
    {
        /// <summary>
        /// Both menus may be left unassigned: setup and InitAvatarData check them for null. The
        /// pick handlers run only as listeners of these menus, so they only run when the menu
        /// exists.
        /// </summary>
        [SerializeField]
        private NewLobbyHeadSelectionMenuController headSelectionMenu = null;
        [SerializeField]
        private NewLobbyDressesSelectionMenuController dressesSelectionMenu = null;

        /// <summary>
        /// Set by InitAvatarData and invoked once the confirm flow ends, whatever its outcome.
        /// </summary>
        private Action confirmCallback;
        /// <summary>
        /// Index of the preset avatar being shown. It is never negative, because it is clamped on
        /// init and negative head picks are turned away.
        /// </summary>
        private int avatarIndex;

        protected override void SetMenuView(MenuView view)
        {
        }

        /// <summary>
        /// Wires the menus' picks to the handlers below; if a menu is left unassigned, its picks
        /// are simply never heard.
        /// </summary>
        protected override void CreateMenuModel()
        {
            if (headSelectionMenu != null)
            {
                headSelectionMenu.AddListener(OnHeadSelected);
            }
            if (dressesSelectionMenu != null)
            {
                dressesSelectionMenu.AddOutfitListener(OnOutfitSelected);
                dressesSelectionMenu.AddFeetListener(OnFeetSelected);
            }
        }

        public void InitAvatarData(Action onConfirm)
        {
            confirmCallback = onConfirm;
            // A stored index below zero, e.g. -1, is clamped to 0, so the first preset is shown.
            avatarIndex = Mathf.Max(0, VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex);
            // The clothes the user's avatar wears, or the preset's own.
            if (string.IsNullOrEmpty(VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyStyle))
            {
                UsePresetClothes();
            }
            if (headSelectionMenu != null)
            {
                // false: the preset heads are shown and selected, not the user's custom avatars.
                headSelectionMenu.SetCurrentAvatar(avatarIndex, false);
            }
            // Runs after the clothes are settled above, so the dresses menu marks what the avatar
            // really wears.
            ShowCurrentOutfit();
        }

        /// <summary>
        /// Builds the self avatar from the current preset index at the origin; the head handler
        /// calls it after every preset pick.
        /// </summary>
        public void GenerateAvatar()
        {
            VRMeetingAvatarManager.instance.CreateSelfAvatar(avatarIndex, Vector3.zero, Quaternion.identity);
        }

        public void OnConfirmBtnClick()
        {
            LanneVo.AvatarData.LanneVoData avatarData = VRMeetingAvatarCreatorManager.instance.CurrentAvatarData;
            // Without avatar data there is nothing to upload, so the selection just ends.
            if (avatarData == null)
            {
                confirmCallback?.Invoke();
                return;
            }
            // The user's picked clothes travel with the uploaded avatar.
            avatarData.ModelData.CustomizationData = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData;
            // The picks kept are reported to the telemetry (the BI "Avatar customized" data point).
            CommonComponent.EventBus.TriggerEvent(new TelemetryAvatarCustomizedEvent());
            // Shared by both requests below, and the activation request starts only after the
            // upload succeeds. A failed upload or activation is logged, and the selection still
            // ends.
            Action<string> onFailed = error =>
            {
                Debug.LogError("[NewLobbyAvatarCreatorMenuController::OnConfirmBtnClick] Keeping the avatar failed: " + error);
                confirmCallback?.Invoke();
            };
            // The picked avatar is stored and becomes the user's active one.
            VRMeetingAvatarCreatorManager.instance.UploadCurrentAvatarData(saved =>
                VRMeetingAvatarCreatorManager.instance.UploadCurrentAvatarAsActivated(() => confirmCallback?.Invoke(), onFailed), onFailed);
        }

        // A preset head: the preset avatar of that index, in its own clothes.
        private void OnHeadSelected(int index)
        {
            if (index < 0)
            {
                // The custom avatar icon: a custom avatar comes from an avatar code (NewLobbyWaitForEnterAvatarCodeState has no state class in this tree).
                Debug.LogWarning("[NewLobbyAvatarCreatorMenuController::OnHeadSelected] Custom avatar icon: no avatar code entry, the avatar stays.");
                return;
            }
            // The index is stored before UsePresetClothes and GenerateAvatar run, because both
            // read this field; if it were set later, they would use the previous head.
            avatarIndex = index;
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex = index;
            VRMeetingAvatarCreatorManager.instance.UpdateCurrentAvatarDataByAvatarIndex(index);
            UsePresetClothes();
            // true: the icon is sought among the preset heads, not the custom avatars.
            headSelectionMenu.SelectAvatarHead(index, true);
            // The preset's clothes have just replaced the old ones, so the dresses menu is
            // re-marked to match.
            ShowCurrentOutfit();
            GenerateAvatar();
        }

        // An outfit goes with the pants worn (VRMeetingNewLobbyAvatarOutfitSelectionState picks the ids the same way).
        private void OnOutfitSelected(AvatarOutfitUtils.OutfitType outfitType, AvatarOutfitUtils.OutfitColor outfitColor)
        {
            // Works on the live user data, so the change is seen by ShowCurrentOutfit and by the
            // confirm upload.
            Users.UserAvatarInfo avatarInfo = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo;
            string upperBodyId;
            string lowerBodyId;
            // The new pair of ids depends on the pants now worn, not only on the picked type and
            // colour.
            AvatarOutfitUtils.GetCorrespondingOutfitIds(avatarInfo.CurrentUsedAvatarData.lowerBodyStyle, outfitType, outfitColor, out upperBodyId, out lowerBodyId);
            // If either id is missing, nothing changes, so the user data never holds half an
            // outfit.
            if (string.IsNullOrEmpty(upperBodyId) || string.IsNullOrEmpty(lowerBodyId))
            {
                Debug.LogError("[NewLobbyAvatarCreatorMenuController::OnOutfitSelected] No outfit " + outfitType + " goes with " + avatarInfo.CurrentUsedAvatarData.lowerBodyStyle);
                return;
            }
            avatarInfo.SetCurrentUsedUpperBodyStyle(upperBodyId);
            avatarInfo.SetCurrentUsedLowerBodyStyle(lowerBodyId);
            dressesSelectionMenu.SelectAvatarOutfit(outfitType, outfitColor);
            // With no self avatar yet, only the data changes; the pick still reaches the upload.
            if (VRMeetingAvatarManager.instance.SelfAvatar != null)
            {
                VRMeetingAvatarCreatorManager.instance.UpdateClothing(avatarInfo.CurrentUsedAvatarData);
            }
        }

        private void OnFeetSelected(AvatarOutfitUtils.FeetType feetType)
        {
            Users.UserAvatarInfo avatarInfo = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo;
            // The shoe id depends on the gender stored in the same clothes data.
            avatarInfo.SetCurrentUsedFeetStyle(AvatarOutfitUtils.GetCorrespondingFeetId(avatarInfo.CurrentUsedAvatarData.gender, feetType));
            dressesSelectionMenu.SelectAvatarFeet(feetType);
            if (VRMeetingAvatarManager.instance.SelfAvatar != null)
            {
                // Only the feet part is re-dressed, unlike an outfit pick, which passes the whole
                // data.
                VRMeetingAvatarCreatorManager.instance.UpdateClothing(avatarInfo.CurrentUsedAvatarData, LanneVo.AvatarCreator.AvatarPartsType.Feet);
            }
        }

        private void UsePresetClothes()
        {
            // Replaces all the user's clothes with those of the preset at avatarIndex; when no
            // preset data comes back, the current clothes are kept.
            LanneVo.AvatarData.LanneVoData preset = VRMeetingAvatarCreatorManager.instance.GeneratePresetAvatarData(avatarIndex);
            if (preset != null)
            {
                VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData = preset.ModelData.CustomizationData;
            }
        }

        private void ShowCurrentOutfit()
        {
            if (dressesSelectionMenu == null)
            {
                return;
            }
            LanneVo.AvatarData.LanneVoModelData clothes = VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData;
            // The icon set follows the gender first. Then the outfit type comes from the
            // upper-body style, its colour from the upper and lower styles together, and the shoe
            // type from the feet style.
            dressesSelectionMenu.RefreshAvatarDressesIcon(clothes.gender);
            dressesSelectionMenu.SelectAvatarOutfit(AvatarOutfitUtils.GetCorrespondingOutfitType(clothes.upperBodyStyle),
                AvatarOutfitUtils.GetCorrespondingOutfitColor(clothes.upperBodyStyle, clothes.lowerBodyStyle));
            dressesSelectionMenu.SelectAvatarFeet(AvatarOutfitUtils.GetCorrespondingFeetType(clothes.feetStyle));
        }
    }
}
