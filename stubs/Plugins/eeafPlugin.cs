// Stand-in for the native ad-conversion tracking plugin (eeafPlugin): nothing is reported anywhere,
// each event is only logged.
using UnityEngine;

public static class eeafPlugin
{
	public static void ADINIT()
	{
		Debug.Log("eeaf: ADINIT");
	}

	public static void CPI(string csid, string urlScheme, string option, string userId)
	{
		Debug.Log("eeaf: CPI " + csid + " " + urlScheme + " " + option + " user " + userId);
	}

	public static void CPA(string csid, string cp, string userId, string sales)
	{
		Debug.Log("eeaf: CPA " + csid + " cp " + cp + " user " + userId + " sales " + sales);
	}

	public static void DAU(string csid)
	{
		Debug.Log("eeaf: DAU " + csid);
	}
}
