/*
 * Builds and runs the home menu's scrolling row of buttons. Init finds each named button under the
 * page object, sets up its click handling and labels, and places the row at the horizontal offset
 * saved in PlayerPrefs. Each Update, skipped while the home fader is visible, moves the row to
 * follow a CommonFlick position and saves that position when a flick stops. It also runs every
 * button and passes hits to the callback from Init, then refreshes the rate-up icon and craft
 * timer label. The one-button methods dim and disable all other buttons and slide the row toward
 * the chosen one, and ClearEnableOneButton restores them.
 */
using UnityEngine;

public class HomeMainButtonMenu : MonoBehaviour {
	// 定数
	private const int PAGE_BUTTON_NUM = 5;		// 1ページのボタン数
	private const int PAGE_MAX = 2;

	public GameObject ArrowPrefab;	// 矢印のプレハブ

	// ボタン情報
	public enum BtnType {			// ボタンのタイプ
		Tutorial = 0,	//チュートリアル
		Tansaku,		//探索
		Craft,			//クラフト
		Summon,			//召喚
		Fusion,			//？？？？
		Party,			//編成
		News,			//お知らせ
		Shop,			//ショップ
		Friend,			//フレンド
		Invitation,		//招待
		Option,			//設定
		Storage,		//倉庫
		Bbs,			//掲示板
		Equip,			//装備？
		Club,				// 公式サークル
		LobinBonus,	//ログインボーナス
		Max,
	};
 
	
	private static string PageName = "MenuBtn ";
		
	/// <summary>
	/// Indexed by BtnType, as are ArrowNodeName, BtnText, BtnText2 and m_MainBtn, so the order here
	/// must match that enum; the index is also what the callback receives on a press.
	/// </summary>
	private static string[] MainButtonName = {
		"Btn_Yousei",				
		"Btn_Tansaku",
		"Btn_Kaihatsu",
		"Btn_Sammon",
		"Btn_MonsterGousei",
		"Btn_Party",
		"Btn_News",
		"Btn_Shop",
		"Btn_Friend",
		"Btn_Shoutai",
		"Btn_Option",
		"Btn_Souko",
		"Btn_Keijiban",
		"Btn_Soubi",
		"Btn_Club",
		"Btn_LoginB"
	};
	/// <summary>
	/// Names the node the tutorial arrow points at for each BtnType, read only by
	/// EnableOneButtonArrow.
	/// </summary>
	private static string[] ArrowNodeName = {
		"Tutorial_Arrow00",
		"Tutorial_Arrow02",
		"Tutorial_Arrow03",
		"Tutorial_Arrow05",
		string.Empty,
		"Tutorial_Arrow01",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"Tutorial_Arrow04",
		string.Empty,
		string.Empty,
	};

	// ボタン上の文字
	private static string[] BtnText = 
	{
		AllText.GetString(AllText.HomeButtonTutorial),				// チュートリアル
		AllText.GetString(AllText.HomeButtonTansaku),				// ダンジョン選択
		AllText.GetString(AllText.HomeButtonCraft),					// クラフト
		AllText.GetString(AllText.HomeButtonSummon),				// 召喚
		AllText.GetString(AllText.HomeButtonFusion),				// Fusion
		AllText.GetString(AllText.HomeButtonParty),					// 編成
		AllText.GetString(AllText.HomeButtonNews),					// ニュース
		AllText.GetString(AllText.HomeButtonShop),					// ショップ
		AllText.GetString(AllText.HomeButtonFriend),				// フレンド
		AllText.GetString(AllText.HomeButtonInvitation),			// 招待
		AllText.GetString(AllText.HomeButtonOption),				// 設定
		AllText.GetString(AllText.HomeButtonStorage),				// 倉庫
		AllText.GetString(AllText.HomeButtonKeijiban),				// 掲示板
		AllText.GetString(AllText.HomeButtonEquip),					// 装備
		AllText.GetString(AllText.HomeButtonOfficialCircle1),		// 公式
		AllText.GetString(AllText.HomeButtonLoginBonus1),			// LOGIN BONUS

		string.Empty,	// ダミー
	};
	/// <summary>
	/// Only entries that are not null are written as a second label, so among the sixteen buttons
	/// only Club and LobinBonus get a Text_Btn2.
	/// </summary>
	private static string[] BtnText2 =
	{
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		null,
		AllText.GetString(AllText.HomeButtonOfficialCircle2),		// 公式
		AllText.GetString(AllText.HomeButtonLoginBonus2),			// LOGIN BONUS
		
		string.Empty,		// ダミー
	};

