/*
 * Members take the values 0 upward in declared order, so inserting or reordering a member shifts
 * every later value, and any stored or sent number would then name a different button.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// The buttons of the lobby's landing menus.
    /// </summary>
    public enum NewLobbyLandingBtnType
    {
        StartMeetingBtn,
        BookMeetingBtn,
        CreateMeetingBtn,
        CreateMeetingStartDateBtn,
        CreateMeetingCancelBtn,
        CreateMeetingBackBtn,
        LoginRoomBtn,
        QRCodeScanBtn,
        CancelRoomLoadingBtn,
        LobbyPersonalSpaceBtn,
        EnterPersonalSpaceBtn,
        CancelSelectPersonalSpaceBtn,
        SelfOfficeBtnClicked,
        JoinOfficeFailDBCancelBtn,
        OfficeListEditBtn,
        OfficeListDeleteBtn,
        OfficeListCancelBtn,
        SignOutBtn,
        SettingBtn,
        AudioSettingBtn,
        AvatarCreatorBtn,
        RecalibrateBtn,
        EditHeightBtn,
        UpsellBtn,
    }
}
