// Stand-in for the Unity engine: Physics.Raycast against enabled colliders taken as boxes, colliders, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Layer names by index: Unity's built-in layers and the project's layers.
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
            s_Names[8] = "Model";
            s_Names[9] = "Ground";
            s_Names[10] = "BuildMesh";
            s_Names[11] = "MeshPoint";
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger;

        // The box the ray tests against, in the object's local space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * radius * 2f;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
        }
    }

    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return (object)collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest enabled collider of an active object on a layer in the mask, its box scaled with the object.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            bool found = false;
            foreach (GameObject go in Engine.AllInHierarchyOrder())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component comp in go.m_Components)
                {
                    Collider col = comp as Collider;
                    if ((object)col == null || !col.enabled || col.m_Destroyed)
                        continue;
                    float t;
                    Vector3 normal;
                    if (!HitBox(ray, col, out t, out normal) || t > maxDistance || t >= best)
                        continue;
                    best = t;
                    found = true;
                    hitInfo.distance = t;
                    hitInfo.point = ray.GetPoint(t);
                    hitInfo.normal = normal;
                    hitInfo.collider = col;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        static bool HitBox(Ray ray, Collider col, out float hitT, out Vector3 normal)
        {
            hitT = 0f;
            normal = Vector3.zero;
            Vector3 center, size;
            col.LocalBox(out center, out size);
            Transform tr = col.transform;
            // The ray in the object's local space; a point at parameter t is the same point in both spaces.
            Vector3 o = tr.InverseTransformPoint(ray.origin);
            Vector3 p1 = tr.InverseTransformPoint(ray.origin + ray.direction);
            Vector3 d = p1 - o;
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float tMin = 0f, tMax = float.PositiveInfinity;
            int axisHit = -1;
            float[] oa = { o.x, o.y, o.z };
            float[] da = { d.x, d.y, d.z };
            float[] mina = { min.x, min.y, min.z };
            float[] maxa = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-9f)
                {
                    if (oa[i] < mina[i] || oa[i] > maxa[i])
                        return false;
                    continue;
                }
                float t1 = (mina[i] - oa[i]) / da[i];
                float t2 = (maxa[i] - oa[i]) / da[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axisHit = i;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            hitT = tMin;
            if (axisHit >= 0)
            {
                Vector3 n = Vector3.zero;
                float s = da[axisHit] > 0f ? -1f : 1f;
                if (axisHit == 0) n.x = s;
                else if (axisHit == 1) n.y = s;
                else n.z = s;
                normal = tr.TransformDirection(n);
            }
            else
            {
                normal = -ray.direction;
            }
            return true;
        }
    }
}
