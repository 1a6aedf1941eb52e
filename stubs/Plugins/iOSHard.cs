// Stand-in for the native iOS device-info plugin (iOSHard). This is not an iOS device, so the OS
// version cannot be read: -1, the value its caller documents for that case.

public static class iOSHard
{
	public static int GetMajorVersion()
	{
		return -1;
	}
}
