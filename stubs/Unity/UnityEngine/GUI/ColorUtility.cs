// Stand-in for UnityEngine.ColorUtility (Unity engine): colors to and from HTML strings (#RGB, #RGBA, #RRGGBB,
// #RRGGBBAA and the named colors Unity knows).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class ColorUtility
    {
        private static readonly Dictionary<string, Color> s_Named = new Dictionary<string, Color>
        {
            { "red", Color.red }, { "cyan", Color.cyan }, { "blue", Color.blue }, { "darkblue", new Color(0f, 0f, 0.627451f) },
            { "lightblue", new Color(0.6784314f, 0.8470588f, 0.9019608f) }, { "purple", new Color(0.5019608f, 0f, 0.5019608f) },
            { "yellow", new Color(1f, 1f, 0f) }, { "lime", Color.green }, { "fuchsia", Color.magenta }, { "magenta", Color.magenta },
            { "white", Color.white }, { "silver", new Color(0.7529412f, 0.7529412f, 0.7529412f) }, { "grey", new Color(0.5019608f, 0.5019608f, 0.5019608f) },
            { "gray", new Color(0.5019608f, 0.5019608f, 0.5019608f) }, { "black", Color.black }, { "orange", new Color(1f, 0.6470588f, 0f) },
            { "brown", new Color(0.6470588f, 0.1647059f, 0.1647059f) }, { "maroon", new Color(0.5019608f, 0f, 0f) },
            { "green", new Color(0f, 0.5019608f, 0f) }, { "olive", new Color(0.5019608f, 0.5019608f, 0f) }, { "navy", new Color(0f, 0f, 0.5019608f) },
            { "teal", new Color(0f, 0.5019608f, 0.5019608f) }, { "aqua", Color.cyan }
        };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                return s_Named.TryGetValue(htmlString.ToLowerInvariant(), out color);
            }
            string hex = htmlString.Substring(1);
            uint v;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            byte r, g, b, a = 255;
            switch (hex.Length)
            {
                case 3:
                    r = (byte)(((v >> 8) & 0xF) * 17); g = (byte)(((v >> 4) & 0xF) * 17); b = (byte)((v & 0xF) * 17);
                    break;
                case 4:
                    r = (byte)(((v >> 12) & 0xF) * 17); g = (byte)(((v >> 8) & 0xF) * 17); b = (byte)(((v >> 4) & 0xF) * 17); a = (byte)((v & 0xF) * 17);
                    break;
                case 6:
                    r = (byte)(v >> 16); g = (byte)(v >> 8); b = (byte)v;
                    break;
                case 8:
                    r = (byte)(v >> 24); g = (byte)(v >> 16); b = (byte)(v >> 8); a = (byte)v;
                    break;
                default:
                    return false;
            }
            color = new Color32(r, g, b, a);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }
    }
}
