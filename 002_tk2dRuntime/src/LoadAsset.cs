/*
 * Downloads one asset bundle chosen by the static Top.settings, creates a GameObject from it, and
 * shows the outcome and elapsed time in the attached GUIText. Start builds a URL for the current
 * platform, opens it through the cache or a plain download, waits for the WWW, and then waits for
 * the asynchronous asset load. OnGUI's two buttons release the download and the bundle, then go
 * back to the Top scene.
 */
using UnityEngine;
using System.Collections;

public class LoadAsset : MonoBehaviour 
{
	public string[] PrefabName;
	public string asset_path;
	
	private WWW m_WWW;
	private AssetBundle m_AssetBundle;
	private float m_StartTimeSec;
	private GUIText m_GuiText;

	IEnumerator Start () 
	{
		m_StartTimeSec = Time.time;
		
		string url = GetAssetURL();
		if (url == null)
			yield break;
		Util.Log(url);
		m_WWW = OpenStreamWWW(url);
		yield return m_WWW;
		
		m_GuiText = GetComponent<GUIText>();
		if(m_WWW == null){
			m_GuiText.text="Download Failed.";
			yield break;
		}
		m_GuiText.text="Download Complete.";
		// A finished WWW can still carry an error, so the error is checked before assetBundle is
		// read, and it replaces the earlier "Download Complete." text.
		if(m_WWW.error!=null){
			m_GuiText.text=m_WWW.error.ToString();
			yield break;
		}
		m_AssetBundle = m_WWW.assetBundle;
		// AssetNo indexes PrefabName both for the bundle file name in GetAssetURL and for the
		// asset name inside the bundle, so both must match that entry.
		Util.Log(PrefabName[Top.settings.AssetNo]);
		AssetBundleRequest request =  m_AssetBundle.LoadAsync(PrefabName[Top.settings.AssetNo], typeof(GameObject));  
		yield return request;

		if (null == request.asset) {
			m_GuiText.text="Asset is NULL.";
			yield break;
		}
		Object obj = GameObject.Instantiate(request.asset, new Vector3(0f, 0f, 0f), Quaternion.Euler(270.0f,180.0f,0.0f));
		// Elapsed time is measured from the start of Start, so it covers the download, the bundle
		// load and the instantiation.
		float end_time = Time.time - m_StartTimeSec;
		m_GuiText.text+="  SEC:"+end_time.ToString();
	}
	
	void OnDestroy()
	{
	}
	
	WWW OpenStreamWWW(string url)
	{
		// With caching on, Top.settings.Version is the cache version, and changing it makes
		// LoadFromCacheOrDownload fetch the bundle again instead of reusing the stored copy.
		if(Top.settings.UseCache)
		{
			return WWW.LoadFromCacheOrDownload(url, Top.settings.Version);
		}else{
			return new WWW(url);
		}
	}
	
	string GetAssetURL()
	{
		string platform = null;
		
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			{
				platform = "win/";
			}break;
			case RuntimePlatform.IPhonePlayer:
			{
				platform = "iOS/";
			}break;
			case RuntimePlatform.Android:
			{
				platform = "android/";
			}break;
			default:
			{
				// On other platforms the URL is null and Start stops before it touches the
				// GUIText.
				return null;
			}
		}
		
		// Example: asset_path "ab/", running on Android, with PrefabName[AssetNo] "Hero" gives
		// "ab/android/Hero.asb".
		return asset_path + platform + PrefabName[Top.settings.AssetNo] + ".asb";
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI(){
		float sizey=Screen.height*0.08f;
		GUILayout.BeginArea(new Rect(
			(Screen.width * 0.1f),
			(Screen.height * 0.1f),
			(Screen.width * 0.8f),
			(Screen.height * 0.8f)));
		GUILayout.FlexibleSpace();

		if(GUILayout.Button("BACK", GUILayout.Height(sizey))){
			if(m_WWW != null){ m_WWW.Dispose(); }
			// Unload(false) keeps objects already loaded from the bundle alive.
			if(m_AssetBundle != null){ m_AssetBundle.Unload(false); }
			BMApplication.LoadLevel("Top");
		}
		if(GUILayout.Button("CLEAR", GUILayout.Height(sizey))){
			if(m_WWW != null){ m_WWW.Dispose(); }
			// Unload(true) also destroys the assets loaded from the bundle.
			if(m_AssetBundle != null){ m_AssetBundle.Unload(true); }
			BMApplication.LoadLevel("Top");
		}
		
		GUILayout.EndArea();
		
	}
}
