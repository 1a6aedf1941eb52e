// Stand-in for the native progress indicator plugin (AndroidCircleIndicator): nothing is drawn here,
// it logs when it opens and closes.
using UnityEngine;

public static class AndroidCircleIndicator
{
	static bool s_Open;

	public static void Open()
	{
		if (!s_Open) Debug.Log("Indicator: open");
		s_Open = true;
	}

	public static void Close()
	{
		if (s_Open) Debug.Log("Indicator: close");
		s_Open = false;
	}
}
