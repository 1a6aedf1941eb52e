/*
 * Debug screen showing the current user's profile fields as label and text-field rows, with a HOME
 * button. onGetCurrentUserComplete stores the user and starts a coroutine that downloads the
 * thumbnail into this object's GUITexture. Until it is called, only the heading and button are
 * drawn.
 */
using UnityEngine;
using System.Collections;

public class DebugMobageProfile : MonoBehaviour {
	public	GUISkin		GuiSkin = null;

	MobageUser	m_UserData;
	
	// Use this for initialization
	void Start () {
	}

	public void onGetCurrentUserComplete(MobageUser user){
		m_UserData = user;
		StartCoroutine(UpdateProfileTexture());
	}

	public void onGetCurrentUserError(MobageError error)
	{
		Util.Log(error.description);
	}

	void OnGUI()
	{
		GUI.skin = GuiSkin;
		GUILayout.BeginArea(new Rect( Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f ));

		float height = Screen.height * 0.05f;
		GUILayout.Label( "モバゲー", GUILayout.Height( height ) );
		
		if( null != m_UserData ){
			DispText( "id", m_UserData.id );
			DispText( "displayName", m_UserData.displayName );
			DispText( "nickname", m_UserData.nickname );
			DispText( "aboutMe", m_UserData.aboutMe );
			DispText( "age", m_UserData.age.ToString() );
			DispText( "birthday", m_UserData.birthday );
			DispText( "gender", m_UserData.gender );
			DispText( "hasApp", m_UserData.hasApp.ToString() );
			DispText( "thumbnailUrl", m_UserData.thumbnailUrl );
			DispText( "jobType", m_UserData.jobType );
			DispText( "bloodType", m_UserData.bloodType );
			DispText( "ageRestricted", m_UserData.ageRestricted.ToString() );
		}


		if (GUILayout.Button("HOME", GUILayout.Height(Screen.height * 0.08f))) {
			BMApplication.LoadLevel("HomeMain");
		}
		GUILayout.EndArea();
	}
	
	void DispText( string element_name, string text ){
		float height = Screen.height * 0.05f;
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * 0.6f));
		GUILayout.Label(element_name, GUILayout.Height(height));
		// TextField's return value is discarded, so the field only displays the value and edits do
		// not persist.
		GUILayout.TextField(text, GUILayout.Width(Screen.width * 0.4f));
		GUILayout.EndHorizontal();
	}
			
	private IEnumerator UpdateProfileTexture(){
		// プロフィールをダウンロードするためにテクスチャを持つ
		WWW www = new WWW(m_UserData.thumbnailUrl);
		// Yielding the WWW suspends the coroutine until the download finishes.
		yield return www;
		// Requires a GUITexture component on this GameObject.
		GetComponent<GUITexture>().texture = www.texture;
	}
	
}
