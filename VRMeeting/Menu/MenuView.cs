/*
 * Default show and hide for menus. Show activates the object, waits one frame and calls back; hide
 * waits one frame and calls back without deactivating anything, which leaves that to
 * MenuController. Subclasses override the protected coroutines, and MenuController reaches them
 * only through the internal Show and Hide.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The view of a menu: shows and hides it (views with an animation override the coroutines).
    /// </summary>
    public class MenuView : MonoBehaviour
    {
        protected virtual IEnumerator ShowMenuCoroutine(Action openCompleteCallback)
        {
            gameObject.SetActive(true);
            yield return null;
            if (openCompleteCallback != null)
            {
                openCompleteCallback();
            }
        }

        protected virtual IEnumerator HideMenuCoroutine(Action closeCompleteCallback)
        {
            yield return null;
            if (closeCompleteCallback != null)
            {
                closeCompleteCallback();
            }
        }

        internal IEnumerator Show(Action openCompleteCallback)
        {
            return ShowMenuCoroutine(openCompleteCallback);
        }

        internal IEnumerator Hide(Action closeCompleteCallback)
        {
            return HideMenuCoroutine(closeCompleteCallback);
        }
    }
}
