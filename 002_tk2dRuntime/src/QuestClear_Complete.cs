/*
 * Shows the loot and experience screen of a cleared quest as a small state machine. The owner
 * calls Initialize right after spawning it, which builds the result window, fills its texts from
 * the server result and supporter data, and enters Start. Start animates the experience gauge and
 * plays the rank-up animation when the rank rose. It keeps the OK button disabled until that
 * animation stops and 3 seconds have passed. Wait then enables the button, with a mentor window
 * and tutorial arrow in tutorial battles, and pressing OK enters End, which the owner polls
 * through IsEnd.
 */
using UnityEngine;


//================.
/// <summary>
/// 戦利品獲得表示演出.
/// </summary>
//================.
public class QuestClear_Complete : StateBehaviour
{
	public GameObject Prefab_WindowBase;	// 背景パネルのプレハブ.
	public GameObject Prefab_ResultComp;	// 結果ウィンドウのプレハブ.
	/// <summary>
	/// Spawned by Start_Init only when the rank rose; its Animation should hold the clips RankUP01
	/// and RankUP02.
	/// </summary>
	public GameObject Prefab_Rankup;		// ランクアップウィンドウのプレハブ.
	private GameObject m_WindowBase;
	private GameObject m_CompUI;
	private Camera m_GuiCam;
	private Animation m_AnimRankup;			// リザルト演出のコンポーネント.
	private ActionPointGage m_Gauge;		// 汎用ゲージ.
	private CommonUIButton m_Btn;			// OKボタン.
	/// <summary>
	/// Seconds since Start_Init; Start_Exec leaves for Wait once it reaches 3.0.
	/// </summary>
	private float m_Timer;					// 時間管理.

	// For Mentor Window
	private MentorWindow m_MentorWindowPrefab;
	/// <summary>
	/// Set only for TutorialBattle_01 in Wait_Init. While it is non-null, Wait_Exec does not check
	/// the OK button.
	/// </summary>
	private MentorWindow m_MentorWindow;
	
	//---------------.
	// サーバー情報系.
	private QuestResultInfo2 m_ResultInfo;  // クエスト報酬の情報.
	/// <summary>
	/// Null when no supporter block or no friend reward came; SetInfo then shows the no-reward
	/// panel.
	/// </summary>
	private FriendRewardInfo m_FriendInfo;	// 助っ人報酬の情報.
	/// <summary>
	/// True only when guest data came with the supporter block. This is the same test the owning
	/// sequence uses to follow with the helper screen, and it picks the OK button label.
	/// </summary>
	private bool             m_SupporterExist = false;

	private enum eState{
		Start=0,
		Wait,
		End,
	}


	//----------------------------.
	// 初期化.
	// モードと結果を渡していただく.
	//----------------------------.
	public void Initialize( QuestResultInfo2 resultInfo ,SupporterInfo supprterInfo , Camera guiCam ,MentorWindow MentorWindowPrefab)
	{
		// Runs only while the state is still -1; once Start has been entered, repeat calls are
		// ignored.
		if(m_State!=-1){ return; }

		m_MentorWindowPrefab = MentorWindowPrefab;
		m_GuiCam = guiCam;

		// クエスト結果情報の保存.
		m_ResultInfo = resultInfo;

		// 助っ人報酬の情報.
		if(supprterInfo != null){
			// The supporter fields are set first because InitGui picks the button label from
			// m_SupporterExist. SetInfo, called after it, needs the m_CompUI that InitGui creates.
			m_FriendInfo = supprterInfo.friend;
			if(supprterInfo.guest != null){ // 助っ人ユーザー情報がある.
				m_SupporterExist = true;
			}else{
				m_SupporterExist = false;
			}
		}

		// GUIの初期化
		InitGui();

		// 情報を設定.
		SetInfo( m_ResultInfo ); 

		// ステート初期化.
		ChangeState( (int)eState.Start );
	}

	//----------------------------.
	// クエストクリア演出終了か？.
	//----------------------------.
	public bool IsEnd()
	{
		// End has no handlers, so nothing in this class leaves it once reached.
		return (m_State==(int)eState.End);
	}

