using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Static entry point: feeds touches to per-finger processors and to one two-finger processor. Init
/// must be called before Update.
/// </summary>
public class EasyTouch
{
    private const int FINGERS_CAPACITY = 10;        // capacity of <processors>

    private static LayerMask m_Mask;                // the layer mask of raycast
    private static Camera m_Camera;			        // the interactive scene camera
    private static List<EasyProcessor> m_Processors;// all touch processors
    private static EasyTouch2Processor m_Touch2Processor;   // the process of multiple touch => gesture 
    private static EasyInput m_Input;               // the input system entry
    private static bool m_Enabled;                  // the enabler for update touch and mouse input

    private static List<RaycastResult> m_RaycastResults; // the raycast results of UI test

    /**
     * Init easytouch
     */
    public static void Init()
    {
        m_Processors = new List<EasyProcessor>(FINGERS_CAPACITY);
        m_RaycastResults = new List<RaycastResult>();
        m_Enabled = true;
        // mobile input
        m_Input = new MobileInput();
        // Raycast picks only objects on these named layers; if a layer is missing it adds no bits
        // to the mask.
        m_Mask = LayerMask.GetMask("Model", "Ground", "UI");
    }

    /**
     * Shutdown easytouch
     */
    public static void Shutdown()
    {
        m_Enabled = false;
        m_Mask = 0;
        m_Input = null;
        m_Camera = null;
        m_Processors = null;
        m_Touch2Processor = null;
        m_RaycastResults = null;
    }

    /**
     * Update and receive touches from input system every frame
     */
    public static void Update()
    {
        if (!m_Enabled) return;

        Touch[] touches = m_Input.GetTouches();
        // A null array means no touches at all, so every gesture in progress is dropped and no end
        // events are fired.
        if (touches == null)
        {
            m_Processors.Clear();
            m_Touch2Processor = null;
            return;
        }

        ProcessTouch(touches);

        // Single-finger processing runs first, so each touch produces its one-finger events before
        // the two-finger events in the same frame.
        ProcessMultipleTouch(touches);
    }

	/**
	 * Process single touch
	 */
    private static void ProcessTouch(Touch[] touches)
    {
        // traverse the update touches, and receive or update all existent processors
        for (int i = 0; i < touches.Length; i++)
        {
            int fingerId = touches[i].fingerId;
            EasyProcessor processor = GetProcessor(m_Processors, fingerId);

            // if 
            //     1. no existent processor
            // and
            //     2. this touch has an initial touch phase
            // and 
            //     3. this touch is not on UI     
            // create 
            //     new processor for receiving new touch
            if (processor == null)
            {
                // Only a finger that begins off the UI gets a processor; a finger joining
                // mid-touch, or one starting on UI, is ignored for its whole life.
                if (touches[i].phase != TouchPhase.Began) continue;
                if (IsScreenPositionOverUI(touches[i].position)) continue;

                processor = new EasyProcessor(fingerId);
                m_Processors.Add(processor);
            }

            if (processor.Process(touches[i]))
            {
                m_Processors.Remove(processor);
            }

        }

        // remove outside existent processors
        for (int m = m_Processors.Count - 1; m >= 0; m--)
        {
            bool isInside = false;
            for (int n = 0; n < touches.Length; n++)
            {
                if (touches[n].fingerId != m_Processors[m].FingerId) continue;
                isInside = true;
                break;
            }

            if (isInside == false)
            {
                m_Processors.RemoveAt(m);
            }
        }
    }

	/**
	 * Process multiple touches
	 */
    private static void ProcessMultipleTouch(Touch[] touches)
    {
        int mt0 = -1;       // index in currently update array
        int mt1 = -1;       // index in currently update array

        // find and update two touches comfortable with the processor
        if (m_Touch2Processor != null)
        {
            // traverse all update touches
            for (int i = 0; i < touches.Length; i++)
            {
                // Matched by finger id, because the touches' order in the array can change between
                // frames.
                if (touches[i].fingerId == m_Touch2Processor.FingerId0)
                {
                    mt0 = i;
                }
                if (touches[i].fingerId == m_Touch2Processor.FingerId1)
                {
                    mt1 = i;
                }
            }
        }

        // ensure that the processor is available
        if (mt0 == -1 || mt1 == -1)
        {
            m_Touch2Processor = null;
        }

        // new or update processor
        if (m_Touch2Processor == null && touches.Length >= 2)
        {
            if ( IsScreenPositionOverUI( touches[0].position )|| IsScreenPositionOverUI(touches[1].position) )    return;
            m_Touch2Processor = new EasyTouch2Processor(touches[0].fingerId, touches[1].fingerId);
            mt0 = 0;
            mt1 = 1;
        }

        if (m_Touch2Processor != null)
        {
			// return true to destroy the processor.
            if (m_Touch2Processor.Process(touches[mt0], touches[mt1]))
            {
                m_Touch2Processor = null;
            }
        }
    }

