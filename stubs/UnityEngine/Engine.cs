// Stand-in for the Unity player loop: frames, messages, destroy, Instantiate, scenes, prefabs and pointer dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_Assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static bool s_InFrame;
        static int s_AssetDepth;
        static int s_Deferring;
        static string s_PendingScene;
        static float s_FixedAccum;
        static PointerEventData s_Pointer;
        static Vector2 s_LastPointer;

        // Every exception thrown by a script message (or logged with Debug.LogException), for tests.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static string ActiveSceneName { get; private set; } = "";

        // Live scene roots (not assets), in creation order.
        public static IEnumerable<GameObject> Roots { get { return s_Roots.ToArray(); } }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        // The builder runs once, on the first Resources.Load of the path; what it creates is an asset.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_Prefabs[path] = build;
            s_Assets.Remove(path);
        }

        // One frame: time advances by dt, pending Starts, FixedUpdate, Update, due Invokes, LateUpdate,
        // then the end of the frame: destroys and a pending scene load.
        public static void Step(float dt)
        {
            if (s_InFrame)
                throw new InvalidOperationException("Engine.Step called inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance(dt);
                RunStarts();
                s_FixedAccum += Time.deltaTime;
                int fixedSteps = 0;
                float frameDelta = Time.deltaTime;
                // This stub runs at most 50 fixed steps in one frame and leaves any backlog in the
                // accumulator, while Unity limits the catch-up through Time.maximumDeltaTime.
                while (s_FixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && fixedSteps < 50)
                {
                    s_FixedAccum -= Time.fixedDeltaTime;
                    fixedSteps++;
                    Time.deltaTime = Time.fixedDeltaTime;
                    RunMessage("FixedUpdate");
                }
                Time.deltaTime = frameDelta;
                RunMessage("Update");
                RunInvokes();
                RunMessage("LateUpdate");
            }
            finally
            {
                s_InFrame = false;
                EndOfFrame();
            }
        }

        // OnApplicationQuit on every live MonoBehaviour.
        public static void Quit()
        {
            // Only OnApplicationQuit is sent in this stub; when Unity quits, it also disables and
            // destroys the objects, so OnDisable and OnDestroy follow, which does not happen here.
            foreach (Behaviour b in AllBehaviours())
                if (b.m_Awoken && b is MonoBehaviour)
                    Send(b, "OnApplicationQuit");
        }

        // For tests: destroys every object (DontDestroyOnLoad ones too), clears the asset cache, invokes,
        // Time, Input, EventSystem.current and the exception list. Registrations stay.
        public static void Reset()
        {
            s_InFrame = false;
            s_Deferring = 0;
            s_AssetDepth = 0;
            foreach (GameObject root in s_Roots.ToArray())
                DestroyNow(root);
            s_Roots.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            s_Invokes.Clear();
            s_Assets.Clear();
            s_PendingScene = null;
            s_FixedAccum = 0f;
            s_Pointer = null;
            ActiveSceneName = "";
            Time.Reset();
            Input.Reset();
            EventSystem.current = null;
            Exceptions.Clear();
        }

        // ---- pointer dispatch (what the UI's input module would send) ----

        public static bool PointerDown(GameObject target, Vector2 screenPos)
        {
            s_Pointer = new PointerEventData(EventSystem.current);
            s_LastPointer = screenPos;
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        }

        public static bool PointerUp(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        public static bool PointerClick(GameObject target, Vector2 screenPos)
        {
            // OnPointerClick is sent whether or not a press came first, while Unity sends a click
            // only when the press and the release land on the same object.
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        public static bool BeginDrag(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
        }

        public static bool Drag(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IDragHandler>(target, h => h.OnDrag(data));
        }

        public static bool EndDrag(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = Pointer(screenPos);
            return Dispatch<IEndDragHandler>(target, h => h.OnEndDrag(data));
        }

        static PointerEventData Pointer(Vector2 screenPos)
        {
            if (s_Pointer == null)
            {
                s_Pointer = new PointerEventData(EventSystem.current);
                s_LastPointer = screenPos;
            }
            s_Pointer.delta = screenPos - s_LastPointer;
            s_Pointer.position = screenPos;
            s_LastPointer = screenPos;
            return s_Pointer;
        }

        // Sends to the enabled handlers of the first object, from target up through its parents, that has one
        // (as Unity's ExecuteEvents does). Runs as part of a frame: destroys and scene loads happen after it.
        static bool Dispatch<T>(GameObject target, Action<T> call) where T : class
        {
            bool outer = !s_InFrame;
            s_InFrame = true;
            try
            {
                // Input is handled in a frame's Update, after the Starts of objects made in the frame before.
                if (outer)
                    RunStarts();
                // The caller picks the target in this stub, while Unity's input module finds it by
                // a raycast from the pointer position, so UI that would cover the target does not
                // block it here.
                for (Transform t = (object)target != null ? target.transform : null; (object)t != null; t = t.m_Parent)
                {
                    List<T> handlers = new List<T>();
                    foreach (Component c in t.m_GameObject.m_Components)
                    {
                        if (c is T h && c.IsAlive && (!(c is Behaviour b) || b.isActiveAndEnabled))
                            handlers.Add(h);
                    }
                    if (handlers.Count == 0)
                        continue;
                    foreach (T h in handlers)
                    {
                        try
                        {
                            call(h);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                if (outer)
                {
                    s_InFrame = false;
                    EndOfFrame();
                }
            }
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            go.m_IsAsset = s_AssetDepth > 0;
            if (!go.m_IsAsset)
                s_Roots.Add(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !go.m_Destroyed && !s_Roots.Contains(go))
                s_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        // Live objects, depth first from the roots in order.
        internal static List<GameObject> AllInHierarchyOrder()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in s_Roots)
                Collect(root.transform, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform c in t.m_Children)
                Collect(c, list);
        }

        static List<Behaviour> AllBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in AllInHierarchyOrder())
                foreach (Component c in go.m_Components)
                    if (c is Behaviour b)
                        list.Add(b);
            return list;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: not a component type: " + type);
            if (go.m_Destroyed)
                return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                    ReplaceTransform(go, new RectTransform());
                return go.m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null)
                    AddComponent(go, req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset && s_Deferring == 0 && go.activeInHierarchy)
                Awaken(c);
            return c;
        }

        static void ReplaceTransform(GameObject go, Transform t)
        {
            Transform old = go.m_Transform;
            t.m_GameObject = go;
            t.m_Parent = old.m_Parent;
            t.m_Children = old.m_Children;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            foreach (Transform c in t.m_Children)
                c.m_Parent = t;
            if ((object)old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = t;
            }
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            go.m_Transform = t;
        }

        static void Awaken(Component c)
        {
            if (!(c is Behaviour b))
            {
                c.m_Awoken = true;
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_EnableCalled && b.IsAlive && b.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            if (go.m_IsAsset || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c.IsAlive)
                    Awaken(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Activate(child.m_GameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_EnableCalled)
                {
                    b.m_EnableCalled = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Deactivate(child.m_GameObject);
        }

        internal static void OnActivationChanged(GameObject go, bool was)
        {
            if (go.m_IsAsset)
                return;
            bool now = go.activeInHierarchy;
            if (!was && now && s_Deferring == 0)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if ((object)go == null || go.m_IsAsset || !b.IsAlive || !go.activeInHierarchy)
                return;
            if (b.m_Enabled)
            {
                if (s_Deferring == 0)
                    Awaken(b);
            }
            else if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            // Outside Step or a pointer dispatch, an undelayed destroy happens at once, as
            // DestroyImmediate would, while Unity's Destroy always waits until the end of the
            // current frame.
            if (t > 0f)
                s_DelayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (s_InFrame)
                s_PendingDestroy.Add(obj);
            else
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || !obj.IsAlive || obj.m_BeingDestroyed)
                return;
            obj.m_BeingDestroyed = true;
            if (obj is GameObject go)
            {
                if (!go.m_IsAsset && go.activeInHierarchy)
                    Deactivate(go);
                SendDestroy(go.m_Transform);
                if ((object)go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                else
                    s_Roots.Remove(go);
                MarkDestroyed(go.m_Transform);
            }
            else if (obj is Transform)
            {
                obj.m_BeingDestroyed = false;
                Debug.LogError("Destroy: a Transform goes only with its GameObject; destroy the GameObject.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.m_EnableCalled)
                    {
                        b.m_EnableCalled = false;
                        Send(b, "OnDisable");
                    }
                    if (b.m_Awoken)
                        Send(b, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                CancelInvoke(c as MonoBehaviour, null);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void SendDestroy(Transform t)
        {
            foreach (Component c in t.m_GameObject.m_Components.ToArray())
                if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
                    Send(b, "OnDestroy");
            foreach (Transform child in t.m_Children.ToArray())
                SendDestroy(child);
        }

        static void MarkDestroyed(Transform t)
        {
            t.m_GameObject.m_Destroyed = true;
            foreach (Component c in t.m_GameObject.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb)
                    CancelInvoke(mb, null);
            }
            foreach (Transform child in t.m_Children)
                MarkDestroyed(child);
        }

        static void EndOfFrame()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroy[i].Value <= Time.time)
                {
                    s_PendingDestroy.Add(s_DelayedDestroy[i].Key);
                    s_DelayedDestroy.RemoveAt(i);
                }
            }
            FlushDestroys();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                DoLoadScene(scene);
                FlushDestroys();
            }
        }

        static void FlushDestroys()
        {
            int guard = 0;
            while (s_PendingDestroy.Count > 0 && guard++ < 1000)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
        }

        // ---- scenes and assets ----

        internal static void LoadScene(string name)
        {
            // Outside a frame the scene loads at once, and inside a frame it loads at that frame's
            // end, while Unity's SceneManager.LoadScene finishes loading in the next frame.
            if (s_InFrame)
                s_PendingScene = name;
            else
                DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            Action build;
            if (name == null || !s_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("LoadScene: no scene '" + name + "' is registered.");
                return;
            }
            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_DontDestroyOnLoad)
                    DestroyNow(root);
            ActiveSceneName = name;
            // Objects are built first and wired by the builder; Awake/OnEnable run once it returns, as in a loaded scene.
            s_Deferring++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Deferring--;
            }
            if (s_Deferring == 0)
                foreach (GameObject root in s_Roots.ToArray())
                    if (root.IsAlive)
                        Activate(root);
        }

        internal static GameObject LoadAsset(string path)
        {
            GameObject asset;
            if (path == null)
                return null;
            if (s_Assets.TryGetValue(path, out asset) && asset)
                return asset;
            Func<GameObject> build;
            if (!s_Prefabs.TryGetValue(path, out build))
                return null;
            s_AssetDepth++;
            try
            {
                asset = build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                asset = null;
            }
            finally
            {
                s_AssetDepth--;
            }
            if ((object)asset != null)
                s_Assets[path] = asset;
            return asset;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null || !original.IsAlive)
                throw new ArgumentException("Instantiate: the original is null or destroyed.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component comp)
                srcGo = comp.m_GameObject;
            if ((object)srcGo == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> cloned = new List<Component>();
            GameObject root = CloneObject(srcGo, map, cloned);
            foreach (Component c in cloned)
            {
                RemapFields(c, map);
                c.OnCloned();
            }
            root.name = srcGo.name + "(Clone)";

            Transform src = srcGo.m_Transform;
            Transform rt = root.m_Transform;
            Vector3 wPos = src.position;
            Quaternion wRot = src.rotation;
            Vector3 wScale = src.lossyScale;
            if ((object)parent != null && parent.IsAlive)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (worldStays && !hasPose)
                {
                    rt.position = wPos;
                    rt.rotation = wRot;
                    Vector3 ps = parent.lossyScale;
                    rt.m_LocalScale = new Vector3(ps.x != 0f ? wScale.x / ps.x : 0f, ps.y != 0f ? wScale.y / ps.y : 0f, ps.z != 0f ? wScale.z / ps.z : 0f);
                }
            }
            else
            {
                AddRoot(root);
            }
            if (hasPose)
            {
                rt.position = pos;
                rt.rotation = rot;
            }
            if (!root.m_IsAsset && s_Deferring == 0)
                Activate(root);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<Component> cloned)
        {
            GameObject go = new GameObject(src.name, false);
            go.m_IsAsset = s_AssetDepth > 0;
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Components.Clear();
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                    continue;
                // Every field is copied here, private ones too, and RemapFields then replaces only
                // references to Objects, UnityEvents and arrays or lists of them, so other arrays,
                // lists and class instances stay shared with the original; Unity's Instantiate
                // copies only serialized fields, by value, and gives every other field its initial
                // value.
                Component copy = (Component)c.ShallowCopy();
                copy.m_GameObject = go;
                copy.m_Awoken = false;
                copy.m_Started = false;
                copy.m_EnableCalled = false;
                copy.m_Destroyed = false;
                copy.m_BeingDestroyed = false;
                if (copy is Transform t)
                {
                    t.m_Parent = null;
                    t.m_Children = new List<Transform>();
                    go.m_Transform = t;
                }
                else
                {
                    cloned.Add(copy);
                }
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed)
                    continue;
                GameObject childGo = CloneObject(child.m_GameObject, map, cloned);
                childGo.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childGo.m_Transform);
            }
            return go;
        }

        // References into the cloned tree point at the clones; lists, arrays and UnityEvents are copied.
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(c.GetType()))
            {
                object v = f.GetValue(c);
                object nv = Remap(v, map);
                if (!ReferenceEquals(v, nv))
                    f.SetValue(c, nv);
            }
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.IsInitOnly && f.FieldType.IsValueType)
                        continue;
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            if (v is Object o)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            if (v is UnityEventBase e)
                return e.CloneRemapped(map);
            if (v is Array a)
            {
                Type et = a.GetType().GetElementType();
                // The clone gets this same array, so a change to it shows on the original too,
                // while Unity gives the clone its own copy of a serialized array.
                if (!typeof(Object).IsAssignableFrom(et) && !typeof(UnityEventBase).IsAssignableFrom(et))
                    return v;
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in src)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return v;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Methods[type] = methods;
            }
            MethodInfo m;
            if (methods.TryGetValue(name, out m))
                return m;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    break;
            }
            methods[name] = m;
            return m;
        }

        // Calls a message method if the type has one; a throw is logged and the loop goes on.
        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null)
                return;
            try
            {
                // The return value is dropped, so a message written as an IEnumerator method
                // yields an iterator that never runs, and its body does nothing, while Unity runs
                // an IEnumerator Start as a coroutine.
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 20; pass++)
            {
                bool any = false;
                foreach (Behaviour b in AllBehaviours())
                {
                    if (b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled)
                        continue;
                    b.m_Started = true;
                    any = true;
                    Send(b, "Start");
                }
                if (!any)
                    break;
            }
        }

        static void RunMessage(string message)
        {
            foreach (Behaviour b in AllBehaviours())
            {
                if (!b.m_Started || FindMethod(b.GetType(), message) == null)
                    continue;
                if (b.isActiveAndEnabled)
                    Send(b, message);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            if (!target.IsAlive)
                return;
            InvokeEntry e = new InvokeEntry();
            e.target = target;
            e.method = method;
            e.due = Time.time + Math.Max(0f, time);
            s_Invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            if ((object)target == null)
                return;
            s_Invokes.RemoveAll(e => ReferenceEquals(e.target, target) && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e))
                    continue;
                if (!e.target.IsAlive)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.due > Time.time)
                    continue;
                s_Invokes.Remove(e);
                MethodInfo m = FindMethod(e.target.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Invoke: " + e.target.GetType().Name + " has no method " + e.method + "() to call.");
                    continue;
                }
                try
                {
                    m.Invoke(e.target, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
