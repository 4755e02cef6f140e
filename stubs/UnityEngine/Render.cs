// Stand-in for the Unity engine: rendering and animation placeholders (Renderer, Material, Sprite, Projector, Animator, AnimationCurve).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank material: colours by property name (with "_Color" present), and the main texture's offset.
    public class Material : Object
    {
        internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Renderer m_Owner;

        public Vector2 mainTextureOffset;

        internal Material()
        {
            m_Colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        /// <summary>
        /// HasProperty here is true only for names that hold a colour: "_Color" from the start, and
        /// others once SetColor has written them. Unity answers from the material's shader instead,
        /// whatever was set.
        /// </summary>
        public bool HasProperty(string name) { return m_Colors.ContainsKey(name); }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        public Color GetColor(string name)
        {
            Color c;
            return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        internal Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // True while the object is active and the renderer enabled (there is no view to test against).
        public bool isVisible { get { return IsAlive && m_Enabled && gameObject.activeInHierarchy; } }

        // This renderer's own material: the shared one is copied on first use, as in Unity.
        public Material material
        {
            get
            {
                if ((object)m_Material == null)
                    m_Material = new Material();
                if (!ReferenceEquals(m_Material.m_Owner, this))
                {
                    m_Material = new Material(m_Material);
                    m_Material.m_Owner = this;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
            }
        }

    }

    public class MeshRenderer : Renderer
    {
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 10f;
    }

    // Keeps its speed; there is no animation. 'triggers' lists every SetTrigger call, in order.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }

        internal override void OnCloned()
        {
            triggers = new List<string>(triggers);
        }

        // Nothing reads the integer parameters back.
        public void SetInteger(string name, int value) { }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Hermite segments between keys; clamped before the first and after the last key.
    public class AnimationCurve
    {
        /// <summary>
        /// Unity's keys property hands back a copy. Here the array belongs to the curve, so writing
        /// into it changes what Evaluate returns, and the constructor sorts the very array it was
        /// given.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
                return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i];
                Keyframe b = keys[i + 1];
                if (time > b.time)
                    continue;
                float dt = b.time - a.time;
                if (dt <= 0f)
                    return b.value;
                float t = (time - a.time) / dt;
                float t2 = t * t;
                float t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
            }
            return last.value;
        }
    }
}