	private UnityEngine.Camera m_Camera;

	// Parent
	private GameObject	m_PageBase = null;	// ページ分けされたボタンの親

	CommonFlick		m_Flick;
	
	public delegate void CallbackButtonOn(int btn_type);	// ボタンが押されたコールバック
	private CallbackButtonOn m_Callback = null;				// ボタンが押されたコールバック
	
	private bool	m_FlickUpdate;
	
	/// <summary>
	/// Set from info.raremap_rest_sec and counted down each Update; the summon button's Icon_UP is
	/// shown while more than 3 seconds remain.
	/// </summary>
	private float	m_RateUpSec;
	
	private GameObject	m_UIObj;

	/// <summary>
	/// Starting at true means InitSummonButton's SetActiveRateUp(false) is not skipped by the
	/// same-value check and actually hides the icon.
	/// </summary>
	private bool	m_RateUpDisp = true;
	
	private GameObject	m_CraftTimer;
	/// <summary>
	/// -1 forces the first label write; afterwards Text_01 is rewritten only when the remaining
	/// time changes.
	/// </summary>
	private long		m_OldRemaingTime = -1;		// 表示に比べて動いてたら書き換える
	
	/// <summary>
	/// When false, Update still runs each button but skips hit checks and flick input.
	/// </summary>
	private bool		m_EnableInput = true;		// 入力効いてる

	private GameObject	m_OneButton;					// 1ボタンしかつかえないときのボタン
	/// <summary>
	/// -1 means no single-button mode, and EnableOneButtonArrow and EnableOneButtonNew return early
	/// then.
	/// </summary>
	private int			m_OneButtonIdx	= -1;			// 1ボタンのとき
	private float		m_OneButtonPosSec;				// 自動移動のとき
	private bool		m_OneButtonPosMoving;

	private string PREF_KEY_HOME_BUTTON_X = "HOME_BUTTON_FLICK_X";

