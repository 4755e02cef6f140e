using UnityEngine;

public class EasyEventArgs
{
	// index of finger
	public int FingerId;
	
	// Start position of the finger
	public Vector2 StartPosition;
	
	// position
	public Vector2 Position;
	
	// delta position
	public Vector2 DeltaPosition;
	
	// start time of action
	public float StartTime;
	
	// time since the action occurs
	public float ActionTime;
	
	// gameObject that recieved the event
	public GameObject PickedObj;
	
	// number of touch
	public int TapCount;
	
	// Pinch for pinch event only
	public float DeltaPinch;
	
	// delta angle
	public float DeltaAngle;
	
	// for swipe
	public Vector2 Offset;
	/// <summary>
	/// StartOffset is the swipe offset measured from the start position, and Offset is the swipe
	/// offset for this step.
	/// </summary>
	public Vector2 StartOffset;
}
