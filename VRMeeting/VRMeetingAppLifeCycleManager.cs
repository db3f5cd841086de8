/*
 * Holds pause and quit callbacks in dictionaries sorted by priority, each priority with its own
 * list in the order callbacks were added. When Unity reports a pause, a resume or a quit, every
 * callback runs in ascending priority value and, within one priority, in registration order.
 * Registering a callback already present at that priority has no effect. Unregistering must pass
 * the same priority used to register, because Remove looks only in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Calls the registered pause and quit callbacks in priority order when the application pauses, resumes or quits.
    /// </summary>
    public class VRMeetingAppLifeCycleManager : MonoBehaviour
    {
        private static VRMeetingAppLifeCycleManager _instance;

        public static VRMeetingAppLifeCycleManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Until Awake has run, the getter falls back to a scene search, and it gives
                    // null when there is no instance.
                    _instance = FindObjectOfType<VRMeetingAppLifeCycleManager>();
                }
                return _instance;
            }
        }

        private readonly SortedDictionary<VRMeetingAppLifeCyclePriority, List<Action<bool>>> pauseCallbacks = new SortedDictionary<VRMeetingAppLifeCyclePriority, List<Action<bool>>>();
        private readonly SortedDictionary<VRMeetingAppLifeCyclePriority, List<Action>> quitCallbacks = new SortedDictionary<VRMeetingAppLifeCyclePriority, List<Action>>();

        private void Awake()
        {
            // A later instance's Awake takes over the static reference.
            _instance = this;
        }

        private void OnDestroy()
        {
            // Only the current instance clears the reference, so destroying an older one leaves
            // the newer one reachable.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority priority, Action<bool> callback)
        {
            Add(pauseCallbacks, priority, callback);
        }

        public void UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority priority, Action<bool> callback)
        {
            Remove(pauseCallbacks, priority, callback);
        }

        public void RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority priority, Action callback)
        {
            Add(quitCallbacks, priority, callback);
        }

        public void UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority priority, Action callback)
        {
            Remove(quitCallbacks, priority, callback);
        }

        private void OnApplicationPause(bool pause)
        {
            Debug.Log("[VRMeetingAppLifeCycleManager] Application pause: " + pause);
            // Each list is copied before its callbacks run, so a callback can unregister itself or
            // another in the same list without breaking the loop; pause is true on pausing and
            // false on resuming.
            foreach (Action<bool> callback in pauseCallbacks.Values.SelectMany(l => l.ToList()))
            {
                callback(pause);
            }
        }

        private void OnApplicationQuit()
        {
            Debug.Log("[VRMeetingAppLifeCycleManager] Application quit");
            foreach (Action callback in quitCallbacks.Values.SelectMany(l => l.ToList()))
            {
                callback();
            }
        }

        private static void Add<T>(SortedDictionary<VRMeetingAppLifeCyclePriority, List<T>> callbacks, VRMeetingAppLifeCyclePriority priority, T callback)
        {
            List<T> list;
            if (!callbacks.TryGetValue(priority, out list))
            {
                list = new List<T>();
                callbacks[priority] = list;
            }
            // Delegate equality counts the same method on the same target as a duplicate, so it is
            // stored once.
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        private static void Remove<T>(SortedDictionary<VRMeetingAppLifeCyclePriority, List<T>> callbacks, VRMeetingAppLifeCyclePriority priority, T callback)
        {
            List<T> list;
            if (callbacks.TryGetValue(priority, out list))
            {
                // A priority or callback that is not there is ignored, and a list that becomes
                // empty stays in the dictionary.
                list.Remove(callback);
            }
        }
    }
}
