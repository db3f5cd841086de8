/*
 * Builds state objects by reflection at Awake and switches between them in response to
 * StateToChangeEvent. Requests are queued, so a state that asks for another while it is entering
 * or exiting does not nest changes: the manager finishes the current change, then takes the next
 * request from the queue. Update calls the current state only while no change is under way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting
{
    /// <summary>
    /// The application state machine. It creates one state object per VRMeetingStateEnum value that has a state
    /// class (VRMeeting.States.AppStates.VRMeeting&lt;name&gt;), moves between them on StateToChangeEvent
    /// (GoingToEnterAppStateEvent, ExitState, ExitedAppStateEvent, EnterState) and updates the current one every frame.
    /// </summary>
    public class VRMeetingStateManager : MonoBehaviour
    {
        private const string StateNamespace = "VRMeeting.States.AppStates";
        private const int NoState = -1;

        /// <summary>State classes whose name is not "VRMeeting" + the VRMeetingStateEnum name.</summary>
        private static readonly Dictionary<VRMeetingStateEnum, string> stateClassNames = new Dictionary<VRMeetingStateEnum, string>()
        {
            { VRMeetingStateEnum.CheckSSOState, "VRMeetingSSOCheckState" },
        };

        public static VRMeetingStateManager instance;

        /// <summary>
        /// Keyed by VRMeetingStateEnum value; values without a matching class have no entry.
        /// </summary>
        private readonly Dictionary<int, IState> states = new Dictionary<int, IState>();
        private readonly Queue<int> pendingStates = new Queue<int>();
        private IState curState;
        /// <summary>
        /// -1 before the first change, which no enum value uses; StateName prints it as "(none)".
        /// </summary>
        private int curStateId = NoState;
        private bool isChangingState;

        public int GetCurStateId()
        {
            return curStateId;
        }

        private void Awake()
        {
            instance = this;
            CreateStates();
            EventBus.StartListeningEvent<StateToChangeEvent>(OnStateToChange);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<StateToChangeEvent>(OnStateToChange);
            if (instance == this)
            {
                instance = null;
            }
        }

        private void Update()
        {
            if (curState != null && !isChangingState)
            {
                curState.UpdateState();
            }
        }

        private void CreateStates()
        {
            // Class names are lowercased for the lookup, so the match ignores case; ToDictionary
            // throws if two concrete state classes in the namespace differ only in case.
            Dictionary<string, Type> stateTypes = typeof(VRMeetingStateManager).Assembly.GetTypes()
                .Where(t => t.Namespace == StateNamespace && typeof(IState).IsAssignableFrom(t) && !t.IsAbstract)
                .ToDictionary(t => t.Name.ToLowerInvariant());

            // Every name of a state (spelling variants share a value) is tried: "VRMeeting" + name is its class.
            foreach (string stateName in Enum.GetNames(typeof(VRMeetingStateEnum)))
            {
                VRMeetingStateEnum id = (VRMeetingStateEnum)Enum.Parse(typeof(VRMeetingStateEnum), stateName);
                // Aliases share a value, so once a class is found under one spelling the other
                // spellings of that value are skipped.
                if (states.ContainsKey((int)id))
                {
                    continue;
                }
                string className;
                if (!stateClassNames.TryGetValue(id, out className))
                {
                    // For example LobbyIndoorState becomes VRMeetingLobbyIndoorState, while
                    // VRMeetingLoadOnlineViewerModeSceneState already starts with the prefix and
                    // is used as it is.
                    className = stateName.StartsWith("VRMeeting") ? stateName : "VRMeeting" + stateName;
                }
                Type type;
                if (!stateTypes.TryGetValue(className.ToLowerInvariant(), out type))
                {
                    continue;
                }
                // Each state is a component on its own child GameObject, so the states are
                // destroyed together with the manager.
                GameObject stateObj = new GameObject(type.Name);
                stateObj.transform.SetParent(transform, false);
                states[(int)id] = (IState)stateObj.AddComponent(type);
            }
            Debug.LogFormat("[VRMeetingStateManager] {0} states created: {1}", states.Count,
                string.Join(", ", states.Keys.OrderBy(k => k).Select(k => StateName(k))));
        }

        private void OnStateToChange(StateToChangeEvent theEvent)
        {
            // Every request is queued first, so requests keep their order whether they arrive
            // during a change or not.
            pendingStates.Enqueue(theEvent.stateToTransit);
            if (isChangingState)
            {
                // A state asked for the next one while being entered or exited: it follows once this change is done.
                return;
            }
            while (pendingStates.Count > 0)
            {
                ChangeState(pendingStates.Dequeue());
            }
        }

        /// <summary>
        /// Listeners hear GoingToEnterAppStateEvent before the old state exits, ExitedAppStateEvent
        /// carries the old id (-1 on the first change), and only then does the new state become
        /// current and enter.
        /// </summary>
        private void ChangeState(int stateToEnter)
        {
            isChangingState = true;
            try
            {
                Debug.LogFormat("[VRMeetingStateManager] State change: {0} -> {1}", StateName(curStateId), StateName(stateToEnter));
                EventBus.TriggerEvent(new GoingToEnterAppStateEvent(stateToEnter));

                int stateJustExited = curStateId;
                if (curState != null)
                {
                    curState.ExitState();
                }
                EventBus.TriggerEvent(new ExitedAppStateEvent(stateJustExited));

                // The id is recorded even when no state object exists, so GetCurStateId reports
                // the requested state while Update has nothing to run.
                curStateId = stateToEnter;
                states.TryGetValue(stateToEnter, out curState);
                if (curState == null)
                {
                    Debug.LogWarningFormat("[VRMeetingStateManager] State {0} has no state class in this build: the app waits here.", StateName(stateToEnter));
                    return;
                }
                curState.EnterState();
            }
            finally
            {
                // Reset in finally so a throwing ExitState or EnterState does not leave Update
                // blocked; requests still in the queue then wait for the next event.
                isChangingState = false;
            }
        }

        private static string StateName(int id)
        {
            if (id == NoState)
            {
                return "(none)";
            }
            // Values outside the enum, such as 70, are printed as plain numbers.
            return Enum.IsDefined(typeof(VRMeetingStateEnum), id) ? ((VRMeetingStateEnum)id).ToString() : id.ToString();
        }
    }
}
