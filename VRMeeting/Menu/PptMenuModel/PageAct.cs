/*
 * Names the three page changes a slides window can be asked to make.
 */
namespace VRMeeting.Menu.PptMenuModel
{
    // A page change of a slides window: the previous or next slide, or the current slide played again.
    public enum PageAct
    {
        PagePrev,
        PageNext,
        PageReplay,
    }
}
