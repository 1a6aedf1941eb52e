/*
 * Prompts a player who is not logged in to the platform account to log in, but only for bucket
 * pattern B. RequestTutorialEnd creates a single host object with this behaviour. Its state
 * machine shows an info dialog, moves on once the dialog is answered, then opens the login window
 * and pauses time. When login completes, time resumes, the app returns to login, and the host
 * object is destroyed, which clears s_Instance.
 */
using UnityEngine;


public class MobageBucketTestLogin : StateBehaviour
{
	//--------------------------------------------------
	// State  : 処理の流れ
	//--------------------------------------------------
	private enum State
	{
		Confirm, // サービス名出してる確認する状態
		DispWindow,
	}

	private static GameObject s_Instance = null;
	public static void RequestTutorialEnd()
	{
		// 前に呼び出されていたら何もしない	// すでにFBログイン済みなら実行しない
		if( PlatformAccountManager.isPlatformLogin() ) {
			return;
		}

		if( MobageBucketTest.GetPattern() != MobageBucketTest.PATTERN.B ) {
			return;
		}

		// s_Instance blocks a second prompt while one exists. OnDestroy clears it.
		if( null != s_Instance ) {
			return;
		}
		Util.Log("RequestTutorialEnd");
		GameObject go = new GameObject("MobageBucketTestLoginAny");
		go.AddComponent<MobageBucketTestLogin>();
		s_Instance = go;
	}
	
	//--------------------------------------------------
	// StateBehaivor  : 大本のステート
	//--------------------------------------------------
	protected void Start()
	{
		// Confirm is the starting state. Each state is given init, exec and exit functions.
		SetStateFuncs(
			new StateFuncs[] {
				new StateFuncs((int)State.Confirm, InitState_Confirm, ExecState_Confirm, ExitState_Confirm),
				new StateFuncs((int)State.DispWindow, InitState_DispWindow, ExecState_DispWindow, ExitState_DispWindow)
			},
			(int)State.Confirm
		);
	}
	
	void OnDestroy()
	{
		s_Instance = null;
	}
	
	void OnLoginCompleteTutorialEnd()
	{
		// ポーズ解除!!
		TimeScale.SetSystemScaleOne();
		
		BMApplication.ReturnLogin();
		
		Destroy(s_Instance);
		s_Instance = null;
	}
	
	void Update() 
	{
		UpdateState() ;
	}
	
	
	private void InitState_Confirm()
	{
		string title = AllText.GetString(AllText.DialogueInfo);
		string msg = TemporaryUserMsg.GetMsg(0);
		SystemDialog.Open(title, msg);
	}
	private void ExecState_Confirm()
	{
		if(SystemDialog.GetResult() != SystemDialog.RESULT.NONE)
		{
			ChangeState((int)State.DispWindow);
		}
	}
	private void ExitState_Confirm()
	{
	}
	
	private void InitState_DispWindow()
	{
		PlatformAccountManager.RequestLoginWindow(false, new PlatformAccountManager.CallbackLoginComplete(OnLoginCompleteTutorialEnd),null);
		// Time stays paused while the login window is up. In this class, only
		// OnLoginCompleteTutorialEnd resumes it.
		TimeScale.SetSystemScaleZero();
	}
	private void ExecState_DispWindow()
	{
	}
	private void ExitState_DispWindow()
	{
	}
}