	// --------------------------------------------------------------------------
	/*!
		@brief 初期化
	*/
	public void Init(UnityEngine.Camera camera, 
					 GameObject ui_obj, 
					 CallbackButtonOn callback)
	{
		m_Camera = camera;
		m_Callback = callback;
		
		// ページ分けされたボタンの親
		m_UIObj = ui_obj;
		// Buttons are searched under this page object, and the row is scrolled by moving it.
		m_PageBase = CommonFunc.SearchChild(ui_obj, PageName);
		
		if (null != ArrowPrefab) {
			Instantiate(ArrowPrefab);		// 引数なしの矢印部品作成
		}
		
		for (int i=0; i < MainButtonName.Length; ++i) {
			GameObject baseObj= CommonFunc.SearchChild(m_PageBase, MainButtonName[i]);		
			if (null != baseObj) {
				GameObject[] jdgs = new GameObject[]{CommonFunc.SearchChild(baseObj, "Btn_Push")};
				
				// Only buttons found in the scene get a CommonUIButton; the others stay null in
				// m_MainBtn, and Update skips them.
				m_MainBtn[i] = new CommonUIButton();			// ボタンの登録
				m_MainBtn[i].Create(m_Camera, null, jdgs, baseObj, CommonUIButton.eType.Flash);
				
				Tk2dUtil.SetText(baseObj, "Text_Btn", BtnText[i]);
				if (BtnText2[i] != null) {
					Tk2dUtil.SetText(baseObj, "Text_Btn2", BtnText2[i]);
				}
				
				// new表示アイコンをすべて最初はオフる
				GameObject child = CommonFunc.SearchChild(baseObj, "Icon_New");
				if (null != child) {
					CommonFunc.SetActiveRecursively(child, false);
				}
				child = CommonFunc.SearchChild(baseObj, "Base_ShortNews");
				if (null != child) {
					CommonFunc.SetActiveRecursively(child, false);
				}
			}
		}
		
		InitSummonButton();		// 召喚ボタンの初期化
		
		GameObject buttonObj = CommonFunc.SearchChild(m_UIObj, MainButtonName[(int)BtnType.Craft]);
		if (buttonObj != null) {
			m_CraftTimer = CommonFunc.SearchChild(buttonObj, "Base_ShortNews");
		}
		
		 
		// The row scrolls over flick X from 0 to 2.75. The saved value is restored, and the page
		// base is moved by its negative, so a larger flick X shifts the buttons further left.
		float flickMaxX = 2.75f;		// フリックの最大位置
		// フリック
		m_Flick = this.gameObject.AddComponent<CommonFlick>();
		m_Flick.SetRect( 0.0f, 0.8f, 1.0f, 1.0f);
		m_Flick.posToOfsY = 0.2f;			// タッチx座標→ゲーム画面y座標の比例定数（ゲーム画面制作時点のウインドウ比率より導出）
		m_Flick.min = new Vector2( 0.0f, 0.0f );
		m_Flick.max = new Vector2( flickMaxX, 0.0f );
		m_Flick.pos = new Vector2( PlayerPrefs.GetFloat(PREF_KEY_HOME_BUTTON_X ,0.0f), 0.0f );
		m_FlickUpdate = false;
		
		m_PageBase.transform.localPosition = new Vector3(-m_Flick.pos.x, 0.0f, 0.0f);
	}
	
	// １ボタンだけの表示に切り替え
	public void	EnableOneButton( BtnType btn, bool is_new, bool enable_arrow = false ){
		// Example: EnableOneButton(BtnType.Craft, true) leaves index 2 clickable with its new
		// icon, dims and disables the other fifteen, and starts sliding the row toward the craft
		// button.
		if (null == m_UIObj) {			// 初期化前
			return;
		}
		// 全ボタン不可に
		for (int i=0; i < MainButtonName.Length; ++i) {
			if (i == (int)btn) {
				EnableButton(i, true);
				
				if (is_new) {
					EnableNewIcon(i, true);
				}
				
				m_OneButtonIdx = i;
				m_OneButton = CommonFunc.SearchChild(m_UIObj, MainButtonName[i]);
				if (null != m_OneButton) {
					m_OneButtonPosMoving = true;
					m_OneButtonPosSec = 0f;
				}
				
				if (enable_arrow) {
					EnableOneButtonArrow();
				}
			}
			else {
				EnableButton(i, false);
				EnableNewIcon(i, false);
			}
		}
	}
	// ボタンの矢印だけ
	public void EnableOneButtonArrow(){
		if (0 > m_OneButtonIdx) {
			return;
		}
		if (null == m_UIObj) {			// 初期化前
			return;
		}

		// 念のため
		if (! TutorialArrow.isEnable) {
			// The arrow prefab is created again only when no tutorial arrow is active, so
			// TutorialArrow.On has an arrow to move.
			if (null != ArrowPrefab) {
				Instantiate(ArrowPrefab);		// 引数なしの矢印部品作成
			}
		}

		TutorialArrow.On( CommonFunc.SearchChild(m_UIObj, ArrowNodeName[m_OneButtonIdx]) );
	}
	
