// Stand-in for UnityEngine.Camera (Unity engine): a camera's settings and its screen/world math (perspective or
// orthographic, from the transform, field of view and Screen size); nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                return all.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth { get { return (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); } }
        public int pixelHeight { get { return (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); } }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        private float m_Aspect;

        private float ScreenW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float ScreenH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// Draws nothing in this stub; Unity renders the camera's view when this is called.
        /// </summary>
        public void Render() { }

        // Viewport (0..1) point to the ray through it in camera space (z forward).
        private Vector3 ViewportToCameraDirection(Vector2 viewport)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((viewport.x * 2f - 1f) * h * aspect, (viewport.y * 2f - 1f) * h, 1f);
        }

        private Vector2 ScreenToViewport(Vector3 p)
        {
            return new Vector2((p.x - rect.x * ScreenW) / Mathf.Max(1, pixelWidth), (p.y - rect.y * ScreenH) / Mathf.Max(1, pixelHeight));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Transform t = transform;
            if (orthographic)
            {
                Vector3 local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, nearClipPlane);
                return new Ray(t.TransformPoint(Unscale(local)), t.forward);
            }
            // The perspective ray starts at the camera's position here; Unity starts it on the
            // near plane.
            return new Ray(t.position, t.rotation * ViewportToCameraDirection(position));
        }

        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(ScreenToViewport(pos)); }

        private Vector3 Unscale(Vector3 local)
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(s.x != 0f ? local.x / s.x : local.x, s.y != 0f ? local.y / s.y : local.y, s.z != 0f ? local.z / s.z : local.z);
        }
    }
}
