/*
 * Keeps one plate per online user in a scrolling list that follows the camera rig.
 * UpdateSingleUserUis compares the online users with a dictionary of plates keyed by profile id.
 * It clones the template plate for new ids, destroys plates whose id is gone and sizes the scroll
 * content to the plate count. The controller calls it on open, join and leave, then may move a
 * plate to the top and reset the scroll one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Menu.HostControl;
using VRMeeting.Users;

namespace VRMeeting.Menu.GuestControl
{
    /// <summary>
    /// The participant list a guest sees: one plate (user name, mute and speaking icons) for every online user.
    /// </summary>
    public class GuestControlMenuView : GenieFollowerMenuView
    {
        /// <summary>
        /// Template plate; every listed plate is a clone of its object, and the dictionary only
        /// holds clones.
        /// </summary>
        [SerializeField]
        GuestControlSingleUserMenuController singleUserMenuController = default;

        [SerializeField]
        RectTransform scrollRectRoot = default;

        [SerializeField]
        SpchToTextScrollBarHelper scrollBarHelper = default;

        [SerializeField]
        Collider validCollider = default;

        /// <summary>
        /// Content height per plate: three plates give a content height of 0.375.
        /// </summary>
        const float oneSingleUserHeight = 0.125f;

        /// <summary>
        /// Plates by profile id; an id is a key exactly while its plate object exists.
        /// </summary>
        Dictionary<string, GuestControlSingleUserMenuController> userMenuControllers = new Dictionary<string, GuestControlSingleUserMenuController>();

        public void DelayScrollToInitPos()
        {
            StartCoroutine(DelayScrollToInitPosCoroutine());
        }

        IEnumerator DelayScrollToInitPosCoroutine()
        {
            yield return null;
            if (null != scrollBarHelper)
            {
                scrollBarHelper.SetScrollValue(0.0f);
            }
        }

        /// <summary>
        /// Creates a plate for each online user not yet listed and removes the plates of users no longer online.
        /// </summary>
        public void UpdateSingleUserUis()
        {
            User[] tempOnlineUsers = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
            HashSet<string> tempOnlineIds = new HashSet<string>();
            for (int i = 0; i < tempOnlineUsers.Length; i++)
            {
                User tempUser = tempOnlineUsers[i];
                if (null == tempUser)
                {
                    Debug.LogError("[GuestControlMenuView][UpdateSingleUserUis] the user data is null, i : " + i);
                    continue;
                }
                // Ids online now, used below to find plates to remove. A null user is logged and
                // skipped, so any plate it had is removed.
                tempOnlineIds.Add(tempUser.Profile.Id);
                if (!userMenuControllers.ContainsKey(tempUser.Profile.Id))
                {
                    CreateSingleUser(tempUser);
                }
            }

            // Removals are collected first because the dictionary cannot be changed while it is
            // being enumerated.
            List<string> tempRemoveIds = new List<string>();
            foreach (KeyValuePair<string, GuestControlSingleUserMenuController> item in userMenuControllers)
            {
                if (!tempOnlineIds.Contains(item.Key))
                {
                    tempRemoveIds.Add(item.Key);
                }
            }
            for (int i = 0; i < tempRemoveIds.Count; i++)
            {
                Destroy(userMenuControllers[tempRemoveIds[i]].gameObject);
                userMenuControllers.Remove(tempRemoveIds[i]);
            }

            if (null != scrollRectRoot)
            {
                // Only the height follows the plate count; the width keeps the value set in the
                // scene.
                scrollRectRoot.sizeDelta = new Vector2(scrollRectRoot.sizeDelta.x, oneSingleUserHeight * userMenuControllers.Count);
            }
        }

        public void MoveUserToListTop(string inUserId)
        {
            if (userMenuControllers.ContainsKey(inUserId))
            {
                userMenuControllers[inUserId].transform.SetAsFirstSibling();
            }
        }

        void CreateSingleUser(User inUser)
        {
            GameObject tempUserPlate = Instantiate(singleUserMenuController.gameObject);
            // The clone is parented to the scroll content and then reset in local space, so it
            // takes the content's pose and scale rather than the template's.
            tempUserPlate.transform.SetParent(scrollRectRoot);
            tempUserPlate.transform.localPosition = Vector3.zero;
            tempUserPlate.transform.localRotation = Quaternion.identity;
            tempUserPlate.transform.localScale = Vector3.one;
            tempUserPlate.SetActive(true);

            GuestControlSingleUserMenuController tempUserMenuCtrl = tempUserPlate.GetComponent<GuestControlSingleUserMenuController>();
            tempUserMenuCtrl.SetupData(inUser);
            tempUserMenuCtrl.SetValidArea(validCollider);
            // Add throws on a duplicate id, which the ContainsKey check in UpdateSingleUserUis
            // prevents.
            userMenuControllers.Add(inUser.Profile.Id, tempUserMenuCtrl);
        }
    }
}
