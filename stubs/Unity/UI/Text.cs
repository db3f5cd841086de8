// Stand-in for UnityEngine.UI.Text (Unity UI): a text label's values; preferred sizes are estimated from the text
// (characters x font size), as there is no font rasterizer.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; } = FontStyle.Normal;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public float lineSpacing { get; set; } = 1f;

        public float preferredWidth
        {
            get
            {
                float longest = 0f;
                foreach (string line in m_Text.Split('\n')) longest = Mathf.Max(longest, line.Length * fontSize * 0.5f);
                return longest;
            }
        }

        public float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing * 1.15f; } }

        public override Texture mainTexture { get { return font != null && font.material != null ? font.material.mainTexture : null; } }
    }
}
