// Stand-in for TMPro.TMP_Text (TextMesh Pro): a text's values (text, color, size). There is no
// font rasterizer: sizes (preferred/rendered values) are estimated from the text as characters x font size
// (0.5 em wide, 1.2 em a line), wrapping at the rectangle's width when word wrapping is on.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public bool richText { get; set; } = true;
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public Vector4 margin { get; set; }
        public bool havePropertiesChanged { get; set; }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public virtual void SetText(string sourceText) { text = sourceText; }

        /// <summary>The text without rich-text tags.</summary>
        public string GetParsedText()
        {
            if (!richText) return m_text;
            var sb = new StringBuilder();
            bool inTag = false;
            // Everything from a '<' to the next '>' is dropped, tag or not, and an unclosed '<'
            // drops the rest of the text; TextMesh Pro removes only tags it recognizes.
            foreach (char c in m_text)
            {
                if (c == '<') inTag = true;
                else if (c == '>' && inTag) inTag = false;
                else if (!inTag) sb.Append(c);
            }
            return sb.ToString();
        }

        private float Em { get { return enableAutoSizing ? fontSizeMax : fontSize; } }

        /// <summary>Estimated size of the given text, wrapped at maxWidth (no wrapping when maxWidth &lt;= 0).</summary>
        private Vector2 Measure(string s, float maxWidth)
        {
            // Example with size 36 and no spacing: 18 per character and 43.2 per line, so a
            // 5-character line is 90 wide and, wrapped at 50, counts ceil(90/50) = 2 lines.
            float charWidth = Em * 0.5f + characterSpacing * Em / 100f;
            float lineHeight = Em * 1.2f + lineSpacing * Em / 100f;
            if (string.IsNullOrEmpty(s)) return Vector2.zero;
            float width = 0f;
            int lines = 0;
            foreach (string line in s.Split('\n'))
            {
                float w = line.Length * charWidth;
                if (maxWidth > 0f && w > maxWidth)
                {
                    lines += Mathf.CeilToInt(w / maxWidth);
                    width = Mathf.Max(width, maxWidth);
                }
                else
                {
                    lines++;
                    width = Mathf.Max(width, w);
                }
            }
            return new Vector2(width + margin.x + margin.z, lines * lineHeight + margin.y + margin.w);
        }

        private float WrapWidth
        {
            get
            {
                RectTransform rt = rectTransform;
                return enableWordWrapping && rt != null ? rt.rect.width - margin.x - margin.z : 0f;
            }
        }

        public float preferredWidth { get { return Measure(GetParsedText(), 0f).x; } }
        public float preferredHeight { get { return Measure(GetParsedText(), WrapWidth).y; } }
        public float minWidth { get { return 0f; } }
        public float minHeight { get { return 0f; } }

        public Vector2 GetRenderedValues() { return Measure(GetParsedText(), WrapWidth); }

        public virtual void ForceMeshUpdate() { ForceMeshUpdate(false, false); }
        public virtual void ForceMeshUpdate(bool ignoreActiveState) { ForceMeshUpdate(ignoreActiveState, false); }
        /// <summary>
        /// Only clears havePropertiesChanged in this stub; TextMesh Pro rebuilds the text's mesh
        /// and character information here.
        /// </summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing) { havePropertiesChanged = false; }
    }
}
