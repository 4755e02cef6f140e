/*
 * Supplies the device's current touches directly from Unity's Input.touches.
 */
using UnityEngine;

public class MobileInput : EasyInput
{
    public MobileInput() : base()
    {
    }

    public override Touch[] GetTouches()
    {
        return Input.touches;
    }
}
