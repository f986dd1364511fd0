// Stand-in for the Unity engine: cameras render nothing, but project between screen and world as Unity's do
// (the camera looks along its +Z; the screen is Screen.width x Screen.height pixels).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get { foreach (Camera c in allCameras) if (c.tag == "MainCamera") return c; return null; }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled) list.Add(c);
                return list.ToArray();
            }
        }

        float PixelWidth { get { return rect.width * Screen.width; } }
        float PixelHeight { get { return rect.height * Screen.height; } }
        // Half the view's height at one unit of depth (perspective) or in world units (orthographic).
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(v.z), w = h * PixelWidth / PixelHeight;
            return new Vector3(rect.x * Screen.width + (v.x / w + 1f) * 0.5f * PixelWidth,
                               rect.y * Screen.height + (v.y / h + 1f) * 0.5f * PixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = h * PixelWidth / PixelHeight;
            Vector3 v = new Vector3(((position.x - rect.x * Screen.width) / PixelWidth * 2f - 1f) * w,
                                    ((position.y - rect.y * Screen.height) / PixelHeight * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * v;
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}
