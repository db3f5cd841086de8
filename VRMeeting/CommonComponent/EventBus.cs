/*
 * Keeps one multicast delegate per event type, built with Delegate.Combine and Delegate.Remove.
 * TriggerEvent casts the stored delegate back to Callback<T> and invokes it synchronously.
 */
using System;
using System.Collections.Generic;

namespace CommonComponent
{
    /// <summary>
    /// Application wide events: listeners are kept per event type and called, in the order they started
    /// listening, when an event of that type is triggered.
    /// </summary>
    public static class EventBus
    {
        private static readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

        public static void StartListeningEvent<T>(Callback<T> listener)
        {
            if (listener == null)
            {
                return;
            }
            Delegate current;
            // On a miss, TryGetValue leaves current null, and Combine(null, x) returns x, so the
            // first listener needs no special case.
            listeners.TryGetValue(typeof(T), out current);
            // Adding the same listener twice makes it run twice per trigger.
            listeners[typeof(T)] = Delegate.Combine(current, listener);
        }

        public static void StopListeningEvent<T>(Callback<T> listener)
        {
            Delegate current;
            if (listener == null || !listeners.TryGetValue(typeof(T), out current))
            {
                return;
            }
            // For a listener added more than once, Remove drops only its last occurrence.
            Delegate remaining = Delegate.Remove(current, listener);
            if (remaining == null)
            {
                // The key is deleted once no listeners remain, so TriggerEvent then finds nothing.
                listeners.Remove(typeof(T));
            }
            else
            {
                listeners[typeof(T)] = remaining;
            }
        }

        public static void TriggerEvent<T>(T theEvent)
        {
            Delegate current;
            // The lookup uses the exact static type T, so triggering with a base type does not
            // reach listeners of a derived type. An exception in one listener stops the listeners
            // after it.
            if (listeners.TryGetValue(typeof(T), out current))
            {
                ((Callback<T>)current)(theEvent);
            }
        }
    }
}
