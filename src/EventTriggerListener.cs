using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer and drag callbacks for any UI object, added on demand by Get. isLongTimePress tells the
/// pointer-up handlers whether the press that just ended was a long one.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public class PointerEvent : UnityEvent<PointerEventData>
    {
    }

    /// <summary>
    /// Seconds a press must be held to count as long.
    /// </summary>
    public const float LONG_PRESS_TIME = 0.5f;

    public PointerEvent onPointerDown = new PointerEvent();
    public PointerEvent onPointerUp = new PointerEvent();
    public PointerEvent onBeginDrag = new PointerEvent();
    public PointerEvent onDrag = new PointerEvent();
    public PointerEvent onEndDrag = new PointerEvent();

    public bool isLongTimePress;

    private bool m_IsPressing;
    private float m_PressTime;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// Clears every callback added to the object's listener, if it has one.
    /// </summary>
    public static void RemoveListener(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
            return;

        listener.onPointerDown.RemoveAllListeners();
        listener.onPointerUp.RemoveAllListeners();
        listener.onBeginDrag.RemoveAllListeners();
        listener.onDrag.RemoveAllListeners();
        listener.onEndDrag.RemoveAllListeners();
    }

    void Update()
    {
        if (m_IsPressing && Time.time - m_PressTime >= LONG_PRESS_TIME)
            isLongTimePress = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsPressing = true;
        m_PressTime = Time.time;
        isLongTimePress = false;
        onPointerDown.Invoke(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Measured here as well, so the answer holds even when no frame ran during the press.
        if (m_IsPressing && Time.time - m_PressTime >= LONG_PRESS_TIME)
            isLongTimePress = true;
        m_IsPressing = false;
        onPointerUp.Invoke(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onBeginDrag.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag.Invoke(eventData);
    }
}
