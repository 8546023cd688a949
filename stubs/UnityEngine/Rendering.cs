// Stand-in for the engine's rendering objects: Renderer, SpriteRenderer, SpriteMask,
// TrailRenderer, Sprite, Texture, RenderTexture, Material, Shader and GL. Nothing is drawn;
// each keeps the values set on it. Missing art is a blank placeholder (an empty Sprite).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        // The renderer's own copy of its material, made on first use.
        public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
        internal virtual Vector2 LocalSize => Vector2.zero;
        // World box: the transform's position, the renderer's size scaled by lossyScale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(LocalSize.x * s.x), Mathf.Abs(LocalSize.y * s.y), 0f));
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        // A missing sprite is a blank one-unit square.
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public sealed class SpriteMask : Renderer
    {
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { }
        public void Release() { }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public void SetFloat(string name, float value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;
        public void SetColor(string name, Color value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public void SetTexture(string name, Texture value) => m_Values[Shader.PropertyToID(name)] = value;
        public void SetTextureOffset(string name, Vector2 value) => m_Values[Shader.PropertyToID(name + "_ST")] = value;
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