	// ニューアイコンチェック
	public void	EnableOneButtonNew()
	{
		if (0 > m_OneButtonIdx) {
			return;
		}
		if (null == m_UIObj) {			// 初期化前
			return;
		}
		
		EnableNewIcon(m_OneButtonIdx, true);			// new出す
	}
	// 全部動くように戻す
	public void	ClearEnableOneButton(bool pos_init=false)
	{
		if (null == m_UIObj) {			// 初期化前
			return;
		}
		
		for (int i=0; i < MainButtonName.Length; ++i) {
			EnableButton(i, true);
			EnableNewIcon(i, false);
		}
		
		// Leaving single-button mode; with pos_init the row also slides back toward the Tansaku
		// button using the same timed move.
		m_OneButtonIdx = -1;			// 無い
		
		if ( pos_init ) {
			// ポジションがスタートボタンに移動する
			m_OneButton = CommonFunc.SearchChild(m_UIObj, MainButtonName[(int)BtnType.Tansaku]);
			if ( null != m_OneButton ) {
				m_OneButtonPosMoving = true;
				m_OneButtonPosSec = 0f;
			}
		}
	}
	
	// ボタン位置をリセット
	public void	ClearButtonX()
	{
		// Only the saved value changes; the current m_Flick.pos stays as it is until a later Init
		// reads it.
		PlayerPrefs.SetFloat(PREF_KEY_HOME_BUTTON_X, 0);
	}
	
	// new表示アイコンのスイッチ
	void EnableNewIcon( int btn_idx, bool flag )
	{
		GameObject node = CommonFunc.SearchChild(m_UIObj, MainButtonName[btn_idx]);
		if (null == node) {
			return;
		}
		GameObject iconNode = CommonFunc.SearchChild(node, "Icon_New");

		if (iconNode) {
			CommonFunc.SetActiveRecursively(iconNode, flag);
		}
	}
	
	// ボタンのアクティブ設定
	void EnableButton( int btn_idx, bool flag )
	{
		if (0 > btn_idx || MainButtonName.Length <= btn_idx) {
			return;
		}
		GameObject node = CommonFunc.SearchChild(m_UIObj, MainButtonName[btn_idx]);
		if (null == node) {
			return;
		}

		// ボタン透過
		if (m_MainBtn[btn_idx] != null) {
			// Both judgement sprites and the button's Icon are set to half alpha when disabled and
			// full alpha when enabled; null entries and objects without a tk2dSprite are skipped.
			GameObject[] jdgObjs = new GameObject[]{
				m_MainBtn[btn_idx].GetJDGObj(0),
				m_MainBtn[btn_idx].GetJDGObj(1),
				CommonFunc.SearchChildNameStrict(node, "Icon"),			// ボタンのアイコン
			};
			foreach (GameObject jdgObj in jdgObjs) {
				if (null == jdgObj) {
					continue;
				}
				tk2dSprite sprite = jdgObj.GetComponent<tk2dSprite>();
				if (null == sprite) {
					continue;
				}
				Color col = sprite.color;
				col.a = 1.0f;
				if (! flag) {
					col.a = 0.5f;
				}
				sprite.color = col;
			}
			if (flag) {
				m_MainBtn[btn_idx].Enable();		// ボタンクリックＯＫ
			}
			else {
				m_MainBtn[btn_idx].Disable();		// ボタンクリックＮＧ
			}
		}

		// 文字透過
		float alpha = 1.0f;
		if (! flag) {
			alpha = 0.5f;
		}
		// Only Text_Btn is faded; a Text_Btn2 label keeps its color.
		Color col_t = new Color(1f,1f,1f, alpha);
		Tk2dUtil.SetTextColor(CommonFunc.SearchChild(node, "Text_Btn"), col_t);
	}

