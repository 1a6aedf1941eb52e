/// <summary>
/// Keeps a frame time that ignores Time.timeScale: Update divides Time.deltaTime by timeScale
/// (0.008 at scale 0.5 gives 0.016), or, when timeScale is below 0.001, uses real elapsed time
/// capped at 0.06666667 seconds. Call Init once, then Update every frame.
/// </summary>
public static class tk2dUITime	
{
	static double lastRealTime = 0;
	static float _deltaTime = 0.0166666675f;

	public static float deltaTime { get { return _deltaTime; } }

	public static void Init()
	{
		lastRealTime = UnityEngine.Time.realtimeSinceStartup;
		_deltaTime = UnityEngine.Time.maximumDeltaTime;
	}

	public static void Update()
	{
		double newRealTime = UnityEngine.Time.realtimeSinceStartup;
		if (UnityEngine.Time.timeScale < 0.001f)
		{
			_deltaTime = UnityEngine.Mathf.Min(0.06666667f, (float)(newRealTime - lastRealTime));
		}
		else
		{
			_deltaTime = UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale;
		}

		lastRealTime = newRealTime;
	}
}
