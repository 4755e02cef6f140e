using UnityEngine;

/// <summary>
/// Tracks a fixed pair of fingers and reports the midpoint, the finger offset, pinch and twist. The
/// pair ends as soon as either finger ends or is canceled.
/// </summary>
public class EasyTouch2Processor
{
    /// <summary>
    /// With a zero threshold, any change in distance or angle starts a pinch or twist.
    /// </summary>
    private const float MIN_PINCH_LENGTH = 0.0f;
    private const float MIN_TWIST_ANGLE = 0.0f;

    private int m_FingerId0;               // the first touch id of a multiple touch situation
    private int m_FingerId1;               // the second touch id of a multiple touch situation

    private float m_StartTime;             // the start time of current action
    private float m_ActionTime;            // the action duration of current action
    private Vector2 m_StartPos;            // the start position of a multple action
    private Vector2 m_StartOffset;         // the start deltaPosition offset between first and second touch
    private Vector2 m_Pos;                 // the current position of a multple action
    private Vector2 m_Offset;              // the current deltaPosition offset between first and second touch
    private Vector2 m_OldPos;              // the old position of a touch
    private Vector2 m_OldOffset;           // the old offset of a touch

    private GameObject m_PickedGo;         // the game object picked up by a multiple touch action

    // events product from gesture
    private bool m_Pinching;
    private bool m_Twisting;
	
    // entity data of message
    private EasyEventArgs m_EventArgs;     

    private bool m_Init;

	/**
	 * Constructor
	 * @param  fingerId0
	 * @param  fingerId1
	 */
    public EasyTouch2Processor(int fingerId0, int fingerId1)
    {
        m_FingerId0 = fingerId0;
        m_FingerId1 = fingerId1;
        m_EventArgs = new EasyEventArgs();
        m_Init = false;
    }

    /**
     * Return finger id0
     */
    public int FingerId0
    {
        get { return m_FingerId0; }
    }
	
    /**
     * Return finger id1
     */
    public int FingerId1
    {
        get { return m_FingerId1; }
    }

	/**
	 * Process the current multiple touch input
	 * @param  touch0   the first touch data
	 * @param  touch1   the second touch data
	 */
    public bool Process(Touch touch0, Touch touch1)
    {
        // The offset runs from touch1 to touch0; its length is the finger spacing, and its
        // direction gives the twist angle.
        m_Offset = touch0.position - touch1.position;
        m_Pos = (touch0.position + touch1.position) * 0.5f;
        // On the first call this uses an unset start time; Init then sets it and the time to zero.
        m_ActionTime = Time.realtimeSinceStartup - m_StartTime;

		// process the init
        if (!m_Init)
        {
            Init(touch0, touch1);
        }

		// process the touch
        if (touch0.phase != TouchPhase.Canceled && touch0.phase != TouchPhase.Ended
 && touch1.phase != TouchPhase.Canceled && touch1.phase != TouchPhase.Ended)
        {
            ProcessTouch();
        }
        else
        {
			// process the end of a multiple action
            ProcessEnd();
			// return true to remove the processor
			return true;
        }

        // keep state
        m_OldOffset = m_Offset;
        m_OldPos = m_Pos;
		// return false to keep the processor
		return false;
    }
		
	/**
	 * Init
	 */
    private void Init(Touch touch0, Touch touch1)
    {
		// init timer
        m_StartTime = Time.realtimeSinceStartup;
        m_ActionTime = 0.0f;
		// init position
        m_StartPos = (touch0.position + touch1.position) * 0.5f;
        // The old values are seeded with the start values, so the first frame reports zero delta,
        // pinch and angle.
        m_OldPos = m_StartPos;
		// init offset
        m_StartOffset = touch0.position - touch1.position;
        m_OldOffset = m_StartOffset;
        m_Offset = m_StartOffset;
		// try to pick a game object on the screen
        m_PickedGo = EasyTouch.Raycast(m_StartPos);
		// fire the start event
        FireEvent(EasyTouchEventType.ET_TOUCH2_START);
		// mark this proc with init
        m_Init = true;
    }

	/**
	 * Process touch 
	 */
    private void ProcessTouch()
    {
        ProcessPinch();
        ProcessTwist();

        FireEvent(EasyTouchEventType.ET_TOUCH2);
    }

	/**
	 * Process the end of  touch
	 */
    private void ProcessEnd()
    {
        FireEvent(EasyTouchEventType.ET_TOUCH2_END);
    }

	/**
	 * Process pinch action
	 */
    private void ProcessPinch()
    {
        float oldLength = m_OldOffset.magnitude;
		float pinchLength = m_Offset.magnitude;
		float deltaPinch = pinchLength - oldLength;

        if (m_Pinching || Mathf.Abs(deltaPinch) > MIN_PINCH_LENGTH)
        {
            // Once pinching has started, events still fire only on frames where the distance
            // actually changed.
            if (deltaPinch > 0 || deltaPinch < 0)
            {
                FireEvent(EasyTouchEventType.ET_PINCH);
            }
            m_Pinching = true;
        }
    }

    /**
    * Process twist action
    */
    private void ProcessTwist()
    {
        float deltaAngle = Vector2.Angle(m_OldOffset, m_Offset);
        if (m_Twisting || Mathf.Abs(deltaAngle) > MIN_TWIST_ANGLE)
        {
            // Vector2.Angle is unsigned, from 0 to 180, so this only skips frames with no
            // rotation.
            if (deltaAngle != 0)
            {
                FireEvent(EasyTouchEventType.ET_TWIST);
            }

            m_Twisting = true;
        }
    }

	/**
	 * Package and fires an event
	 * @param  type
	 */
    private void FireEvent(EasyTouchEventType msg)
    {
        // -1 marks the event as belonging to two fingers rather than one.
        m_EventArgs.FingerId = -1;

        m_EventArgs.StartTime = m_StartTime;
        m_EventArgs.ActionTime = m_ActionTime;

        m_EventArgs.StartOffset = m_StartOffset;
        m_EventArgs.Offset = m_Offset;

        m_EventArgs.PickedObj = m_PickedGo;

        m_EventArgs.StartPosition = m_StartPos;
        m_EventArgs.Position = m_Pos;
        m_EventArgs.DeltaPosition = m_Pos - m_OldPos;

        m_EventArgs.DeltaPinch = (m_Offset.magnitude - m_OldOffset.magnitude);

        float angle = Vector2.Angle(m_OldOffset, m_Offset);
        // The z sign of the cross product gives the direction: positive is counter-clockwise. For
        // example, going from (1,0) to (0,1) gives +90.
        m_EventArgs.DeltaAngle = (angle * Mathf.Sign(Vector3.Cross(m_OldOffset, m_Offset).z));

        EasyTouch.Send(msg, m_EventArgs);
    }
}
