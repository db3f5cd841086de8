/*
 * Arranges UI panels in stacks: one default stack anchored near the sync menu, plus dynamic stacks
 * created where dragged panels are dropped. Each stack holds a world anchor position and rotation.
 * PositionStack places a stack's newest panel on the anchor and offsets each older one by further
 * positionGap steps in its own space. Starting a drag removes the panel from its stack and drops
 * any dynamic stack this empties; stopping a drag makes a new stack at the panel's pose and adds
 * the panel to it. SetSyncMenuRef must supply the sync menu before the default anchor is set, and
 * teleports recompute that anchor after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CommonComponent;
using VRMeeting.Events.NORVATEC.UI;
using VRMeeting.SyncMenu;
using VRMeeting.Events.TeleportEvents;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// Handle the objects' position
    /// </summary>
    public class NORVATECUiObjStackHandler : MonoBehaviour
    {
        /// <summary>
        /// Never removed, and used as the fallback for panels opened without a source panel; its
        /// anchor follows the sync menu.
        /// </summary>
        private NORVATECUiObjStackData syncMenuDefaultStack = new NORVATECUiObjStackData();
        /// <summary>
        /// Stacks created at drop points; each is removed once its last panel leaves.
        /// </summary>
        private List<NORVATECUiObjStackData> syncMenuDynamicStacks = new List<NORVATECUiObjStackData>();
        private GameObject syncMenuGo;
        /// <summary>
        /// Set by the first successful GetComponent lookup and reused by every later anchor update.
        /// </summary>
        private NORVATECSyncMenuView syncMenuView;

        // UI object of the stack 
        private readonly Vector3 positionGap = new Vector3(0, 0.06f, 0.1f);
        // Initial position of the stack closed to the sync menu, i.e. open the UI from the bottom button of sync menu
        private readonly Vector3 initOffsetWithSyncMenu = new Vector3(0, 0.47f, 0);

        private void OnEnable()
        {
            EventBus.StartListeningEvent<NORVATECStartDraggingStackUiEvent>(OnNORVATECStartDraggingStackUiEvent);
            EventBus.StartListeningEvent<NORVATECStopDraggingStackUiEvent>(OnNORVATECStopDraggingStackUiEvent);
            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<NORVATECStartDraggingStackUiEvent>(OnNORVATECStartDraggingStackUiEvent);
            EventBus.StopListeningEvent<NORVATECStopDraggingStackUiEvent>(OnNORVATECStopDraggingStackUiEvent);
            EventBus.StopListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        /// <summary>
        /// Starts dragging a stack UI object, remove the object from the stack it belongs
        /// </summary>
        private void OnNORVATECStartDraggingStackUiEvent(NORVATECStartDraggingStackUiEvent inEvent)
        {
            Debug.Log("[NORVATECUiObjStackHandler][OnNORVATECStartDragginStackUiEvent]");
            if (null != inEvent && null != inEvent.parentUiObj)
            {
                Debug.Log("[NORVATECUiObjStackHandler][OnNORVATECStartDragginStackUiEvent] UI obj name : " + inEvent.parentUiObj.gameObject.name);
            }
            // Taking the panel out at drag start leaves it in no stack while it moves, and
            // repositioning its former stack closes the gap it left.
            RemoveUiObjFromStack(inEvent.parentUiObj);
        }

        /// <summary>
        /// End dragging a stack UI object, add it to a new stack
        /// </summary>
        /// <param name="inEvent"></param>
        private void OnNORVATECStopDraggingStackUiEvent(NORVATECStopDraggingStackUiEvent inEvent)
        {
            if (null == inEvent || null == inEvent.uiObj)
            {
                Debug.LogError("[NORVATECUiObjStackHandler][OnNORVATECStopDraggingStackUiEvent] Input event is null or the UI is null");
                return;
            }

            Debug.Log("[NORVATECUiObjStackHandler][OnNORVATECStopDraggingStackUiEvent] Stop dragging, obj : " + inEvent.uiObj.gameObject.name);
            NORVATECUiStackObj theUi = inEvent.uiObj;
            // Every drop makes a fresh dynamic stack at the panel's current pose, so a dropped
            // panel stands alone rather than joining a nearby stack.
            NORVATECUiObjStackData theStack = CreateNewStack(inEvent.uiObj.transform.position, inEvent.uiObj.transform.rotation.eulerAngles);
            // AddUiToStack accepts this stack because CreateNewStack has already registered it in
            // syncMenuDynamicStacks.
            AddUiToStack(theStack, theUi);
        }

        /// <summary>
        /// Get the sync menu reference (because the sync menu instance is created at runtime)
        /// </summary>
        public void SetSyncMenuRef(GameObject inSyncMenuGo)
        {
            Debug.Log("[NORVATECUiObjStackHandler][SetSyncMenuRef][Enter]");
            syncMenuGo = inSyncMenuGo;

            // --- Init the sync menu default stack position ---
            if (null != syncMenuGo)
            {
                // Only the first lookup sets syncMenuView; later calls reuse the cached view.
                if (null == syncMenuView)
                {
                    syncMenuView = syncMenuGo.GetComponent<NORVATECSyncMenuView>();
                }

                if (null != syncMenuView)
                {
                    // Compute position in local space
                    Vector3 o_offsetInitPos = syncMenuView.GetDefaultPanelInitPivot().localPosition;

                    // get world position of pivot GOs
                    if (0 != syncMenuView.transform.localScale.x && 0 != syncMenuView.transform.localScale.y && 0 != syncMenuView.transform.localScale.z)
                    {
                        // Dividing by the menu's own scale cancels the scale that TransformPoint
                        // applies next. With unscaled parents, a pivot at local y 0.5 and a menu
                        // scale of 0.5 becomes 1.0, which TransformPoint scales back to 0.5 units
                        // above the menu origin. A zero scale component skips the division.
                        o_offsetInitPos = new Vector3(o_offsetInitPos.x / syncMenuView.transform.localScale.x,
                            o_offsetInitPos.y / syncMenuView.transform.localScale.y,
                            o_offsetInitPos.z / syncMenuView.transform.localScale.z);
                    }

                    o_offsetInitPos = syncMenuView.transform.TransformPoint(o_offsetInitPos);

                    // Pitch is zeroed, so stacked panels stay upright while following the pivot's
                    // heading and roll.
                    syncMenuDefaultStack.InitWorldRot = new Vector3(0, syncMenuView.GetDefaultPanelInitPivot().rotation.eulerAngles.y, syncMenuView.GetDefaultPanelInitPivot().rotation.eulerAngles.z);
                    syncMenuDefaultStack.InitWorldPos = o_offsetInitPos;

                    Debug.Log("[NORVATECUiObjStackHandler][SetSyncMenuRef] Set the default stack of sync menu init position : " + syncMenuDefaultStack.InitWorldPos.ToString() + ", rot : " + syncMenuDefaultStack.InitWorldRot.ToString());
                }
                else
                {
                    Debug.LogError("[NORVATECUiObjStackHandler][SetSyncMenuRef] Unable to get syncMenuView");
                }
            }
            else
            {
                Debug.Log("[NORVATECUiObjStackHandler][SetSyncMenuRef] Sync Menu Go is null");
            }
            // --- Init the sync menu default stack position ---

            Debug.Log("[NORVATECUiObjStackHandler][SetSyncMenuRef] Set the default stack of sync menu init position : " + syncMenuDefaultStack.InitWorldPos.ToString() + ", rot : " + syncMenuDefaultStack.InitWorldRot.ToString());

            Debug.Log("[NORVATECUiObjStackHandler][SetSyncMenuRef][Leave]");
        }

        private void OnStartTeleport(StartTeleportingEvent inEvent)
        {
            // Only the default anchor is recomputed; panels already in the default stack keep
            // their place until that stack is next positioned.
            StartCoroutine(DelayUpdateSyncMenuDefaultStackInitPos());
        }

        private IEnumerator DelayUpdateSyncMenuDefaultStackInitPos()
        {
            // Wait after update the player's transform, thus the default offset in the sync menu can be computed correctly, otherwise it will be computing at the origin
            for (int i = 0; i < 20; i++)
            {
                // Each yield waits one frame, so the anchor is read 20 frames after the teleport
                // event.
                yield return null;
            }

            // Same anchor computation as in SetSyncMenuRef, run against the menu's transform after
            // the teleport.
            if (null != syncMenuGo)
            {
                if (null == syncMenuView)
                {
                    syncMenuView = syncMenuGo.GetComponent<NORVATECSyncMenuView>();
                }

                if (null != syncMenuView)
                {
                    // Compute position in local space
                    Vector3 o_offsetInitPos = syncMenuView.GetDefaultPanelInitPivot().localPosition;

                    // get world position of pivot GOs
                    if (0 != syncMenuView.transform.localScale.x && 0 != syncMenuView.transform.localScale.y && 0 != syncMenuView.transform.localScale.z)
                    {
                        o_offsetInitPos = new Vector3(o_offsetInitPos.x / syncMenuView.transform.localScale.x,
                            o_offsetInitPos.y / syncMenuView.transform.localScale.y,
                            o_offsetInitPos.z / syncMenuView.transform.localScale.z);
                    }

                    o_offsetInitPos = syncMenuView.transform.TransformPoint(o_offsetInitPos);

                    syncMenuDefaultStack.InitWorldRot = new Vector3(0, syncMenuView.GetDefaultPanelInitPivot().rotation.eulerAngles.y, syncMenuView.GetDefaultPanelInitPivot().rotation.eulerAngles.z);
                    syncMenuDefaultStack.InitWorldPos = o_offsetInitPos;

                    Debug.Log("[NORVATECUiObjStackHandler][DelayUpdateSyncMenuDefaultStackInitPos] Set the default stack of sync menu init position : " + syncMenuDefaultStack.InitWorldPos.ToString() + ", rot : " + syncMenuDefaultStack.InitWorldRot.ToString());
                }
                else
                {
                    Debug.LogError("[NORVATECUiObjStackHandler][DelayUpdateSyncMenuDefaultStackInitPos] Unable to get syncMenuView");
                }
            }
        }

        public GameObject GetSyncMenuRef()
        {
            return syncMenuGo;
        }

        /// <summary>
        /// Add the UI object to the stack
        /// </summary>
        /// <param name="inFromUiObj">The stack will find where the stack the UI object in</param>
        /// <param name="inTargetUiObj"></param>
        public void AddUiToOtherStackOfUi(NORVATECUiStackObj inFromUiObj, NORVATECUiStackObj inTargetUiObj)
        {
            Debug.Log("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi][Enter]");
            if (null == inTargetUiObj)
            {
                Debug.LogError("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi] No inTargetUiObj");
                return;
            }

            // The open from stack is not exist, so addign to the default stack
            if (null == inFromUiObj)
            {
                Debug.Log("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi] No OpenFromUiObj, so put the UI to default stack, UI : " + inTargetUiObj.gameObject.GetInstanceID().ToString());

                // Appending puts the new panel on the anchor, and every earlier panel moves one
                // gap further out.
                syncMenuDefaultStack.UiStack.Add(inTargetUiObj);

                PositionStack(syncMenuDefaultStack);

                return;
            }

            // Find out the stack of open from UI
            Debug.Log("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi] Try to find the stack of OpenFromUiObj");
            NORVATECUiObjStackData theStack = SearchUiInWhichStack(inFromUiObj);
            if (null == theStack)
            {
                // If the source panel is in no stack, the target is added nowhere and keeps its
                // current pose.
                Debug.LogError("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi] Unable to find the stack of UI : " + inFromUiObj.gameObject.name);
            }
            else
            {
                theStack.UiStack.Add(inTargetUiObj);

                PositionStack(theStack);
            }

            Debug.Log("[NORVATECUiObjStackHandler][AddUiToOtherStackOfUi][Leave]");
        }

        /// <summary>
        /// Add a UI to a stack and position the stack
        /// </summary>
        /// <param name="inStack"></param>
        /// <param name="inUi"></param>
        public void AddUiToStack(NORVATECUiObjStackData inStack, NORVATECUiStackObj inUi)
        {
            bool isExisted = true;
            // Only stacks this handler owns are accepted, so a stack object built elsewhere is
            // rejected with an error.
            if (!syncMenuDynamicStacks.Contains(inStack)
                && inStack != syncMenuDefaultStack)
            {
                isExisted = false;
            }

            if (!isExisted)
            {
                Debug.LogError("[NORVATECUiObjStackHandler][AddUiToStack] The input stack does not existed");
                return;
            }

            inStack.UiStack.Add(inUi);
            // The whole stack is repositioned, not just the new panel, because each earlier
            // panel's offset grows by one gap.
            PositionStack(inStack);
        }

        /// <summary>
        /// Remove a UI from a stack closing
        /// </summary>
        public void RemoveUiObjFromStack(NORVATECUiStackObj inTargetUiObj)
        {
            Debug.Log("[NORVATECUiObjStackHandler][RemoveUiObjFromStack][Enter] inTargetUiObj : " + inTargetUiObj.gameObject.GetInstanceID().ToString());
            NORVATECUiObjStackData theStack = SearchUiInWhichStack(inTargetUiObj);
            if (null != theStack)
            {
                Debug.Log("[NORVATECUiObjStackHandler][RemoveUiObjFromStack] Found the stack, try to remove UI from stack");
                // Removal shifts later panels down one index. After repositioning, only panels
                // added before the removed one move one gap closer: removing B from [A, B, C]
                // moves A from 2 gaps to 1, while C stays on the anchor.
                theStack.UiStack.Remove(inTargetUiObj);

                PositionStack(theStack);

                // It's not default stack && empty, remove it
                if (theStack != syncMenuDefaultStack && theStack.UiStack.Count <= 0)
                {
                    Debug.Log("[NORVATECUiObjStackHandler][RemoveUiObjFromStack] The stack is not the default stack and it's empty, remove it");
                    RemoveStack(theStack);
                }
            }

            Debug.Log("[NORVATECUiObjStackHandler][RemoveUiObjFromStack][Leave]");
        }

        /// <summary>
        /// Remove a stack closing
        /// </summary>
        private void RemoveStack(NORVATECUiObjStackData inTargetStack)
        {
            Debug.Log("[NORVATECUiObjStackHandler][RemoveStack][Enter]");
            if (syncMenuDynamicStacks.Contains(inTargetStack))
            {
                syncMenuDynamicStacks.Remove(inTargetStack);
            }
            Debug.Log("[NORVATECUiObjStackHandler][RemoveStack][Leave]");
        }

        /// <summary>
        /// Create a new stack empty
        /// </summary>
        private NORVATECUiObjStackData CreateNewStack(Vector3 inInitPos, Vector3 inInitRot)
        {
            Debug.Log("[NORVATECUiObjStackHandler][CreateNewStack][Enter]");
            // Create a empty stack
            NORVATECUiObjStackData theNewStack = new NORVATECUiObjStackData();
            theNewStack.InitWorldPos = inInitPos;
            theNewStack.InitWorldRot = inInitRot;
            // Registering here is what lets AddUiToStack accept the returned stack.
            syncMenuDynamicStacks.Add(theNewStack);

            Debug.Log("[NORVATECUiObjStackHandler][CreateNewStack][Leave]");

            return theNewStack;
        }

        /// <summary>
        /// Moves every panel of the default stack into a new dynamic stack with the same anchor,
        /// leaving the default stack empty for panels opened next. The moved panels keep their
        /// anchor and order, so they need no repositioning.
        /// </summary>
        public void DuplicateSyncMenuDefaultStackAndClear()
        {
            Debug.Log("[NORVATECUiObjStackHandler][DuplicateSyncMenuDefaultStackAndClear][Enter]");

            // Create new dynamic stack
            NORVATECUiObjStackData theDuplicatedStack = CreateNewStack(syncMenuDefaultStack.InitWorldPos, syncMenuDefaultStack.InitWorldRot);

            // Copy all the UIs from the sync menu stack to new stack then clear the sync menu default stack
            List<NORVATECUiStackObj> o_uiList = new List<NORVATECUiStackObj>(syncMenuDefaultStack.UiStack);
            // A copy is taken first because the default list is cleared before the panels are
            // re-added.
            syncMenuDefaultStack.UiStack.Clear();
            Debug.Log("[NORVATECUiObjStackHandler][DuplicateSyncMenuDefaultStackAndClear] Count of UI in default stack : " + o_uiList.Count.ToString());
            for (int i = 0; i < o_uiList.Count; i++)
            {
                theDuplicatedStack.UiStack.Add(o_uiList[i]);
            }

            Debug.Log("[NORVATECUiObjStackHandler][DuplicateSyncMenuDefaultStackAndClear][Leave]");
        }

        /// <summary>
        /// Find the stack that holds the UI
        /// </summary>
        /// <returns></returns>
        public NORVATECUiObjStackData SearchUiInWhichStack(NORVATECUiStackObj inUi)
        {
            // Matching is by GameObject instance ID, so any component on the same GameObject
            // matches the panel; null entries in a stack are skipped.
            if (null == inUi)
            {
                return null;
            }

            Debug.Log("[NORVATECUiObjStackHandler][SearchUiInWhichStack] Try to find the UI in which stack, UI : " + inUi.gameObject.name);

            // Search dynamic UI stacks
            for (int i = 0; i < syncMenuDynamicStacks.Count; i++)
            {
                for (int j = 0; j < syncMenuDynamicStacks[i].UiStack.Count; j++)
                {
                    if (null != syncMenuDynamicStacks[i].UiStack[j]
                        && syncMenuDynamicStacks[i].UiStack[j].gameObject.GetInstanceID() == inUi.gameObject.GetInstanceID())
                    {
                        return syncMenuDynamicStacks[i];
                    }
                }
            }

            // Search sync menu default UI stacks
            if (null != syncMenuDefaultStack && null != syncMenuDefaultStack.UiStack)
            {
                for (int j = 0; j < syncMenuDefaultStack.UiStack.Count; j++)
                {
                    if (null != syncMenuDefaultStack.UiStack[j]
                        && syncMenuDefaultStack.UiStack[j].gameObject.GetInstanceID() == inUi.gameObject.GetInstanceID())
                    {
                        return syncMenuDefaultStack;
                    }
                }
            }

            Debug.LogError("[NORVATECUiObjStackHandler][SearchUiInWhichStack] Not found the UI in any stack");
            // Not found
            return null;
        }

        /// <summary>
        /// Position the stack by operation
        /// </summary>
        private void PositionStack(NORVATECUiObjStackData inTargetStack)
        {
            Debug.Log("[NORVATECUiObjStackHandler][PositionStack][Enter]");
            if (null == inTargetStack)
            {
                return;
            }

            // Index Count-1 is the newest panel and sits on the anchor, and index i is shifted
            // Count-1-i gaps. With 3 panels, index 0 moves by 2 × (0, 0.06, 0.1) = (0, 0.12, 0.2)
            // in its own space.
            for (int i = inTargetStack.UiStack.Count - 1; i >= 0; i--)
            {
                if (null != inTargetStack.UiStack[i])
                {
                    // Reset the UI's transform
                    inTargetStack.UiStack[i].transform.position = inTargetStack.InitWorldPos;
                    // The rotation is set before Translate because the offset is applied in the
                    // panel's local space, which must already match the stack's rotation.
                    inTargetStack.UiStack[i].transform.rotation = Quaternion.Euler(inTargetStack.InitWorldRot);

                    // Offset the UI to top
                    inTargetStack.UiStack[i].transform.Translate(positionGap * (inTargetStack.UiStack.Count - 1 - i), Space.Self);
                }
            }

            Debug.Log("[NORVATECUiObjStackHandler][PositionStack][Leave]");
        }
    }
}
