/*
 * Runs a scene change behind a camera fade: Init attaches a CameraFader to the given camera, and
 * Update steps through states, starting the fade-out once any running fade ends and loading the
 * level after the fade-out ends.
 */
using UnityEngine;

//	画面遷移のフェードアウトを行うモノ 
public class BMFadeLevelLoader : MonoBehaviour {
	
	private enum State {
		None,
		Start,
		FadeWait,
		End,
	}
	
	private	CameraFader	m_Fader = null;
	private	string		m_LevelName;
	/// <summary>
	/// Stays None if Init could not create the fader, so Update then does nothing.
	/// </summary>
	private	State		m_State;
	
	//	カメラとLoadするレベルを設定する 
	public void Init( Camera	camera, string	lv ) {
		GameObject	faderObj = new GameObject();	
		if( null == faderObj ) {
			return;
		}
        CameraFader.DisableFaderForCamera( camera );
		faderObj.name = "CameraFader";
		m_Fader = faderObj.AddComponent<CameraFader>();
		m_Fader.TargetCam = camera;
		m_Fader.FadeSec = 0.2f;
	
		m_Fader.transform.parent = transform;
		
		// Set before the fade so other code sees a scene change under way.
		GameGlobalObj.isStartChangeScene = true;

		
		m_LevelName = lv;
		m_State = State.Start;
		
	}
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		switch( m_State ) {
		//	初回はここから 
		case State.Start:
			//	フェードが終了した
			if( m_Fader.CheckFadeEnd() ) {
				// Waiting first lets an earlier fade finish before the fade-out starts.
				m_Fader.StartFadeOut();
				m_State = State.FadeWait;
			}
		break;
		
		case State.FadeWait:
			//	フェードが終わったら 
			if( m_Fader.CheckFadeEnd() ) {
				// Moving to End first makes the teardown and load run only once; End has no case
				// and stays idle.
				m_State = State.End;
				AssetBundleManager.ChangeScene();
				AssetBundleManager_Local.ChangeScene();
				GameGlobalObj.LoadLevel( m_LevelName );
			}
		break;
		}
	}
}
