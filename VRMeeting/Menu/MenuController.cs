/*
 * Base for menu controllers. On Awake it finds the MenuView among its children and hands it to the
 * subclass before the subclass builds its model. Open activates the object and runs the view's
 * show coroutine; Close runs the hide coroutine and deactivates the object only when that
 * finishes. The running hide is kept, so an Open that arrives during a close stops it and the
 * reopened menu is not deactivated afterwards.
 */
using System;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The controller of a menu: gets its view and model on Awake, opens (shows the view, then calls back) and
    /// closes (hides the view, deactivates the menu, then calls back).
    /// </summary>
    public abstract class MenuController : MonoBehaviour
    {
        /// <summary>
        /// The viewer-mode canvases by id (ViewerModeCanvasController.uiId) under the names the states show and hide
        /// them by (ViewerModeCanvasController.ViewerModeCanvasState.WarningMsg): the warning to put the headset on
        /// or take the viewer mode is the VR / non-VR mode selection canvas.
        /// </summary>
        public static class ViewerModeCanvasState
        {
            public const int WarningMsg = 1;
        }

        private MenuView menuView;
        // A close still hiding the view: opening the menu again stops it.
        private Coroutine hiding;

        protected abstract void SetMenuView(MenuView view);

        protected abstract void CreateMenuModel();

        protected virtual void Awake()
        {
            // Passing true also searches inactive children, so a view that starts hidden is still
            // found.
            menuView = GetComponentInChildren<MenuView>(true);
            SetMenuView(menuView);
            CreateMenuModel();
        }

        public virtual void Open(Action openCompleteCallback = null)
        {
            // A stopped hide never reaches its callback, so the closeCompleteCallback of the
            // interrupted Close is never called.
            if (hiding != null)
            {
                StopCoroutine(hiding);
                hiding = null;
            }
            gameObject.SetActive(true);
            // Without a view there is nothing to animate, and the callback runs at once, in the
            // same call.
            if (menuView == null)
            {
                if (openCompleteCallback != null)
                {
                    openCompleteCallback();
                }
                return;
            }
            StartCoroutine(menuView.Show(openCompleteCallback));
        }

        public virtual void Close(Action closeCompleteCallback = null)
        {
            // An inactive object cannot start coroutines, and without a view there is nothing to
            // hide, so the object is deactivated and the callback runs at once.
            if (menuView == null || !gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
                if (closeCompleteCallback != null)
                {
                    closeCompleteCallback();
                }
                return;
            }
            // Deactivation waits for the view's hide to finish. hiding is cleared first inside the
            // callback, so a later Open does not try to stop a coroutine that has already ended.
            hiding = StartCoroutine(menuView.Hide(() =>
            {
                hiding = null;
                gameObject.SetActive(false);
                if (closeCompleteCallback != null)
                {
                    closeCompleteCallback();
                }
            }));
        }
    }
}
