namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user confirmed a room id and password on the desktop 2D menu: the lobby's landing menus stop taking input while it joins.
    /// </summary>
    public class UI2DRoomIdPasswordConfirmClickEvent
    {
    }
}
