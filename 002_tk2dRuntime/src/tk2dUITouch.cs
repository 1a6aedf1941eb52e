/*
 * Holds a single touch as read-only values, copied either from a UnityEngine.Touch or from
 * explicit arguments, so emulated input can be handled like device touches.
 */
using UnityEngine;

/// <summary>
/// Wrapper for touches returned by the device.
/// The finger ID for emulated mouse touches is <code>MOUSE_POINTER_FINGER_ID</code>.
/// </summary>
public struct tk2dUITouch
{
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }
	public TouchPhase phase { get; private set; }

	public const int MOUSE_POINTER_FINGER_ID = 9999;

	/// <summary>
	/// The call to this() assigns the auto-property backing fields first, which struct constructors
	/// need before the private setters can run under older C# rules.
	/// </summary>
	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this()
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}

	public tk2dUITouch(Touch touch) : this()
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}

	public override string ToString()
	{
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
