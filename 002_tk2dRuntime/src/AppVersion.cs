/// <summary>
/// Holds a three-part version number that the constructor sets, and formats it as
/// major.minor.build, for example 1.2.3.
/// </summary>
public class AppVersion
{
	public int major = 0;	//ビルド段階毎の加算
	public int minor = 0;	//サーバの値と一緒
	public int build = 0;	//「Ver.」の末尾の値
	
	public AppVersion(int _major, int _minor, int _build)
	{
		major = _major; minor = _minor; build = _build;
	}

	override public string ToString()
	{
		return major.ToString() + "." + minor.ToString() + "." + build.ToString();
	}
}
