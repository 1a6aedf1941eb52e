/*
 * Combines a game speed with a system pause switch: each setter makes Time.timeScale the product
 * of the two, so a game scale of 0.5 gives 0 while paused and 0.5 again after SetSystemScaleOne.
 */
using UnityEngine;

public class TimeScale : MonoBehaviour {
	private static float s_GameScale	= 1.0f;
	private static float s_SystemScale	= 1.0f;

	public static void SetGameScale(float scl) {
		// Stored even while paused, so it takes effect once the pause ends.
		s_GameScale = scl;
		Time.timeScale	= s_SystemScale * scl;
	}
	
	public static float GetGameScale() {
		return s_GameScale;
	}

	
	public static void SetSystemScaleZero() {
		s_SystemScale	= 0.0f;
		Time.timeScale	= 0.0f;
	}
	
	public static void SetSystemScaleOne() {
		s_SystemScale	= 1.0f;
		Time.timeScale	= s_GameScale;
	}

}