	// 情報の更新
	public void	UpdateInfo(HomeMenuInfo info)
	{
		// Restarts the rate-up countdown and shows the Tansaku button's Base_ShortNews only while
		// QuestResumeData.CheckValid returns true.
		m_RateUpSec = info.raremap_rest_sec;

		// 冒険に行くまでの表示
		GameObject buttonAdventure = CommonFunc.SearchChild(m_UIObj, MainButtonName[(int)BtnType.Tansaku]);
		if (buttonAdventure == null) {
			return;
		}

		CommonFunc.SearchChildAndActive( buttonAdventure, "Base_ShortNews", QuestResumeData.CheckValid() );
	}
	
	
	// レアマップアップボタン
	void InitSummonButton()
	{
		GameObject buttonSummon = CommonFunc.SearchChild(m_UIObj, MainButtonName[(int)BtnType.Summon]);
		if (buttonSummon == null) {
			return;
		}

		SetActiveRateUp( false );
	}
	void SetActiveRateUp( bool flag )
	{
		// Update calls this every frame, so the icon's active state is touched only when the
		// wanted value changes.
		if (m_RateUpDisp == flag) {
			return;
		}
		
		GameObject buttonSummon = CommonFunc.SearchChild(m_UIObj, MainButtonName[(int)BtnType.Summon]);
		if (buttonSummon == null) {
			return;
		}
		
		if (null != buttonSummon) {
			GameObject icon = CommonFunc.SearchChild(buttonSummon, "Icon_UP");
			if (null != icon) {
				CommonFunc.SetActiveRecursively(icon, flag);
			}
		}

		m_RateUpDisp = flag;
	}
	

	// ボタン情報
	private CommonUIButton[]	m_MainBtn		= new CommonUIButton[(int)BtnType.Max];




	// クラフトタイマー
	private void CraftTimerUpdate()
	{
		// Hides the craft badge when there is no info, no timer, a disabled timer or no
		// CountTimer; otherwise it shows the badge and rewrites the text only on a change.
		if (m_CraftTimer == null) {
			return;
		}
		
		if (HomeMenu.Info == null) {
			if ( CommonFunc.IsActive( m_CraftTimer ) ) {
				CommonFunc.SetActiveRecursively(m_CraftTimer, false);
			}
			return;
		}

		if (HomeMenu.Info.craft_timer == null) {
			if ( CommonFunc.IsActive( m_CraftTimer ) ) {
				CommonFunc.SetActiveRecursively(m_CraftTimer, false);
			}
			return;
		}

		if (!HomeMenu.Info.craft_timer.isEnable ||
		    HomeMenu.Info.craft_timer.CountTimer == null) {
			if ( CommonFunc.IsActive( m_CraftTimer ) ) {
				CommonFunc.SetActiveRecursively(m_CraftTimer, false);
			}
			return;
		}
		else {
			if (!CommonFunc.IsActive( m_CraftTimer )) {
				CommonFunc.SetActiveRecursively(m_CraftTimer, true);
			}

			long remain = HomeMenu.Info.craft_timer.CountTimer.GetRemainingTime();

			if (m_OldRemaingTime != remain) {
				m_OldRemaingTime = remain;
				Tk2dUtil.SetText(m_CraftTimer, "Text_01", HomeMenu.Info.craft_timer.CountTimer.GetRemainingTime_HHMMSS());
			}
		}
	}

	// --------------------------------------------------------------------------
	// 入力を効くようにするか
	public bool	IsEnableInput()
	{
		return m_EnableInput;
	}
	public void	SetEnableInput(bool flag)
	{
		m_EnableInput = flag;
		
		m_OneButtonPosMoving = false;
	}
	
