/*
 * Caches Resources loads by path through weak references, so a LoadingRequest is reused while some
 * caller still holds it and its asset is alive. LoadSync and LoadAsync both check the cache, drop
 * a dead or expired entry, then start a new load. A repeating timer prunes dead entries and
 * unloads unused assets. Init needs Timer.Init to have run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ResourceManager
{
	public static void Init()
	{
        m_Requests = new Dictionary<string, WeakReference>();
        // Delay 0 and step 30 give the timer a starting Time of 30, so the first sweep runs 30
        // seconds after Init and then every 30 seconds.
        m_Timer = Timer.Start("AssetBundleManagerGC", 0f, GC_TIMESTEP, OnUnloadUnusedAssets);
    }

	public static void Shutdown()
	{
        Timer.Stop(m_Timer);
        m_Requests = null;
        m_Timer = null;
    }

    public static LoadingRequest LoadSync(string path, Action<LoadingRequest> callback)
    {
        WeakReference weakRef;
        if (m_Requests.TryGetValue(path, out weakRef))
        {
            LoadingRequest _request = weakRef.Target as LoadingRequest;
            if (_request != null && !_request.IsExpired())
            {
                if (callback != null)
                    callback(_request);
                return _request;
            }

            // Removing the stale entry here keeps the Add below from hitting a duplicate key.
            m_Requests.Remove(path);
        }

        UnityEngine.Object data = Resources.Load(path);
        if (data == null)
            Diagnostics.RaiseException("Asset({0}) not found).", path);

        LoadingRequest request = new LoadingRequest(path, data);

        m_Requests.Add(path, new WeakReference(request));

        if (callback != null)
            callback(request);
        return request;
    }

    public static LoadingRequest LoadAsync(string path)
    {
        WeakReference weakRef;
        if (m_Requests.TryGetValue(path, out weakRef))
        {
            LoadingRequest _request = weakRef.Target as LoadingRequest;
            if (_request != null && !_request.IsExpired())
                return _request;

            m_Requests.Remove(path);
        }

        ResourceRequest rawRequest = Resources.LoadAsync(path);
        if (rawRequest == null)
            Diagnostics.RaiseException("Asset({0}) not found).", path);

        LoadingRequest request = new LoadingRequest(path, rawRequest);

        m_Requests.Add(path, new WeakReference(request));

        return request;
    }

    public static void OnUnloadUnusedAssets(System.Object cookie)
    {
        // Dead keys are gathered first because removing from a Dictionary while enumerating it
        // throws.
        List<string> list = new List<string>();
        foreach (var item in m_Requests)
        {
            if (item.Value.Target == null)
                list.Add(item.Key);
        }

        for (int i = 0; i < list.Count; ++i)
        {
            m_Requests.Remove(list[i]);
        }

        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private const float GC_TIMESTEP = 30f;
    private static Timer.TimerObject m_Timer;
    private static Dictionary<string, WeakReference> m_Requests;

}
