// Stand-in of the Unity engine's Camera for this project, not the real engine: a pinhole projection, nothing drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public TransparencySortMode transparencySortMode;
        Matrix4x4? projection;

        public static Camera main
        {
            get
            {
                return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        /// <summary>
        /// aspect is private and always taken from pixelRect in this stub, unlike Unity, where it
        /// is public and can be set.
        /// </summary>
        float aspect
        {
            get { return pixelRect.width / pixelRect.height; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projection.HasValue)
                {
                    return projection.Value;
                }
                if (orthographic)
                {
                    return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), n = nearClipPlane, r = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                m[0, 0] = f / aspect;
                m[1, 1] = f;
                m[2, 2] = (r + n) / (n - r);
                m[2, 3] = 2f * r * n / (n - r);
                m[3, 2] = -1f;
                return m;
            }
            set { projection = value; }
        }

        public void ResetProjectionMatrix()
        {
            projection = null;
        }

        /// <summary>
        /// Render draws nothing in this stub, unlike Unity, which renders the camera's view when
        /// called.
        /// </summary>
        public void Render()
        {
        }

        Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(l.z);
            Rect p = pixelRect;
            return new Vector3(p.x + (l.x / half.x + 1f) / 2f * p.width, p.y + (l.y / half.y + 1f) / 2f * p.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z);
            Rect p = pixelRect;
            Vector3 l = new Vector3(((position.x - p.x) / p.width * 2f - 1f) * half.x, ((position.y - p.y) / p.height * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * l;
        }
    }
}
