/*
 * Fills the MenuController hooks: the view passed in is kept only if it is a NORVATECBigScreenView
 * (otherwise it becomes null), and a fresh model is made. The device finds this screen by
 * screenIndex, which is set in the inspector; the screen counts as sharing when the model holds a
 * non-empty presenter id.
 */
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NORVATECBigScreen
{
    /// <summary> One big screen: its presenter (model) and the presenter's name shown on it (view). </summary>
    public class NORVATECBigScreenController : MenuController
    {
        private NORVATECBigScreenView bsView;
        private NORVATECBigScreenModel bsModel;

        [SerializeField]
        private int screenIndex;

        public int ScreenIndex
        {
            get { return screenIndex; }
        }

        protected override void SetMenuView(MenuView view)
        {
            bsView = view as NORVATECBigScreenView;
        }

        protected override void CreateMenuModel()
        {
            bsModel = new NORVATECBigScreenModel();
        }

        // A blank big screen has no presenter.
        public bool IsBigScreenSharing()
        {
            return bsModel != null && !string.IsNullOrEmpty(bsModel.PresenterId);
        }
    }
}
