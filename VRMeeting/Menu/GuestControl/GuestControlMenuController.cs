/*
 * Controls the guest's participant list menu. Init places the view, builds the plates, asks for
 * joined users' data over the event bus and detaches the menu from its parent. OnEnable and
 * OnDisable add and remove the join, leave and seat teleport listeners while the menu is active,
 * and start or stop following the camera rig. Joins and leaves rebuild the plates. Sitting down or
 * standing up closes the menu by the same path as the close button.
 */
using UnityEngine;
using VRMeeting.Events;
// using VRMeeting.GuestControl;
using VRMeeting.HostControl;

namespace VRMeeting.Menu.GuestControl
{
    public class GuestControlMenuController : SubMenuController
    {
        /// <summary>
        /// Set once by SetMenuView from the view it is handed; later calls keep the first view.
        /// </summary>
        private GuestControlMenuView guestControlMenuView;

        /// <summary>
        /// True from OnEnable to OnDisable; the seat teleport handlers close the menu only while it
        /// is set.
        /// </summary>
        private bool isOpened = false;

        protected override void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            // Each listener added here has a matching removal with the same handler in OnDisable.
            CommonComponent.EventBus.StartListeningEvent<Events.Multiplayer.OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StartListeningEvent<Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<Events.TableEvents.RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StartListeningEvent<Events.TableEvents.RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            // Each enable raises the menu by the view's height above the genie from wherever it
            // stands, then records the new offset.
            guestControlMenuView.MoveAboveGenie();
            guestControlMenuView.StartToFollowCameraRig();
            isOpened = true;
        }
        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<Events.Multiplayer.OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            CommonComponent.EventBus.StopListeningEvent<Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<Events.TableEvents.RequestTeleportEnterSeatEvent>(OnTeleportEnterSeat);
            CommonComponent.EventBus.StopListeningEvent<Events.TableEvents.RequestTeleportExitSeatEvent>(OnTeleportExitSeat);
            guestControlMenuView.StopToFollowCameraRig();
            isOpened = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void Init()
        {
            Debug.Log("[GuestControlMenuController][Init][Enter]");
            base.Init();

            if (null != guestControlMenuView)
            {
                guestControlMenuView.SetupInitPos();
                guestControlMenuView.UpdateSingleUserUis();
                // Sends a request on the event bus for data on users who joined; the plates
                // themselves come from the online users read just above.
                CommonComponent.EventBus.TriggerEvent(new Events.HostControl.HostControlUiRequestNewJoinRoomUserDataEvent());
                // The scroll reset runs one frame later, after the plates added above are in the
                // list.
                guestControlMenuView.DelayScrollToInitPos();
            }

            // Detaches the menu while keeping its world position; following is then started again
            // so the offset is taken after the detach.
            transform.SetParent(null);
            guestControlMenuView.StartToFollowCameraRig();

            // Telemetry
            CommonComponent.EventBus.TriggerEvent(new Events.HostControl.HostControlTelemetryOpenParticipantUiEvent());

            Debug.Log("[GuestControlMenuController][Init][Leave]");
        }

        protected override void SetMenuView(MenuView inMenuView)
        {
            Debug.Log("[GuestControlMenuController][SetMenuView][Enter]");
            // The cast gives null when the view is of another type, and a later call may then set
            // it.
            if (null == guestControlMenuView)
            {
                guestControlMenuView = inMenuView as GuestControlMenuView;
            }
            Debug.Log("[GuestControlMenuController][SetMenuView][Leave]");
        }

        protected override void CreateMenuModel()
        {
            Debug.Log("[GuestControlMenuController][CreateMenuModel]");
        }

        private void OnOtherPlayerJoinedRoom(Events.Multiplayer.OtherPlayerJoinedRoomEvent inEvent)
        {
            Debug.Log("[GuestControlMenuController][OnOtherPlayerJoinedRoom][Enter] User joined room, id : " + inEvent.userId);
            guestControlMenuView.UpdateSingleUserUis();
            // Moves the new user's plate to the top of the list, since plates are ordered by
            // sibling index.
            guestControlMenuView.MoveUserToListTop(inEvent.userId);
            guestControlMenuView.DelayScrollToInitPos();

            Debug.Log("[GuestControlMenuController][OnOtherPlayerJoinedRoom][Leave]");
        }

        private void OnOtherPlayerLeftRoom(Events.Multiplayer.OtherPlayerLeftRoomEvent inEvent)
        {
            Debug.Log("[GuestControlMenuController][OnOtherPlayerLeftRoom][Enter] User lefted room, id : " + inEvent.user.Profile.Id);
            guestControlMenuView.UpdateSingleUserUis();

            Debug.Log("[GuestControlMenuController][OnOtherPlayerLeftRoom][Leave]");
        }

        public void OnCloseButtonClick()
        {
            Debug.Log("[GuestControlMenuController][OnCloseButtonClick][Enter]");
            // The close is announced on the event bus before the menu closes itself.
            CommonComponent.EventBus.TriggerEvent(new Events.UI.SubMenuCloseEvent());
            Close();
            Debug.Log("[GuestControlMenuController][OnCloseButtonClick][Leave]");
        }

        public override void Open(System.Action openCompleteCallback = null)
        {
            Debug.Log("[GuestControlMenuController][Open][Enter]");
            base.Open(openCompleteCallback);
            Debug.Log("[GuestControlMenuController][Open][Leave]");
        }

        public override void Close(System.Action closeCompleteCallback = null)
        {
            Debug.Log("[GuestControlMenuController][Close][Enter]");
            base.Close(closeCompleteCallback);
            // Runs this class's OnDestroy, which only calls the base cleanup, right after the base
            // close.
            OnDestroy();
            Debug.Log("[GuestControlMenuController][Close][Leave]");
        }

        private void OnTeleportEnterSeat(Events.TableEvents.RequestTeleportEnterSeatEvent inEvent)
        {
            Debug.Log("[GuestControlMenuController][OnTeleportEnterSeat][Enter]");

            // Sitting down while the menu is open closes it; when it is not open an error is
            // logged instead.
            if (isOpened)
            {
                OnCloseButtonClick();
            }
            else
            {
                Debug.LogError("[GuestControlMenuController][OnTeleportEnterSeat] The UI is not opened, but called close");
            }

            Debug.Log("[GuestControlMenuController][OnTeleportEnterSeat][Leave]");
        }

        private void OnTeleportExitSeat(Events.TableEvents.RequestTeleportExitSeatEvent inEvent)
        {
            Debug.Log("[GuestControlMenuController][OnTeleportExitSeat][Enter]");

            if (isOpened)
            {
                OnCloseButtonClick();
            }
            else
            {
                Debug.LogError("[GuestControlMenuController][OnTeleportExitSeat] The UI is not opened, but called close");
            }
            Debug.Log("[GuestControlMenuController][OnTeleportExitSeat][Leave]");
        }
    }
}
