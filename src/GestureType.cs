/// <summary>
/// The gesture a one-finger touch has turned into so far.
/// </summary>
public enum GestureType
{
    GT_NONE,
    GT_ACQUISITION,
    GT_DRAG,
    GT_LONG_TAP,
}
