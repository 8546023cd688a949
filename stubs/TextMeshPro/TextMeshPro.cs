// Stand-in for TextMeshPro (TMPro): nothing is drawn; texts keep what the game sets (the text a
// script sets is the text it reads back), font assets keep their fallback lists, and the rendered
// size is a rough measure from the characters (no font metrics here).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    public class TMP_Text : MaskableGraphic
    {
        private Material m_material;

        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public int maxVisibleCharacters { get; set; } = 99999;

        public float alpha
        {
            get { return color.a; }
            set { Color c = color; c.a = value; color = c; }
        }

        // The text's own material (made on first use), as fontMaterial gives it.
        public override Material material
        {
            get { return m_material ?? (m_material = new Material()); }
            set { m_material = value; }
        }

        public Material fontMaterial => material;

        // The text's extent around its own origin, from the same rough measure.
        public Bounds bounds => new Bounds(Vector3.zero, GetRenderedValues(false));

        // Half an em per character, one em per line; rich-text tags take no room.
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters)
        {
            string plain = Regex.Replace(text ?? "", "<[^>]*>", "");
            if (onlyVisibleCharacters && plain.Length > maxVisibleCharacters)
            {
                plain = plain.Substring(0, Mathf.Max(0, maxVisibleCharacters));
            }
            if (plain.Length == 0)
            {
                return Vector2.zero;
            }
            string[] lines = plain.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public int value { get; set; }
    }

    // Shader property ids and keywords of the text shaders.
    public static class ShaderUtilities
    {
        public static readonly int ID_FaceDilate = Shader.PropertyToID("_FaceDilate");
        public static readonly int ID_OutlineColor = Shader.PropertyToID("_OutlineColor");
        public static readonly int ID_OutlineWidth = Shader.PropertyToID("_OutlineWidth");
        public static readonly int ID_OutlineSoftness = Shader.PropertyToID("_OutlineSoftness");
        public static readonly int ID_UnderlayColor = Shader.PropertyToID("_UnderlayColor");
        public static readonly int ID_UnderlayOffsetX = Shader.PropertyToID("_UnderlayOffsetX");
        public static readonly int ID_UnderlayOffsetY = Shader.PropertyToID("_UnderlayOffsetY");
        public static readonly int ID_UnderlayDilate = Shader.PropertyToID("_UnderlayDilate");
        public static readonly int ID_UnderlaySoftness = Shader.PropertyToID("_UnderlaySoftness");
        public static readonly string Keyword_Underlay = "UNDERLAY_ON";
    }
}
