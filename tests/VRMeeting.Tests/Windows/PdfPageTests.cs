using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PdfPageTests : System.IDisposable
    {
        private readonly WindowsWorld world = new WindowsWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void PdfPagesTurnForwardAndBackWithinTheFilesPageCount()
        {
            world.Login.Server.AddUserFile("ann-id", "deck.pdf", WindowsWorld.Pdf(3));
            var menu = new GameObject("PdfMenu");
            var model = menu.AddComponent<PdfMenuModel>();
            var view = menu.AddComponent<PdfMenuView>();
            // The display screen of the menu's prefab, with its material.
            var screen = view.GetComponentInChildren<MeshRenderer>(true);
            screen.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            byte[] page = null;

            model.OpenPdfFile("deck.pdf", "", null, (bytes, path) => page = bytes);
            Assert.True(UnityHost.RunUntil(() => page != null, 600));
            Assert.Equal(101, WindowsWorld.PngWidth(page));

            string total = null;
            Assert.True(model.GetPdfTotalPageNum(s => total = s));
            Assert.True(UnityHost.RunUntil(() => total != null, 600));
            model.ParseTotalPageNum(total);
            Assert.Equal(3, model.TotalPageNum);

            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            Assert.Equal(3, model.CurrentPageIndex);
            page = null;
            model.RequestPdfPageIndex((bytes, path) => page = bytes);
            Assert.True(UnityHost.RunUntil(() => page != null, 600));
            Assert.Equal(103, WindowsWorld.PngWidth(page));
            view.SetDisplayTexture(page);
            Assert.Equal(103, screen.material.mainTexture.width);

            model.UpdatePageInfo(PdfMenuModel.PageAct.PagePrev);
            Assert.Equal(2, model.CurrentPageIndex);
        }
    }
}
