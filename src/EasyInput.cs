using UnityEngine;

/// <summary>
/// Provider of input for EasyTouch
/// </summary>
public abstract class EasyInput
{
	/// <summary>
	/// Gets the touches.
	/// </summary>
	/// <returns>The touches.</returns>
	public abstract Touch[] GetTouches ();
}
