using UnityEngine;

/// <summary>
/// Provider of input for EasyGesture
/// </summary>
public abstract class EasyInput
{
	/// <summary>
	/// Gets the touches.
	/// </summary>
	/// <returns>The touches.</returns>
	public abstract Touch[] GetTouches ();
}