	void Start()
	{

	}
	
	
	// --------------------------------------------------------------------------
	void Update()
	{
		// 消えてたらスルー
		if (0 < HomeRoot.instance.fader.alpha) {
			// Nothing moves or takes input while the fader's alpha is above zero.
			return;
		}

		// 自動移動
		UpdateOneButtonPosMoving();
		
		// The row is placed at the negative of the flick X every frame, so the one-button slide,
		// which writes m_Flick.pos just before, shows in the same frame.
		float pageOfsX = 0.0f;
		float flickX = -m_Flick.pos.x;
		pageOfsX = flickX;													// ページ送りのXオフセット

		//　ボタンをまとめたオブジェクトのＸ位置を決定する。
		m_PageBase.transform.localPosition = new Vector3( pageOfsX, 0.0f, 0.0f );

		// フリックをストップしたときに位置を記憶する
		if ( 0f < m_Flick.totalMove ) {
			m_FlickUpdate = true;
		} else if ( m_FlickUpdate ) {
			PlayerPrefs.SetFloat( PREF_KEY_HOME_BUTTON_X , m_Flick.pos.x );
			m_FlickUpdate = false;
		}
		

		// カメラ切り替わると画面部分だけの入力チェックに限定できない
		float deltaTime = Time.deltaTime;
		
		// Exec still runs for every existing button while input is off; only the hit check is
		// skipped.
		for (int i = 0; i < m_MainBtn.Length; ++i) {
			
			// 入力チェックを切る
			bool is_input = m_EnableInput;		// 前回の値を保存
			
			if (m_MainBtn[i] == null) {
				continue;
			}
			
			m_MainBtn[i].Exec(deltaTime);
			
			// 入力を切る
			if (!is_input) {
				continue;
			}
			
			// １データ毎にキー入力判定
			if (m_MainBtn[i].HitCheck(false)) {
				OnButtonHit(i);
			}
		}
		
		if (m_EnableInput) {
			m_Flick.InputCheck();
		}
		
		// The icon turns off once the countdown drops to 3 seconds or below, and it stays off
		// after that until UpdateInfo resets the countdown.
		m_RateUpSec -= Time.deltaTime;
		SetActiveRateUp(m_RateUpSec > 3.0f);
		
		CraftTimerUpdate();
	}

	private void OnButtonHit(int btn_idx)
	{
		// The callback from Init is called with the BtnType index of the pressed button.
		m_Callback(btn_idx);		// 親にメニューボタンを押されたことを通知
	}

	
	
	// 1ボタンしかつかえないとき
	void UpdateOneButtonPosMoving()
	{
		// Eases the flick position toward the target button's X, with negative X treated as 0.
		// Each frame it moves the gap times min(1, deltaTime/0.1); example: from 0 to a goal of
		// 1.2 at deltaTime 0.0167 it moves about 0.2.
		if ( !m_OneButtonPosMoving ) {
			return;
		}
		
		const float DEF_FINSIH_SEC = 2f;		// 2秒たったら完了
		const float DEF_MOVE_SEC = 0.1f;
		float goalX;
		float buttonX = m_OneButton.transform.localPosition.x;
		
		// GUIの座標は0～1なのでタッチバーの座標もそれに合わせる
		// GUIのm_MainButtonsが+-左右に移動しているので
		if ( 0f > buttonX ) {
			goalX = 0f;
		} else {
			goalX = buttonX;
		}
		
		Vector2	pos = m_Flick.pos;
		float ofsX = goalX - pos.x;		// 差
		float ofsRate = Mathf.Min( 1f, Time.deltaTime / DEF_MOVE_SEC);
		
		// The position snaps to the goal once the gap is no larger than the step rate; a goal left
		// of the current position gives a negative gap and snaps at once.
		if ( ofsX <= ofsRate ) {
			pos.x	= goalX;			// オフセット誤差
			m_OneButtonPosMoving = false;		// 目的地
		}
		else {
			pos.x	+= ofsX * ofsRate;
		}
		m_Flick.pos = pos;
		
		m_OneButtonPosSec += Time.deltaTime;		// カウンタ追加
		// After 2 seconds the position snaps to the goal whatever gap remains, so the slide can
		// last at most that long.
		if (DEF_FINSIH_SEC < m_OneButtonPosSec) {
			pos.x	= goalX;
			m_Flick.pos = pos;
			m_OneButtonPosMoving = false;
		}
	}
}
