/*
 * Drives the main camera from touch input through static handlers. Init subscribes them and builds
 * a ground plane at y 0, and ShutDown removes them. A one-finger drag casts the previous and
 * current touch points onto that plane and pans by their difference, a pinch moves along the
 * camera's forward axis, and each result is clamped into a fixed box. A two-finger gesture sets a
 * flag that blocks panning until it ends, and SetCamera places the camera for the current game
 * state.
 */
using UnityEngine;

public class CameraCrl
{
    /// <summary>
    /// This flag is set between Touch2Start and Touch2End so that a pinch does not also pan the
    /// camera.
    /// </summary>
    static bool						  m_IsTwoTouch;
    static Plane                      m_Ground;

    private const float ZOOM_SPEED = 1.0f;			// 推拉速度
    private const float MAX_SPEED = 25f;				// 最大速度

    /// <summary>
    /// These are the bounds of the box that each moved position is clamped into; SetCamera writes
    /// its positions directly without clamping.
    /// </summary>
    private const float MIN_HEIGHT = 5f;
    private const float MAX_HEIGHT = 18f;

    private const float MIN_X = -4f;
    private const float MAX_X = 12f;

    private const float MIN_Z = -12f;
    private const float MAX_Z = 8f;

    #region 事件监听
    public static void Init()
    {
        EventSystem.SubscribeToEvent(EventID.ET_Touch, OnCameraMove);
        EventSystem.SubscribeToEvent(EventID.ET_Pinch, OnZoomTo);
        EventSystem.SubscribeToEvent(EventID.ET_Touch2Start, OnTouch2Start);
        EventSystem.SubscribeToEvent(EventID.ET_Touch2End, OnTouch2End);
        m_Ground = new Plane(Vector3.up, Vector3.zero);
    }

    public static void ShutDown()
    {
        EventSystem.UnsubscribeFromEvent(EventID.ET_Touch, OnCameraMove);
        EventSystem.UnsubscribeFromEvent(EventID.ET_Pinch, OnZoomTo);
        EventSystem.UnsubscribeFromEvent(EventID.ET_Touch2Start, OnTouch2Start);
        EventSystem.UnsubscribeFromEvent(EventID.ET_Touch2End, OnTouch2End);
    }
    #endregion

    #region 设置摄像机位置
    public static void SetCamera()
    {
        // Each state has its own check; any other state leaves the camera where it is.
        if (GameMgr.currGameState == GameMgr.GameState.Building)
        {
            Camera.main.transform.position = new Vector3(3.6f, 9.3f, 3.0f);
            Camera.main.transform.eulerAngles = new Vector3(90, 90, 90);
        }

        if (GameMgr.currGameState == GameMgr.GameState.Normal)
        {
            Camera.main.transform.position = new Vector3(3.5f, 12.0f, -2.0f);
            Camera.main.transform.eulerAngles = new Vector3(60, 0, 0);
        }

        if (GameMgr.currGameState == GameMgr.GameState.Combat)
        {
            // The trial event takes priority; otherwise a Strike emergency pulls the camera back
            // to z -6.
            if (EventMgr.currEvent != null && EventMgr.currEvent.type == "trial")
            {
                Camera.main.transform.position = new Vector3(3.5f, 12.0f, -2.0f);
            }
            else if (EmergencyMgr.currEmergency == EmergencyType.Strike)
            {
                Camera.main.transform.position = new Vector3(3.5f, 12.0f, -6.0f);
            }
            else
            {
                Camera.main.transform.position = new Vector3(3.5f, 12.0f, -2.0f);
            }
            Camera.main.transform.eulerAngles = new Vector3(60, 0, 0);
        }
    }
    #endregion

    #region 摄像机滑动
    public static void OnCameraMove(EventID type, params object[] cookies)
    {
        if (m_IsTwoTouch)
        {
            return;
        }

        EasyEventArgs arg = (EasyEventArgs)cookies[0];

        // The previous screen point is rebuilt by subtracting this frame's delta.
        Vector2 previous = arg.Position - arg.DeltaPosition;
        Vector2 current = arg.Position;

        Vector3 move = GetOffset(previous, current);
        Vector3 pos = Camera.main.transform.position + move;
        Camera.main.transform.position = CorrectPosition(pos);
    }

    public static void OnZoomTo(EventID type, params object[] cookies)
    {
        EasyEventArgs arg = (EasyEventArgs)cookies[0];
        ZoomTo(arg.DeltaPinch);
    }

    public static void OnTouch2Start(EventID type, params object[] cookies)
    {
        m_IsTwoTouch = true;
    }

    public static void OnTouch2End(EventID type, params object[] cookies)
    {
        m_IsTwoTouch = false;
    }

    public static void MoveTo(Vector3 pos)
    {
        Camera.main.transform.position = CorrectPosition(pos);
    }

    private static void ZoomTo(float pinchDelta)
    {
        // A positive pinch delta moves the camera forward, scaled by frame time; clamping each
        // axis afterwards can push it off that line at a bound.
        Camera.main.transform.Translate(Camera.main.transform.forward * pinchDelta * Time.deltaTime * ZOOM_SPEED, Space.World);
        Camera.main.transform.position = CorrectPosition(Camera.main.transform.position);
    }

    private static Vector3 CorrectPosition(Vector3 position)
    {
        position.y = Mathf.Clamp(position.y, MIN_HEIGHT, MAX_HEIGHT);
        position.x = Mathf.Clamp(position.x, MIN_X, MAX_X);
        position.z = Mathf.Clamp(position.z, MIN_Z, MAX_Z);
        return position;
    }

    private static Vector3 GetOffset(Vector3 old, Vector3 cur)
    {
        Vector3 oldHit;
        TryGetHitPoint(old, out oldHit);
        Vector3 curHit;
        TryGetHitPoint(cur, out curHit);

        // Old minus current makes the ground follow the finger: a touch point that lands 2 units
        // further along x moves the camera 2 units back along x. Height is dropped and the step is
        // capped at 25 units.
        Vector3 delta = oldHit - curHit;
        Vector3 offset = new Vector3(delta.x, 0, delta.z);
        if (offset.magnitude > MAX_SPEED)
        {
            offset = offset.normalized * MAX_SPEED;
        }
        return offset;
    }

    private static bool TryGetHitPoint(Vector3 screenPos, out Vector3 hitPoint)
    {
		
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        float distance;
        if (m_Ground.Raycast(ray, out distance))
        {
            hitPoint = ray.GetPoint(distance);
            return true;
        }
        // A ray that never reaches the plane returns false with the origin as the point; GetOffset
        // does not read the result.
        hitPoint = Vector3.zero;
        return false;
    }
    #endregion
}
