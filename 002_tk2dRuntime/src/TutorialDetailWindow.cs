/*
 * Shows one tutorial's title, scrolling detail text and reward, with a close button and a
 * receive-reward button, and Create must run before Update does anything. Update first runs the
 * reward state machine: a receive press moves None to Send, the server reply or error moves it to
 * Receive, a confirm popup moves it to Popup, and a popup choice ends it. While that machine is
 * busy, the buttons and scrolling are not updated. Closing, or finishing the receive, invokes the
 * matching callback and destroys this window. While IntroSequence is unfinished, the close label
 * changes, arrows are shown and the popup is skipped.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// チュートリアル詳細ダイアログ
/// </summary>
public class TutorialDetailWindow : MonoBehaviour {
	// Parent Object
	public GameObject UIPrefab;
	/// <summary>
	/// When assigned, it is instantiated in Create without a parent.
	/// </summary>
	public GameObject ArrowPrefab;

	// カメラ
	private Camera m_Camera;

	private GameObject			m_UI = null;
	private CommonUIButton		m_CloseBtn = null;
	private CommonUIButton		m_ReceiveBtn = null;
	private CallbackBtnPush		m_Callback = null;
	private CallbackRecieved	m_CallbackRecieved = null;

	private CommonFlick			m_Flick = null;
	private CommonUIScrollBar	m_ScrollBar = null;

	private GameObject			m_TextPanel = null;

	private TutorialData		m_Data;
	private TutorialAchieve.State 	m_State;

	private AppWeb				m_AppWeb;
	private int 				m_ID;
	/// <summary>
	/// Set when IntroSequence is unfinished and handed to m_Callback when the close button is hit.
	/// </summary>
	private bool				m_CloseWithParent = false;

	// 報酬の受け取りステート
	private eReceiveState		m_ReceiveState;
	private enum eReceiveState {
		None,
		Send,
		Receive,
		Popup,
	}
	/// <summary>
	/// Matches the JSON reply of the receive request; LitJson fills fields whose names equal the
	/// reply's keys.
	/// </summary>
	private class RecieveData{
		public PresentData[] present;
		public int present_num;
	}

	// ランクの表記用
	private static string[] RankNameTbl = new string[]{
			"A",
			"B",
			"C",
			"D",
			"E",
	};

	/** コールバッククラスB */
	public delegate void CallbackBtnPush(bool close_with_parent);
	/// <summary>
	/// is_load_present is true when the user picks the first popup choice, or when the intro forces
	/// the dialog to be skipped.
	/// </summary>
	public delegate void CallbackRecieved(int id, bool is_load_present);

	// テキストを一行進めた時のオフセット量
	private static float ADD_CHILD_OFFSET = -0.06f;
	/// <summary>
	/// Track limits passed to CommonUIScrollBar.Create together with the flick range's upper y.
	/// </summary>
	private static float SCROLL_BAR_MAX_Y = +0.0095f;
	private static float SCROLL_BAR_MIN_Y = -0.0095f;

	public void Create(
			Camera guiCamera,
			int id,
			TutorialData data,
			TutorialAchieve.State state,
			CallbackBtnPush callback_btn,
			CallbackRecieved callback_recieved){
		this.m_Camera				= guiCamera;
		this.m_ID					= id;
		this.m_Callback				= callback_btn;
		this.m_CallbackRecieved		= callback_recieved;

		this.m_Data = data;
		this.m_State = state;

		m_UI = GameObject.Instantiate(UIPrefab) as GameObject;
		m_UI.transform.position = this.transform.position;
		m_UI.transform.parent	 = this.transform;

		if(ArrowPrefab) {
			GameObject.Instantiate(ArrowPrefab);
		}
		

		// Both button builders read m_State and m_Camera, so they must run after those fields are
		// set above.
		CreateBtn();
		CreateReceiveBtn();

		TutorialUtil.SetIconSprite( CommonFunc.SearchChildNameStrict(m_UI, "Icon"), CommonFunc.SearchChildNameStrict(m_UI, "Icon_Anim"), data, state);

		Tk2dUtil.SetText(m_UI.transform.Find("Text_A00").gameObject, data.TitleText);
		Tk2dUtil.SetText(m_UI.transform.Find("Base_Midashi1/Text_A01").gameObject, AllText.GetString(AllText.HomeTutorialRewardTitle));
		Tk2dUtil.SetText(m_UI.transform.Find("Base_Midashi2/Text_A01").gameObject, AllText.GetString(AllText.HomeTutorialRewardCond));
		GameObject close = m_UI.transform.Find("Text_Btn02").gameObject;

		if (IntroSequence.CheckFinish()){
			Tk2dUtil.SetText(close, AllText.GetString(AllText.CommonClose));
		}else{
			m_CloseWithParent = true;
			Tk2dUtil.SetText(close, AllText.GetString(AllText.QuestCompleteBackHome));

			// 念のため二重検索防止
			if(m_State != TutorialAchieve.State.BonusExist) {
				// Skipped for BonusExist, where CreateReceiveBtn has already called
				// TutorialArrow.On for Tutorial_Arrow01.
				TutorialArrow.On(m_UI, "Tutorial_Arrow00");
			}
		}

		m_TextPanel = m_UI.transform.Find("Text_A02").gameObject;
		{
			// スクロールバーのわかりやすさのため、すこしテキストに余裕を持てさせる
			string strInsrtedText = Util.MakeInsertedNewLineText(CoinTextConv.ConvertForPlatform(data.Detail_text), 24, true );
		
			Tk2dUtil.SetText(m_TextPanel, strInsrtedText);

			// Line count is newlines plus one, so a text with 14 newlines counts 15 lines.
			int nChildCount = 1;
			for( int now = 0, length = strInsrtedText.Length ; now < length ; ++ now ) {
				if( strInsrtedText[ now ] == '\n' ) {
					++ nChildCount;
				}
			}

			// Worked example: 15 lines give fOffsetD 0.9, and 0.9 minus ten lines' height (0.6)
			// leaves 0.3 of scroll above the default y. With 8 lines, 0.48 - 0.6 is negative, and
			// ReturnBig is given 0 to compare against it.
			float fOffsetD = -ADD_CHILD_OFFSET * nChildCount;
			float fDefaultPos_Y = m_TextPanel.transform.localPosition.y;
			m_Flick = m_TextPanel.AddComponent< CommonFlick >();
			m_Flick.SetRect( 0.0f, 0.55f, 1.00f, 0.85f );
			// One text line's height per flick offset step.
			m_Flick.posToOfsY = -ADD_CHILD_OFFSET;
			m_Flick.listOfsYMax = 0;
			m_Flick.min = new Vector2( 0.0f, fDefaultPos_Y );
			m_Flick.max = new Vector2( 0.0f, fDefaultPos_Y + CommonFunc.ReturnBig( 0.0f, fOffsetD - -ADD_CHILD_OFFSET * 10 ) );
			// Scrolling starts at the rest position, showing the top of the text.
			m_Flick.pos = m_Flick.min;

			// スクロールバー
			// repairめんどいからシーン増殖オブジェクトでやっちゃう…
			GameObject pObjScrollB = CommonFunc.SearchChild(m_UI, "scroll_barB");
			m_ScrollBar = pObjScrollB.AddComponent< CommonUIScrollBar >();
			m_ScrollBar.Create( SCROLL_BAR_MAX_Y, SCROLL_BAR_MIN_Y, m_Flick.max.y );
		}

		InitBonus();
	}

	/**
	 * ボーナスエリアの初期化
	 */
	private void InitBonus() {
		GameObject pObjItemIconBg	= CommonFunc.SearchChild(m_UI, "Icon_BG");
		GameObject pObjItemAnkle1= CommonFunc.SearchChild(m_UI, "Base_Midashi1");
		GameObject pObjItemIcon		= CommonFunc.SearchChild(m_UI, "Icon_GetItem");
		GameObject pObjItemIcon2	= CommonFunc.SearchChild(m_UI, "Icon_MonsterSozai01");
		GameObject pObjMonsterBg	= CommonFunc.SearchChild(m_UI, "MonsterBG");
		// モンスターBG
		if( m_Data.BonusType == TutorialData.Bonus.None ) {
			CommonFunc.SetActiveRecursively( pObjItemIcon, false );
			return;
		}

		string pStrSpriteKey = null;
		string pStrName = null;
		string pStrValue = null;
		tk2dSprite pSpriteItemIcon		= pObjItemIcon.GetComponent<tk2dSprite>();
		tk2dSprite pSpriteItemIconBg	= pObjItemIconBg.GetComponent<tk2dSprite>();
		tk2dSprite pSpriteItemAnkle1	= pObjItemAnkle1.GetComponent<tk2dSprite>();
		tk2dSprite pSpriteItemIcon2	= pObjItemIcon2.GetComponent<tk2dSprite>();
		
		// Each case fills the sprite key, name and count; any left null keeps the prefab's sprite
		// or text at the end of this method.
		switch( m_Data.BonusType ) {
		case TutorialData.Bonus.Gold:
			pStrSpriteKey = "Icon_J";
			pStrName = AllText.GetString(AllText.CommonMoneyName);
			pStrValue = CommonUIText.Price(m_Data.BonusNum);
			// The icon is moved to the background's sprite collection before its sprite is looked
			// up by name at the end.
			ChangeSpriteCollection( pSpriteItemIcon, pSpriteItemIconBg.Collection );
			CommonFunc.SetActive(pSpriteItemIcon2.gameObject, false);
			CommonFunc.SetActiveRecursively(pObjMonsterBg, false);
			break;
		case TutorialData.Bonus.SummonPoint:
			pStrSpriteKey = "Icon_Sammon";
			pStrName = AllText.GetString(AllText.CommonSummonPoint);
			pStrValue = m_Data.BonusNum.ToString();
			ChangeSpriteCollection( pSpriteItemIcon, pSpriteItemIconBg.Collection );
			CommonFunc.SetActive(pSpriteItemIcon2.gameObject, false);
			CommonFunc.SetActiveRecursively(pObjMonsterBg, false);
			break;
		case TutorialData.Bonus.Monster: {
				// モンスターのデータを取得
				MonsterData pMonsterData = MonsterTbl.Instance.GetData( m_Data.BonusID );
				// An unknown monster id leaves all three strings null, so only the secondary icon
				// is hidden.
				if( pMonsterData != null ) {
					pStrSpriteKey = MonsterPortraitBG.GetSpriteNameRarityGousei(pMonsterData.Rarity);
					pStrName = pMonsterData.Name;
					pStrValue = m_Data.BonusNum.ToString();
					ChangeSpriteCollection( pSpriteItemIcon, pSpriteItemIconBg.Collection );
				}
				CommonFunc.SetActive(pSpriteItemIcon2.gameObject, false);
			}
			break;
		case TutorialData.Bonus.Item:{
				ItemData pItemData = ItemTbl.GetData( m_Data.BonusID );
				if( pItemData != null ) {
					// Only Material and Other set a sprite key; other item types still get a name
					// and count.
					switch( (eItemType)(pItemData.Base.ItemType) ) {
					case eItemType.Material:
						pStrSpriteKey = GetMaterilItemIconName( pItemData.Material, pItemData.Base.Rank );
						break;
					case eItemType.Other:
						// Other items use the heading's sprite collection, and the second icon is
						// switched to Sozai_Item.
						ChangeSpriteCollection( pSpriteItemIcon, pSpriteItemAnkle1.Collection );
						pStrSpriteKey = StorageUtil.GetOtherItemSpriteName( pItemData.Other );

						//verup用変更
						if(pStrSpriteKey == "Btn_Hukkatsu"){
							pStrSpriteKey = "Icon_Hukkatsu";
						}

						int itemid = pSpriteItemIcon2.GetSpriteIdByName("Sozai_Item");
						pSpriteItemIcon2.spriteId =  itemid;
						break;
					}
					pStrName = pItemData.Base.Name;
					pStrValue = m_Data.BonusNum.ToString();
				}
				CommonFunc.SetActiveRecursively(pObjMonsterBg, false);
			}
			break;
		}

		// Texts and sprite are applied after the switch so every case shares one write path.
		if( pStrName != null ) {
			Tk2dUtil.SetText( CommonFunc.SearchChild(pObjItemIcon, "Text_A02"), pStrName );
		}
		if( pStrSpriteKey != null ) {
			pSpriteItemIcon.spriteId = pSpriteItemIcon.GetSpriteIdByName( pStrSpriteKey );
		}
		if( pStrValue != null ) {
			Tk2dUtil.SetText(CommonFunc.SearchChild(pObjItemIcon, "Text_A03"), pStrValue );
		}
	}

	/**
	 * 素材アイテムのアイコン名を取得
	 */
	private string GetMaterilItemIconName( ItemMaterial mat, int rank ) {
		if( mat == null ) {
			return null;
		}

		// Worked example: Leather at rank 2 gives "Skin" + "C" + "001_s", "SkinC001_s"; Stone and
		// any unlisted type use "Rock". rank must be 0 to 4 to index RankNameTbl, and a null
		// material returns null, so no sprite key is set.
		string	pStrIconName = string.Empty;
		switch( (ItemMaterial.eType)(mat.type) ) {
		case ItemMaterial.eType.Leaf:    pStrIconName = "Leaf"; break;  //葉っぱ
		case ItemMaterial.eType.Leather: pStrIconName = "Skin"; break;  // 皮
		case ItemMaterial.eType.Stone:   // 石
		default:                         pStrIconName = "Rock"; break;  // 岩
		}

		// 見た目の調整でちょっとこういう形をとる
		return pStrIconName + RankNameTbl[rank] + "001_s";
	}
