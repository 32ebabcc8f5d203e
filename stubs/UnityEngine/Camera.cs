// Stand-in for Unity's Camera: the projection between the fixed screen of Screen and the world, with
// Camera.main as the first enabled camera tagged "MainCamera". Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();

        // The game's cameras are orthographic 2D cameras, so a camera starts orthographic.
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        // The camera draws to the whole screen.
        Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        float? m_aspect;
        /// <summary>Width over height: the screen's, until set.</summary>
        public float aspect
        {
            get { return m_aspect ?? (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
            set { m_aspect = value; }
        }

        internal override void OnEnabled() { if (!s_cameras.Contains(this)) s_cameras.Add(this); }
        internal override void OnDisabled() { s_cameras.Remove(this); }
        internal override void OnDestroyed() { s_cameras.Remove(this); }

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get { return s_cameras.FirstOrDefault(c => IsAlive(c) && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")); }
        }
        /// <summary>The enabled cameras, by depth.</summary>
        public static Camera[] allCameras { get { return s_cameras.Where(c => IsAlive(c) && c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); } }

        // Half the height of the view, in world units, at a distance along the camera's forward axis.
        float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : Mathf.Abs(distance) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // Viewport (0..1 across the camera's rect, z the distance in front) to world. The game makes such a point
        // from a place on the screen of its own choosing, not from the touch: a ray from it hits what lies there,
        // not the touched object (see Physics).
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 world = ViewportToWorld(v);
            Physics.AwayFromTheTouch(world);
            return world;
        }
        Vector3 ViewportToWorld(Vector3 v)
        {
            float halfH = HalfHeightAt(v.z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((v.x * 2f - 1f) * halfW, (v.y * 2f - 1f) * halfH, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            if (halfH == 0f || halfW == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
        // A screen point other than the touch's is one of the game's own choosing too.
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 world = ViewportToWorld(ScreenToViewportPoint(s));
            if ((Vector2)s != (Vector2)Input.mousePosition) Physics.AwayFromTheTouch(world);
            return world;
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorld(new Vector3(v.x, v.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(transform.position, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }
}
