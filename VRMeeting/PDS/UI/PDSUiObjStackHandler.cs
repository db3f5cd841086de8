/*
 * Keeps windows grouped into stacks and places each stack's members in a stepped layout from the
 * stack's starting pose. One default stack sits just above the sync menu; its start is recomputed
 * when the menu reference is set and again 20 frames after a teleport begins. Dynamic stacks are
 * created wherever a dragged window is dropped, and there can be any number of them. Dragging
 * pulls a window out of its stack, and dropping gives it a new stack of its own; every add or
 * remove lays out the affected stack again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CommonComponent;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.TeleportEvents;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Handle the objects' position
    /// </summary>
    public class PDSUiObjStackHandler : MonoBehaviour
    {
        /// <summary>
        /// Always exists, even when empty, and is where a window goes when it opens with no source
        /// window.
        /// </summary>
        private PDSUiObjStackData syncMenuDefaultStack = new PDSUiObjStackData();
        /// <summary>
        /// Stacks created by drops or by closing the sync menu; a stack leaves this list only when
        /// RemoveUiObjFromStack empties it.
        /// </summary>
        private List<PDSUiObjStackData> syncMenuDynamicStacks = new List<PDSUiObjStackData>();
        private GameObject syncMenuGo;

        // UI object of the stack 
        private readonly Vector3 positionGap = new Vector3(0, 0.06f, 0.1f);
        // Initial position of the stack closed to the sync menu, i.e. open the UI from the bottom button of sync menu
        private readonly Vector3 initOffsetWithSyncMenu = new Vector3(0, 0.47f, 0);

        private void OnEnable()
        {
            // These subscriptions are matched in OnDisable, so a disabled handler neither moves
            // windows between stacks nor starts the delayed teleport update.
            EventBus.StartListeningEvent<PDSStartDraggingStackUiEvent>(OnPDSStartDraggingStackUiEvent);
            EventBus.StartListeningEvent<PDSStopDraggingStackUiEvent>(OnPDSStopDraggingStackUiEvent);
            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSStartDraggingStackUiEvent>(OnPDSStartDraggingStackUiEvent);
            EventBus.StopListeningEvent<PDSStopDraggingStackUiEvent>(OnPDSStopDraggingStackUiEvent);
            EventBus.StopListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        /// <summary>
        /// Starts dragging a stack UI object, remove the object from the stack it belongs
        /// </summary>
        private void OnPDSStartDraggingStackUiEvent(PDSStartDraggingStackUiEvent inEvent)
        {
            if (null == inEvent || null == inEvent.parentUiObj)
            {
                Debug.LogError("[PDSUiObjStackHandler][OnPDSStartDraggingStackUiEvent] Input event is null or the UI is null");
                return;
            }

            Debug.Log("[PDSUiObjStackHandler][OnPDSStartDraggingStackUiEvent] UI obj name : " + inEvent.parentUiObj.gameObject.name);
            // Taking the window out when the drag starts stops later layouts of its old stack from
            // snapping it back while it is being held.
            RemoveUiObjFromStack(inEvent.parentUiObj);
        }

        /// <summary>
        /// End dragging a stack UI object, add it to a new stack
        /// </summary>
        private void OnPDSStopDraggingStackUiEvent(PDSStopDraggingStackUiEvent inEvent)
        {
            if (null == inEvent || null == inEvent.uiObj)
            {
                Debug.LogError("[PDSUiObjStackHandler][OnPDSStopDraggingStackUiEvent] Input event is null or the UI is null");
                return;
            }

            Debug.Log("[PDSUiObjStackHandler][OnPDSStopDraggingStackUiEvent] Stop dragging, obj : " + inEvent.uiObj.gameObject.name);
            // The drop pose becomes the start of a new stack, so the single window placed there
            // gets offset zero and stays exactly where it was dropped.
            PDSUiObjStackData theStack = CreateNewStack(inEvent.uiObj.transform.position, inEvent.uiObj.transform.rotation.eulerAngles);
            AddUiToStack(theStack, inEvent.uiObj);
        }

        /// <summary>
        /// Get the sync menu reference (because the sync menu instance is created at runtime)
        /// </summary>
        public void SetSyncMenuRef(GameObject inSyncMenuGo)
        {
            Debug.Log("[PDSUiObjStackHandler][SetSyncMenuRef][Enter]");
            syncMenuGo = inSyncMenuGo;
            // The default start is recomputed at once; a null menu leaves the previous start
            // unchanged.
            UpdateSyncMenuDefaultStackInitPos();
            Debug.Log("[PDSUiObjStackHandler][SetSyncMenuRef][Leave]");
        }

        public GameObject GetSyncMenuRef()
        {
            return syncMenuGo;
        }

        private void OnStartTeleport(StartTeleportingEvent inEvent)
        {
            // Runs as a coroutine on this component, so deactivating its GameObject or destroying
            // the handler before the 20 frames pass drops the update.
            StartCoroutine(DelayUpdateSyncMenuDefaultStackInitPos());
        }

        private IEnumerator DelayUpdateSyncMenuDefaultStackInitPos()
        {
            // Wait after update the player's transform, thus the default offset in the sync menu can be computed correctly
            for (int i = 0; i < 20; i++)
            {
                yield return null;
            }

            UpdateSyncMenuDefaultStackInitPos();
        }

        private void UpdateSyncMenuDefaultStackInitPos()
        {
            if (null == syncMenuGo)
            {
                Debug.Log("[PDSUiObjStackHandler][UpdateSyncMenuDefaultStackInitPos] Sync Menu Go is null");
                return;
            }

            // Example: with an unrotated menu at (1, 1, 2) the start is (1, 1.47, 2); the offset
            // turns with the menu, so a rolled menu also shifts the start sideways.
            syncMenuDefaultStack.InitWorldPos = syncMenuGo.transform.position + syncMenuGo.transform.rotation * initOffsetWithSyncMenu;
            // The menu's pitch is dropped and only yaw and roll are kept, so windows stand upright
            // even when the menu is tilted forward or back.
            syncMenuDefaultStack.InitWorldRot = new Vector3(0, syncMenuGo.transform.rotation.eulerAngles.y, syncMenuGo.transform.rotation.eulerAngles.z);

            Debug.Log("[PDSUiObjStackHandler][UpdateSyncMenuDefaultStackInitPos] Set the default stack of sync menu init position : " + syncMenuDefaultStack.InitWorldPos.ToString() + ", rot : " + syncMenuDefaultStack.InitWorldRot.ToString());
        }

        /// <summary>
        /// Add the UI object to the stack of another UI (the default stack of the sync menu when there is none)
        /// </summary>
        public void AddUiToOtherStackOfUi(PDSUiStackObj inFromUiObj, PDSUiStackObj inTargetUiObj)
        {
            if (null == inTargetUiObj)
            {
                Debug.LogError("[PDSUiObjStackHandler][AddUiToOtherStackOfUi] No inTargetUiObj");
                return;
            }

            if (null == inFromUiObj)
            {
                Debug.Log("[PDSUiObjStackHandler][AddUiToOtherStackOfUi] No OpenFromUiObj, so put the UI to default stack, UI : " + inTargetUiObj.gameObject.GetInstanceID().ToString());
                // With no source window, the target goes on top of the default stack and sits at
                // the start pose.
                syncMenuDefaultStack.UiStack.Add(inTargetUiObj);
                PositionStack(syncMenuDefaultStack);
                return;
            }

            PDSUiObjStackData theStack = SearchUiInWhichStack(inFromUiObj);
            if (null == theStack)
            {
                // When the source window is in no stack, the target is not added anywhere and
                // keeps its current transform.
                Debug.LogError("[PDSUiObjStackHandler][AddUiToOtherStackOfUi] Unable to find the stack of UI : " + inFromUiObj.gameObject.name);
            }
            else
            {
                theStack.UiStack.Add(inTargetUiObj);
                PositionStack(theStack);
            }
        }

        private void AddUiToStack(PDSUiObjStackData inStack, PDSUiStackObj inUi)
        {
            // Only stacks this handler owns are accepted, so every stack it lays out can be found
            // by SearchUiInWhichStack.
            if (!syncMenuDynamicStacks.Contains(inStack) && inStack != syncMenuDefaultStack)
            {
                Debug.LogError("[PDSUiObjStackHandler][AddUiToStack] The input stack does not existed");
                return;
            }

            inStack.UiStack.Add(inUi);
            PositionStack(inStack);
        }

        /// <summary>
        /// Remove a UI from its stack; an emptied stack other than the default one goes away
        /// </summary>
        public void RemoveUiObjFromStack(PDSUiStackObj inTargetUiObj)
        {
            PDSUiObjStackData theStack = SearchUiInWhichStack(inTargetUiObj);
            if (null != theStack)
            {
                theStack.UiStack.Remove(inTargetUiObj);
                // The remaining windows are laid out again to close the gap; the empty check comes
                // afterwards, and the default stack is kept even with no windows.
                PositionStack(theStack);

                if (theStack != syncMenuDefaultStack && theStack.UiStack.Count <= 0)
                {
                    syncMenuDynamicStacks.Remove(theStack);
                }
            }
        }

        private PDSUiObjStackData CreateNewStack(Vector3 inInitPos, Vector3 inInitRot)
        {
            PDSUiObjStackData theNewStack = new PDSUiObjStackData();
            theNewStack.InitWorldPos = inInitPos;
            theNewStack.InitWorldRot = inInitRot;
            syncMenuDynamicStacks.Add(theNewStack);
            return theNewStack;
        }

        /// <summary>
        /// The sync menu closed: its UIs stay where they are, as a stack of their own
        /// </summary>
        public void DuplicateSyncMenuDefaultStackAndClear()
        {
            if (syncMenuDefaultStack.UiStack.Count <= 0)
            {
                return;
            }

            // The new stack copies the default stack's current start pose and its windows in the
            // same order, with no new layout, so nothing moves; the early return stops an empty
            // dynamic stack from being added.
            PDSUiObjStackData theDuplicatedStack = CreateNewStack(syncMenuDefaultStack.InitWorldPos, syncMenuDefaultStack.InitWorldRot);
            theDuplicatedStack.UiStack.AddRange(syncMenuDefaultStack.UiStack);
            syncMenuDefaultStack.UiStack.Clear();
        }

        /// <summary>
        /// Find the stack that holds the UI
        /// </summary>
        public PDSUiObjStackData SearchUiInWhichStack(PDSUiStackObj inUi)
        {
            if (null == inUi)
            {
                return null;
            }

            // Dynamic stacks are searched before the default one, and the first stack that holds
            // the window is returned; a null window or no match returns null.
            for (int i = 0; i < syncMenuDynamicStacks.Count; i++)
            {
                if (syncMenuDynamicStacks[i].UiStack.Contains(inUi))
                {
                    return syncMenuDynamicStacks[i];
                }
            }

            if (syncMenuDefaultStack.UiStack.Contains(inUi))
            {
                return syncMenuDefaultStack;
            }

            return null;
        }

        /// <summary>
        /// Lay the UIs of the stack out from its start, each one up and back from the one above it
        /// </summary>
        private void PositionStack(PDSUiObjStackData inTargetStack)
        {
            // Index Count-1 is the top and sits at the start pose; index i moves by positionGap
            // times (Count-1-i) along its own axes. With three windows, index 2 is at offset 0,
            // index 1 at (0, 0.06, 0.1) and index 0 at (0, 0.12, 0.2). Null entries are skipped
            // but still count toward the spacing.
            for (int i = inTargetStack.UiStack.Count - 1; i >= 0; i--)
            {
                if (null != inTargetStack.UiStack[i])
                {
                    inTargetStack.UiStack[i].transform.position = inTargetStack.InitWorldPos;
                    inTargetStack.UiStack[i].transform.rotation = Quaternion.Euler(inTargetStack.InitWorldRot);
                    inTargetStack.UiStack[i].transform.Translate(positionGap * (inTargetStack.UiStack.Count - 1 - i), Space.Self);
                }
            }
        }
    }
}
