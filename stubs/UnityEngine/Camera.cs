// Stand-in for the Unity engine: Camera (Camera.main by the MainCamera tag, a plain perspective projection).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public float depth;

        // The first enabled camera tagged "MainCamera" in the live scene, else null.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllInHierarchyOrder())
                {
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy)
                        continue;
                    Camera c = go.GetComponent<Camera>();
                    if ((object)c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // A ray from the camera through a screen point (pixels, origin at bottom left).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = Screen.width > 0 ? pos.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? pos.y / Screen.height * 2f - 1f : 0f;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 offset = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f);
                return new Ray(t.position + t.rotation * offset, t.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(t.position, t.rotation * dir);
        }

        // Screen pixels of a world point; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x / (z * tan * aspect);
                ny = local.y / (z * tan);
            }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