	/**
	 * Return an indexed processor
	 */
    private static EasyProcessor GetProcessor(List<EasyProcessor> processor, int fingerId)
    {
        for (int i = 0; i < m_Processors.Count; i++)
        {
            if (m_Processors[i].FingerId == fingerId)
            {
                return m_Processors[i];
            }
        }
        return null;
    }

	/**
	 * Test picking the screen position over UI
	 */
    private static bool IsScreenPositionOverUI(Vector2 position)
    {
        UnityEngine.EventSystems.EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
        if (eventSystem != null)
        {
            PointerEventData eventData = new PointerEventData(eventSystem);
            eventData.position = position;

            // RaycastAll fills the shared results list, so any hit from an active raycaster counts
            // as over UI.
            eventSystem.RaycastAll(eventData, m_RaycastResults);
            if (m_RaycastResults.Count > 0) return true;
            else return false;
        }
        return false;
    }

    // The public interfaces

    /**
	  * Sets the enabled
	  * @param  enabled
	  */
    public static void SetEnabled(bool enabled)
    {
        m_Enabled = enabled;
    }
	
	/**
	 * Set the main camera
	 * @param  camera 
	 */
	public static void SetMainCamera( Camera camera )
	{
		m_Camera = camera;
	}

	/**
	 * Sets the layer mask
	 * @param  mask
	 */
	public static void SetLayerMask( LayerMask mask )
	{
		m_Mask = mask;
	}

	/**
     * Ray-pick the game object
     * @param position the screen point to be picked
     * @return the picked game object, or null
     */
    public static GameObject Raycast(Vector2 position)
    {
        // Picking returns nothing until SetMainCamera has been called.
        if (m_Camera == null)       return null;

        Ray ray = m_Camera.ScreenPointToRay(position);
        RaycastHit hit;
        // Returns only the nearest hit within the layer mask.
        if (Physics.Raycast(ray, out hit, float.MaxValue, m_Mask))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    /// <summary>
    /// To send an event 
    /// </summary>
    /// <param name="eventType"></param>
    /// <param name="args"></param>
    public static void Send(EasyTouchEventType eventType, EasyEventArgs args)
    {
        switch (eventType)
        {
            case EasyTouchEventType.ET_TOUCH_START:
                EventSystem.Send(EventID.ET_TouchStart, new object[] { args });
                break;
            case EasyTouchEventType.ET_TOUCH:
                EventSystem.Send(EventID.ET_Touch, new object[] { args });
                break;
            case EasyTouchEventType.ET_TOUCH_END:
                EventSystem.Send(EventID.ET_TouchEnd, new object[] { args });
                break;
            case EasyTouchEventType.ET_SIMPLE_TAP:
                EventSystem.Send(EventID.ET_SimpleTap, new object[] { args });
                break;
            case EasyTouchEventType.ET_DOUBLE_TAP:
                EventSystem.Send(EventID.ET_DoubleTap, new object[] { args });
                break;
            case EasyTouchEventType.ET_LONG_TAP_START:
                EventSystem.Send(EventID.ET_LongTapStart, new object[] { args });
                break;
            case EasyTouchEventType.ET_LONG_TAP:
                EventSystem.Send(EventID.ET_LongTap, new object[] { args });
                break;
            case EasyTouchEventType.ET_LONG_TAP_END:
                EventSystem.Send(EventID.ET_LongTapEnd, new object[] { args });
                break;
            case EasyTouchEventType.ET_DRAG_START:
                EventSystem.Send(EventID.ET_DragStart, new object[] { args });
                break;
            case EasyTouchEventType.ET_DRAG:
                EventSystem.Send(EventID.ET_Drag, new object[] { args });
                break;
            case EasyTouchEventType.ET_DRAG_END:
                EventSystem.Send(EventID.ET_DragEnd, new object[] { args });
                break;
            case EasyTouchEventType.ET_TOUCH2_START:
                EventSystem.Send(EventID.ET_Touch2Start, new object[] { args });
                break;
            case EasyTouchEventType.ET_TOUCH2:
                EventSystem.Send(EventID.ET_Touch2, new object[] { args });
                break;
            case EasyTouchEventType.ET_TOUCH2_END:
                EventSystem.Send(EventID.ET_Touch2End, new object[] { args });
                break;
            case EasyTouchEventType.ET_PINCH:
                EventSystem.Send(EventID.ET_Pinch, new object[] { args });
                break;
            case EasyTouchEventType.ET_TWIST:
                EventSystem.Send(EventID.ET_Twist, new object[] { args });
                break;
        }
    }
}