/**
	 * チケットのスプライト名を取得
	 */
	private string GetTicketItemIconName( int item_id ) {
		// Falls back to Icon_Ticket unless the item is a summon ticket.
		string pStrIconName = "Icon_Ticket";
		ItemData pData = ItemTbl.GetData( item_id );
		if( pData.Base.ItemType == (int)eItemType.Other && pData.Other.Type == (int)ItemOther.eType.SummonTicket ) {
			string[] pStrSpriteNameTbl = {
				"Icon_Ticket",				// デフォルト
				"Icon_TicketS",				// ショップ
				"Icon_TicketG",				// ギルド
				"Icon_TicketP",				// プレゼントＢＯＸ
				"Icon_TicketO",				// 召喚システム
				"Icon_BoxTicket",			// 召喚システム（ダイレクト）
				"Icon_TicketD",				// 召喚システム（Dスタンプ）
			};
			// Opt1 is clamped into the table, so 9 picks the last entry and -1 picks the first.
			pStrIconName = pStrSpriteNameTbl[Mathf.Clamp( pData.Other.Opt1, 0, pStrSpriteNameTbl.Length-1 )];
		}
		return pStrIconName;
	}

	/**
	 * スプライトセットを変更
	 */
	private void ChangeSpriteCollection( tk2dSprite sprite, tk2dSpriteCollectionData collection ) {
		// spriteId is reset to 0 before the swap; callers then choose the final sprite by name.
		sprite.spriteId  = 0;
		sprite.Collection = collection;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// While a receive is in progress, button and scroll handling are skipped for the frame.
		if( CheckReceive() ) {
			return;
		}
		
		UpdateBtn();
		UpdateReceiveBtn();
		UpdateFlick();
	}
	
	/**
	 * 報酬チェック
	 */
	private bool CheckReceive() {
		switch( m_ReceiveState ) {
		case eReceiveState.None:
			break;
		case eReceiveState.Send:		// 送信中
			return true;
		case eReceiveState.Receive:		// 報酬を受け取った
			// During the intro no popup is shown; the callback gets true and the window closes.
			if( !IntroSequence.CheckFinish() ) {
				// 強制家帰しでダイアログを飛ばす
				ReceiveEnd( true );
				return true;
			}

			string[] pStrArgTbl = {
				AllText.GetString(AllText.CommonCheckNow),
				AllText.GetString(AllText.CommonCheckLater),
			};

			// Popup choice 0 means check now and choice 1 means check later, as read back in the
			// Popup case.
			WindowManage.SetText_TextBtn( AllText.GetString(AllText.HomeTutorialReceive), pStrArgTbl, m_Camera, false );
			WindowManage.ReqOpen();

			// ここだけzソートがおかしくなる
			GameObject pObjWindowManage = GameObject.Find( "WindowManage" );
			if( pObjWindowManage ) {
				Vector3 pVec3Pos = pObjWindowManage.transform.position;
				// The popup root is pulled forward in z while shown and reset to the origin when
				// it closes.
				pVec3Pos.z = -11.0f;
				pObjWindowManage.transform.position = pVec3Pos;
			}

			m_ReceiveState = eReceiveState.Popup;
			return true;
		case eReceiveState.Popup:
			bool	pIsEnd = false;
			bool	pIsCheckImmediately = false;
			// Any value other than 0 or 1 keeps waiting, and the state stays Popup.
			int		pStrArgTbl2 = WindowManage.CheckBtnOn();
			switch( pStrArgTbl2 ) {
			case 0:
				pIsEnd = true;
				pIsCheckImmediately = true;
				break;
			case 1:
				pIsEnd = true;
				break;
			}
			if( pIsEnd ) {
				// 強制家帰しを無効にする
				GameObject	pObjWindowMng = GameObject.Find("WindowManage");
				if( pObjWindowMng ) {
					pObjWindowMng.transform.position = new Vector3( 0, 0, 0 );
				}
				WindowManage.ReqClose();

				ReceiveEnd( pIsCheckImmediately );
			}
			return true;
		}

		return false;
	}

	/** 報酬取得終了 */
	private void ReceiveEnd( bool is_load_present ) {

		// The state is cleared before the callback and before Destroy, which Unity defers to the
		// end of the frame.
		m_ReceiveState = eReceiveState.None;

		if (m_CallbackRecieved != null){
			m_CallbackRecieved( this.m_ID, is_load_present );
		}
		Destroy( this.gameObject );
	}

	/** ボタンの更新処理 */
	private void UpdateBtn()
	{
		// Null when CreateBtn hid the close button, so closing is impossible until the reward flow
		// ends.
		if (m_CloseBtn == null){
			return;
		}

		//ボタンの処理は無条件で実行する.
		m_CloseBtn.Exec(Time.deltaTime);

		bool is_touch;

		is_touch = m_CloseBtn.HitCheck(false);

		if (is_touch){
			
			TutorialArrow.Off();

			if (this.m_Callback != null){
				m_Callback( m_CloseWithParent );
			}
			// Destroy is deferred, so the intro step below still runs in this frame.
			Destroy(this.gameObject);

			// 強制家帰りもここで終了
			IntroSequence.IncreaseSequenceNo( IntroSequence.ExecutePoint.TutorialDetail );
		}
	}
	
	/** ボタンの更新処理 */
	private void UpdateReceiveBtn() {
		if( m_ReceiveBtn == null ) {
			return;
		}

		//ボタンの処理は無条件で実行する.
		m_ReceiveBtn.Exec( Time.deltaTime );

		// タッチされたら受け取り開始
		if( m_ReceiveBtn.HitCheck(false) ) {
			StartReceive();

			// 矢印を消す
			TutorialArrow.Off();
		}
	}

	void StartReceive()
	{
			// Hiding the button's first hit object keeps it from being pressed again, and Send
			// blocks Update's button handling.
			CommonFunc.SetActiveRecursively( m_ReceiveBtn.GetJDGObj( 0 ), false );	// ボタンを消しちゃう
			this.m_ReceiveState = eReceiveState.Send;

			m_AppWeb = this.gameObject.AddComponent< AppWeb >();
			if( m_AppWeb ) {
				// 送り先の設定
				m_AppWeb.CodePath		= "Game2/Tutorial/ReceiveBonus.php";

				WWWForm form = CreateReceiveForm();
				m_AppWeb.SetWWWForm(form);
				m_AppWeb.ExecRequest(ReceiveSuccess, ReceiveError, true);

				// シーケンス実行中はリトライさせる
				if( !IntroSequence.CheckFinish() ) {
					// Set after ExecRequest has been called, and only while the intro is
					// unfinished.
					m_AppWeb.RetryOnError = true;
				}

				CircleIndicator.SetEnable(true);
			}


	}

	/** 報酬取得の為のform作成 */
	WWWForm CreateReceiveForm() {
		WWWForm form = new WWWForm();
		if( form == null ) {
			return null;
		}

		form.AddField( "user_id", UserStatus.systemInfo.UserID );
		// The server identifies the reward by the tutorial's own id field, not by m_ID.
		form.AddField( "tutorial_id", this.m_Data.id );

		return form;
	}

	private void ReceiveSuccess(string text){
		RecieveData	pData = JsonMapper.ToObject< RecieveData >( text );

		// The home menu's present list is replaced by the reply before its popup menu is
		// refreshed.
		HomeMenu.Info.present		= pData.present;
		HomeMenu.Info.present_num = pData.present_num;

		HomeMenu.UpdatePopupMenu();	// プレゼント情報を更新
		m_ReceiveState = eReceiveState.Receive;	// 受け取り完了

		CircleIndicator.SetEnable(false);
	}
	
	private void ReceiveError(int err_no){
		Util.Log( err_no );

		// A failed request also moves to Receive, so the popup or intro skip still follows.
		m_ReceiveState = eReceiveState.Receive;	// 受け取り完了
		CircleIndicator.SetEnable(false);
	}
	
	// フリック更新
	private void UpdateFlick() {
		if( m_Flick ) {
			m_Flick.InputCheck();
			// The bar is updated from the flick position first, then the text panel's local y is
			// set to that same value.
			m_ScrollBar.CalcBarPos( m_Flick.pos.y );

			Vector3	nAddVec3 = m_TextPanel.transform.localPosition;
			nAddVec3.y = m_Flick.pos.y;

			m_TextPanel.transform.localPosition = nAddVec3;
		}
	}
	
	private void CreateBtn(){
		GameObject btn = CommonFunc.SearchChild(m_UI, "Btn_Close");

		GameObject rect_btn   = CommonFunc.SearchChild(btn, "Btn_Push");
		GameObject close_text = CommonFunc.SearchChild(m_UI, "Text_Btn02");

		// チュートリアルの報酬を受け取ってない場合は、説明書されてから、
		// 閉じるボタンを消す
		if( !IntroSequence.CheckFinish() && 
			m_State == TutorialAchieve.State.BonusExist)
		{
			CommonFunc.SetActiveRecursively(btn,        false);
			CommonFunc.SetActiveRecursively(rect_btn,   false);
			CommonFunc.SetActiveRecursively(close_text, false);
			return;
		}
		m_CloseBtn	 = new CommonUIButton();
		if(m_CloseBtn == null){
			return;
		}
		
		CommonFunc.SetActiveRecursively(rect_btn, false);
		m_CloseBtn.Create(m_Camera, rect_btn, null, btn);
	}

	/** 報酬受け取りボタンを生成 */
	void CreateReceiveBtn()
	{
		GameObject btn = CommonFunc.SearchChild(m_UI, "Btn_01");

		GameObject rect_btn   = CommonFunc.SearchChild(btn, "Btn_Push");
		CommonFunc.SetActiveRecursively(rect_btn, false);

		// デフォルトは受け取り不可
		Tk2dUtil.SetText(btn, "Text_Btn", AllText.GetString(AllText.HomeTutorialRewardYet));

		// 未開放の場合は受け取り不可のまま
		if( this.m_State == TutorialAchieve.State.None ) {
			return;
		}

		tk2dSprite	pSpriteBtn;

		switch( m_State ) {
		case TutorialAchieve.State.Finish:	// 受け取り済み
			// For Finish the button is hidden, yet the code below still relabels it and creates
			// m_ReceiveBtn on it.
			CommonFunc.SetActiveRecursively(btn, false);
			break;
		}

		pSpriteBtn = btn.GetComponent< tk2dSprite >();
		if( pSpriteBtn ) {
			// Receivable states switch the button to the Btn_Shop02 sprite.
			pSpriteBtn.spriteId = pSpriteBtn.GetSpriteIdByName( "Btn_Shop02" );
		}
		Tk2dUtil.SetText(btn, "Text_Btn", AllText.GetString(AllText.CommonReceiveButtonText));

		if( !IntroSequence.CheckFinish() ) {
			TutorialArrow.On( m_UI, "Tutorial_Arrow01" );
		}

		m_ReceiveBtn	 = new CommonUIButton();
		if(m_ReceiveBtn == null){
			return;
		}
		m_ReceiveBtn.Create(m_Camera, rect_btn, null, btn);
	}
}
