/// <summary>
/// 事件系统
/// </summary>
public class EventSystem
{
    /// <summary>
    /// 事件转发
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="cookies"></param>
    public delegate void EventCallback(EventID eventID, params object[] cookies);

    /// <summary>
    /// One multicast delegate per EventID. Every id must be below EventID.Count, which sizes the
    /// array.
    /// </summary>
    private static EventCallback[] m_EventCallbacks;

    public static void Init()
    {
        m_EventCallbacks = new EventCallback[(int)EventID.Count];
    }

    public static void Shutdown()
    {
        m_EventCallbacks = null;
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="cookies"></param>
    public static void Send(EventID eventID, params object[] cookies)
    {
        // Throws if called before Init. With no subscriber, nothing happens.
        EventCallback cb = m_EventCallbacks[(int)eventID];
        if (cb != null)
        {
            cb.Invoke(eventID, cookies);
        }
    }

    /// <summary>
    /// 订阅事件
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="callback"></param>
    public static void SubscribeToEvent(EventID eventID, EventCallback callback)
    {
        // Subscribing the same callback twice makes it run twice per Send; each -= removes one
        // copy.
        m_EventCallbacks[(int)eventID] += callback;
    }

    /// <summary>
    /// 反订阅事件
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="callback"></param>
    public static void UnsubscribeFromEvent(EventID eventID, EventCallback callback)
    {
        m_EventCallbacks[(int)eventID] -= callback;
    }
}
