using System;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu
{
    /// <summary>
    /// The sync menu (the in-room main menu): opens facing the user's head and closes with its close animation.
    /// </summary>
    public class PDSSyncMenuController : MenuController
    {
        public bool useAudio = true;
        public AudioUiController.AudioType audioType = AudioUiController.AudioType.SyncMenu;

        private PDSSyncMenuView syncMenuView;

        protected override void SetMenuView(MenuView view)
        {
            syncMenuView = view as PDSSyncMenuView;
        }

        protected override void CreateMenuModel()
        {
        }

        public override void Open(Action openCompleteCallback = null)
        {
            if (syncMenuView != null)
            {
                syncMenuView.FaceHmd();
            }
            base.Open(openCompleteCallback);
        }
    }
}
