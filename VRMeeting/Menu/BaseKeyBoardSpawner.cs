/*
 * Asks the shared MultiLanguageKeyboardManager for a keyboard keyed by this component's instance
 * id. The keyboard is placed MultiKeyboardTransHandler.Offset below the menu along the menu's up
 * axis and uses the menu's Euler angles. isKeyboardEnabled records whether that keyboard belongs
 * to this menu. It is set on open and cleared on close, or when the manager reports the keyboard
 * was closed for another menu; the registered close callbacks run then. Opening and closing are
 * virtual.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// On a menu that takes typing: opens the app's keyboard (MultiLanguageKeyboardManager) below the menu, turned as
    /// the menu, hands the keys to the menu and closes it again. The menu is told when the keyboard is closed for it
    /// (another menu took the keyboard over).
    /// </summary>
    public class BaseKeyBoardSpawner : MonoBehaviour
    {
        private readonly List<Action> onCloseBtnClickedCallbacks = new List<Action>();
        private bool isKeyboardEnabled = false;
        private CurrentKeyboardPlace keyboardPlace = CurrentKeyboardPlace.Room;

        public virtual void CreateOrReOpenInRoomKeyboard(Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCallback, CurrentKeyboardPlace place)
        {
            keyboardPlace = place;
            Vector3 position = transform.position - transform.up * MultiKeyboardTransHandler.Offset;
            // The same instance id is passed to CloseKeyboard later, so both calls refer to this
            // menu's keyboard.
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.CreateOrReOpenKeyboard(GetInstanceID(), position, Vector3.one,
                transform.eulerAngles, place, true, OnKeyboardClosedForOther, keyPressCallback, null);
            isKeyboardEnabled = true;
        }

        public virtual void CloseInRoomKeyboard()
        {
            // Returning here makes a second close, or a close after the keyboard was taken over,
            // do nothing.
            if (!isKeyboardEnabled)
            {
                return;
            }
            isKeyboardEnabled = false;
            // The flag is already cleared at this point, so it stays false even when no manager is
            // found.
            if (null != ManagerComponent<MultiLanguageKeyboardManager>.Instance)
            {
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.CloseKeyboard(GetInstanceID());
            }
        }

        /// <summary>The keyboard is open for this menu.</summary>
        public bool IsKeyboardEnabled()
        {
            return isKeyboardEnabled;
        }

        /// <summary>The keyboard is open for this menu and has been typed into.</summary>
        public bool IsCurrentKeyboardUsed()
        {
            MultiLanguageKeyboardManager manager = ManagerComponent<MultiLanguageKeyboardManager>.Instance;
            return isKeyboardEnabled && null != manager && null != manager.Keyboard && manager.Keyboard.IsDirty;
        }

        public void AddOnCloseBtnClickedCallback(Action callback)
        {
            // Null and duplicate callbacks are ignored, so each registered callback runs at most
            // once per close.
            if (null != callback && !onCloseBtnClickedCallbacks.Contains(callback))
            {
                onCloseBtnClickedCallbacks.Add(callback);
            }
        }

        public void RemoveOnCloseBtnClickedCallback(Action callback)
        {
            onCloseBtnClickedCallbacks.Remove(callback);
        }

        private void OnKeyboardClosedForOther()
        {
            isKeyboardEnabled = false;
            // Iterates over a copy, so a callback can remove itself or others from the list
            // without breaking the loop.
            foreach (Action callback in onCloseBtnClickedCallbacks.ToArray())
            {
                callback();
            }
        }
    }
}
