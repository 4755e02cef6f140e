/*
 * Simulates up to two touches with the mouse. Finger 0 follows the left button at the cursor.
 * Finger 1 also needs left Alt and sits at the cursor mirrored through the screen centre, which
 * lets pinch and twist be tried. GetTouches updates both fingers on each call and returns null,
 * the first touch, or both, depending on how many are active.
 */
using UnityEngine;

public class SimulatorInput : EasyInput
{
    // mouse simulator
    private class MouseTouch
    {
		public Touch m_Touch;
		public bool m_Active;
        /// <summary>
        /// This is the time of the last start and is used for tap counting.
        /// </summary>
        private float m_StartTime;			
		private Vector2 m_OldPos;

		private KeyCode m_Finger2Key = KeyCode.LeftAlt;
		private float m_TapInterval = 0.3f;

		public MouseTouch(int fingerId)
        {
			m_Touch = new Touch();
			m_Touch.fingerId = fingerId;
            Deactive();
        }

        public void Update()
        {
			// A touch that was given Ended on the previous call is returned with that phase once,
			// then drops out here.
			if (m_Touch.phase == TouchPhase.Ended)
            {
                Deactive();
            }

            // update phase
            if (CheckPress()) 
            {
				Vector2 pos = GetPos();
				m_Touch.position = pos;
				// On a start this is zeroed below, because m_OldPos may still hold a position from
				// an earlier press.
				m_Touch.deltaPosition = pos - m_OldPos;
				m_OldPos = pos;

				if (CheckStart())
                {
                    m_Active = true;
					m_Touch.phase = TouchPhase.Began;
					m_Touch.deltaPosition = Vector2.zero;

                    // time count
                    if ((Time.realtimeSinceStartup - m_StartTime) > m_TapInterval)
                    {
						// A start more than m_TapInterval (0.3 s) after the previous one resets
						// the count. A quicker start raises it, so two fast clicks give tapCount
						// 2.
						m_Touch.tapCount = 0;
                    }

					m_Touch.tapCount++;
                    m_StartTime = Time.realtimeSinceStartup;
                }
                else
                {
					m_Touch.phase = TouchPhase.Moved;
                }
            }
            else if (CheckEnd()) 
            {
				m_Touch.phase = TouchPhase.Ended;
            }
        }

        private void Deactive()
        {
			m_Active = false;
        }

        private Vector2 GetPos()
        {
            Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// fingerId == 0
			if (m_Touch.fingerId == 0) {
				return mouse;
			}

			// fingerId == 1
			Vector2 center = new Vector2 (Screen.width / 2.0f, Screen.height / 2.0f);
			// For example, on an 800x600 screen, a cursor at (500,400) puts finger 1 at (300,200).
			return center * 2 - mouse;
        }

        private bool CheckPress()
        {
			// fingerId == 0
			if (m_Touch.fingerId == 0)	  return Input.GetMouseButton(0);
			// fingerId == 1
			return Input.GetMouseButton(0) && Input.GetKey(m_Finger2Key);
        }

        private bool CheckStart()
        {
			// fingerId == 0
			if (m_Touch.fingerId == 0) return Input.GetMouseButtonDown(0);
			// fingerId == 1
            return Input.GetKeyDown(m_Finger2Key) || Input.GetMouseButtonDown(0);
        }

        private bool CheckEnd()
        {
			// fingerId == 0
			if (m_Touch.fingerId == 0) return Input.GetMouseButtonUp(0);
			// fingerId == 1
			return Input.GetMouseButtonUp(0) && Input.GetKey(m_Finger2Key) || 
				   Input.GetMouseButton(0)   && Input.GetKeyUp(m_Finger2Key) || 
				   Input.GetMouseButtonUp(0) && Input.GetKeyUp(m_Finger2Key);
        }
    }
    private MouseTouch m_Touch0;						// the first touch of this mouse simulator
    private MouseTouch m_Touch1;						// the second touch of this mouse simulator

    public SimulatorInput() : base()
    {
		m_Touch0 = new MouseTouch(0);
		m_Touch1 = new MouseTouch(1);
    }

    public override Touch[] GetTouches()
    {
		m_Touch0.Update ();
		m_Touch1.Update ();
		int n = GetTouchCount ();
        if (n == 0)                                 return null;
        if (n == 1)                                 return new Touch[] { m_Touch0.m_Touch };

		return new Touch[] { m_Touch0.m_Touch, m_Touch1.m_Touch };
    }

    private int GetTouchCount()
    {
		if (m_Touch0.m_Active && m_Touch1.m_Active)     return 2;
		if (m_Touch0.m_Active || m_Touch1.m_Active)     return 1;
        return 0;
    }
}
