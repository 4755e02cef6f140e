// Stand-in for the Unity engine: Resources (prefabs registered by the host through Engine.RegisterPrefab) and async operations.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }

    public static class Resources
    {
        // The prefab registered for the path (built once, then cached), else null.
        public static Object Load(string path)
        {
            return Engine.LoadAsset(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Pick(Engine.LoadAsset(path), systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Pick(Engine.LoadAsset(path), typeof(T)) as T;
        }

        /// <summary>
        /// The request is already complete when it is returned, because the asset is loaded at
        /// once; Unity's request completes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path);
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        static Object Pick(GameObject asset, Type type)
        {
            if ((object)asset == null || type == null || type.IsInstanceOfType(asset))
                return asset;
            if (typeof(Component).IsAssignableFrom(type))
                return asset.GetComponent(type);
            return null;
        }
    }
}
