/*
 * A settings model that holds no state, with only an empty constructor and finalizer.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    public class PDSGlobalSettingsMenuModel
    {

        public PDSGlobalSettingsMenuModel()
        {
        }

        ~PDSGlobalSettingsMenuModel()
        {
        }
    }
}
