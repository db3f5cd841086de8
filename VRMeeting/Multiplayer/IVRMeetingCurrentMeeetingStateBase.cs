/*
 * Base for shared-state classes. ToJsonString writes the runtime subclass's serialized fields.
 * FromJson parses into a fresh object of that same runtime type and copies every instance field
 * onto this one, so subclasses round-trip without overriding anything.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace VRMeeting.Multiplayer
{
    // A content state of the meeting room (picture, movie, presentation...) that the meeting web service keeps as
    // JSON for late joiners: who set it, written and read back by Unity's JSON rules.
    [Serializable]
    public class IVRMeetingCurrentMeeetingStateBase
    {
        public string ownerId;

        public IVRMeetingCurrentMeeetingStateBase()
        {
        }

        public IVRMeetingCurrentMeeetingStateBase(string inOwnerId)
        {
            ownerId = inOwnerId;
        }

        public string OwnerId { get { return ownerId; } }

        public string ToJsonString()
        {
            return JsonUtility.ToJson(this);
        }

        // Overwrites this state with the one the JSON holds.
        public void FromJson(string inJson)
        {
            // Null or empty JSON leaves the current state untouched.
            if (string.IsNullOrEmpty(inJson))
                return;
            object tempState = JsonUtility.FromJson(inJson, GetType());
            // Walks from the runtime type up through each base type. DeclaredOnly copies each
            // field once, and private fields of every level are included. Fields that JsonUtility
            // does not read are also overwritten from the temporary object.
            for (Type t = GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(this, field.GetValue(tempState));
            }
        }
    }
}
