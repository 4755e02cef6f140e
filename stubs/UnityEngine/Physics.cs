// Stand-in for the Unity engine: Physics.Raycast against enabled colliders taken as boxes, colliders, layers.
using System;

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
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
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

        // The box the ray tests against, in the object's local space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            // A collider that does not override this is tested as a unit cube centred on its
            // object, whatever shape the matching Unity collider would have.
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

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return (object)collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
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
                    if (!HitBox(ray, col, out t) || t > maxDistance || t >= best)
                        continue;
                    best = t;
                    found = true;
                    hitInfo.distance = t;
                    hitInfo.point = ray.GetPoint(t);
                    hitInfo.collider = col;
                }
            }
            return found;
        }

        // Slab test in the object's local space; a point at parameter t is the same point in both spaces.
        static bool HitBox(Ray ray, Collider col, out float hitT)
        {
            hitT = 0f;
            Vector3 center, size;
            col.LocalBox(out center, out size);
            Transform tr = col.transform;
            Vector3 o = tr.InverseTransformPoint(ray.origin);
            Vector3 d = tr.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float[] oa = { o.x, o.y, o.z };
            float[] da = { d.x, d.y, d.z };
            float[] mina = { min.x, min.y, min.z };
            float[] maxa = { max.x, max.y, max.z };
            // tMin starts at 0, so a ray whose origin lies inside a box hits it at distance 0.
            // Unity's Physics.Raycast does not report colliders that contain the ray's origin.
            float tMin = 0f, tMax = float.PositiveInfinity;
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
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                    return false;
            }
            hitT = tMin;
            return true;
        }
    }
}