	//=== [[== コンポーネントの開始時の処理 START == ]] ===.
	void Start()
	{
		// Registers Start, Wait and End, with -1 as the starting value that Initialize checks for.
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)eState.Start,	Start_Init,	Start_Exec,	Start_Exit),
			new StateFuncs((int)eState.Wait,	Wait_Init,	Wait_Exec,	Wait_Exit),
			new StateFuncs((int)eState.End,		null,		null,		null),
		}, -1); // NONEのステートの状態から始める.
	}
	//=== [[== コンポーネントの開始時の処理 END == ]] ===.

	//=== [[== コンポーネントのフレーム更新処理 START == ]] ===.
	void Update()
	{
		UpdateState();
	}
	//=== [[== コンポーネントのフレーム更新処理 END == ]] ===.

	//-------------------------------------------------.
	// 報酬の演出初期化.
	public void Start_Init()
	{
		// 固定時間 タイマーリセット.
		m_Timer = 0.0f;

		// ゲージの初期化.
		if(m_ResultInfo.old_rank < m_ResultInfo.rank){	// ランク上がった場合.
			// Rank rose: the gauge starts at the experience already held in the old rank, measured
			// against that rank's requirement, and ValMaxNext carries the new rank's requirement.
			m_Gauge.ValMax = m_ResultInfo.old_rank_need_exp;	// 経験値最大(経験値獲得前)
			m_Gauge.ValMaxNext = m_ResultInfo.rank_need_exp;	// 経験値最大(経験値獲得後)
			m_Gauge.Val = m_ResultInfo.old_rank_need_exp - m_ResultInfo.old_for_next_rank_exp;	// 前状態のあまり経験値

			// 次状態の技と目標
			int nextMaxVal = (m_ResultInfo.rank_need_exp -m_ResultInfo.for_next_rank_exp ) + m_ResultInfo.old_rank_need_exp;	// 最終状態の余り経験値 +前のランクの経験値最大 = 次の状態の経験値.
			// The target lies past ValMax by the experience held in the new rank. For example, old
			// need 100, old remaining 30, new need 200 and new remaining 150 give a start of 70
			// and a target of 50+100=150.
			m_Gauge.SetTgtVal(nextMaxVal, 2.0f, 0);													// バーの目標地点 2fで変わる.
		}
		else{	// ランク変化なし.
			// Same rank: with need 100, 40 remaining before and 20 after, the gauge moves from 60
			// to 80.
			m_Gauge.ValMax = m_ResultInfo.rank_need_exp;												// 経験値最大
			m_Gauge.Val = m_ResultInfo.rank_need_exp - m_ResultInfo.old_for_next_rank_exp;				// 余り経験値
			m_Gauge.SetTgtVal(m_ResultInfo.rank_need_exp - m_ResultInfo.for_next_rank_exp, 1.0f, 0); 		// 目標地点 1fで変わる.
		}
		//（丸ゲージ用）
		m_Gauge.SetUseRound(true);	// （丸ゲージ用）

		// ゲージの初期化.
		m_Gauge.InitDisp();		// 反映.

		// ランク上がっている場合.
		if(m_ResultInfo.old_rank < m_ResultInfo.rank){
			// If the prefab has no Animation, m_AnimRankup stays null and Start_Exec does not wait
			// on it.
			QuestCompleteSound.PlaySE( QuestCompleteSound.eSE.RankUp );

			GameObject obj = Instantiate(Prefab_Rankup) as GameObject;
			m_AnimRankup = obj.GetComponent<Animation>();
			if(m_AnimRankup != null){
				m_AnimRankup.Play("RankUP01");
				m_AnimRankup.PlayQueued("RankUP02");
			}
		}

		// OKボタンを押せないようにする.
		m_Btn.Disable();
	}
	//-------------------------------------------------.
	// 報酬の演出更新.
	public void Start_Exec()
	{
		// The timer keeps running during the rank-up animation. If that animation lasts 3 s or
		// more, Wait is entered on the first frame after it stops.
		m_Timer += Time.deltaTime;	// タイマー加算.

		// ランクアップ演出中は宝箱のステップを進めない.
		if( m_AnimRankup != null && m_AnimRankup.isPlaying){ return; }

		//------------------------------------------------.
		// 宝箱演出再生中の処理.
		//------------------------------------------------.
		if(m_Timer >= 3.0f){	// 4秒あるので、3秒経過で戦利品獲得ステート終了とする.
			ChangeState( (int)eState.Wait );
		}
	}
	//-------------------------------------------------.
	// 報酬の演出終了.
	public void Start_Exit()
	{
	}

	//-------------------------------------------------.
	// 待機の演出初期化.
	public void Wait_Init()
	{
		// ハウジングメンターデータを作成.
		bool isActiveOkButton = true;

		// チュートリアル1戦目.
		if( BattleSetting.battleType == eBattleType.TutorialBattle_01 ){
			// First tutorial: the mentor text is shown and the OK button stays disabled until
			// Wait_Exec sees the mentor's last page.
			m_MentorWindow = Instantiate(m_MentorWindowPrefab) as MentorWindow;
			m_MentorWindow.Create(m_GuiCam, IntroText.GetString(IntroText.Intro_Battle_01_C));
			isActiveOkButton = false;	// チュートリアルで使うボタンを隠す.
		}


		//----------------------.
		// チュートリアル矢印.
		if( BattleSetting.isTutorialBattle ){

			// 矢印のデフォルト位置.
			var defPos = new Vector3( 0.0f, 0.0f, -1.0f );
			// The arrow's default position is reset and any earlier local position cleared before
			// it is shown.
			TutorialArrow.defPos = defPos;

			// チュートリアル用の矢印あれば消す.
			TutorialArrow.LocalPosClear();

			if( BattleSetting.battleType == eBattleType.TutorialBattle_02 ){
				// In the second tutorial the arrow points at the result window at once; in the
				// first it appears only after the mentor closes.
				TutorialArrow.On( m_CompUI, null );
			}
		}



		// OKボタンを押せるようにする.
		if( isActiveOkButton ){
			m_Btn.Enable();
		}else{
			m_Btn.Disable();
		}
	}

	//-------------------------------------------------.
	// 待機の演出更新.
	public void Wait_Exec()
	{

		// メンター用ウィンドウを表示していたら.
		if( m_MentorWindow != null ){
			// On the last page the mentor is destroyed, the arrow shown and OK enabled. The return
			// below delays the button check to the next frame.
			if( m_MentorWindow.IsPageEnd() ){
				// 消して.
				GameObject.Destroy( m_MentorWindow.gameObject );
				m_MentorWindow = null;



				TutorialArrow.On( m_CompUI, null );
				

				// 通常OKボタンを有効にする.
				m_Btn.Enable();
			}
			return;
		}

		if( m_Btn == null ){ return; }
		// The button is advanced by frame time before HitCheck, and a hit ends the screen.
		m_Btn.Exec(Time.deltaTime);

		if(m_Btn.HitCheck(true)){
			ChangeState( (int)eState.End );
		}
	}
	//-------------------------------------------------.
	// 待機の演出終了.
	public void Wait_Exit()
	{

		// Destroys a mentor window still open when Wait is left.
		if( null != m_MentorWindow ){		
			GameObject.Destroy( m_MentorWindow.gameObject );
			m_MentorWindow = null;
		}
	}
		
	//-------------------------------------------------.
	// GUIの初期化.
	private bool InitGui()
	{
		// 背景パネルの生成.
		if(m_WindowBase == null){
			// The background and result window are created only when missing.
			m_WindowBase = Instantiate(Prefab_WindowBase) as GameObject;
			m_WindowBase.transform.parent = gameObject.transform;
		}
		// ウィンドウ生成.
		if(m_CompUI == null){
			m_CompUI = Instantiate(Prefab_ResultComp) as GameObject;
			m_CompUI.transform.parent = this.gameObject.transform;
		}

// -- 文字列 -- //
		// タイトル.
		Tk2dUtil.SetText(m_CompUI,"Text_Midashi00",AllText.GetString(AllText.QuestComplete));
		// 戦利品.
		Tk2dUtil.SetText(m_CompUI,"Text_A03",AllText.GetString(AllText.QuestCompleteLabelReward));
		// 助っ人報酬.
		Tk2dUtil.SetText(m_CompUI,"Text_A05",AllText.GetString(AllText.QuestCompleteLabelFriendReward));

		// ボタン名.
		string txt_Btn;
		if(m_SupporterExist){	// 助っ人紹介画面が入る.
			// The OK label is used when the helper screen follows; otherwise the back-home label
			// is shown, since this button closes the last screen.
			txt_Btn = AllText.GetString(AllText.CommonOK);
		}else{	// クエスト完了して、ハウジングに戻る
			txt_Btn = AllText.GetString(AllText.QuestCompleteBackHome);
		}
		Tk2dUtil.SetText(m_CompUI,"Text_Btn",txt_Btn);

		// クエスト名
		int questNo = QuestMapManage.QuestNo;				// クエストNO
		// The quest name comes from QuestMapManage's current quest number, not from the server
		// result.
		string questName = QuestDataTbl.Instance.GetQuestName(questNo);	// クエスト名
		Tk2dUtil.SetText(m_CompUI,"Text_QuestName",questName);

		// レア度アイコン.
		GameObject obj = CommonFunc.SearchChild(m_CompUI, "Icon_01");
		if(obj != null){
			// Icon_01 is shown only at maximum difficulty, and skipped if the child is missing.
			bool isRare = QuestMapManage.isDifficultyMax();
			CommonFunc.SetActive(obj, isRare);
		}

		// ゲージ.
		m_Gauge = m_CompUI.AddComponent<ActionPointGage>();
		// The gauge drives exp_bar01, exp_bar02 and Text_Status in the result window; Start_Init
		// fills its values.
		m_Gauge.SetUpH(m_CompUI,
					   "exp_bar01",
					   "exp_bar02",
					   null, // 音は鳴らさない.
					   null, // ランクの数字は設定しない.
					   "Text_Status",
					   null // ゲージ部分だけにする場合は、ここに時間を書く.
					   );

		// ボタンの情報.
		GameObject Btn = CommonFunc.SearchChild( m_CompUI, "Btn_01");
		GameObject BtnPush = CommonFunc.SearchChild( Btn, "Btn_Push");
		// ボタン作成.
		m_Btn = new CommonUIButton();
		// Built from Btn_01 and its child Btn_Push.
		m_Btn.Create(m_GuiCam,BtnPush,null,Btn);
		
		return true;
	}
	//-------------------------------------------------.
	// 情報を設定
	private bool SetInfo(QuestResultInfo2 info)
	{
		// Returns false without touching any text when the window or the result is missing.
		if(m_CompUI == null || info == null){ return false; }

		// 報酬 GOLD表示
		string bonusGold = "" + info.bonus_gold + AllText.GetString(AllText.CommonMoneyName);
		// The amount is followed directly by the currency name with no space.
		Tk2dUtil.SetText(m_CompUI,"Text_A04",bonusGold);	// 報酬GOLD

		// 助っ人報酬がある場合.
		GameObject HoushuAri    = CommonFunc.SearchChild(m_CompUI, "Houshu_Ari"   );
		GameObject HoushuNashi  = CommonFunc.SearchChild(m_CompUI, "Houshu_Nashi" );

		GameObject Ojirogi		= CommonFunc.SearchChild(m_CompUI, "Icon_F2"	  );

		// A friend reward shows Houshu_Ari and hides Houshu_Nashi. With none, the roles swap and
		// Text_A11 gets the nothing text.
		if(m_FriendInfo != null){
			CommonFunc.SetActive(HoushuAri	 , true );
			CommonFunc.SetActive(HoushuNashi , false);

			string Text ="";
			
			//助っ人.
			Text = AllText.GetString( AllText.QuestCompleteFriendRewardMes_Check);
			Tk2dUtil.SetText(HoushuAri,"Text_A08",Text);
			
			//受取りしていますよ.
			Text = AllText.GetString( AllText.QuestCompleteFriendRewardMes_Send);
			Tk2dUtil.SetText(HoushuAri,"Text_A13",Text);

			// Types 0 and 2 format a name with the count, from the item table or the monster
			// table. Types 1 and 3 format the count with the currency or the summon-point name.
			switch( m_FriendInfo.GetAwardType() ){
			case 0:		// アイテム.
				ItemData itemData = ItemTbl.GetData( m_FriendInfo.GetAwardId() );
				Text = string.Format( AllText.GetString(AllText.QuestCompleteFriendRewardMes_Get),itemData.Base.Name, m_FriendInfo.GetAwardNum() ) ;
				break;
			case 1:		// コイン.
				Text = string.Format( AllText.GetString(AllText.QuestCompleteFriendRewardMes_GetPoint), m_FriendInfo.GetAwardNum() , AllText.GetString(AllText.CommonMoneyName) );
				break;
			case 2:		// モンスター.
				MonsterData mstData = MonsterTbl.Instance.GetData( m_FriendInfo.GetAwardId() );
				Text = string.Format( AllText.GetString(AllText.QuestCompleteFriendRewardMes_Get),mstData.Name , m_FriendInfo.GetAwardNum() );
				break;
			case 3:		// 召喚ポイント.		
				Text = string.Format( AllText.GetString(AllText.QuestCompleteFriendRewardMes_GetPoint), m_FriendInfo.GetAwardNum() , AllText.GetString(AllText.CommonSummonPoint) );
				break;
			}
			Tk2dUtil.SetText(HoushuAri,"Text_A07",Text);

			//ユーザ名.
			Text="";
			int friendNum=m_FriendInfo.GetFriendNum();
			// One formatted line per friend, each ending in a newline, so two friends give two
			// lines plus a trailing newline.
			for(int i=0;i<friendNum;i++){
				Text+=string.Format(AllText.GetString(AllText.QuestCompleteFriendRewardMes_User),m_FriendInfo.GetFriendName(i));
				Text+="\n";
			}
			Tk2dUtil.SetText(HoushuAri,"Text_A06",Text);


			// Ojirogi is shown only for two or more friends.
			if(friendNum > 1){ // フレンドの数が2人以上
				CommonFunc.SetActive(Ojirogi, true);		// 御勝俯角表示.
			}else{
				CommonFunc.SetActive(Ojirogi, false);		// 御勝俯角非表示.
			}
		}
		else {
			CommonFunc.SetActive(HoushuAri	 , false);
			CommonFunc.SetActive(HoushuNashi , true );

			string Text = AllText.GetString(AllText.CommonNothing);
			Tk2dUtil.SetText(HoushuNashi ,"Text_A11",Text);
		}


		// プレイヤー経験値
		string playerExpText = "";
		playerExpText = string.Format( AllText.GetString(AllText.QuestCompleteGetPlayerPoint), info.bonus_exp );
		Tk2dUtil.SetText(m_CompUI,"Text_01",playerExpText);

		// ランク数字
		string rank = info.rank.ToString();
		Tk2dUtil.SetText(m_CompUI,"Text_PC_Rank",rank);

		// ランクアップ時間
		string rankUpTimeText = CreateText_RankUp(info);
		// Receives the rank-up and summon-point summary, which is empty when there is neither.
		Tk2dUtil.SetText(m_CompUI,"Text_02",rankUpTimeText);

		return true;
	}
	//-------------------------------------------------.
	// ランクアップの情報テキスト.
	private string CreateText_RankUp(QuestResultInfo2 info)
	{
		// On rank-up the text holds the new rank, a blank line, one line per positive gain, then
		// the recover text with no newline after it.
		string rankUpTimeText = "";
		if(info.old_rank < info.rank){	// ランクアップしてる場合.
			// ランクアップ文.
			rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteInfoRank), info.rank);

			rankUpTimeText += "\n\n";

			// 上限回復の書き込み. ランクアップに成功した場合のみ.
			if(0<info.act_point_gain){	// ステータス回復あり.
				rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteInfoStamina), info.act_point_gain, info.act_point_max);
				rankUpTimeText += "\n";
			}
			if(0<info.home_capacity_gain){	// コスト上限増加.
				rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteInfoCost), info.home_capacity_gain, info.home_capacity_max);
				rankUpTimeText += "\n";
			}
			if(0<info.storage_gain){	// ストレージ上限増加
				rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteInfoStorage), info.storage_gain, info.storage_max);
				rankUpTimeText += "\n";
			}
			if(0<info.friend_gain){		// 助っ人登録数上限増加
				rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteInfoFriend), info.friend_gain, info.friend_max);
				rankUpTimeText += "\n";
			}

			rankUpTimeText += AllText.GetString(AllText.QuestCompleteRecover);
		}
		// 召喚ポイント獲得.
		if(0<info.bonus_summon_pt){
			rankUpTimeText += string.Format( AllText.GetString(AllText.QuestCompleteGetSummonPoint), info.bonus_summon_pt);
			rankUpTimeText += "\n";
		}

		return rankUpTimeText;
	}
}
