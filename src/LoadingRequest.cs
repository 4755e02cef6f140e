/*
 * Wraps one Resources load that is either finished (an asset passed in) or pending (a
 * ResourceRequest), and hands the asset out raw or as a new instance. Synchronize is the one place
 * that copies the finished request's asset into m_Data. IsDone, GetData, GetRawObject and
 * IsExpired all go through it, so the first call after the load completes caches the asset.
 */
using UnityEngine;

public class LoadingRequest : IAsyncRequest
{
    public LoadingRequest(string name, ResourceRequest req)
    {
        m_Name = name;
        m_Request = req;
    }

    public LoadingRequest(string name, Object data)
    {
        m_Name = name;
        m_Data = data;
    }

    public override bool IsDone()
    {
        return Synchronize();
    }

    public override float Progress()
    {
        // A request built from an asset has no ResourceRequest, so it reports full progress at
        // once.
        if (m_Data != null || m_Request == null)
            return 1f;

        return m_Request.progress;
    }

    public override T GetData<T>()
    {
        if (m_Data != null)
            return m_Data as T;

        Synchronize();
        return m_Data as T;
    }

    public T GetRawObject<T>() where T : UnityEngine.Object
    {
        if (m_Data != null)
            return m_Data as T;

        Synchronize();
        return m_Data as T;
    }

    /// <summary>
    /// Each overload returns null instead of instantiating when the raw asset is missing or isn't a
    /// T.
    /// </summary>
    public T GetInstantiateObject<T>() where T : UnityEngine.Object
    {
        UnityEngine.Object rawObj = GetRawObject<T>();
        return rawObj != null ? UnityEngine.Object.Instantiate(rawObj) as T : null;
    }

    public T GetInstantiateObject<T>(Transform parent) where T : UnityEngine.Object
    {
        UnityEngine.Object rawObj = GetRawObject<T>();
        return rawObj != null ? UnityEngine.Object.Instantiate(rawObj, parent) as T : null;
    }

    public T GetInstantiateObject<T>(Vector3 position, Quaternion rotation) where T : UnityEngine.Object
    {
        UnityEngine.Object rawObj = GetRawObject<T>();
        return rawObj != null ? UnityEngine.Object.Instantiate(rawObj, position, rotation) as T : null;
    }

    public T GetInstantiateObject<T>(Transform parent, bool worldPositionStays) where T : UnityEngine.Object
    {
        UnityEngine.Object rawObj = GetRawObject<T>();
        return rawObj != null ? UnityEngine.Object.Instantiate(rawObj, parent, worldPositionStays) as T : null;
    }

    public T GetInstantiateObject<T>(Vector3 position, Quaternion rotation, Transform parent) where T : UnityEngine.Object
    {
        UnityEngine.Object rawObj = GetRawObject<T>();
        return rawObj != null ? UnityEngine.Object.Instantiate(rawObj, position, rotation, parent) as T : null;
    }

    /// <summary>
    /// A pending load never counts as expired. Once the load is done, the request is expired if no
    /// asset came back or the cached one was unloaded, since comparing a UnityEngine.Object with
    /// null is also true for destroyed objects.
    /// </summary>
    public bool IsExpired()
    {
        if (m_Request != null)
        {
            if (!m_Request.isDone)
                return false;

            Synchronize();
        }

        return m_Data == null;
    }

    private bool Synchronize()
    {
        if (m_Data != null)
            return true;

        if (m_Request != null && m_Request.isDone)
            m_Data = m_Request.asset;

        return m_Data != null;
    }

    private string m_Name;
    private UnityEngine.Object m_Data;
    private ResourceRequest m_Request;
}
