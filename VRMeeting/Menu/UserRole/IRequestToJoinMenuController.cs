/*
 * Base for the join-request menu. The ShowMenu overloads record which user is asking, and the
 * getters later return that id and User to whoever answers. Subclasses override the overloads to
 * fill and show the view, and callers set acceptCallback and denyCallback.
 */
using UnityEngine;
using VRMeeting.Users;

namespace VRMeeting.Menu.UserRole
{
    public abstract class IRequestToJoinMenuController : MenuController
    {
        protected string userId;
        protected User requestUser;

        public System.Action<string> acceptCallback;
        public System.Action<string, VRMeeting.UserRole.OwnerResponse> denyCallback;

        /// <summary>
        /// Only userId is stored here, so requestUser keeps whatever value it already held.
        /// </summary>
        public virtual void ShowMenu(string userId, string userName)
        {
            this.userId = userId;
        }

        public virtual void ShowMenu(User user)
        {
            if (user == null)
            {
                Debug.LogError("[IRequestToJoinMenuController::ShowMenu] user is null.");
                return;
            }

            this.userId = user.Profile.Id;
        }

        public virtual void ShowMenu(string userId, string userName, int avatarIndex, long avatarId)
        {
            this.userId = userId;
        }

        public string GetRequesterId()
        {
            return userId;
        }

        public User GetRequesterUser()
        {
            return requestUser;
        }
    }
}
