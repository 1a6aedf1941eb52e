/*
 * Decides what happens when a feature needing a platform login is used by a player who is not
 * logged in, based on bucket pattern. Pattern A returns true with no prompt, and B shows an info
 * dialog. Other patterns create one host object whose state machine shows the info web window,
 * then opens the login window and pauses time. Completing or cancelling the login resumes time and
 * destroys the host, and completing also returns to login. RequestAny returns false only when the
 * player is already logged in.
 */
using UnityEngine;

public class MobageBucketTestLoginAny : StateBehaviour
{
	//--------------------------------------------------
	// State  : 処理の流れ
	//--------------------------------------------------
	private enum State
	{
		Confirm, // サービス名出してる確認する状態
		DispWindow,
	}

	//--------------------------------------------------
	// static 
	//--------------------------------------------------
	private static GameObject s_Instance = null;
	public static bool RequestAny()
	{
		if( PlatformAccountManager.isPlatformLogin() ) {
			return false;
		}

		// Patterns A and B return before the instance check, so only C and D create the prompt
		// object.
		switch( MobageBucketTest.GetPattern() ) {
		case MobageBucketTest.PATTERN.A:
			return true;

		case MobageBucketTest.PATTERN.B:
			SystemDialog.Open(AllText.GetString(AllText.DialogueInfo), AllText.GetString(AllText.ABTestLoginFunctionMsg));
			return true;
		}

		// A prompt already open returns true, so the caller stops.
		if( null != s_Instance ) {
			return true;
		}

		Util.Log("RequestAny");
		GameObject go = new GameObject("MobageBucketTestLoginAny");
		go.AddComponent<MobageBucketTestLoginAny>();
		s_Instance = go;
		return true;
	}
	
	//--------------------------------------------------
	// member 
	//--------------------------------------------------
	private MobageBucketInfoWindow m_InfoWindow;


	void OnLoginCompleteAny()
	{
		BMApplication.ReturnLogin();
		
		// ポーズ解除!!
		TimeScale.SetSystemScaleOne();

		Destroy(s_Instance);
		s_Instance = null;
	}


	void OnLoginCancelAny()
	{
		// ポーズ解除!!
		TimeScale.SetSystemScaleOne();
		
		Destroy(s_Instance);
		s_Instance = null;
	}

	//--------------------------------------------------
	// StateBehaivor  : 大本のステート
	//--------------------------------------------------
	protected void Start()
	{
		SetStateFuncs(
			new StateFuncs[] {
				new StateFuncs((int)State.Confirm, InitState_Confirm, ExecState_Confirm, ExitState_Confirm),
				new StateFuncs((int)State.DispWindow, InitState_DispWindow, ExecState_DispWindow, ExitState_DispWindow)
			},
			(int)State.Confirm
		);
	}
	
	/// <summary>
	/// Time is resumed here as well, so destroying the host does not leave the game paused.
	/// </summary>
	void OnDestroy()
	{
		// ポーズ解除!!
		TimeScale.SetSystemScaleOne();
		s_Instance = null;
	}
	
	void Update() 
	{
		UpdateState() ;
	}
	
	
	private void InitState_Confirm()
	{
		m_InfoWindow = gameObject.AddComponent<MobageBucketInfoWindow>();
		m_InfoWindow.OpenWindow();
	}
	private void ExecState_Confirm()
	{
		// A window that could not be added counts as finished, so the flow still reaches the login
		// window. Otherwise it waits for the window to close and for any incentive dialog to be
		// answered.
		if(null == m_InfoWindow || m_InfoWindow.isEnd)
		{
			ChangeState((int)State.DispWindow);
		}
	}
	private void ExitState_Confirm()
	{
	}
	
	private void InitState_DispWindow()
	{
		// Unlike MobageBucketTestLogin, a cancel callback is passed, so cancelling also resumes
		// time and removes the host.
		PlatformAccountManager.RequestLoginWindow(true, OnLoginCompleteAny, OnLoginCancelAny);
		TimeScale.SetSystemScaleZero();
	}
	private void ExecState_DispWindow()
	{
	}
	private void ExitState_DispWindow()
	{
	}
}
