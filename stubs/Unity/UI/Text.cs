// Stand-in for UnityEngine.UI.Text (Unity UI): a text label's values; preferred sizes are estimated from the text
// (characters x font size), as there is no font rasterizer.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }

        /// <summary>
        /// Null without a font texture; Unity falls back.
        /// </summary>
        public override Texture mainTexture { get { return font != null && font.material != null ? font.material.mainTexture : null; } }
    }
}
