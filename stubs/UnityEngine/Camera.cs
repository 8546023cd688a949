// Stand-in for the engine's Camera: Camera.main (the first enabled camera tagged MainCamera),
// orthographic size, aspect, viewport rect and target texture, and orthographic point maths.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public float aspect => (Screen.width * rect.width) / (Screen.height * rect.height);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            float h = Screen.height * rect.height, w = Screen.width * rect.width;
            float x = (position.x - Screen.width * rect.x) / w, y = (position.y - Screen.height * rect.y) / h;
            return new Vector3(p.x + (x * 2f - 1f) * orthographicSize * aspect, p.y + (y * 2f - 1f) * orthographicSize, p.z + position.z);
        }
    }
}
