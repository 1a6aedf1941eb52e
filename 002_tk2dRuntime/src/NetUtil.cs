using UnityEngine;

/// <summary>
/// Network helpers.
/// </summary>
public class NetUtil
{
	// 通信可能か
	public static bool IsNetAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
