/*
 * Menu for the asset load test. It edits the static Top.settings that LoadAsset reads, cycles the
 * asset index and the cache version, toggles caching, and loads the WWWTest scene. Only the first
 * Start in the process sets default values, so choices made here survive a trip to the loading
 * scene and back.
 */
using UnityEngine;

public class Top : MonoBehaviour {
	public struct SSettings{
		public bool UseCache;
		public int AssetNo;
		public int Version;
	}
	
	/// <summary>
	/// Static, so LoadAsset can read it and the values persist across scene loads.
	/// </summary>
	public static SSettings settings;
	
	public int AssetNum;
	public int VersionMax;

	// Use this for initialization
	private static bool first_setting=true;
	void Start () {
		// first_setting is static too, so later Start calls keep the current settings instead of
		// resetting them.
		if(first_setting){
			settings.AssetNo=0;
			settings.UseCache=true;
			settings.Version=0;
			first_setting=false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI(){
		float sizey=Screen.height*0.1f;
		GUILayout.BeginArea(new Rect(
			(Screen.width * 0.1f),
			(Screen.height * 0.1f),
			(Screen.width * 0.8f),
			(Screen.height * 0.8f)));
		
		if(GUILayout.Button("Load Asset", GUILayout.Height(sizey))){
			BMApplication.LoadLevel("WWWTest");
		}
		
		GUILayout.BeginHorizontal(GUILayout.Height(sizey));
		if(GUILayout.Button("AssetNO", GUILayout.Height(sizey))){
			// Wraps to 0 at AssetNum, so AssetNum 3 cycles 0, 1, 2, 0. Version wraps the same way
			// at VersionMax.
			settings.AssetNo++;
			if(AssetNum <= settings.AssetNo){
				settings.AssetNo=0;
			}
		}
		GUILayout.Label(settings.AssetNo.ToString(), GUILayout.Height(sizey));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal(GUILayout.Height(sizey));
		if(GUILayout.Button("Version", GUILayout.Height(sizey))){
			settings.Version++;
			if(VersionMax <= settings.Version){
				settings.Version=0;
			}
		}
		GUILayout.Label(settings.Version.ToString(), GUILayout.Height(sizey));
		GUILayout.EndHorizontal();
		
		
		settings.UseCache = GUILayout.Toggle(settings.UseCache, "Use Cache", GUILayout.Height(sizey*2.0f));
		
		
		GUILayout.EndArea();
		
	}
}
