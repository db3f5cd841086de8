/*
 * Runs one scene load per entry. EnterState starts a coroutine that resolves the scene name, loads
 * the scene asynchronously and then raises StateToChangeEvent with NextState. ExitState stops the
 * coroutine if it is still running, so leaving early skips that state change. Subclasses supply
 * only TargetScene and NextState.
 */
using System.Collections;
using CommonComponent;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// A state that loads its target scene (by VRMeetingSceneManager's scene config; a room scene by the current
    /// room's scene key) and then moves on to its next state.
    /// </summary>
    public abstract class ILoadSceneState : IState
    {
        protected abstract VRMeetingScene TargetScene { get; }

        protected abstract VRMeetingStateEnum NextState { get; }

        private Coroutine loadingCoroutine;

        public override void EnterState()
        {
            loadingCoroutine = StartCoroutine(LoadSceneCoroutine());
        }

        public override void ExitState()
        {
            if (loadingCoroutine != null)
            {
                StopCoroutine(loadingCoroutine);
                loadingCoroutine = null;
            }
        }

        public override void UpdateState()
        {
        }

        private IEnumerator LoadSceneCoroutine()
        {
            // Outside a room CurrentFileRoomData is null, and the ?. then passes null as the
            // room's scene key.
            string sceneName = VRMeetingSceneManager.instance.GetNameOfScene(TargetScene, VRMeetingDataManager.instance.SessionData.CurrentFileRoomData?.customScene);
            Debug.LogFormat("[{0}] Loading scene {1} ({2})", GetType().Name, sceneName, TargetScene);
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
            // When LoadSceneAsync returns null the coroutine does not wait, but it still raises
            // the next state.
            if (operation != null)
            {
                yield return operation;
            }
            Debug.LogFormat("[{0}] Scene {1} loaded", GetType().Name, sceneName);
            // Cleared before the event because the state change can call ExitState, which then
            // finds nothing to stop.
            loadingCoroutine = null;
            EventBus.TriggerEvent(new StateToChangeEvent(NextState));
        }
    }
}
