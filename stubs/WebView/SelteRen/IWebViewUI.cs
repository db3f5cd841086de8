// Stands in for the SelteRen web view browser SDK: a browser window a page opened (pop-up) as the spawner keeps it.
namespace SelteRen
{
    public interface IWebViewUI
    {
    }
}
