using UnityEngine;

public class MonsterAssetBundleLoader : AssetBundleLoader
{
	// 種族ディレクトリ名
	static string[] s_TypeDirName = { "WV", "WO", "HR", "BD", "BF", "DR",
																		"WV", "WO", "HR", "BD", "BF", "DR", };
	
	public static string GetResourceName(MonsterData data)
	{
		string base_dir = s_TypeDirName[data.BaseType];
		string num = data.ModelNo.ToString("D2");
		string resource_name = base_dir + num;
		return resource_name;
	}

	public void StartDownload(MonsterData data)
	{
		if(null == data)	{	return;	}
		
		string base_dir = s_TypeDirName[data.BaseType];
		string num = data.ModelNo.ToString("D2");

		string url = string.Empty;
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
		url = "file://" + Application.dataPath + "/StreamingAssets/win/Monster/";
#elif UNITY_ANDROID
        url = "jar:file://" + Application.dataPath + "!/assets/android/Monster/";
#elif UNITY_IPHONE
		url = "file://" + Application.dataPath + "/Raw/ios/Monster/";
#endif
		url += base_dir + "/" + base_dir + num + ".asb";
		
		string resource_name = base_dir + num;
		
		this.StartDownload(url, resource_name);
	}
}
