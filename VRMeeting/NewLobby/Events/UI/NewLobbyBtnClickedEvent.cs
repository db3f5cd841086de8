/*
 * Both fields are readonly and set once in the constructor; a plain, non-toggle button can leave
 * out the status, which then defaults to false.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// A lobby landing button was pressed; currentBtnStatus is the state of a toggle button after the press.
    /// </summary>
    public class NewLobbyBtnClickedEvent
    {
        public readonly NewLobbyLandingBtnType btnType;
        public readonly bool currentBtnStatus;

        public NewLobbyBtnClickedEvent(NewLobbyLandingBtnType btnType, bool currentBtnStatus = false)
        {
            this.btnType = btnType;
            this.currentBtnStatus = currentBtnStatus;
        }
    }
}
