/*
 * Decodes downloaded encoded image bytes into one reused texture and shows it on the display
 * screen. The texture is created on first use and destroyed with the view.
 */
using UnityEngine;
using CommonComponent;
//using VRMeeting.AVProVideo;
//using VRMeeting.CyberneticConnectivity;

namespace VRMeeting.Menu
{
    public class PdfMenuView : DisplayScreenMenuView
    {
        private Texture2D tempTex2d = null;

        public void SetDisplayTexture(byte[] inData)
        {
            Debug.Log("[PdfMenuView::SetDisplayTexture]");

            if (tempTex2d == null)
            {
                tempTex2d = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                tempTex2d.name = "PDFDownloadTex";
            }
            // LoadImage resizes the texture to the decoded image, so the 2×2 size given at
            // creation is only a placeholder.
            tempTex2d.LoadImage(inData);
            this.SetTexture(tempTex2d);
        }

        public void StopPdf()
        {
            Debug.Log("[PdfMenuView::StopPdf]");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Debug.Log("PdfMenuView::OnDestroy");
            if (tempTex2d)
            {
                // Textures created in code are not freed by garbage collection, so the view
                // destroys this one itself.
                Destroy(tempTex2d);
                tempTex2d = null;
            }
        }
    }
}
