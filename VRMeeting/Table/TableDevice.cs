/*
 * Keeps the room's one meeting table in static fields: the spawned table object and its data
 * record, which SpawnTable replaces together and RemoveTable resets. While enabled it listens for
 * the table and seat events. On enable it also asks the web service for the room's tables and
 * shows a shared one. A local seat change goes three ways: the local record, a web service request
 * and a room message to the others. Messages from others only update the local record. On disable
 * it stops listening, releases the user's own seat and removes the table.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TableEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Multiplayer;

namespace VRMeeting.Table
{
    /// <summary>
    /// The room's meeting table: the table spawned in the room (if any), its data and whether it is shared with the others.
    /// Answers the table menu's requests (preview a table for its owner, share it through the meeting web service, close
    /// it) and the seat requests (teleporting onto a seat or sitting down in viewer mode takes it, leaving releases it, the
    /// host's lock to seat asks where it is); the others' seats come as room messages. Entering the room, it shows the
    /// table the room shares.
    /// </summary>
    public class TableDevice : MonoBehaviour
    {
        /// <summary>
        /// Static so the properties and static helpers can read it without an instance; it holds at
        /// most one table.
        /// </summary>
        private static MeetingTable currentTable;
        /// <summary>
        /// Never null, because RemoveTable and SpawnTable replace it with a fresh record instead of
        /// clearing it.
        /// </summary>
        private static TableData currentTableData = new TableData();

        [SerializeField] private GameObject tablePrefab;

        public static MeetingTable CurrentTable
        {
            get { return currentTable; }
        }

        public static TableData CurrentTableData
        {
            get { return currentTableData; }
        }

        public static bool IsTableExisting
        {
            get { return currentTable != null; }
        }

        public static bool IsTableSharing
        {
            // Sharing counts only while a table object exists, so a removed table never reads as
            // shared.
            get { return currentTable != null && currentTableData.isSharing; }
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<RequestPreviewTableEvent>(OnRequestPreviewTable);
            EventBus.StartListeningEvent<RequestShareTableEvent>(OnRequestShareTable);
            EventBus.StartListeningEvent<RequestCloseTableEvent>(OnRequestCloseTable);
            EventBus.StartListeningEvent<RequestTeleportEnterSeatEvent>(OnRequestTeleportEnterSeat);
            EventBus.StartListeningEvent<RequestTeleportExitSeatEvent>(OnRequestTeleportExitSeat);
            EventBus.StartListeningEvent<RemoteOccupySeatEvent>(OnRemoteOccupySeat);
            EventBus.StartListeningEvent<RemoteReleaseSeatEvent>(OnRemoteReleaseSeat);
            EventBus.StartListeningEvent<RequestLockToSeatEvent>(OnRequestLockToSeat);
            EventBus.StartListeningEvent<ViewerModeAvatarSitEvent>(OnViewerModeAvatarSit);
            EventBus.StartListeningEvent<ViewerModeAvatarStandEvent>(OnViewerModeAvatarStand);
            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleporting);

            // The fetch runs only when file room data exists, because the request needs its token.
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                GetMeetingTablesInputModel input = new GetMeetingTablesInputModel();
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                new VrMeetingWebServiceHelper().GetTablesDataRequest(input, OnGetTablesData);
            }
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<RequestPreviewTableEvent>(OnRequestPreviewTable);
            EventBus.StopListeningEvent<RequestShareTableEvent>(OnRequestShareTable);
            EventBus.StopListeningEvent<RequestCloseTableEvent>(OnRequestCloseTable);
            EventBus.StopListeningEvent<RequestTeleportEnterSeatEvent>(OnRequestTeleportEnterSeat);
            EventBus.StopListeningEvent<RequestTeleportExitSeatEvent>(OnRequestTeleportExitSeat);
            EventBus.StopListeningEvent<RemoteOccupySeatEvent>(OnRemoteOccupySeat);
            EventBus.StopListeningEvent<RemoteReleaseSeatEvent>(OnRemoteReleaseSeat);
            EventBus.StopListeningEvent<RequestLockToSeatEvent>(OnRequestLockToSeat);
            EventBus.StopListeningEvent<ViewerModeAvatarSitEvent>(OnViewerModeAvatarSit);
            EventBus.StopListeningEvent<ViewerModeAvatarStandEvent>(OnViewerModeAvatarStand);
            EventBus.StopListeningEvent<StartTeleportingEvent>(OnStartTeleporting);
            // Leaving the room leaves her seat.
            ReleaseSeatOf(MyUserId);
            // The table is removed after the release, because ReleaseSeatOf searches the current
            // record and RemoveTable resets it.
            RemoveTable();
        }

        // The table the room shares, for a user entering.
        private void OnGetTablesData(TableData[] tablesData, TableRequestCallbackDef.TableSharingControlCode code)
        {
            // Failures, an empty answer and a null first table are ignored. this == null uses
            // Unity's destroyed-object check, so a callback that arrives after the component is
            // gone does nothing. Only the first table is used.
            if (code != TableRequestCallbackDef.TableSharingControlCode.OK || tablesData.Length == 0 || tablesData[0] == null || this == null)
            {
                return;
            }
            // The table is built from the prefab, so its seat count comes from the prefab, not
            // from the service.
            SpawnTable(tablesData[0].tableShape, tablesData[0].tableSize, tablesData[0].ownerId);
            currentTableData.isSharing = true;
            // Occupancy is copied up to the shorter list. With 8 seats from the service and 6 in
            // the prefab, seats 0 to 5 are copied and the rest are dropped.
            for (int i = 0; i < tablesData[0].seatsList.Count && i < currentTableData.seatsList.Count; ++i)
            {
                currentTableData.seatsList[i].occupiedUserId = tablesData[0].seatsList[i].occupiedUserId;
            }
            EventBus.TriggerEvent(new RemoteShareTableEvent(currentTableData.tableShape, currentTableData.tableSize, currentTableData.ownerId));
        }

        private void OnRequestPreviewTable(RequestPreviewTableEvent theEvent)
        {
            // A shared table can't be previewed over; otherwise the preview replaces any unshared
            // table.
            if (IsTableSharing)
            {
                return;
            }
            SpawnTable(theEvent.tableShape, theEvent.tableSize, theEvent.ownerId);
            EventBus.TriggerEvent(new PreviewTableEvent(theEvent.tableShape, theEvent.tableSize, theEvent.ownerId));
        }

        private void OnRequestShareTable(RequestShareTableEvent theEvent)
        {
            if (IsTableSharing)
            {
                // Already sharing fails at once, without calling the service.
                EventBus.TriggerEvent(new RequestShareTableFailEvent(TableRequestCallbackDef.TableSharingControlCode.Failed));
                return;
            }
            // An existing table of the requested size, such as the previewed one, is kept;
            // otherwise a new one is spawned from the request.
            if (!IsTableExisting || currentTableData.tableSize != theEvent.tableSize)
            {
                SpawnTable(theEvent.tableShape, theEvent.tableSize, theEvent.ownerId);
            }
            MeetingTableInputModel input = NewInput();
            input.ownerId = theEvent.ownerId;
            input.tableShape = theEvent.tableShape;
            input.tableSize = theEvent.tableSize;
            // The seat count sent is the spawned table's, which comes from the prefab.
            input.seatCount = currentTableData.seatsList.Count;
            new VrMeetingWebServiceHelper().ShareTableRequest(input, delegate (string result)
            {
                Debug.Log("[TableDevice][OnRequestShareTable] Result: " + result);
                // The table may have been removed while the request was pending, and that also
                // counts as a failure.
                if (result != "OK" || !IsTableExisting)
                {
                    EventBus.TriggerEvent(new RequestShareTableFailEvent(TableRequestCallbackDef.TableSharingControlCode.Failed));
                    return;
                }
                // Sharing is marked before the events, so listeners see IsTableSharing as true.
                // The events report the local record, which can differ from the request when an
                // existing table was kept.
                currentTableData.isSharing = true;
                EventBus.TriggerEvent(new RequestShareTableSucceedEvent());
                EventBus.TriggerEvent(new ShareTableEvent(currentTableData.tableShape, currentTableData.tableSize, currentTableData.ownerId));
                EventBus.TriggerEvent(new TelemetryStartSharingTableEvent(currentTableData.tableShape, currentTableData.tableSize));
            });
        }

        private void OnRequestCloseTable(RequestCloseTableEvent theEvent)
        {
            // Only the table's owner can close it.
            if (!IsTableExisting || theEvent.requestUserId != currentTableData.ownerId)
            {
                return;
            }
            if (IsTableSharing)
            {
                MeetingTableInputModel input = NewInput();
                input.userId = theEvent.requestUserId;
                // The service's answer is not awaited: the table is removed locally right away.
                new VrMeetingWebServiceHelper().CloseTableRequest(input, delegate (string result) { });
                EventBus.TriggerEvent(new TelemetryStopSharingTableEvent());
            }
            RemoveTable();
            EventBus.TriggerEvent(new CloseTableEvent(theEvent.requestUserId));
        }

        // Teleporting onto a free seat of the shared table takes it.
        private void OnRequestTeleportEnterSeat(RequestTeleportEnterSeatEvent theEvent)
        {
            // Entering needs a shared table, a valid index, a seat that allows teleporting in, and
            // a seat that is free in the local record.
            if (!IsTableSharing || !IsSeat(theEvent.seatIndex) || currentTable.Seats[theEvent.seatIndex].CanNotBeTeleportedIn
                || !string.IsNullOrEmpty(currentTableData.seatsList[theEvent.seatIndex].occupiedUserId))
            {
                return;
            }
            // The user's current seat is released before the request, so it is left even if the
            // service refuses the new one.
            ReleaseSeatOf(theEvent.requestUserId);
            MeetingTableInputModel input = NewInput();
            input.userId = theEvent.requestUserId;
            input.seatIndex = theEvent.seatIndex;
            new VrMeetingWebServiceHelper().EnterSeatOfTableRequest(input, delegate (string result)
            {
                // The service gives a seat to one user: one it refuses (another took the seat first) does not sit there.
                if (result != "OK" || !IsSeat(theEvent.seatIndex))
                {
                    return;
                }
                // The seat is recorded and the others are told only after the service agrees.
                Occupy(theEvent.requestUserId, theEvent.seatIndex);
                VRMeetingMultiplayerManager.instance.SendOccupySeatMessage(theEvent.seatIndex, theEvent.requestUserId);
            });
        }

        private void OnRequestTeleportExitSeat(RequestTeleportExitSeatEvent theEvent)
        {
            // Only the user recorded on that seat can leave it through this event; ReleaseSeatOf
            // then frees the first seat held by that user.
            if (IsSeat(theEvent.seatIndex) && currentTableData.seatsList[theEvent.seatIndex].occupiedUserId == theEvent.requestUserId)
            {
                ReleaseSeatOf(theEvent.requestUserId);
            }
        }

        // Teleporting away from her seat (a turn or a teleport onto it again stays) leaves it.
        private void OnStartTeleporting(StartTeleportingEvent theEvent)
        {
            // FindIndex gives -1 when the user holds no seat, and IsSeat rejects that.
            int seatIndex = currentTableData.seatsList.FindIndex(s => s.occupiedUserId == MyUserId);
            if (!theEvent.isRotation && IsSeat(seatIndex) && theEvent.targetPosition != currentTable.Seats[seatIndex].transform.position)
            {
                // The exit request is raised as an event, and this component's own exit handler
                // picks it up.
                EventBus.TriggerEvent(new RequestTeleportExitSeatEvent(MyUserId, seatIndex));
            }
        }

        private void OnRemoteOccupySeat(RemoteOccupySeatEvent theEvent)
        {
            // A remote occupy is written as received, replacing whoever the local record had. No
            // service request or message is sent from here.
            if (IsSeat(theEvent.seatIndex))
            {
                Occupy(theEvent.requestUserId, theEvent.seatIndex);
            }
        }

        private void OnRemoteReleaseSeat(RemoteReleaseSeatEvent theEvent)
        {
            // A remote release only clears a seat still recorded for that user, so it never frees
            // a seat recorded for someone else.
            if (IsSeat(theEvent.seatIndex) && currentTableData.seatsList[theEvent.seatIndex].occupiedUserId == theEvent.requestUserId)
            {
                currentTableData.seatsList[theEvent.seatIndex].occupiedUserId = string.Empty;
                EventBus.TriggerEvent(new ReleaseSeatEvent(theEvent.requestUserId, theEvent.seatIndex));
            }
        }

        // The host locks the user to a seat: she takes it; where the seat is and which way it faces.
        private void OnRequestLockToSeat(RequestLockToSeatEvent theEvent)
        {
            if (IsSeat(theEvent.seatIndex))
            {
                Transform seat = currentTable.Seats[theEvent.seatIndex].transform;
                // Goes through the same guarded, asynchronous enter path as a teleport.
                OnRequestTeleportEnterSeat(new RequestTeleportEnterSeatEvent(theEvent.requestUserId, theEvent.seatIndex, seat.forward));
                // The lock event is raised at once with the seat's pose, before the service
                // answers, and even when the enter guards refused.
                EventBus.TriggerEvent(new LockToSeatEvent(theEvent.requestUserId, theEvent.seatIndex, seat.position, seat.forward));
            }
        }

        private void OnViewerModeAvatarSit(ViewerModeAvatarSitEvent theEvent)
        {
            if (IsSeat(theEvent.seatIndex))
            {
                // Sitting in viewer mode takes the seat for the local user through the teleport
                // enter path, with its guards and its service request.
                OnRequestTeleportEnterSeat(new RequestTeleportEnterSeatEvent(MyUserId, theEvent.seatIndex, currentTable.Seats[theEvent.seatIndex].transform.forward));
            }
        }

        private void OnViewerModeAvatarStand(ViewerModeAvatarStandEvent theEvent)
        {
            // Standing releases whichever seat the user holds, if any.
            ReleaseSeatOf(MyUserId);
        }

        /// <summary>
        /// Callers check IsSeat first; the event carries the seat's facing direction.
        /// </summary>
        private void Occupy(string userId, int seatIndex)
        {
            currentTableData.seatsList[seatIndex].occupiedUserId = userId;
            EventBus.TriggerEvent(new OccupySeatEvent(userId, seatIndex, currentTable.Seats[seatIndex].transform.forward));
        }

        private void ReleaseSeatOf(string userId)
        {
            // Only the first seat held by the user is found and freed.
            int seatIndex = currentTableData.seatsList.FindIndex(s => s.occupiedUserId == userId);
            if (seatIndex < 0)
            {
                return;
            }
            // The local record is cleared first. Then the service is told without waiting for its
            // answer, listeners are notified, and the others get a room message.
            currentTableData.seatsList[seatIndex].occupiedUserId = string.Empty;
            MeetingTableInputModel input = NewInput();
            input.userId = userId;
            input.seatIndex = seatIndex;
            new VrMeetingWebServiceHelper().LeaveSeatOfTableRequest(input, delegate (string result) { });
            EventBus.TriggerEvent(new ReleaseSeatEvent(userId, seatIndex));
            VRMeetingMultiplayerManager.instance.SendReleaseSeatMessage(seatIndex, userId);
        }

        private void SpawnTable(TableShape tableShape, TableSize tableSize, string ownerId)
        {
            // The old table is destroyed and its record reset before the new one is made.
            RemoveTable();
            // The same prefab is used whatever the shape and size; those are only recorded in the
            // data.
            currentTable = Instantiate(tablePrefab).GetComponent<MeetingTable>();
            currentTableData = new TableData();
            currentTableData.ownerId = ownerId;
            currentTableData.tableShape = tableShape;
            currentTableData.tableSize = tableSize;
            // One free Seat per prefab seat keeps both lists the same length. isSharing starts
            // false, and callers set it.
            for (int i = 0; i < currentTable.Seats.Length; ++i)
            {
                currentTableData.seatsList.Add(new Seat());
            }
        }

        private static void RemoveTable()
        {
            if (currentTable != null)
            {
                // Destroy takes effect at the end of the frame, but clearing the field right away
                // makes IsTableExisting false at once.
                Destroy(currentTable.gameObject);
            }
            currentTable = null;
            currentTableData = new TableData();
        }

        private static bool IsSeat(int seatIndex)
        {
            // Checks both the table's seat array and the record's list, so an index is valid only
            // inside both, and never valid with no table.
            return IsTableExisting && seatIndex >= 0 && seatIndex < currentTable.Seats.Length && seatIndex < currentTableData.seatsList.Count;
        }

        private static string MyUserId
        {
            get { return VRMeetingDataManager.instance.UsersData.Me.Profile.Id; }
        }

        private static MeetingTableInputModel NewInput()
        {
            MeetingTableInputModel input = new MeetingTableInputModel();
            // Every request carries the current room's token.
            input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            return input;
        }
    }
}
