/*
 * Debug launcher with buttons that each load one scene through BMApplication.LoadLevel.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour {
	/// <summary>
	/// Set after any choice so no more buttons draw or fire while the chosen level loads.
	/// </summary>
	bool	m_SelectEnd;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	void OnGUI()
	{
		if( m_SelectEnd ){
			return;
		}

		GUILayout.BeginArea(new Rect(Screen.width*0.1f, Screen.height*0.1f, Screen.width*0.8f, Screen.height*0.8f));
		// Each button is a tenth of the screen height; seven fit inside the area, which is 80% of
		// the height.
		float height = Screen.height * 0.1f;
		
		if (GUILayout.Button("Hello Mobage", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("HelloMobage");
			m_SelectEnd = true;
		}
		if (GUILayout.Button("Monster Viewer", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("MonsterViewer");
			m_SelectEnd = true;
		}
		if (GUILayout.Button("Monster Cutin Viewer", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("MonsterCutinViewer");
			m_SelectEnd = true;
		}
		if (GUILayout.Button("Effect Viewer", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("EffectViewer");
			m_SelectEnd = true;
		}
		if (GUILayout.Button("BattleTest", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("DebugBattleSetting");
			m_SelectEnd = true;
		}
		
		if (GUILayout.Button("SystemDialog", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("DebugSystemWindow");
			m_SelectEnd = true;
		}
		
		if (GUILayout.Button("Title", GUILayout.Height(height*1))) {
			BMApplication.LoadLevel("Title");
			m_SelectEnd = true;
		}
		GUILayout.EndArea();
	}
}
