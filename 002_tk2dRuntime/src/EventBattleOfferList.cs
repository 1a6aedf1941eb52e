/*
 * Builds and runs the event battle offer screen: a header with a banner and a score panel, a
 * flickable list of offers, and a strip of bottom menu buttons. Create fills the header through
 * CreateCenterView. When offer data exists, it also pools seven list rows through CreateList and
 * sets up only the bottom buttons that the team and spot flags allow. Each frame, Update advances
 * the buttons, recycles pooled rows as the flick offset changes, and repositions and culls them.
 * The owner polls InputCheck for an offer index and the IsDown methods for menu buttons, and the
 * ViewInfoWindow and OpenWebView coroutines hold input while an overlay is open.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class EventBattleOfferList : MonoBehaviour {
	public GameObject	OfferWidowBasePrefab;	// ベースになるオブジェクトのPrefab
	public GameObject	OfferListPrefab;		// 申請リストByPrefab
	public GameObject	EventInfoWindowPrefab;
	public BMWebView WebViewPrefab;
	public MobageThumnailManager MobageThumnailManagerPrefab;
	
	/// <summary>
	/// Number of pooled row objects. Rows are recycled rather than built one per offer, so m_List,
	/// m_Button and m_ThuReqID all have this length.
	/// </summary>
	private static int	s_ListNum = 7;	// リストの個数
	/// <summary>
	/// Vertical spacing between rows. The same value is handed to the flick as posToOfsY.
	/// </summary>
	private static float s_ListOfsY = 0.2f;		// リストの表示位置の調整値
	
	/// <summary>
	/// Y of the row in slot 0 when m_Ofs and the flick position are both zero. Update adds the row
	/// and flick offsets to it every frame.
	/// </summary>
	private static float s_ListBasePosY = 0.325f;	// リストのY座標の基準点
	
	private GameObject m_WindowBase;	// 基準になるオブジェクト
	/// <summary>
	/// Slot i shows the offer at index m_Ofs + i.
	/// </summary>
	private GameObject[] m_List;		// リストの配列（現在見せているやつ）
	/// <summary>
	/// Thumbnail request ids, parallel to m_List, kept so that a recycled row's request can be
	/// deleted.
	/// </summary>
	private int[] m_ThuReqID;
	private CommonFlick	m_Flick;		// フリック情報
	private CommonFlick	m_BottomButton;	// ボトムボタン用フリック情報
	private CommonUIButton[] m_Button;	// ボタン情報
	private CommonUIButton m_InfoButton;	// インフォボタン

	private CommonUIButton m_RankButton;	// ランキングボタン情報
	private CommonUIButton m_EventInfoButton;	// イベントの説明ボタン
	private CommonUIButton m_TeamRankAwardButton;
	private CommonUIButton m_TeamRankingButton;	// チームのランキングボタン（チーム参加者のみ）
	private CommonUIButton m_PartyButton;		// パーティー編成ボタン
	private CommonUIButton m_SpotRankingButton;	// 個人部門ボタン（途中参加を使用している場合）
	private CommonUIButton m_TeamSpotRankingButton;	// チーム部門ボタン（参加＆途中参加を使用している場合）

	/// <summary>
	/// Set while an overlay coroutine runs. Update then stops scrolling and recycling rows.
	/// </summary>
	private bool	m_ExecCoroutine;
	private EventInfoWindow m_EventInfoWindow;

	/// <summary>
	/// Index in offerList of the offer shown in slot 0. Update steps it until it equals the flick's
	/// listOfsY.
	/// </summary>
	private int	m_Ofs;
	private MobageThumnailManager m_MobageThumnailManager;
	/// <summary>
	/// Set together with m_ExecCoroutine. InputCheck returns -1 while it is true, and the owner
	/// reads it through isViewInfoWindow.
	/// </summary>
	private bool m_ViewInfoWindow = false;
	private BMWebView m_WebView;
	
	/// <summary>
	/// Position of MenuBtn when it was set up, the origin from which Update shifts the strip by the
	/// bottom flick's x.
	/// </summary>
	private Vector3 m_BottomButtonPos;

	// プロパティ
	public bool	isViewInfoWindow{
		get{
			return m_ViewInfoWindow;
		}
	}
	// バナーが読み込まれるまで待つ
	private IEnumerator	LoadOfferImg( int LoadID )
	{
		// Polls once per frame until the banner for LoadID is ready, then parents the created
		// object under BossImage001 and zeroes its local position and rotation.
		while( BannerManager.instance.CheckLoad(LoadID) == false ){
			yield return 0;
		}
		GameObject Parent = CommonFunc.SearchChild( m_WindowBase, "BossImage001" );
		GameObject Obj = BannerManager.instance.CreateObj( LoadID );
		Obj.transform.parent = Parent.transform;
		CommonFunc.LocalPosAndRotIsZero( Obj );
	}

	/// <summary>
	/// 申請リスト画面を生成する
	/// </summary>
	public void Create() {
		
		// The thumbnail manager is created first because every CreateList call requests a
		// thumbnail through it.
		m_MobageThumnailManager = Instantiate(MobageThumnailManagerPrefab) as MobageThumnailManager;
		m_MobageThumnailManager.transform.parent = transform;
		m_MobageThumnailManager.SetGUICamera(EventBattleMain.guiCamera);
		
		// リスト情報をここで生成して渡しても良い（受け手側で更新処理するのが楽だが、データ通信部や他のシーンで呼び出す事を考えたらこの方が良いかもって話）
		EventBattleOfferData[] OfferList = EventBattleMain.eventBattleManager.offerList;

		// ベースの作成
		m_WindowBase = Instantiate(OfferWidowBasePrefab) as GameObject;
		m_WindowBase.transform.parent = transform;
		Tk2dUtil.SetText(m_WindowBase, "Text_Midashi", AllText.GetString(AllText.EventBattleHelpList));
		Tk2dUtil.SetText(m_WindowBase, "Text_Midashi2", AllText.GetString(AllText.EventBattleInfo));
		// The boss image placeholder starts with its renderer off, and LoadOfferImg attaches the
		// loaded banner under it.
		CommonFunc.SearchChildAndRenderEnabled(m_WindowBase, "BossImage001", false);
		
		// 上部の画像読み込み
		int LoadID = BannerManager.instance.AddLoadData(EventBattleMain.eventBattleManager.eventBaseData.offer_img,
					   EventBattleMain.eventBattleManager.eventBaseData.offer_img_ver);
		StartCoroutine( LoadOfferImg( LoadID ) );

		// The header is filled even when offerList is null, because CreateCenterView only counts
		// offers when the list exists.
		CreateCenterView();
		
		// リストの作成（情報が無かったら作らない）
		if (OfferList == null) {
			// With no offer data, m_List stays null and none of the bottom buttons are set up.
			// Update then stops after the button step, and InputCheck returns -1.
			return;
		}
		m_List = new GameObject[s_ListNum];
		m_Button = new CommonUIButton[s_ListNum];
		m_ThuReqID = new int[s_ListNum];
		
		// フリック情報のセット
		m_Flick = gameObject.AddComponent<CommonFlick>();
		m_Flick.SetRect(0, 0.2f, 1, 0.7f);
		m_Flick.posToOfsY = s_ListOfsY;
		// listOfsYMax is the largest slot-0 index, clamped at zero by ReturnBig. For example, 10
		// offers give 10 - 7 = 3.
		m_Flick.listOfsYMax = (int)CommonFunc.ReturnBig(0, OfferList.Length - s_ListNum);
		// max.y allows three rows of drag beyond the last full page. For example, 10 offers give
		// (10 - 7 + 3) × 0.2 = 1.2.
		m_Flick.max = new Vector2(0, CommonFunc.ReturnBig(0, OfferList.Length - s_ListNum + 3) * s_ListOfsY);
		
		// リストのセット
		for (int i = 0; i < s_ListNum; i++) {
			// Fills slots 0 to 6 with offers 0 to 6. With fewer offers, CreateList returns early
			// and the later slots are left unset.
			CreateList( i, i );
		}
		
		EventBattleInfo infoData = EventBattleMain.eventBattleManager.infoData;
		// A negative Team means the player is in no team. The two Exist counts switch on the
		// individual and team spot ranking buttons.
		bool isTeam = (infoData.Team >= 0);
		bool isViewSpot = (infoData.ExistSpot > 0);
		bool isViewSotoSpot = (infoData.ExistTeamSpot > 0);
		
		// 下部のボタン化されている部分
		GameObject BottomInfoButton = CommonFunc.SearchChild(m_WindowBase, "Btn_01");
		GameObject BottomRankButton = CommonFunc.SearchChild(m_WindowBase, "Btn_02");
		GameObject BottomEventInfoButton = CommonFunc.SearchChild(m_WindowBase, "Btn_03");
		GameObject BottomTeamRankAwardButton = CommonFunc.SearchChild(m_WindowBase, "Btn_04");
		GameObject BottomTeamRankingButton = CommonFunc.SearchChild(m_WindowBase, "Btn_05");
		GameObject BottomPartyButton = CommonFunc.SearchChild(m_WindowBase, "Btn_06");
		GameObject BottomSpotRankingButton = CommonFunc.SearchChild(m_WindowBase, "Btn_07");
		GameObject BottomTeamSpotRankingButton = CommonFunc.SearchChild(m_WindowBase, "Btn_08");
		
		// 各ボタンのセットアップ
		m_InfoButton = EventListButtonSetup(BottomInfoButton);
		Tk2dUtil.SetText(BottomInfoButton, "Text_Btn", AllText.GetString(AllText.HomeTutorialRewardTitle));
		m_RankButton = EventListButtonSetup(BottomRankButton);
		Tk2dUtil.SetText(BottomRankButton, "Text_Btn", AllText.GetString(AllText.EventBattleLabelRank));
		// The rank button's Obi01 child is shown only for team players.
		SetActiveObi(BottomRankButton, isTeam);
		m_EventInfoButton = EventListButtonSetup(BottomEventInfoButton);
		Tk2dUtil.SetText(BottomEventInfoButton, "Text_Btn", AllText.GetString(AllText.QuestEventDigBtn_RankingAward));
		m_PartyButton = EventListButtonSetup(BottomPartyButton);
		Tk2dUtil.SetText(BottomPartyButton, "Text_Btn", AllText.GetString(AllText.EventBattleLabelEvent));	// レイアウトの関係でイベント情報にする
		Tk2dUtil.SetText(BottomPartyButton, "Text_Btn2", AllText.GetString(AllText.HomeButtonParty));

		// The team reward and team ranking buttons exist only for team players. Otherwise they are
		// hidden and their fields stay null.
		if (isTeam) {
			m_TeamRankAwardButton = EventListButtonSetup(BottomTeamRankAwardButton);
			m_TeamRankingButton = EventListButtonSetup(BottomTeamRankingButton);
		}
		else {
			CommonFunc.SetActiveRecursively(BottomTeamRankAwardButton, false);
			CommonFunc.SetActiveRecursively(BottomTeamRankingButton, false);
		}
		
		if (isViewSpot) {
			m_SpotRankingButton = EventListButtonSetup(BottomSpotRankingButton);
			SetActiveObi(BottomSpotRankingButton, isTeam);
		}
		else {
			CommonFunc.SetActiveRecursively(BottomSpotRankingButton, false);
		}
		
		// The team spot button needs both team membership and a positive ExistTeamSpot.
		if (isTeam && isViewSotoSpot) {
			m_TeamSpotRankingButton = EventListButtonSetup(BottomTeamSpotRankingButton);
		}
		else {
			CommonFunc.SetActiveRecursively(BottomTeamSpotRankingButton, false);
		}
		
		// 見た目上の位置調整
		if (isTeam) {
			if (!isViewSpot && !isViewSotoSpot) {
				BottomPartyButton.transform.position = BottomSpotRankingButton.transform.position;
			}
			else if (!isViewSpot && isViewSotoSpot) {
				// Party takes the team spot slot before the team spot button moves into the
				// individual spot slot.
				BottomPartyButton.transform.position = BottomTeamSpotRankingButton.transform.position;
				BottomTeamSpotRankingButton.transform.position = BottomSpotRankingButton.transform.position;
			}
			else if(isViewSpot && !isViewSotoSpot) {
				BottomPartyButton.transform.position = BottomTeamSpotRankingButton.transform.position;
			}
		}
		else {
			if (isViewSpot) {
				// Party and Spot copy positions from the team ranking and rank buttons before the
				// rank button is itself moved into the info slot below.
				BottomPartyButton.transform.position = BottomTeamRankingButton.transform.position;
				BottomSpotRankingButton.transform.position = BottomRankButton.transform.position;
			}
			else {
				BottomPartyButton.transform.position = BottomRankButton.transform.position;
			}
			
			// 見た目上の位置調整
			BottomRankButton.transform.position = BottomInfoButton.transform.position;
			BottomInfoButton.transform.position = BottomTeamRankAwardButton.transform.position;
		}



		// 下部のメニューボタンのスクロール部分
		if (isTeam) {
			GameObject BottomMenuBtn = CommonFunc.SearchChild(m_WindowBase, "MenuBtn ");
			// The start position is saved so that Update can offset the strip from it rather than
			// accumulate moves.
			m_BottomButtonPos = BottomMenuBtn.transform.position;
			m_BottomButton = BottomMenuBtn.AddComponent<CommonFlick>();
			m_BottomButton.SetRect(0.0f, 0.865f, 1.0f, 1.0f);
			if(isTeam){
				if ((isViewSpot && !isViewSotoSpot) || (!isViewSpot && isViewSotoSpot)) {
					m_BottomButton.max = new Vector2(430.7f/1000.0f,0);
				}
				else if (!isViewSpot && !isViewSotoSpot) {
					m_BottomButton.max = new Vector2(170.6f/1000.0f,0);
				}
				else {
					m_BottomButton.max = new Vector2(682.1f/1000.0f,0);
				}
			}
			else {
				m_BottomButton.max = new Vector2(163.1f/1000.0f,0);
			}
			m_BottomButton.min = Vector2.zero;
		}
	}
	

	/// <summary>
	/// リストを作るpublic
	/// </summary>
	/// <param name='No'>
	/// 生成するオブジェクトの場所 このシーンの最初は0〜6の7つを生成するけど、フリックして増えるのはここを考慮して書いている
	/// </param>
	/// <param name='DataNo'>
	/// データ化されたリストが入っている配列No
	/// </param>
	public void CreateList(int No, int DataNo){
		
		// Returns without building when DataNo is past the end of offerList, leaving this slot
		// unset.
		if( EventBattleMain.eventBattleManager.offerList.Length <= DataNo )
		{
			return;
		}

		// リストのベースの座標
		Vector3 pos = OfferListPrefab.transform.position;
		pos.y = s_ListBasePosY;
	
		// リストのリストのインスタンスを作ります
		pos.y = No * -s_ListOfsY + m_Flick.pos.y;
		m_List[No] = Instantiate(OfferListPrefab) as GameObject;
		m_List[No].transform.parent = transform;
		m_List[No].transform.position = pos;
		Tk2dUtil.SetText( m_List[No], "Text_02", AllText.GetString(AllText.EventBattleHelpLabel)  );

		EventBattleOfferData[] OfferList = EventBattleMain.eventBattleManager.offerList;
		
		// セット
		Tk2dUtil.SetText( m_List[No], "Text_01 ", OfferList[DataNo].OwnerName );
		
		// StartTime is read as seconds since the Unix epoch. TimeZone treats this unspecified-kind
		// DateTime as UTC when converting, and the format drops the year.
		DateTime dt1970 = new DateTime(1970, 1, 1);
		dt1970 = dt1970.AddSeconds(OfferList[DataNo].StartTime);
		DateTime dtLocal = TimeZone.CurrentTimeZone.ToLocalTime(dt1970);
		string strDTLocal = dtLocal.ToString("MM/dd HH:mm:ss");
		Tk2dUtil.SetText( m_List[No], "Text_00 ", strDTLocal);
		
		// 状態は背景（キャラクター）とテキスト色と押した時の結果画面の項目が変わる
		string[]	IconStr = new string[]
		{
			 "Icon_Fight", "Icon_Win", "Icon_Lose"
		};
		
		string[]	StateStr = new string[]
		{
			 AllText.GetString(AllText.EventBattleStateFight), 
			 AllText.GetString(AllText.EventBattleStateWin), 
			 AllText.GetString(AllText.EventBattleStateLose)
		};
		
		Color[]	StateStrColor = new Color[]
		{
			 new Color( 1.0f, 1.0f, 1.0f, 1.0f ),	// 戦闘受付期間を過ぎるまでは真っ白
			 new Color( 30.0f/255.0f, 1.0f, 100.0f/255.0f, 1.0f ),	// 勝ちは明るい緑
			 new Color( 0.0f, 0.0f, 0.0f, 1.0f ),	// 負けは真っ黒
		};

		// ボタンを押した時に生成されるウィンドウの結果用の項目をセットする必要あり
		GameObject BtnPush = CommonFunc.SearchChild( m_List[No], "Btn_Push ");
		
		// The offer's State indexes IconStr, StateStr and StateStrColor alike (0 fighting, 1 won,
		// 2 lost), so it must stay within 0 to 2.
		GameObject Icon01 = CommonFunc.SearchChild( m_List[No], "Icon_01 ");
		tk2dSprite Spr = Icon01.GetComponent<tk2dSprite>();
		Spr.spriteId = CommonFunc.SearchSpriteID( Spr.Collection.spriteDefinitions, IconStr[OfferList[DataNo].State] );
		
		// The button is stored per slot so that InputCheck can map a hit in slot i back to offer
		// m_Ofs + i.
		m_Button[No] = new CommonUIButton();
		m_Button[No].Create( EventBattleMain.guiCamera, BtnPush, null, Icon01 );
		
		Tk2dUtil.SetText( m_List[No], "Text_03 ", StateStr[OfferList[DataNo].State] );
		GameObject Icon02 = CommonFunc.SearchChild( m_List[No], "Icon_02 ");
		Spr = Icon02.GetComponent<tk2dSprite>();
		Spr.color = StateStrColor[OfferList[DataNo].State];

		GameObject DummyPc = CommonFunc.SearchChild( m_List[No], "Dammy_PC");
		// The request id is kept per slot so that Update can cancel the thumbnail when this row is
		// recycled.
		m_ThuReqID[No] = m_MobageThumnailManager.Request( DummyPc, OfferList[DataNo].OwnerMobageID );
		
		GameObject Freefight = CommonFunc.SearchChild(m_List[No], "FreeFight");
		// Only an isRetryOK of exactly 1 shows the free-fight badge.
		if (OfferList[DataNo].isRetryOK == 1) {
			CommonFunc.SetActiveRecursively(Freefight, true);
			Tk2dUtil.SetText(Freefight, "Text_Free", AllText.GetString(AllText.EventBattleOfferBattleRetry));
		}
		else {
			CommonFunc.SetActiveRecursively(Freefight, false);
		}
		
		pos.y -= 0.2f;
	}
	
	/// <summary>
	/// 真ん中の画像周りのデータセット
	/// </summary>
	private void CreateCenterView() {
		// 残り戦闘数の表示用
		EventBattleOfferData[] OfferList = EventBattleMain.eventBattleManager.offerList;
		// Counts the offers still in state 0 (fighting) for the in-progress figure. A null list
		// gives 0.
		int BattleNum = 0;
		if (OfferList != null) {
			for (int i = 0; i < OfferList.Length; i++) {
				if (OfferList[i].State == 0) {
					BattleNum++;
				}
			}
		}
		
		GameObject ScoreBaseLeft = CommonFunc.SearchChild(m_WindowBase, "Text_01 ");
		Tk2dUtil.SetText(ScoreBaseLeft, AllText.GetString(AllText.EventBattleLabelTryNum));
		// Shown as current/max battle points, for example "3/5".
		Tk2dUtil.SetText(ScoreBaseLeft, "Text_00", UserStatus.gameInfo.BattlePoint + "/" + UserStatus.gameInfo.BattlePointMax);

		ScoreBaseLeft = CommonFunc.SearchChild(m_WindowBase, "Text_02 ");
		Tk2dUtil.SetText(ScoreBaseLeft, AllText.GetString(AllText.EventBattleLabelBattleNow));
		Tk2dUtil.SetText(ScoreBaseLeft, "Text_00", BattleNum.ToString());

		EventBattleInfo infoData = EventBattleMain.eventBattleManager.infoData;

		GameObject TextViewPoint = CommonFunc.SearchChild(m_WindowBase, "Text_03 ");
		GameObject TextDamageNum = CommonFunc.SearchChild(m_WindowBase, "Text_04 ");
		GameObject TextAtkNum = CommonFunc.SearchChild(m_WindowBase, "Text_06 ");
		GameObject TextRank = CommonFunc.SearchChild(m_WindowBase, "Text_05 ");
		
		Tk2dUtil.SetText(m_WindowBase, "Text_Title01 ", EventBattleMain.eventBattleManager.offerViewData.Title);
		
		GameObject TempTeamRank = CommonFunc.SearchChild(m_WindowBase, "Text_07 ");
		GameObject TeamBase = CommonFunc.SearchChild(m_WindowBase, "Team ");
		
		Tk2dUtil.SetText(TextViewPoint, infoData.ViewPointName);
		Tk2dUtil.SetText(TextAtkNum, AllText.GetString(AllText.EventBattleLabelCount));
		Tk2dUtil.SetText(TextViewPoint, "Text_00", infoData.ViewPoint + infoData.ViewPointUnit);
		Tk2dUtil.SetText(TextAtkNum, "Text_00", infoData.TotalAtkCount.ToString());
		// Solo players see damage and their own rank. A MyRank of 0 or less shows the out-of-rank
		// text instead of the formatted EntryNum and MyRank.
		if (infoData.Team < 0){
			Tk2dUtil.SetText(TextDamageNum, AllText.GetString(AllText.EventBattleLabelDamageNum));
			Tk2dUtil.SetText(TextDamageNum, "Text_00", infoData.TotalDMG.ToString());
		
			Tk2dUtil.SetText(TextRank, AllText.GetString(AllText.EventBattleLabelRank));
			if (infoData.MyRank <= 0) {
				Tk2dUtil.SetText(TextRank, "Text_00", AllText.GetString(AllText.EventBattleOutOfRank));
			}
			else {
				Tk2dUtil.SetText(TextRank, "Text_00", string.Format(AllText.GetString(AllText.EventBattleRanking), infoData.EntryNum, infoData.MyRank));
			}
			
			// チーム関係のいらないやつ消す
			CommonFunc.SetActiveRecursively(TempTeamRank, false);
			CommonFunc.SetActiveRecursively(TeamBase, false);
			
		}
		else {
			// ランキングの表示位置の入れ替え
			GameObject temp = TextRank;
			TextRank = TextDamageNum;
			TextDamageNum = TempTeamRank;
			TempTeamRank = temp;
			
			Tk2dUtil.SetText(TextRank, AllText.GetString(AllText.EventBattleTeamRanking));
			Tk2dUtil.SetText(TextRank, "Text_00", string.Format(AllText.GetString(AllText.EventBattleTeamRankingView), infoData.TeamNum, infoData.TeamRank));
			
			Tk2dUtil.SetText(TempTeamRank, AllText.GetString(AllText.EventBattleLabelTeamMemRank));
			if (infoData.TeamMemRank <= 0) {
				Tk2dUtil.SetText(TempTeamRank, "Text_00", AllText.GetString(AllText.EventBattleOutOfRank));
			}
			else {
				Tk2dUtil.SetText(TempTeamRank, "Text_00", string.Format(AllText.GetString(AllText.EventBattleRanking), infoData.TeamMemNum, infoData.TeamMemRank));
			}
				
			Tk2dUtil.SetText(TextDamageNum, AllText.GetString(AllText.EventBattleSoroRanking));
			if (infoData.MyRank <= 0) {
				Tk2dUtil.SetText(TextDamageNum, "Text_00", AllText.GetString(AllText.EventBattleOutOfRank));
			}
			else {
				Tk2dUtil.SetText(TextDamageNum, "Text_00", string.Format(AllText.GetString(AllText.EventBattleRanking), infoData.EntryNum, infoData.MyRank));
			}

			
			// ※この処理はTeamパネルの色です
			GameObject TeamIcon = CommonFunc.SearchChild(TeamBase, "Icon_Team ");

			GameObject Base_C01 = CommonFunc.SearchChild(TeamBase, "Base_Color01 ");
			GameObject Base_C02 = CommonFunc.SearchChild(TeamBase, "Base_Color02 ");
			tk2dSprite BaseIcon = TeamIcon.GetComponent<tk2dSprite>();
			tk2dSprite Copy = Base_C01.GetComponent<tk2dSprite>(); 
			tk2dSprite CheckNewScenario = Base_C02.GetComponent<tk2dSprite>();
			
			// 最低限のアイコンしかないので、Colorの値を加えて使い分ける
			string IconName = String.Empty;

			// Teams 0 to 9 each pick an icon sprite and one tint for both base sprites, because
			// only a few icons exist. Other values match no case and leave the tints as authored.
			switch (infoData.Team) {
			case 0:
				IconName = "Icon_Black";
				Copy.color = new Color(0, 0, 0, 1f);
				CheckNewScenario.color = new Color(0, 0, 0, 1f);
				break;
			case 1:
				IconName = "Icon_Pink";
				Copy.color = new Color(1f, 0f, 1f, 1f);
				CheckNewScenario.color = new Color(1f, 0f, 1f, 1f);
				break;
			case 2:
				IconName = "Icon_Purple";
				Copy.color = new Color(90f / 255f, 0f, 1f, 1f);
				CheckNewScenario.color = new Color(90f / 255f, 0f, 1f, 1f);
				break;
			
			case 3:	// 藍色
				IconName = "Icon_Blue";
				Copy.color = new Color(0f, 80f/255f, 1f, 1f);
				CheckNewScenario.color = new Color(0f, 80f/255f, 1f, 1f);
				break;
			
			case 4:	// 水色
				IconName = "Icon_LightBlue";
				Copy.color = new Color(0, 1f, 1f, 1f);
				CheckNewScenario.color = new Color(0, 1f, 1f, 1f);
				break;
			
			case 5:	// 緑
				IconName = "Icon_Green";
				Copy.color = new Color(0f, 0.74509804f, 0.19607843f, 1f);
				CheckNewScenario.color = new Color(0f, 0.74509804f, 0.19607843f, 1f);
				break;
			
			case 6:	// 黄緑
				IconName = "Icon_YellowGreen";
				Copy.color = new Color(200/255f, 1f, 0, 1f);
				CheckNewScenario.color = new Color(200/255f, 1f, 0, 1f);
				break;
			
			case 7:	// 黄色
				IconName = "Icon_Yellow";
				Copy.color = new Color(1f, 0.74509804f, 0, 1f);
				CheckNewScenario.color = new Color(1f, 0.74509804f, 0, 1f);
				break;
			
			case 8:	// 橙
				IconName = "Icon_Orange";
				Copy.color = new Color(1f, 130f/255.0f, 0, 1f);
				CheckNewScenario.color = new Color(1f, 130f/255.0f, 0, 1f);
				break;
			
			case 9:	// 赤
				IconName = "Icon_Red";
				Copy.color = new Color(1f, 0f, 0f, 1f);
				CheckNewScenario.color = new Color(1f, 0f, 0f, 1f);
				break;
			}
			
			BaseIcon.spriteId = CommonFunc.SearchSpriteID(BaseIcon.Collection.spriteDefinitions, IconName);

			Tk2dUtil.SetText(TeamBase, "Text_Team01", string.Empty);
			Tk2dUtil.SetText(TeamBase, "Text_Team02", infoData.TeamName);
			Tk2dUtil.SetText(TeamBase, "Text_Team04", infoData.TeamMemNum + AllText.GetString(AllText.EventBattleEntryNumUnit));
		}
		

		
	}
	
	void Update () {

		// The bottom buttons advance every frame, even while an overlay coroutine makes the code
		// below return early.
		if( m_InfoButton != null ){
			m_InfoButton.Exec( Time.deltaTime );}
		if( m_RankButton != null ){
			m_RankButton.Exec( Time.deltaTime );}
		if( m_EventInfoButton != null ){
			m_EventInfoButton.Exec( Time.deltaTime );}
		if( m_TeamRankAwardButton != null ){
			m_TeamRankAwardButton.Exec( Time.deltaTime );}
		if( m_TeamRankingButton != null ){
			m_TeamRankingButton.Exec( Time.deltaTime );}
		if( m_PartyButton != null ){
			m_PartyButton.Exec( Time.deltaTime );}
		if( m_SpotRankingButton != null ){
			m_SpotRankingButton.Exec( Time.deltaTime );}
		if( m_TeamSpotRankingButton != null ){
			m_TeamSpotRankingButton.Exec( Time.deltaTime );}
		
		// 別の演出してるよ
		if (m_ExecCoroutine) {
			return;
		}
		
		// ここで更新処理
		if (m_List == null) {
			return;
		}
		
		EventBattleOfferData[] OfferList = EventBattleMain.eventBattleManager.offerList;
		
		// フリック計算
		m_Flick.InputCheck();
		// The strip moves opposite to the flick's x. For example, a flick pos.x of 0.2 places it
		// 0.2 left of its saved start.
		if(m_BottomButton != null){
			m_BottomButton.InputCheck();
			GameObject BottomMenuBtn = CommonFunc.SearchChild(m_WindowBase, "MenuBtn ");
			Vector3 v = BottomMenuBtn.transform.position;
			v.x = (m_BottomButtonPos.x - m_BottomButton.pos.x);
			BottomMenuBtn.transform.position = v;
		}
		
		// 要素数がちょっとおかしいのなら元に戻す
		while (m_Flick.listOfsY < m_Ofs) {
			m_Ofs--;
			
			Destroy(m_List[s_ListNum - 1]);
			m_Button[s_ListNum - 1] = null;
			
			m_MobageThumnailManager.DeleteRequest(m_ThuReqID[s_ListNum-1]);
			
			for (int i = s_ListNum - 1; 0 < i; i--) {
				m_List[i] = m_List[i - 1];
				m_Button[i] = m_Button[i - 1];
				m_ThuReqID[i] = m_ThuReqID[i-1];
			}
			
			// 最初の位置に一つ増やす
			CreateList(0, m_Ofs);
		}
		
		// 一つ以上フリックされていたら一つ先に置き換える
		while (m_Flick.listOfsY > m_Ofs) {
			m_Ofs++;

			Destroy(m_List[0].gameObject);
			m_Button[0] = null;	// 新がC#では破棄とかないので、ここでnullにしておかないとボタン情報がBufferOverRunしてしまう。
			m_MobageThumnailManager.DeleteRequest(m_ThuReqID[0]);
			
			for (int i = 1; i < s_ListNum; i++) {
				m_List[i - 1] = m_List[i];
				m_Button[i - 1] = m_Button[i];
				m_ThuReqID[i-1] = m_ThuReqID[i];
			}
			CreateList(s_ListNum - 1, (s_ListNum + m_Ofs) - 1);
		}
		
		// リストの座標計算とか
		for (int i = 0; i < s_ListNum; i++) {
			if (m_List[i] != null) {
				Vector3 pos = m_List[i].transform.position;
				pos.y = s_ListBasePosY;
				// y = base - (i + m_Ofs) × 0.2 + flick y, and rows stay active only inside
				// (-0.441, 0.5). With no drag, slots 0 to 3 show (0.325 down to -0.275), and slot
				// 4 at -0.475 is hidden.
				pos.y += ((i + m_Ofs) * -s_ListOfsY + m_Flick.pos.y);
				if (0.5f > pos.y && pos.y > -0.441f) {
					CommonFunc.SetActiveRecursively(m_List[i], true);
					// SetActiveRecursively re-enables every child, including FreeFight, so rows
					// without retry must hide it again each frame.
					if (OfferList[i + m_Ofs].isRetryOK == 0) {	// とりあえずここに書いとく
						GameObject RetryOK = CommonFunc.SearchChild( m_List[i], "FreeFight" );
						CommonFunc.SetActiveRecursively(RetryOK, false);
					}
				}
				else {
					CommonFunc.SetActiveRecursively(m_List[i], false);
				}
				m_List[i].transform.position = pos;
			}
		}
		
		// Row buttons advance only when the list exists and no overlay is open.
		for (int i = 0; i < m_Button.Length; i++) {
			if (m_Button[i] == null) {
				continue;
			}
			m_Button[i].Exec(Time.deltaTime);
		}
		
	} // Update
	
	// 戦闘リプレイに移行するためのInfoやウィンドウを出す
	private IEnumerator ViewInfoWindow(string ImgPath, int ImgVer) {
		// Both flags stay set until the window reports isClose, which holds InputCheck and list
		// scrolling. The window object is destroyed once it closes.
		m_ExecCoroutine = true;
		m_ViewInfoWindow = true;
		GameObject Obj = Instantiate(EventInfoWindowPrefab) as GameObject;
		m_EventInfoWindow = Obj.GetComponent<EventInfoWindow>();
		m_EventInfoWindow.Create(EventBattleMain.guiCamera, AllText.GetString(AllText.EventBattleInfo), ImgPath, ImgVer);
		while (m_EventInfoWindow.isClose == false) {
			yield return 0;
		}
		Destroy(m_EventInfoWindow.gameObject);
		m_ViewInfoWindow = false;
		m_ExecCoroutine = false;
	}
	
	private IEnumerator OpenWebView(string URL) {
		m_ExecCoroutine = true;
		m_ViewInfoWindow = true;

		// Appends the player's UserID as a query string ending in "&".
		URL += "?UserID=" + UserStatus.systemInfo.UserID + "&";
		m_WebView = Instantiate(WebViewPrefab) as BMWebView;
		// If the prefab yields no BMWebView, the flags are cleared at once so that input is not
		// left held.
		if(m_WebView == null) {
			m_ViewInfoWindow = false;
			m_ExecCoroutine = false;
			yield break;
		}
		m_WebView.Create(URL, null );
		
		// Wait for CallBack data
		while( m_WebView.isClose == false ){
			yield return 0;
		}
		
		Destroy(m_WebView.gameObject);
		m_WebView = null;
		
		m_ViewInfoWindow = false;
		m_ExecCoroutine = false;
	}
	
	
	/// <summary>
	/// 入力チェック
	/// </summary>
	/// <returns>
	/// 「□参加者」ボタンが配置されているので何か押されたらその番号が返る（押されていなかったら-1）
	/// </returns>
	public int InputCheck() {
		// 演出中？
		if (m_ViewInfoWindow) {
			return -1;
		}

		// プレゼント配り人情報用
		if (m_EventInfoButton != null && m_EventInfoButton.HitCheck(true)) {
			//Webページを開く場合しかできないよ
			if( EventBattleMain.eventBattleManager.eventBaseData.ranking_info_img_ver == -2
				 && EventBattleMain.eventBattleManager.eventBaseData.ranking_info_img.StartsWith("http://")){
				StartCoroutine(OpenWebView(EventBattleMain.eventBattleManager.eventBaseData.ranking_info_img));
			}
			else{
				StartCoroutine(ViewInfoWindow(EventBattleMain.eventBattleManager.eventBaseData.ranking_info_img, 
														EventBattleMain.eventBattleManager.eventBaseData.ranking_info_img_ver));
			}
			return -1;
		}
		
		// チーム配布用
		if (m_TeamRankAwardButton != null && m_TeamRankAwardButton.HitCheck(true)) {
			//Webページを開く場合しかできないよ
			if( EventBattleMain.eventBattleManager.eventBaseData.team_ranking_info_img_ver == -2
				 && EventBattleMain.eventBattleManager.eventBaseData.team_ranking_info_img.StartsWith("http://")){
				StartCoroutine(OpenWebView(EventBattleMain.eventBattleManager.eventBaseData.team_ranking_info_img));
			}
			else{
				StartCoroutine(ViewInfoWindow(EventBattleMain.eventBattleManager.eventBaseData.team_ranking_info_img, 
														EventBattleMain.eventBattleManager.eventBaseData.team_ranking_info_img_ver));
			}
			return -1;
		}

		// リスト
		if (m_List == null) {
			return -1;
		}
		
		// Returns the offer index rather than the slot. For example, a hit in slot 2 with m_Ofs 3
		// returns 5. The first slot hit wins.
		for (int i = 0; i < m_Button.Length; i++) {
			if (m_Button[i] == null) {
				continue;
			}
			if (false == m_Button[i].HitCheck(false)) {
				continue;
			}
			// 押された（表示位置のズレ分、m_Ofs を足しておく）
			return m_Ofs + i;
		}
		
		// 押されていないので-1
		return -1;
	}
	
	/// <summary>
	/// インフォボタンが押されたかどうか
	/// </summary>
	public bool IsDownInfoButton() {
		// Each IsDown method returns false for a button that was never set up, either because of
		// the team and spot flags or because offerList was null.
		if (m_InfoButton == null) {
			return false;
		}
		return m_InfoButton.HitCheck(true);
	}

	/// <summary>
	/// ランキングボタンが押されたか
	/// </summary> 
	public bool IsDownRankButton() {
		if (m_RankButton == null) {
			return false;
		}
		return m_RankButton.HitCheck(true);
	}
	
	/// <summary>
	/// チームランキングボタンが押された
	/// </summary>
	public bool IsDownTeamRankButton() {
		if (m_TeamRankingButton == null) {
			return false;
		}
		return m_TeamRankingButton.HitCheck(true);
	}

	/// <summary>
	/// パーティー編成ボタンが押された
	/// </summary>
	public bool IsDownPartyButton() {
		if (m_PartyButton == null) {
			return false;
		}
		return m_PartyButton.HitCheck(true);
	}
	
	/// <summary>
	/// 個人部門ボタン
	/// </summary>
	public bool IsDownSpotRankingButton() {
		if (m_SpotRankingButton == null) {
			return false;
		}
		return m_SpotRankingButton.HitCheck(true);
	}
	
	/// <summary>
	/// チーム部門ボタン
	/// </summary>
	public bool IsDownTeamSpotRankingButton() {
		if (m_TeamSpotRankingButton == null) {
			return false;
		}
		return m_TeamSpotRankingButton.HitCheck(true);
	}
	

	/// <summary>
	/// 下部に表示されるボタンのObiの表示非表示を設定する
	/// </summary>
	private void SetActiveObi(GameObject obj, bool flag)
	{
		// Shows or hides the Obi01 band on a bottom button. Create shows it on the rank and spot
		// buttons only for team players.
		GameObject Obi01 = CommonFunc.SearchChild(obj ,  "Obi01");
		CommonFunc.SetActiveRecursively(Obi01 , flag);
	}
	
	
	/// <summary>
	/// 下部左側のボタンの外見設定とセットアップを行う
	/// </summary>
	private CommonUIButton EventListButtonSetup(GameObject baseObj){
		// Uses the Btn_Push child as the hit area and baseObj as the visual target, with the
		// selection sound on press.
		GameObject Btn_Push = CommonFunc.SearchChild(baseObj,"Btn_Push");
		CommonUIButton srcBtn = new CommonUIButton();
		srcBtn.Create(EventBattleMain.guiCamera, Btn_Push, null, baseObj);
		srcBtn.PushSE = eCommonSE.Selection;
		return srcBtn;
	}
} // EventBattleOfferList
