// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        internal void Add(Delegate d)
        {
            if (d != null)
                m_Listeners.Add(d);
        }

        internal void Remove(Delegate d)
        {
            // Only the last matching listener goes in this stub; Unity's RemoveListener removes
            // every matching one.
            int i = m_Listeners.LastIndexOf(d);
            if (i >= 0)
                m_Listeners.RemoveAt(i);
        }

        // A copy for a clone: listeners on objects of the cloned tree are bound to their clones.
        internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.m_Listeners = new List<Delegate>();
            // Listeners added in code are copied here, whereas Unity's Instantiate keeps only
            // serialized persistent listeners.
            foreach (Delegate d in m_Listeners)
            {
                Object target = d.Target as Object;
                Object mapped;
                if ((object)target != null && map.TryGetValue(target, out mapped))
                    copy.m_Listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                else
                    copy.m_Listeners.Add(d);
            }
            return copy;
        }

        // Listeners are called in order; a throw goes on to the caller, as in Unity.
        internal void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate d in m_Listeners.ToArray())
                call(d);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
    }
}
