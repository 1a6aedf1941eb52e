/*
 * Measures the frame rate over windows of at least 0.25 s of real time and draws the value near
 * the bottom-right corner. When fpsdebug is on, three buttons reset the counter and store a new
 * target rate. Only the first instance survives scene loads, and later copies destroy themselves.
 * FrameRate returns that instance's value, or 60 when no instance exists.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public class FPS : MonoBehaviour
{
	private static FPS instance = null;
	private const float INTERVAL = 0.25f;

	public GUIStyle strstyle;
	private float framerate = 60;
	private float setframerate = 60;

	private float old;
	private int frame;

	public bool fpsdebug = false;

	void Awake()
	{
		if( instance == null)
		{
			instance = gameObject.GetComponent<FPS>();
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			DestroyObject( gameObject);
		}
	}

	void Start()
	{
		old = Time.realtimeSinceStartup;
	}

	void Update ()
	{
		frame++;
		
		float now = Time.realtimeSinceStartup;
		float tim = now - old;
		if (tim >= INTERVAL)
		{
			// For example, 16 frames over 0.26 s gives about 61.5.
			framerate = frame / tim;
			old = Time.realtimeSinceStartup;
			frame = 0;
		}
	}

	private void UpdateFramerateCtrl(float tim)
	{
		while (true)
		{
			framerate = frame / tim;
			if (framerate > setframerate)
			{
				Stopwatch sw = new Stopwatch();
				sw.Start();
				Thread.Sleep(16);
				sw.Stop();
				float tp = (float) sw.ElapsedTicks / Stopwatch.Frequency;
				tim += tp;
			}
			else
			{ //framerateがsetframerateになるまで 待ち時間を+Thread.Sleepする. 
				break;
			}
		}
	}

	private void OnGUI()
	{ //FPSボタンとそのフレームレート数値をテキストで表示する. FPSボタンを押す事で、フレームレートが切り替わる.  
		if( fpsdebug) // デバッグコード
		{
			GUILayout.BeginArea(new Rect(Screen.width-100, Screen.height-150, 50, 50));
			if (GUILayout.Button ("10FPS"))
			{
				ResetFrameRate(10);
			}
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(Screen.width-100, Screen.height-120, 50, 50));
			if (GUILayout.Button ("30FPS"))
			{
				ResetFrameRate(30);
			}
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(Screen.width-100, Screen.height-90, 50, 50));
			if (GUILayout.Button ("60FPS"))
			{
				ResetFrameRate(60);
			}
			GUILayout.EndArea();
		}
		string fps_string = framerate.ToString();
		// The label's size comes from measuring the string in strstyle.
		Rect cDisRect = new Rect(Screen.width-100, Screen.height-40, strstyle.CalcSize(new GUIContent(fps_string)).x, strstyle.CalcSize(new GUIContent(fps_string)).y);
		GUI.Label(cDisRect, fps_string, strstyle);
	}

	private void ResetFrameRate(float rate)
	{ //フレームレートを変更する. 
		frame = 0;
		old = Time.realtimeSinceStartup; 
		setframerate = rate;
	}
	
	public static float FrameRate()
	{
		if(instance)
		{
			return instance.framerate;
		}
		return 60;
	}
}
