using UnityEngine;

/// <summary>
/// Tracks one finger from Began to Ended or Canceled, moving through NONE, ACQUISITION, then
/// LONG_TAP or DRAG, and fires the matching events.
/// </summary>
public class EasyProcessor
{
    private int m_FingerId;                // the finger id of current touch

    private int m_TapCount;                // the tap count of current touch

    private float m_StartTime;              // the start timer of current touch
    private float m_ActionTime;             // the action duration of current touch

    /// <summary>
    /// Squared pixels, so a per-frame movement under 1 pixel counts as standing still.
    /// </summary>
    private const float STAY_DIST_SQR = 1.0f;           // the tolerance length from deltaPosition to ZERO
    /// <summary>
    /// Squared pixels: the finger stays "static" while within 15 pixels of where it started (15 *
    /// 15 = 225).
    /// </summary>
    private const float TOLERANCE_DIST_SQR = 225.0f;    // the tolerance distance from current position to start position
    /// <summary>
    /// Seconds the finger must be held before a long tap can start.
    /// </summary>
    private const float LONG_ACTION_TIME = 1.0f;        // the time to confirm a long action 

    private Vector2 m_StartPos;            // the start position of current touch
    private Vector2 m_Pos;                 // the current position of touch
    private Vector2 m_DeltaPos;            // the delta distance from last touch position

    private GameObject m_PickedObj;        // the object be picked up

    private GestureType m_Type;            // the action type
    /// <summary>
    /// One args object is reused for every event, so listeners must copy any values they keep.
    /// </summary>
    private EasyEventArgs m_EventArgs;     // all data of action

	/**
	 * Constructor
	 * @param fingerId
	 */
    public EasyProcessor(int fingerId)
    {
        m_FingerId = fingerId;
        m_Type = GestureType.GT_NONE;
        m_EventArgs = new EasyEventArgs();
    }

    /**
     * Return the finger id of current touch
     */
    public int FingerId
    {
        get { return m_FingerId; }
    }

	/**
	 * Process current touch action
	 * @param touch
	 */
	public bool Process(Touch touch)
    {
        m_Pos = touch.position;
        m_DeltaPos = touch.deltaPosition;
        m_TapCount = touch.tapCount;

        // Computed before Init, so on the first frame it uses the previous start time; Init then
        // resets it to zero.
        m_ActionTime = Time.realtimeSinceStartup - m_StartTime;

		// process the pick init
        if (m_Type == GestureType.GT_NONE)
        {
            Init(touch);
        }

        if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
        {
            ProcessTouch();
        }
        else
        {
            ProcessEnd();
			// return true to remove procesor
			return true;
        }
		return false;
    }
		
	/**
	 * Process the pick init
	 * @param  touch
	 */
    private void Init(Touch touch)
    {
		// start timer
        m_StartTime = Time.realtimeSinceStartup;
		m_ActionTime = 0.0f;
        // mark the start position
        m_StartPos = touch.position;
        // try to pick an object from screen point
        m_PickedObj = EasyTouch.Raycast(m_StartPos);
        // fire touch start event 
        FireEvent(EasyTouchEventType.ET_TOUCH_START);
        m_Type = GestureType.GT_ACQUISITION;
    }

	/**
	 * process touch action
	 */
    private void ProcessTouch()
    {
        // These checks run in sequence, so a state change made by an acquire step is processed in
        // the same frame.
        if (m_Type == GestureType.GT_ACQUISITION)
        {
            // Drag is tried first; if it succeeds the type is no longer ACQUISITION and the long
            // tap check is skipped.
            AcquireDrag();
            AcquireLongTap();
        }
        if (m_Type == GestureType.GT_LONG_TAP)
        {
            ProcessLongTap();
        }
        if (m_Type == GestureType.GT_DRAG)
        {
            ProcessDrag();
        }

        FireEvent(EasyTouchEventType.ET_TOUCH);
    }

	/**
	 * process the end of touch action;
	 */
    private void ProcessEnd()
    {
        switch (m_Type)
        {
            // A tap is reported only if no drag or long tap was ever acquired and the finger ended
            // within the static radius.
            case GestureType.GT_ACQUISITION:
                if (InStatic())
                {
                    // A tapCount of 0 or 1 counts as a single tap; 2 or more counts as a double
                    // tap.
                    if (m_TapCount < 2)
                    {
                        FireEvent(EasyTouchEventType.ET_SIMPLE_TAP);
                    }
                    else
                    {
                        FireEvent(EasyTouchEventType.ET_DOUBLE_TAP);
                    }
                }
                break;

            case GestureType.GT_LONG_TAP:
                FireEvent(EasyTouchEventType.ET_LONG_TAP_END);
                break;

            case GestureType.GT_DRAG:
                FireEvent(EasyTouchEventType.ET_DRAG_END);
                break;
        }
        // TOUCH_END always fires last, after any gesture-specific end event.
        FireEvent(EasyTouchEventType.ET_TOUCH_END);
    }

    /**
     * Acquire action as a long tap
     * - one finger touch
     * - in static wait time
     */
    private void AcquireLongTap()
    {
        // The hold must be at least one second long, within 15 pixels of the start, and still on
        // this frame.
        if (m_ActionTime < LONG_ACTION_TIME)    return;
        if (!InStatic())                        return;
        if (!InStand())                         return;

        FireEvent(EasyTouchEventType.ET_LONG_TAP_START);
        m_Type = GestureType.GT_LONG_TAP;
    }

    /**
     * Acquire action as a drag
     * - one finger touch
     * - in motion
     * - an object picked up
     */
    private void AcquireDrag()
    {
        if (InStatic())                         return;
        // Dragging needs an object under the start point; moving over empty space stays in
        // ACQUISITION.
        if (m_PickedObj == null)                return;

        FireEvent(EasyTouchEventType.ET_DRAG_START);
        m_Type = GestureType.GT_DRAG;
    }

	/**
	 * process the drag action 
	 */
    private void ProcessDrag()
    {
        FireEvent(EasyTouchEventType.ET_DRAG);
    }

	/**
	 * process the long tap action
	 */
    private void ProcessLongTap()
    {
        // Moving out of the static radius ends the long tap and returns to ACQUISITION, so the
        // same touch can still become a drag.
        if (!InStatic())
        {
            // wait to move after a long init
            FireEvent(EasyTouchEventType.ET_LONG_TAP_END);
            m_Type = GestureType.GT_ACQUISITION;
        }
        else
        {
            // fire long tap action 
            FireEvent(EasyTouchEventType.ET_LONG_TAP);
        }
    }

	/**
	 * Package and fires an event
	 * @param  type
	 */
    private void FireEvent(EasyTouchEventType msg)
    {
        m_EventArgs.FingerId = m_FingerId;
        m_EventArgs.PickedObj = m_PickedObj;

        m_EventArgs.StartPosition = m_StartPos;
        m_EventArgs.Position = m_Pos;
        m_EventArgs.DeltaPosition = m_DeltaPos;

        m_EventArgs.StartTime = m_StartTime;
        m_EventArgs.ActionTime = m_ActionTime;
        m_EventArgs.TapCount = m_TapCount;

        EasyTouch.Send(msg, m_EventArgs);
    }

	/**
	 * Is current action static or motion
	 */
    private bool InStatic()
    {
        return (m_Pos - m_StartPos).sqrMagnitude < TOLERANCE_DIST_SQR;
    }

    /**
     * Is current action still or not
     */
    private bool InStand()
    {
        return m_DeltaPos.sqrMagnitude < STAY_DIST_SQR;
    }
}
