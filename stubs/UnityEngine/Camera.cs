// Stand-in for the Unity engine: Camera (Camera.main by the MainCamera tag, a plain perspective projection).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged "MainCamera" in the live scene, else null.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllInHierarchyOrder())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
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
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(t.position, t.rotation * dir);
        }
    }
}
