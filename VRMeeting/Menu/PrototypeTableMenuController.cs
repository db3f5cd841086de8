/*
 * Drives the table setup menu: the user picks a shape and size, and the controller asks
 * TableFunctions to preview, share or close a table for the current user. It listens on the
 * EventBus for table and seat events and updates the view from them. It keeps a local occupancy
 * list of 30 seats that mirrors the table data. On enable it registers its listeners, announces
 * focus and rebuilds the menu from TableDevice.CurrentTableData. On disable it removes the
 * listeners and closes any table that exists but was never shared, so an unshared preview does not
 * outlive the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Table;
using VRMeeting.Multiplayer;
using VRMeeting.Events.TableEvents;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    public class PrototypeTableMenuController : MenuController
    {
        /// <summary>
        /// These defaults survive only when the current table data reports NotDefined; otherwise
        /// InitializeMenu overwrites them with the existing table's shape and size.
        /// </summary>
        private TableShape   selectedTableShape = TableShape.Universal;
        private TableSize    selectedTableSize  = TableSize.Small;
        /// <summary>
        /// Fixed seat capacity: seat events with an index of 30 or more are ignored, and table data
        /// entries past the 30th are dropped.
        /// </summary>
        private readonly int totalSeatNum       = 30;
        private PrototypeTableMenuView prototypeTableMenuView;
        private TableFunctions tableFunctions;
        private List<Seat> seats;

        protected override void Awake()
        {
            base.Awake();

            // TableFunctions must sit on the same GameObject, because every preview, share and
            // close request goes through it.
            tableFunctions = GetComponent<TableFunctions>();
            // Seats are created once in Awake, so that OnEnable and the seat events always find 30
            // entries to write into.
            InitializeSeats();
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<PreviewTableEvent>(OnReceivePreviewTableEvent);
            EventBus.StartListeningEvent<ShareTableEvent>(OnReceiveShareTableEvent);
            EventBus.StartListeningEvent<CloseTableEvent>(OnReceiveCloseTableEvent);
            EventBus.StartListeningEvent<OccupySeatEvent>(OnReceiveOccupyingSeatEvent);
            EventBus.StartListeningEvent<ReleaseSeatEvent>(OnReceiveReleasingSeatEvent);

            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            InitializeMenu();
        }

        private void OnDisable()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));

            EventBus.StopListeningEvent<PreviewTableEvent>(OnReceivePreviewTableEvent);
            EventBus.StopListeningEvent<ShareTableEvent>(OnReceiveShareTableEvent);
            EventBus.StopListeningEvent<CloseTableEvent>(OnReceiveCloseTableEvent);
            EventBus.StopListeningEvent<OccupySeatEvent>(OnReceiveOccupyingSeatEvent);
            EventBus.StopListeningEvent<ReleaseSeatEvent>(OnReceiveReleasingSeatEvent);

            // Only an unshared table is closed here; a shared table stays alive for the other
            // participants after the menu is hidden.
            if (!TableDevice.IsTableSharing && TableDevice.IsTableExisting)
            {
                RequestCloseTable();
            }
        }

        protected override void SetMenuView(MenuView view)
        {
            // The cast yields null when the view is of another type, and every later call on
            // prototypeTableMenuView would then throw.
            prototypeTableMenuView = view as PrototypeTableMenuView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void InitializeMenu()
        {
            TableData tableData = TableDevice.CurrentTableData;
            Debug.Log("[Menu::InitializeMenu] tableData.tableShape: " + tableData.tableShape);
            Debug.Log("[Menu::InitializeMenu] tableData.tableSize: " + tableData.tableSize);

            // Example: if the existing table reports Universal/NotDefined, the shape becomes
            // Universal and the size keeps its previous value (Small at first start).
            selectedTableShape = (tableData.tableShape == TableShape.NotDefined) ? selectedTableShape : tableData.tableShape;
            selectedTableSize = (tableData.tableSize == TableSize.NotDefined) ? selectedTableSize : tableData.tableSize;

            // These calls re-store the values already chosen and highlight the matching buttons so
            // the view agrees with the state.
            SelectTableShape(selectedTableShape);
            SelectTableSize(selectedTableSize);

            // The close button is offered only when a table exists and the current user is its
            // owner.
            prototypeTableMenuView.SetCloseTableActive(TableDevice.IsTableExisting && VRMeetingDataManager.instance.UsersData.Me.Profile.Id == tableData.ownerId);
            prototypeTableMenuView.SetPreviewTableActive(!TableDevice.IsTableExisting && !TableDevice.IsTableSharing);
            prototypeTableMenuView.SetShareTableActive(TableDevice.IsTableExisting && !TableDevice.IsTableSharing);
            if (TableDevice.IsTableSharing)
            {
                prototypeTableMenuView.DisableAllTableOptions();
            }
            // With no table present, a preview with the selected shape and size is requested at
            // once, so opening the menu always shows a table.
            if (!TableDevice.IsTableExisting)
            {
                OnPreviewTableButtonClicked();
            }

            prototypeTableMenuView.SetSpawnedTableMessage(tableData.tableShape, tableData.tableSize, tableData.ownerId);
            prototypeTableMenuView.SetNowSharingMessage(TableDevice.IsTableSharing);
            if (tableData.seatsList != null)
            {
                // Occupancy is copied by index, so seat i in the table data maps to local seat i;
                // with 35 entries only the first 30 are copied.
                for (int i = 0; i < tableData.seatsList.Count; ++i)
                {
                    if (i < seats.Count)
                    {
                        seats[i].occupiedUserId = tableData.seatsList[i].occupiedUserId;
                    }
                }
                // The seat status is refreshed only when the table data carries a seat list;
                // otherwise the view keeps its previous text.
                prototypeTableMenuView.SetSeatStatusMessage(seats);
            }
        }

        private void InitializeSeats()
        {
            seats = new List<Seat>();
            for(int i = 0; i < totalSeatNum; ++i)
            {
                seats.Add(new Seat());
            }
        }

        private void ResetSeats()
        {
            for (int i = 0; i < totalSeatNum; ++i)
            {
                seats[i].occupiedUserId = string.Empty;
            }
        }

        /// <summary>
        /// Only Universal is accepted; any other shape logs an error and leaves the previous
        /// selection and highlight unchanged.
        /// </summary>
        private void SelectTableShape(TableShape shape)
        {
            switch (shape)
            {
                case TableShape.Universal:
                    selectedTableShape = TableShape.Universal;
                    prototypeTableMenuView.HighlightRoundTableButton();
                    break;
                default:
                    Debug.LogError("[PrototypeTableMenuController::SelectTableShape] No such table shape defined: " + shape);
                    break;
            }
        }
        /// <summary>
        /// NotDefined or any unknown size logs an error and keeps the previous size, so the
        /// selection always holds one of the four real sizes.
        /// </summary>
        private void SelectTableSize(TableSize size)
        {
            switch (size)
            {
                case TableSize.Small:
                    selectedTableSize = TableSize.Small;
                    prototypeTableMenuView.HighlightSmallButton();
                    break;
                case TableSize.Medium:
                    selectedTableSize = TableSize.Medium;
                    prototypeTableMenuView.HighlightMediumButton();
                    break;
                case TableSize.Large:
                    selectedTableSize = TableSize.Large;
                    prototypeTableMenuView.HighlightLargeButton();
                    break;
                case TableSize.Auditorium:
                    selectedTableSize = TableSize.Auditorium;
                    prototypeTableMenuView.HighlightAuditoriumButton();
                    break;
                default:
                    Debug.LogError("[PrototypeTableMenuController::SelectTableSize] No such table size defined: " + size);
                    break;
            }
        }

        //
        // Request
        //
        public void RequestPreviewTable()
        {
            // The current user's id is sent with each request and is compared with ownerId when
            // events come back.
            string myUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tableFunctions.RequestPreviewTable(selectedTableShape, selectedTableSize, myUserId);
        }
        public void RequestCloseTable()
        {
            string myUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tableFunctions.RequestCloseTable(myUserId);
        }
        public void RequestShareTable()
        {
            string myUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tableFunctions.RequestShareTable(selectedTableShape, selectedTableSize, myUserId);
        }

        //
        // UI callback
        //
        public void OnSmallButtonClicked()
        {
            // The new size takes effect only once the close event arrives, because
            // OnReceiveCloseTableEvent then requests a fresh preview with the selected size.
            SelectTableSize(TableSize.Small);
            RequestCloseTable(); // need to close additionally because the size is not in synced attributes
        }
        public void OnMediumButtonClicked()
        {
            SelectTableSize(TableSize.Medium);
            RequestCloseTable(); // need to close additionally because the size is not in synced attributes
        }
        public void OnLargeButtonClicked()
        {
            SelectTableSize(TableSize.Large);
            RequestCloseTable(); // need to close additionally because the size is not in synced attributes
        }
        public void OnAuditoriumButtonClicked()
        {
            SelectTableSize(TableSize.Auditorium);
            RequestCloseTable(); // need to close additionally because the size is not in synced attributes
        }
        public void OnPreviewTableButtonClicked()
        {
            RequestPreviewTable();
        }
        public void OnCloseTableButtonClicked()
        {
            RequestCloseTable();
        }
        public void OnShareTableButtonClicked()
        {
            RequestShareTable();
        }

        //
        // Receive event
        //
        private void OnReceivePreviewTableEvent(PreviewTableEvent theEvent)
        {
            string ownerId = theEvent.ownerId;

            // A previewed table cannot be closed from here; the only next step offered is sharing
            // it.
            prototypeTableMenuView.SetSpawnedTableMessage(theEvent.tableShape, theEvent.tableSize, theEvent.ownerId);
            prototypeTableMenuView.SetNowSharingMessage(false);
            prototypeTableMenuView.SetSeatStatusMessage(seats);

            prototypeTableMenuView.SetCloseTableActive(false);
            prototypeTableMenuView.SetPreviewTableActive(false);
            prototypeTableMenuView.SetShareTableActive(true);
        }
        private void OnReceiveShareTableEvent(ShareTableEvent theEvent)
        {
            string ownerId = theEvent.ownerId;
            prototypeTableMenuView.SetSpawnedTableMessage(theEvent.tableShape, theEvent.tableSize, theEvent.ownerId);
            prototypeTableMenuView.SetNowSharingMessage(true);
            prototypeTableMenuView.SetSeatStatusMessage(seats);

            // After sharing, only the owner may close the table, and shape and size options are
            // locked because the shared table can no longer be reshaped from this menu.
            bool isMyTable = (ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
            prototypeTableMenuView.SetCloseTableActive(isMyTable);
            prototypeTableMenuView.SetPreviewTableActive(false);
            prototypeTableMenuView.SetShareTableActive(false);
            prototypeTableMenuView.DisableAllTableOptions();
        }
        private void OnReceiveCloseTableEvent(CloseTableEvent theEvent)
        {
            // Closing clears every local seat, and the view is given null instead of the list so
            // it shows no seat status.
            ResetSeats();

            prototypeTableMenuView.SetSpawnedTableMessage(TableShape.NotDefined, TableSize.NotDefined, theEvent.requestUserId);
            prototypeTableMenuView.SetNowSharingMessage(false);
            prototypeTableMenuView.SetSeatStatusMessage(null);

            prototypeTableMenuView.SetCloseTableActive(false);
            prototypeTableMenuView.SetPreviewTableActive(true);
            prototypeTableMenuView.SetShareTableActive(false);
            prototypeTableMenuView.EnableAllTableOptions();

            // A preview is requested right after any close, which completes the size-change flow
            // and means the menu is never left without a table while it is active.
            RequestPreviewTable();
        }
        private void OnReceiveOccupyingSeatEvent(OccupySeatEvent theEvent)
        {
            // Indexes outside 0 to 29 are ignored without a message, so the local list never grows
            // or throws.
            if (theEvent.seatIndex >= 0 && theEvent.seatIndex < seats.Count)
            {
                seats[theEvent.seatIndex].occupiedUserId = theEvent.requestUserId;
                prototypeTableMenuView.SetSeatStatusMessage(seats);
            }
        }
        private void OnReceiveReleasingSeatEvent(ReleaseSeatEvent theEvent)
        {
            if (theEvent.seatIndex >= 0 && theEvent.seatIndex < seats.Count)
            {
                // An empty string marks a free seat, the same value ResetSeats writes.
                seats[theEvent.seatIndex].occupiedUserId = string.Empty;
                prototypeTableMenuView.SetSeatStatusMessage(seats);
            }
        }
    }
}
