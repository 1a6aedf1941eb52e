/// <summary>
/// Static wrappers that log and forward install, conversion and daily-activity events to eeafPlugin
/// with the fixed ID and the user ID from UserStatus. CPI calls ADINIT only while the PlayerPrefs
/// key LOCAL_KEY is absent, then sets and saves that key so later calls skip it.
/// </summary>
public static class BMeeLine
{
	public const string LOCAL_KEY			= "FSPARAMF";
	public const string URL_SCHEME       	= "YOUR_URL_SCHEME";
	public const string EELINE_CSID      	= "YOUR_EELINE_CSID";
	
	public static void CPI()
	{
		Util.Log("call eeLine CPI");
		
		if(!UnityEngine.PlayerPrefs.HasKey(LOCAL_KEY))
		{
			eeafPlugin.ADINIT();
			UnityEngine.PlayerPrefs.SetInt(LOCAL_KEY,1);
			UnityEngine.PlayerPrefs.Save();
		}
		eeafPlugin.CPI(EELINE_CSID, URL_SCHEME, string.Empty, UserStatus.systemInfo.UserID.ToString());
	}
	
	public static void CPA( string cp, string sales )
	{
		Util.Log("call eeLine CPA CP_" + cp + " Sales:" + sales);
		
		eeafPlugin.CPA(EELINE_CSID, cp, UserStatus.systemInfo.UserID.ToString(), sales);
	}
	
	public static void DAU()
	{
		Util.Log("call eeLine DAU");
		
		eeafPlugin.DAU( EELINE_CSID );
	}
}
