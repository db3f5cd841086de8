/*
 * Starts a task by adding the given component type to the manager's own object and returning the
 * new instance.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Runs the app's background tasks (a task is a component on the manager's object, running until it stops itself).
    /// </summary>
    public class GameTaskManager : ManagerComponent<GameTaskManager>
    {
        public T AddGameTask<T>() where T : MonoBehaviour
        {
            return gameObject.AddComponent<T>();
        }
    }
}
