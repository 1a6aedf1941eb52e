/*
 * Debug title screen: on start it sets a placeholder user ID of -1, then draws three OnGUI buttons
 * that fade into the MobageLogin, DebugNetworkLogin or DebugMenu scene. m_SelectEnd stops drawing
 * after the first choice, so only one level load starts.
 */
using UnityEngine;

/// <summary>
/// デバッグ用のタイトル画面。
/// 簡易ログインか、Mobageログインのどちらかを選択し起動する。
/// </summary>
public class TitleManage : MonoBehaviour
{
	public Camera MainCamera;
	
	private bool m_SelectEnd = false;
	
	
	// Use this for initialization
	void Start()
	{
		//仮のＩＤ準備
		UserStatus.BeginEdit();
		UserStatus.systemInfo.UserID = -1;
		UserStatus.EndEdit();
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	void OnGUI()
	{
		if (m_SelectEnd) {
			return;
		}
		
		// The area is inset by 10% on each side of the screen.
		GUILayout.BeginArea(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f));
		
		// Each button is 10% of the screen height tall; the MobageLogin button is twice that.
		float h = Screen.height * 0.1f;
		if (GUILayout.Button("MobageLogin", GUILayout.Height(h*2.0f))) {
			BMApplication.FadeoutLoadLevel("MobageLogin", MainCamera);
			m_SelectEnd = true;
		}
		
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("old LOGIN", GUILayout.Height(h))) {
			BMApplication.FadeoutLoadLevel("DebugNetworkLogin", MainCamera);
			m_SelectEnd = true;
		}
		
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Debug Menu", GUILayout.Height(h))) {
			BMApplication.FadeoutLoadLevel("DebugMenu", MainCamera);
			m_SelectEnd = true;
		}
		
		GUILayout.EndArea();
	}
}
