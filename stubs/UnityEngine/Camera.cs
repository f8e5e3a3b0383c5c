// Stand-in for UnityEngine.Camera: an orthographic view of the world; Camera.main is the enabled
// camera tagged MainCamera. Nothing is drawn; the view decides what counts as visible.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .Select(g => (Camera)g.Find(typeof(Camera))).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public bool orthographic { get; set; } = true;

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public Color backgroundColor { get; set; }

        public int cullingMask { get; set; } = -1;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize + 1f;
            float w = orthographicSize * aspect + 1f;
            return p.x >= c.x - w && p.x <= c.x + w && p.y >= c.y - h && p.y <= c.y + h;
        }

        /// <summary>
        /// Uses orthographic math only, ignoring the transform's rotation, the orthographic flag
        /// and fieldOfView, whereas Unity projects with perspective when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float x = (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(c.x + x, c.y + y, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float x = ((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width;
            float y = ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height;
            return new Vector3(x, y, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        /// <summary>
        /// Always points along +z from a point at the camera's depth; Unity's ray follows the
        /// camera's rotation and, for a perspective camera, its field of view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(p);
            origin.z = transform.position.z;
            return new Ray(origin, Vector3.forward);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Settable here, 720 by 1280 unless set; Unity's Screen.width and Screen.height are
        /// read-only.
        /// </summary>
        public static int width { get; set; } = 720;

        public static int height { get; set; } = 1280;

        public static float dpi { get; set; } = 320f;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
