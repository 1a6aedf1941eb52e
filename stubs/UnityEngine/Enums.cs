// Stand-in for the Unity engine (UnityEngine.dll): the enumerations the game names (with the engine's
// documented values), and the device input values AccelerationEvent and Gyroscope.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public enum TextAnchor
	{
		UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
		LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum RenderTextureFormat { ARGB32 = 0 }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	// The game only passes these on; the device here reports no acceleration events and has no gyroscope.
	public struct AccelerationEvent { }

	public sealed class Gyroscope { }
}
