// Stand-in for the Unity engine (UnityEngine.dll): Input, the device's touch screen, keys and sensors. The
// host gives no device input but a key it presses (EngineLoop.PressKey): no touch, no button, the mouse at the origin, the device lying still.
namespace UnityEngine
{
	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static bool s_MultiTouch = true;
		static IMECompositionMode s_ImeMode;
		static Vector2 s_CompositionCursorPos;
		static readonly Gyroscope s_Gyro = new Gyroscope();
		// A device key (the Android back key is Escape) the host pressed: down for the next frame only.
		static readonly System.Collections.Generic.HashSet<KeyCode> s_KeysDown = new System.Collections.Generic.HashSet<KeyCode>();
		static readonly System.Collections.Generic.HashSet<KeyCode> s_KeysPressed = new System.Collections.Generic.HashSet<KeyCode>();
		internal static void PressKey(KeyCode key) { s_KeysPressed.Add(key); }
		internal static void BeginFrame() { s_KeysDown.Clear(); s_KeysDown.UnionWith(s_KeysPressed); s_KeysPressed.Clear(); }

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool multiTouchEnabled { get { return s_MultiTouch; } set { s_MultiTouch = value; } }

		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return s_KeysDown.Count > 0; } }
		public static string inputString { get { return ""; } }
		public static bool GetKey(string name) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static string[] GetJoystickNames() { return new string[0]; }
		public static void ResetInputAxes() { }

		// Lying flat, face up: gravity along -z.
		public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
		public static int accelerationEventCount { get { return 0; } }
		public static AccelerationEvent[] accelerationEvents { get { return new AccelerationEvent[0]; } }
		public static Gyroscope gyro { get { return s_Gyro; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }

		public static IMECompositionMode imeCompositionMode { get { return s_ImeMode; } set { s_ImeMode = value; } }
		public static string compositionString { get { return ""; } }
		public static Vector2 compositionCursorPos { get { return s_CompositionCursorPos; } set { s_CompositionCursorPos = value; } }

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_MultiTouch = true;
			s_ImeMode = IMECompositionMode.Auto;
			s_CompositionCursorPos = Vector2.zero;
			s_KeysDown.Clear();
			s_KeysPressed.Clear();
		}
	}

	public struct Touch
	{
		int m_FingerId;
		Vector2 m_Position, m_DeltaPosition;
		float m_DeltaTime;
		TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_DeltaPosition; } }
		public float deltaTime { get { return m_DeltaTime; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	// The on-screen keyboard: it opens with the text the host typed (EngineLoop.Type), if any, and closes on
	// the next frame, as if the player pressed Done.
	public sealed class TouchScreenKeyboard
	{
		readonly string m_Text;
		readonly int m_OpenFrame;
		bool m_Active = true;

		TouchScreenKeyboard(string text) { m_Text = text; m_OpenFrame = EngineLoop.FrameCount; }

		public static bool hideInput { get; set; }
		public static TouchScreenKeyboard Open(string text)
		{
			string typed = EngineLoop.TakeTyped();
			return new TouchScreenKeyboard(typed ?? text ?? "");
		}
		public string text { get { return m_Text; } }
		public bool active
		{
			get { return m_Active && EngineLoop.FrameCount == m_OpenFrame; }
			set { m_Active = value; }
		}
	}
}
