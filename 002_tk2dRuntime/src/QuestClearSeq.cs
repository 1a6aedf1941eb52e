/*
 * Runs the quest-clear sequence as a state machine driven by Update. Init registers the handlers
 * and starts in WaitWeb, whose init posts the completion request through an added AppWeb
 * component. The success and error callbacks only store the parsed result or an error number.
 * WaitWeb_Exec polls those fields and moves on to ErrorWeb, to the battle result window, or
 * straight to the clear animation. The animation leads to the loot screen, then to the helper
 * screen when the response carries a guest, and End raises the flag the caller reads through
 * IsEnd; meanwhile FadeBgm dips a volume ratio that callers read through GetBgmRatio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//================.
/// <summary>
/// クエストクリア時のシーケンス.
/// </summary>
//================.
public class QuestClearSeq : StateBehaviour
{
	/// <summary>
	/// Instantiated on each entry to InAnim; it must carry an Animation holding the clips
	/// ResultComp_01 and ResultComp_02.
	/// </summary>
	public GameObject ResultQuestCompAnimPrefab;
	
	public QuestClear_Complete Prefab_Complete;
	public QuestClear_RequestFriend Prefab_RequestFriend;
	/// <summary>
	/// Spawned by Start only when no object named WindowManage exists in the scene.
	/// </summary>
	public WindowManage	WindowManagePrefab;

	private GameObject m_ResultQuestCompAnimUI;
	private QuestClear_Complete m_Complete;
	private QuestClear_RequestFriend m_RequestFriend;
	private Animation m_Anim;

	// For Mentor Window
	private Camera GuiCamera;
	/// <summary>
	/// Set only through Init. It is used here for the TutorialBattle_02 mentor and passed on to the
	/// loot screen, which uses it in TutorialBattle_01, so tutorial runs need it supplied.
	/// </summary>
	private MentorWindow m_MentorWindowPrefab;
	private MentorWindow m_MentorWindow;

	//---------------.
	// データ.
	private bool m_InitFlag              = false;
	/// <summary>
	/// Set only by End_Init, and nothing resets it afterwards.
	/// </summary>
	private bool m_EndFlag               = false;
	/// <summary>
	/// Null until InfoSuccess parses the response. WaitWeb_Exec takes a non-null value as the sign
	/// of success, and every later state reads it without a null check.
	/// </summary>
	private QuestCompInfo m_ResultInfo   = null;

	//---------------.
	// 通信.
	private AppWeb m_AppWeb		        = null;
	/// <summary>
	/// -1 means no error. InfoError stores the server code and a failed AppWeb setup stores 0; any
	/// value of 0 or more sends WaitWeb_Exec to ErrorWeb.
	/// </summary>
	private int	 m_WebErrorNo			= -1;

	/// <summary>
	/// Written by FadeBgm and read through GetBgmRatio; 1.0 is full level.
	/// </summary>
	private float m_BgmRatio	= 1.0f;

	//================================================================.
	/// <summary>
	///  共通のステート.
	/// </summary>
	//================================================================.
	private enum State{
		/// <summary>
		/// Values serve as int ids in SetStateFuncs and ChangeState. The order here does not set
		/// the flow; the ChangeState calls in each handler do.
		/// </summary>
		WaitWeb			= 0,	// Web待ち.
		ErrorWeb		,		// Web接続エラー.
		BattleResult	,		// 戦闘結果ウィンドウ.
		InAnim			,		// クエストクリア文字アニメ.
		Complete		,		// 戦利品獲得アニメ.
		RequestFriend	,		// 助っ人送付.
		End				,		// 終了.
	};

	//================================================================.
	/// <summary>
	/// タイプ.
	/// </summary>
	//================================================================.
	public enum Type	// 呼ばれる場所.
	{
		CallInBattle=0,	// 戦闘から.
		CallInQuestMap,	// クエストマップから.
	};

	// MentorWindow 準備.
	public void Init(Type type, Camera in_GuiCamera, MentorWindow MentorWindowPrefab = null)
	{
		// A second Init call is ignored, so the state table and the starting state WaitWeb are set
		// up once per component.
		if(m_InitFlag){ return; }
		m_InitFlag = true;

		m_MentorWindowPrefab = MentorWindowPrefab;
		GuiCamera = in_GuiCamera;

		// ステート登録.
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)State.WaitWeb		, WaitWeb_Init	    , WaitWeb_Exec		, WaitWeb_Exit),
  			new StateFuncs((int)State.BattleResult	, InitBattleResult	, UpdateBattleResult, null),
			new StateFuncs((int)State.InAnim		, InAnim_Init		, InAnim_Exec		, InAnim_Exit),		
			new StateFuncs((int)State.Complete		, Complete_Init		, Complete_Exec		, Complete_Exit),		
			new StateFuncs((int)State.RequestFriend	, RequestFriend_Init, RequestFriend_Exec, RequestFriend_Exit),		
			new StateFuncs((int)State.End			, End_Init			, null              , null),
			new StateFuncs((int)State.ErrorWeb		, null				, ErrorWeb_Exec		, null)
		}, (int)State.WaitWeb);
	}

	//--------------------------------.
	// 終了取得.
	public bool IsEnd()
	{ return m_EndFlag; }


	//=============================================.
	public int GetWebErrorNo()
	{
		// Outside ErrorWeb the stored number is hidden. A caller polling this sees -1 until the
		// machine has actually switched state, even after InfoError has run.
		if(m_State != (int)State.ErrorWeb){	
			return -1;
		}
		return m_WebErrorNo;
	}

	public float GetBgmRatio()
	{
		return m_BgmRatio;
	}

	//==============================================================.
	/// <summary>
	/// スタート.
	/// </summary>
	//==============================================================.
	public void Start()
	{
		if (null == GameObject.Find ("WindowManage")) {
			Instantiate (WindowManagePrefab, Vector3.zero, Quaternion.identity);
		}

		// ホームの所持数チェックウィンドウ作成予約
		HomeMenu.SetCheckStorageSizeOnOpen();

	}

	//=== [[== コンポーネントのフレーム更新処理 START == ]] ===.
	void Update(){ UpdateState(); }
	//=== [[== コンポーネントのフレーム更新処理 END == ]] ===.

	//===========================================================.
	//===========================================================.
	//===========================================================.
	// 処理.
	//===========================================================.
	//===========================================================.
	//===========================================================.

	//---------------------------.
	// 通信待ち初期化.
	private void WaitWeb_Init()
	{
		// A new AppWeb component is added on each entry to this state and destroyed in
		// WaitWeb_Exit.
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( null == m_AppWeb ){
			// 初期化失敗.
			m_WebErrorNo = 0;
			// Leaves m_WebErrorNo at 0, so the next WaitWeb_Exec switches to ErrorWeb without
			// sending anything.
			return;
		}

		// 初期化.
		m_ResultInfo = null;
		// Cleared so that a result or error from an earlier entry cannot be taken for the reply to
		// this request.
		m_WebErrorNo = -1;

		// APIのパス指定.
		m_AppWeb.CodePath = "Game2/Quest/SetQuestComplete.php";

		// 送信データ作成.
		WWWForm wwwFrm = new WWWForm();
		wwwFrm.AddField("user_id", UserStatus.systemInfo.UserID);

		// 残りHPを設定（戦闘画面にいる場合）
		bool isDataSend = false;
		// HP is sent only when the loaded scene is BattleMain and the battle is not an event
		// battle. InfoSuccess deletes the battle save under the same test.
		if(
			BMApplication.GetLoadedLevenName()=="BattleMain"&& 
			BattleSetting.isEventBattle==false
			){
			isDataSend = true;
		}
		if(!isDataSend){
			// -1 stands for no HP, sent outside BattleMain or in an event battle.
			wwwFrm.AddField("quest_monster_hp",-1);
		}else{
			wwwFrm.AddField("quest_monster_hp",BattleCommon.Instance.GetFgt(0).GetStatus().HP);
		}


		// 送信データ登録.
		m_AppWeb.SetWWWForm(wwwFrm);

		// 通信情報送信.
		m_AppWeb.ExecRequest(
			new AppWebBase.CallbackSuccessBase(this.InfoSuccess),
			new AppWebBase.CallbackErrorBase(this.InfoError), 
			true);

		// Stays on until InfoSuccess or InfoError turns it off.
		CircleIndicator.SetEnable(true);
	}

	//----------------------------------.
	// 通信中処理.
	private void WaitWeb_Exec()
	{
		// エラー確認？.
		if( 0 <= m_WebErrorNo ){
			// The error test comes before the sound-load wait, so an error is acted on even if the
			// clear sounds never finish loading. A result that has already arrived is held until
			// they do.
			ChangeState((int)State.ErrorWeb);
			return;
		}

		// BGM読み込み終了待ち
		if( !QuestCompleteSound.isLoadEnd() ) { return; }

		// 通信情報送信.
		if( null != m_ResultInfo ){

			//　レベルアップ戦闘結果ウィンドウを出さない場合は、レベルアップアニメを出す。
			if( m_ResultInfo.battle_result.LvUpNum_Main < 0){
				// A negative LvUpNum_Main skips the battle result window. Any value of 0 or more,
				// e.g. 0, opens it first.
				ChangeState((int)State.InAnim);
			}

			// 戦闘結果へ.
			else {
				ChangeState((int)State.BattleResult);
			}
		}
	}

	//-------------.
	// 通信終了時.
	private void WaitWeb_Exit()
	{
		// 通信データを削除.
		GameObject.Destroy(m_AppWeb);
	}

	//==================================================================.
	/// <summary>
	/// 戦闘結果の初期化. 
	/// </summary>
	//==================================================================.
	void InitBattleResult()
	{
		// 戦闘種別にて、ボタン名変更
		if( BattleSetting.battleType == eBattleType.TutorialBattle_01 ){
			// In the first tutorial the praise button is hidden and the arrow points at good-job.
			// In the second, good-job is hidden and the arrow points at food.
			ResultManage.SetDispFlag_BtnPraise( false );
			ResultManage.SetArrowGoodJob();
		}
		else if(  BattleSetting.battleType == eBattleType.TutorialBattle_02 ){
			ResultManage.SetDispFlag_BtnGoodJob( false );
			ResultManage.SetArrowFood();
		}

		// 戦闘結果ウィンドウオープン要求.
		int WinnerHp = BattleCommon.Instance.GetFgt(0).GetStatus().HP;
		// Needs m_ResultInfo from InfoSuccess, and reads the winner HP from fighter 0 of
		// BattleCommon, so the battle scene must be loaded here.
		ResultManage.ReqOpen( WinnerHp, m_ResultInfo.battle_result, true );

		//----------------------.
		// 食事チュートリアルの場合、メンター生成.
		if( BattleSetting.battleType == eBattleType.TutorialBattle_02 ){
			// Requires the mentor prefab given to Init. Its next button is hidden so that input
			// goes to the result window.
			m_MentorWindow = Instantiate(m_MentorWindowPrefab) as MentorWindow;
			m_MentorWindow.Create(ResultManage.GetGUICamera(), IntroText.GetString(IntroText.Intro_Battle_02_C));
			m_MentorWindow.SetActiveNextButton(false);	// ネクストボタンとレスポンス消す

			// 位置指定
			Vector3 localPos = ResultManage.GetGUICamera().transform.position;
			// The position is the GUI camera position offset by the prefab's x and y, with z plus
			// 4. For example, a camera at (0,0,-10) and a prefab at (1,2,z) give (1,2,-6).
			localPos.x += m_MentorWindowPrefab.transform.position.x ;
			localPos.y += m_MentorWindowPrefab.transform.position.y ;
			localPos.z += 4.0f;	// 戦闘画面から取っているので.
			m_MentorWindow.transform.position = localPos;
		}


	}

	//-------------.
	// 更新.
	void UpdateBattleResult()
	{
		// 食事まで表示していたらメンター消す
		if( m_MentorWindow != null && ResultManage.isOpenFoodSelect ){
			// Removed once the result window reports the food selection open. Nulling the field
			// makes this run only once.
			GameObject.Destroy( m_MentorWindow.gameObject );
			m_MentorWindow = null;
		}



		//----------------------.
		// 閉じたかどうか確認しましょう.
		if( ResultManage.CheckClose() ){

			// チュートリアル用矢印を消す.
			if(BattleSetting.isTutorialBattle){
				TutorialArrow.Off();
			}

			// Both paths meet here: the clear animation follows the result window just as it does
			// when the window is skipped.
			ChangeState((int)State.InAnim);
		}
	}


	//================================================================.
	/// <summary>
	/// クエストクリア文字演出の初期化. 
	/// </summary>
	//================================================================.
	private void InAnim_Init()
	{
		m_ResultQuestCompAnimUI = Instantiate(ResultQuestCompAnimPrefab) as GameObject;
		// Parented under this object; InAnim_Exit destroys it on leaving the state.
		m_ResultQuestCompAnimUI.transform.parent = this.gameObject.transform;

		m_Anim = m_ResultQuestCompAnimUI.GetComponent<Animation>();
		
		m_Anim.Play("ResultComp_01");
		// PlayQueued runs ResultComp_02 after ResultComp_01, so isPlaying stays true through both
		// clips and InAnim_Exec moves on only after the second ends.
		m_Anim.PlayQueued("ResultComp_02");

		// SE再生.
		QuestCompleteSound.PlaySE( QuestCompleteSound.eSE.Complete );

		// The coroutine runs apart from the state machine, so the BGM dip carries on into the loot
		// screen.
		StartCoroutine( FadeBgm() );
	}

	//================================================================.
	/// <summary>
	/// クエストクリア文字演出の要素中の更新処理. 
	/// </summary>
	//================================================================.
	private void InAnim_Exec()
	{
		// アニメ終了待ち.
		if( !m_Anim.isPlaying ){

			// 戦利品演出へ.
			ChangeState((int)State.Complete);
		}
	}

	//================================================================.
	/// <summary>
	/// クエストクリア文字演出の終了処理. 
	/// </summary>
	//================================================================.
	private void InAnim_Exit()
	{	
		// プレハブを削除.
		GameObject.Destroy(m_ResultQuestCompAnimUI);
	}

	//================================================================.
	/// <summary>
	/// 戦利品獲得演出の初期化. 
	/// </summary>
	//================================================================.
	private void Complete_Init()
	{	
		// 動的に生成.
		m_Complete = Instantiate(Prefab_Complete) as QuestClear_Complete;
		m_Complete.transform.parent = this.gameObject.transform;
		// Hands over the server result, the supporter block, the GUI camera and the mentor prefab
		// that the first tutorial uses on the loot screen.
		m_Complete.Initialize( m_ResultInfo.result ,m_ResultInfo.supporter,  GuiCamera ,m_MentorWindowPrefab);
	}

	//================================================================.
	/// <summary>
	/// 戦利品獲得演出の要素中の更新処理. 
	/// </summary>
	//================================================================.
	private void Complete_Exec()
	{	
		// 戦利品獲得処理が終了するのを待つ.
		if( !m_Complete.IsEnd() ){ return; }

		// 助っ人どちらかが無しならクエスト送信はナシ.
		if( (m_ResultInfo.supporter == null) || (m_ResultInfo.supporter.guest == null) ){
			// 次へ.
			ChangeState((int)State.End);
		}else{// 助っ人情報がある場合.
			// 助っ人送付へ.
			ChangeState((int)State.RequestFriend);
		}
	}

	//================================================================.
	/// <summary>
	/// 戦利品獲得演出の終了処理. 
	/// </summary>
	//================================================================.
	private void Complete_Exit()
	{	
		// プレハブを削除.
		GameObject.Destroy(m_Complete.gameObject);
		// A new instance is spawned on each entry to Complete, so the destroyed one is dropped
		// here.
		m_Complete = null;
	}

	//================================================================.
	/// <summary>
	/// 助っ人紹介の初期化. 
	/// </summary>
	//================================================================.
	private void RequestFriend_Init()
	{	
		// 動的に生成.
		m_RequestFriend = Instantiate(Prefab_RequestFriend) as QuestClear_RequestFriend;
		m_RequestFriend.transform.parent = this.gameObject.transform;
		// supporter.guest is non-null here because RequestFriend is entered only when both
		// supporter and guest are present.
		m_RequestFriend.Initialize( GuiCamera,  m_ResultInfo.supporter.guest );
	}

	//================================================================.
	/// <summary>
	/// 助っ人紹介の要素中の更新処理. 
	/// </summary>
	//================================================================.
	private void RequestFriend_Exec()
	{	
		// 助っ人紹介処理が終了するまで待つ.
		if( !m_RequestFriend.IsEnd() ){ return; }

		// 次へ.
		ChangeState((int)State.End);
	}

	//================================================================.
	/// <summary>
	/// 助っ人紹介の終了処理. 
	/// </summary>
	//================================================================.
	private void RequestFriend_Exit()
	{	
		// プレハブを削除.
		GameObject.Destroy(m_RequestFriend.gameObject);
		m_RequestFriend = null;
	}
	

	//================================================================.
	/// <summary>
	/// End初期化.
	/// </summary>
	//================================================================.
	public void End_Init()
	{
		// Only the flag is raised. End has no exec handler, so the machine stays put until the
		// caller reacts to IsEnd.
		m_EndFlag = true;
	}

	//---------------.
	// エラー送信中.
	private void ErrorWeb_Exec()
	{
	}

	//===============================================================.
	/// <summary>
	/// Web情報受信.
	/// </summary>
	/// <param name="text"></param>
	//===============================================================.
	private void InfoSuccess( string text )
	{
		// Setting this field is what lets WaitWeb_Exec leave the waiting state on its next frame.
		m_ResultInfo = LitJson.JsonMapper.ToObject<QuestCompInfo>(text);

		// クエストクリア情報を反映.
		UserStatus.BeginEdit();

		// ステイタスの反映.
		if( m_ResultInfo.status_now!=null ){
			// Both updates sit between BeginEdit and EndEdit, and each is applied only when the
			// server sent that block.
			UserStatus.gameInfo.SetStatusNow(m_ResultInfo.status_now);
		}

		// ステイタスLV上限の反映.
		if( m_ResultInfo.status_max!=null ){
			UserStatus.gameInfo.SetStatusMax(m_ResultInfo.status_max);
		}

		UserStatus.EndEdit();

		// クエスト完了したので、セーブデータを消す。
		if(
			BMApplication.GetLoadedLevenName()=="BattleMain"&& 
			BattleSetting.isEventBattle==false
			){
			// セーブを消す
			BattleSave.DeleteSaveFile();
		}


		CircleIndicator.SetEnable(false);
	}

	//===============================================================.
	/// <summary>
	/// Web情報エラー受信.
	/// </summary>
	/// <param name="err_no"></param>
	//===============================================================.
	private void InfoError( int err_no )
	{
		m_WebErrorNo = err_no;
		CircleIndicator.SetEnable(false);
	}

	/// <summary>
	/// Shapes m_BgmRatio over 6.5 s. It falls from 1.0 to 0.2 in the first 0.3 s, holds at 0.2,
	/// then climbs back in the last 0.3 s. For example, t=0.15 gives Lerp(1,0.2,0.5)=0.6.
	/// </summary>
	IEnumerator FadeBgm()
	{
		float FadeTime = 0.3f;
		float TotalTime = 6.5f;
		float MaxRatio = 1.0f;
		float MinRatio = 0.2f;
		float t = 0.0f;

		while( t<TotalTime ){
			// The yield comes before deltaTime is added, so the first change lands one frame after
			// the coroutine starts.
			yield return null;
			t += Time.deltaTime;
			if( t<FadeTime ){
				m_BgmRatio = Mathf.Lerp( MaxRatio, MinRatio, t/FadeTime );
			}
			else if( t<(TotalTime-FadeTime) ){
				m_BgmRatio = MinRatio;
			}
			else {
				// The factor falls from 1 toward 0 as t nears 6.5, so t=6.35 gives 0.6 and later
				// frames approach 1.0. Mathf.Lerp clamps the factor, so the ratio stays between
				// 0.2 and 1.0.
				m_BgmRatio = Mathf.Lerp( MaxRatio, MinRatio, (TotalTime-t)/FadeTime );
			}
		}

		// The last frame can overshoot TotalTime, so full level is set explicitly after the loop.
		m_BgmRatio = 1.0f;
	}

}
