/*
 * Plain data for the sign-in form; the strings start empty rather than null, so emptiness checks
 * need no null case.
 */
namespace VRMeeting.Menu
{
    /// <summary>
    /// What the Viveport sign-in menu holds: the account typed, its password, and whether to keep the account.
    /// </summary>
    public class ViveportLoginMenuModel
    {
        public string ViveportId { get; set; } = "";
        public string Password { get; set; } = "";
        public bool IsKeepViveportId { get; set; }
    }
}
