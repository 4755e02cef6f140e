/// <summary>
/// Gestures raised by the touch processors; EasyTouch.Send maps each to an EventID.
/// </summary>
public enum EasyTouchEventType
{
    ET_TOUCH_START,
    ET_TOUCH,
    ET_TOUCH_END,
    ET_SIMPLE_TAP,
    ET_DOUBLE_TAP,
    ET_LONG_TAP_START,
    ET_LONG_TAP,
    ET_LONG_TAP_END,
    ET_DRAG_START,
    ET_DRAG,
    ET_DRAG_END,
    ET_TOUCH2_START,
    ET_TOUCH2,
    ET_TOUCH2_END,
    ET_PINCH,
    ET_TWIST,
}
