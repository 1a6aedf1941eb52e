/*
 * Builds and animates battle HUD pieces and runs the game-over flow. Skill name banners are
 * spawned from prefabs, filled with text, and remove themselves after an intro, a hold and an exit
 * animation. Stat displays poll a fighter's base and current values and recolor when the value
 * changes, and a status icon slot cycles through up to four icon sprites. The game-over component
 * is a state machine: it plays its animation, then shows a continue window whose buttons lead to
 * continuing, buying or clearing resume data. A shared m_ExecCoroutine flag pauses state updates
 * while any server request or message window coroutine is running.
 */
using UnityEngine;
using System.Collections;

public class BattleSkillNameDisp : MonoBehaviour {
	// スキル名表示 //
	public GameObject[] PlayerSkillUI;
	public GameObject[] PlayerSplSkillUI;
	public GameObject[] EnemySkillUI;
	public GameObject[] EnemySplSkillUI;

	/// <summary>
	/// Side 0 selects the player prefabs and any other value selects the enemy ones; SkillType 2
	/// selects the special-skill prefab and anything else the normal one. Only element 0 of each
	/// prefab array is ever instantiated, so each array used needs at least one entry.
	/// </summary>
	public void Create(int Side, int SkillType, string SkillName, int Lv) {
		GameObject Obj = null;

		if(Side == 0) {
			if(SkillType == 2) {
				Obj = Instantiate(PlayerSplSkillUI[0]) as GameObject;
			}
			else {
				Obj = Instantiate(PlayerSkillUI[0]) as GameObject;
			}
		}
		else {
			if(SkillType == 2) {
				Obj = Instantiate(EnemySplSkillUI[0]) as GameObject;
			}
			else {
				Obj = Instantiate(EnemySkillUI[0]) as GameObject;
			}

		}

		// The same name goes into two text objects and the same level string into two others, so
		// level 5 writes "Lv.5" to both Text_03 and Text_04.
		Tk2dUtil.SetText(Obj, "Text_01", SkillName);
		Tk2dUtil.SetText(Obj, "Text_02", SkillName);
		Tk2dUtil.SetText(Obj, "Text_03", ("Lv." + Lv.ToString()));
		Tk2dUtil.SetText(Obj, "Text_04", ("Lv." + Lv.ToString()));

		// The added parts component owns the banner's lifetime from here: it plays the animation
		// and destroys the instance itself, so the caller keeps no reference.
		var parts = Obj.AddComponent<BattleSkillNameDispParts>();
		parts.Create();
		Obj.transform.parent = this.transform;
	}
}

/// <summary>
/// Drives one banner through three steps: wait for animation 0 to end, hold for a fixed time, then
/// play animation 1 and destroy the object once that ends.
/// </summary>
public class BattleSkillNameDispParts : MonoBehaviour {
	private int m_Step;
	private CommonUIAnim m_Anim;
	private float m_Timer;

	public void Create() {
		m_Step = 0;
		m_Timer = 0.0f;

		m_Anim = CommonFunc.SearchChild(gameObject, "Base_SA ").AddComponent<CommonUIAnim>();
		m_Anim.PlayAnim(0);
	}

	void Update() {
		// Update does nothing until Create has attached the animation, so a parts component added
		// without Create stays inert.
		if (m_Anim == null) return;

		switch (m_Step) {
			case 0:
				if (m_Anim.IsAnimPlaying() == false) {
					m_Step++;
				}
				break;

			case 1:
				m_Timer += Time.deltaTime;

				//	0.75秒表示させる。
				if (m_Timer > 0.25f * 3.0f) {
					// m_Timer sums frame time, so the hold lasts 0.75 s whatever the frame rate
					// and only starts once the intro has finished; step 2 watches animation 1 from
					// the next frame.
					m_Anim.PlayAnim(1);
					m_Step++;
				}

				break;

			case 2:
				if (m_Anim.IsAnimPlaying() == false) {
					Destroy(this.gameObject);
				}
				break;
		}
	}
}

/// <summary>
/// Shows one stat of one side's fighter, colored against its base value. Create must run before
/// Exec, and Exec can be called every frame because it only touches the display when the value
/// changes.
/// </summary>
public class BattleStateDisp : MonoBehaviour {

	//表示タイプ
	public enum eType {
		Atk,
		Grd,
		Spd,
		Cri,

		Max,
	}

	//表示文字色
	private enum eFontColor {
		White,
		Red,
		Blue,
	}

	private eType		m_Type;
	private GameObject	m_TextObj;
	private GameObject	m_ArrowObj;
	private int			m_Side;
	private int			m_Num;
	private eFontColor	m_FontColor;


	public void Create(eType Type, int Side) {
		m_Type = Type;
		m_Side = Side;
		// -1 forces the first Exec to redraw, unless the current stat is itself -1.
		m_Num = -1;

		m_TextObj = CommonFunc.SearchChild(gameObject, "Text_01");
		m_ArrowObj = CommonFunc.SearchChild(gameObject, "Arrow");

		m_FontColor = eFontColor.White;
	}

	public void Exec() {
		// The fighter is looked up on every call, so the display follows whatever BattleCommon
		// currently returns for this side.
		BattleChara chara = BattleCommon.Instance.GetFgt(m_Side);

		int BaseNum = 0;
		int BaseNumA = 0;
		// Both values are truncated to int; eType.Max or any unlisted value leaves both at 0,
		// which shows 0 in white.
		switch (m_Type) {
			case eType.Atk:
				BaseNumA = (int)chara.GetStatus().DispBaseStateStatusData.AtkBase;
				BaseNum = (int)chara.GetStatus().DispNowStateStatusData.AtkBase;
				break;
			case eType.Grd:
				BaseNumA = (int)chara.GetStatus().DispBaseStateStatusData.GuardBase;
				BaseNum = (int)chara.GetStatus().DispNowStateStatusData.GuardBase;
				break;
			case eType.Spd:
				BaseNumA = (int)chara.GetStatus().DispBaseStateStatusData.Speed;
				BaseNum = (int)chara.GetStatus().DispNowStateStatusData.Speed;
				break;
			case eType.Cri:
				BaseNumA = (int)chara.GetStatus().DispBaseStateStatusData.Critical;
				BaseNum = (int)chara.GetStatus().DispNowStateStatusData.Critical;
				break;
		}

		eFontColor FontColor = eFontColor.White;

		// Current above base gives red with the up arrow, below gives blue with the down arrow,
		// and equal stays white with no arrow; with base 100 and current 120 the display shows a
		// red "120".
		if (BaseNum > BaseNumA) {
			FontColor = eFontColor.Red;
		}
		else if (BaseNum < BaseNumA) {
			FontColor = eFontColor.Blue;
		}
		// Only a change in the current value triggers a redraw; a change in the base alone, with
		// the current value unchanged, leaves the color as it was.
		if (BaseNum != m_Num) {
			m_Num = BaseNum;
			m_FontColor = FontColor;

			var FontColorVal = new Color(1.0f,1.0f,1.0f,1.0f);
			var ArrowNameVal = "";
			switch (m_FontColor) {
				case eFontColor.Red:
					FontColorVal = new Color(1.0f,0.0f,0.0f,1.0f);
					ArrowNameVal = "IconArrowStatusUP";
					break;
				case eFontColor.Blue:
					FontColorVal = new Color(0.0f,0.5f,1.0f,1.0f);
					ArrowNameVal = "IconArrowStatusDown";
					break;
			}
			// Side 0 shows the number and toggles only the arrow's renderer; the other side hides
			// the number and shows or hides the arrow's parent object instead.
			if (m_Side == 0) {
				Tk2dUtil.SetTextAndColor(m_TextObj, BaseNum.ToString(), FontColorVal);
				var arrow_sp = m_ArrowObj.GetComponent<Renderer>();
				if (ArrowNameVal != "") {
					arrow_sp.enabled = true;
					var sprite = m_ArrowObj.GetComponent<tk2dSprite>();
					sprite.spriteId = sprite.Collection.GetSpriteIdByName(ArrowNameVal);
				} else {
					arrow_sp.enabled = false;
				}
			} else {
				var parent = m_ArrowObj.transform.parent.gameObject;
				if (ArrowNameVal != "") {
					CommonFunc.SetActive(parent, true);
					var sprite = m_ArrowObj.GetComponent<tk2dSprite>();
					sprite.spriteId = sprite.Collection.GetSpriteIdByName(ArrowNameVal);
				} else {
					CommonFunc.SetActive(parent, false);
				}
				CommonFunc.SetActive(m_TextObj, false);
			}
		}
	}
}

/// <summary>
/// A plain class rather than a component, wrapping one sprite and its Animation. It holds up to MAX
/// icon names and switches the sprite between them every FLIP_FRAME frames as Exec is called.
/// </summary>
public class BattleStateIcon {

	private const int    MAX            = 4;
	private const float  FLIP_FRAME     = 15.0f;
	private const string ANIM_IN_NAME   = "BattleSkillIconIN";
	private const string ANIM_LOOP_NAME = "BattleSkillIconLoop";

	private BattleStateIcon() {}
	/// <summary>
	/// The object must carry both a tk2dSprite and an Animation; the intro-then-loop animation
	/// starts at construction.
	/// </summary>
	public BattleStateIcon(GameObject obj) {
		m_Sprite = obj.GetComponent<tk2dSprite>();
		m_Anim   = obj.GetComponent<Animation>();

		m_IconNameArr = new string[MAX];

		PlayAnim();
	}

	/// <summary>
	/// Must run before the first SetIcon: new array slots are null, and SetIcon only fills slots
	/// equal to string.Empty.
	/// </summary>
	public void IconClear() {
		m_IconNum = 0;

		for(int i = 0; i < MAX; i ++) {
			m_IconNameArr[i] = string.Empty;
		}
	}

	/// <summary>
	/// Fills the first empty slot; once all MAX slots hold names, further icons are dropped and the
	/// count stays the same.
	/// </summary>
	public void SetIcon(string IconName) {
		for(int i = 0; i < MAX; i ++) {
			if(m_IconNameArr[i] == string.Empty) {
				m_IconNum ++;
				m_IconNameArr[i] = IconName;
				break;
			}
		}
	}

	public void SetIconEffectAnim() {
		m_EffFlag = true;
	}

	public void Exec() {
		if(m_IconNum <= 0) {
			CommonFunc.SetActive(m_Sprite.gameObject, false);
			return;
		}

		//0からスプライトが出てこない可能性があるため、必ずアニメーションループをスタートしておく
		if(m_PrevIconNum == 0 && m_IconNum != 0) {
			PlayAnim();
		}

		//表示アイコン数が変更されたら0番地を指定
		if(m_IconNum <= m_DispIcon) {
			m_DispIcon  = 0;
			m_DispFrame = 0.0f;
		}

		CommonFunc.SetActive(m_Sprite.gameObject, true);

		//アイコンスプライトを変更
		m_Sprite.spriteId = CommonFunc.SearchSpriteID(m_Sprite.Collection.spriteDefinitions, m_IconNameArr[m_DispIcon]);

		// The effect request replays the intro once and then clears itself, so several
		// SetIconEffectAnim calls between two Exec calls play it only once.
		if(m_EffFlag) {
			m_EffFlag = false;
			PlayAnim();
		}

		//スプライト切り替え間隔管理
		m_DispFrame += GameDefine.ElapsedFrame;
		// GameDefine.ElapsedFrame is added on each call, so each icon stays up for 15 elapsed
		// frames; the advanced index is only shown on the next Exec.
		if(FLIP_FRAME <= m_DispFrame) {
			m_DispFrame = 0.0f;
			m_DispIcon ++;
		}

		m_PrevIconNum = m_IconNum;
	}

	/// <summary>
	/// Stop comes first so the intro restarts from its beginning, and the loop clip is queued to
	/// follow it.
	/// </summary>
	private void PlayAnim() {
		m_Anim.Stop();
		m_Anim.Play(ANIM_IN_NAME);
		m_Anim.PlayQueued(ANIM_LOOP_NAME);
	}

	private string[] m_IconNameArr;
	private int    m_IconNum;
	private int    m_PrevIconNum;

	private int    m_DispIcon;
	private float  m_DispFrame;

	private tk2dSprite m_Sprite;
	private Animation  m_Anim;

	private bool   m_EffFlag;
}

/// <summary>
/// A continue dialog built from prefabs. Create must run before InputCheck or Update do anything,
/// and button slots left null are skipped by both.
/// </summary>
public class BattleUIContinueWindow : MonoBehaviour
{
	public enum eButton
	{
		Use = 0,
		Buy = 1,
		Close = 2,
		Max = 3,
	}

	/// <summary>
	/// Indexed by eButton. Close is always created, plus exactly one of Use or Buy depending on the
	/// item count.
	/// </summary>
	private CommonUIButton[] 	m_Button;

	public GameObject			WindowAPrefab;
	public GameObject			WindowApuls03Prefab;
	public GameObject			LegalButtonPrefab;
	public MobageCoinButton		CoinButtonPrefab;

	private GameObject 			m_Window;

	private bool				m_IsClose		= false;
	private bool				m_IsContinue	= false;

	private MobageCoinButton	m_CoinBtn;

	public void Create(int itemNum, Camera guiCamera)
	{
		//	初期化
		m_Window = GameObject.Instantiate(WindowAPrefab) as GameObject;
		m_Window.transform.parent = this.transform;

		GameObject Child = GameObject.Instantiate(WindowApuls03Prefab) as GameObject;
		Child.transform.parent = m_Window.transform;

		int num = itemNum;

		//Set Bg picture
		tk2dSprite sprite = CommonFunc.SearchChild(Child, "Btn_ItemC ").GetComponent<tk2dSprite>();
		sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, "Btn_Hukkatsu");

		Tk2dUtil.SetText(Child, "Text_00", AllText.GetString(AllText.BattleContinueInfo));
		Tk2dUtil.SetText(Child, "Text_01", string.Format(AllText.GetString(AllText.BattleContinueItemNum), num));
		Tk2dUtil.SetText(Child, "Text_03", AllText.GetString(AllText.EventBattleHaveNoItem));

		// ボタン
		m_Button = new CommonUIButton[(int)eButton.Max];
		GameObject ObjT = CommonFunc.SearchChild( Child, "Btn_Close" );
		GameObject ObjB = CommonFunc.SearchChild( ObjT, "Btn_Push" );

		//"やめる"ボタン
		m_Button[ (int)eButton.Close ] = new CommonUIButton();
		m_Button[ (int)eButton.Close ].Create(guiCamera, ObjB, null, ObjT);
		Tk2dUtil.SetText(Child, "Text_Btn02", AllText.GetString(AllText.CommonCancel));

		ObjT = CommonFunc.SearchChild( Child, "Btn_01" );
		ObjB = CommonFunc.SearchChild( ObjT, "Btn_Push" );

		// With items in hand, the shared Btn_01 becomes the Use button and the no-item notice is
		// hidden. With none, it becomes the Buy button and the legal and coin buttons are added.
		if (num > 0)
		{
			//"つかう"ボタン
			m_Button[ (int)eButton.Use ] = new CommonUIButton();
			m_Button[ (int)eButton.Use ].Create(guiCamera, ObjB, null, ObjT);
			Tk2dUtil.SetText(ObjT, "Text_Btn", AllText.GetString(AllText.BattleContinue));

			//スターアイコンを非表示
			GameObject Obj = CommonFunc.SearchChild( Child, "Base_Nothave" );
			CommonFunc.SetActiveRecursively( Obj, false );
		}
		else
		{
			//"購入する"ボタン
			m_Button[ (int)eButton.Buy ] = new CommonUIButton();
			m_Button[ (int)eButton.Buy ].Create(guiCamera, ObjB, null, ObjT);
			Tk2dUtil.SetText(ObjT, "Text_Btn", AllText.GetString(AllText.CommonBuy));

			//表記ボタン
			GameObject legalbtn = Instantiate(LegalButtonPrefab) as GameObject;
			// If adding the legal button component fails, Create returns here and the coin button
			// is never created.
			if(legalbtn) {
				MobageLegalButton btn = this.gameObject.AddComponent<MobageLegalButton>();
				if(null == btn) { return; }
				btn.Create(legalbtn, guiCamera, false);

				legalbtn.transform.parent = this.transform;
			}

			//コインボタン
			m_CoinBtn = Instantiate(CoinButtonPrefab) as MobageCoinButton;
			if(null != m_CoinBtn)
			{
				// 表示位置指定
				float posx = (float)Screen.height * 0.092708334f;
				float posy = (float)Screen.width * 0.0140625f;
				m_CoinBtn.Show(guiCamera,posx,posy);

				// 親をバトルシーンの配下に入れている
				m_CoinBtn.transform.parent = this.transform;
			}
		}
	}

	//------------------------------------------------------------------
	/*!
		@brief	コンティニュー画像タップ処理
		@param	なし
		@return	押されたボタンの番号を返し、押されていない場合は-1を返す。
	*/
	public int InputCheck()
	{
		if(m_Button == null) return -1;
		// Buttons are polled in eButton order and the first hit wins, returning 0 for Use, 1 for
		// Buy or 2 for Close.
		for(int i = 0; i < (int)eButton.Max; i++)
		{
			if(m_Button[i] == null) continue;
			if (m_Button[i].HitCheck(true))
			{
				return i;
			}
		}
		return -1;
	}

	//-------------------------------------------------------------------------

	void Update()
	{
		if(m_Button == null) return;

		// Exec advances each created button by the frame time; InputCheck then reads the resulting
		// hit state.
		for(int i=0; i<(int)eButton.Max; i++)
		{
			if(m_Button[i] == null) continue;
			m_Button[i].Exec(Time.deltaTime);
		}
	}
}

/// <summary>
/// A game-over sequence run as a state machine. In plays the intro, Loop shows the continue window,
/// and Out plays the exit before End; Buy, DataClear and Error are reached from Loop, and event
/// battles go from In straight to End. The owner reads isEnd and isContinue, and SetGuiCamera
/// supplies the camera passed to every window.
/// </summary>
public class BattleUIGameOver : StateBehaviour
{
	public enum eState
	{
		Awake = 0,
		In,
		Loop,
		Out,
		Buy,
		DataClear,
		Error,
		End,
	}

	// ゲームオーバー演出のアニメ番号
	private enum GameOverAnim
	{
		In,
		Loop,
		Out,
	}

	private const int c_ShopID = 7;//使用するごはんのショップid
	private const int c_ItemID = 3050;//使用するごはんのアイテムid

	public GameObject GameOverPrefab;
	public GameObject CommonMesWindowPrefab;

	private UserItemList_Limit m_UserItem;
	private CommonUIAnim m_Anim;

	private EventBattleCommonWindow	m_CommonWindow;
	/// <summary>
	/// True while a server request or message window coroutine runs, and Update then skips
	/// UpdateState. Each such coroutine sets it before its first yield, so the state that started
	/// it is not updated again in the meantime.
	/// </summary>
	private bool					m_ExecCoroutine;
	/// <summary>
	/// Holds the next states for the message window's Yes and No buttons; a negative entry, or a
	/// missing second entry, means that button only closes the window.
	/// </summary>
	private int[]					m_CommonWindowBtnState;

	private bool					m_IsContinue		= false;

	private Camera				m_GuiCamera			= null;
	public GameObject	ContinueWindowPrefab;
	private BattleUIContinueWindow	m_ContinueWindow	= null;

	private SoundManager			m_Snd;
	/// <summary>
	/// Asset load handle for the game-over sound set; -1 means nothing is pending.
	/// </summary>
	private int						m_SoundManagerLoadID = -1;

	private int						m_AppShopErrCode;//購入処理を実行した際に取得するエラーID

	public bool isEnd{
		get{
			return m_State == (int)eState.End;
		}
	}

	public bool isContinue{
		get{
			return m_IsContinue;
		}
	}

	public void SetGuiCamera(Camera guiCamera){
		m_GuiCamera = guiCamera;
	}

	//-------------------------------------------------------------------------
	void Start() {
		// The item list component is kept so UserItemUpdate can refresh it and Loop can read the
		// continue item count.
		m_UserItem = gameObject.AddComponent<UserItemList_Limit>();

		//プレハブの生成と、アニメーション管理モジュールの生成
		GameObject gameOver = GameObject.Instantiate(GameOverPrefab) as GameObject;

		gameOver.transform.parent	   = this.transform;
		gameOver.transform.localPosition = Vector3.zero;

		m_Anim = gameOver.AddComponent<CommonUIAnim>();

		//マルチプレイの場合、文字を変更
		if(BattleSetting.isEventBattle) {
			var sprite = CommonFunc.SearchChildNameStrict(gameOver, "GameOver").GetComponent<tk2dSprite>();
			sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, "Toubatu_Shippai");
		}

		m_ExecCoroutine = false;

		//ステートの設定
		SetStateFuncs(new StateFuncs[]{
			new StateFuncs((int)eState.In,		InitIn,		UpdateIn, null),
			new StateFuncs((int)eState.Loop,	InitLoop,	UpdateLoop, ExitLoop),
			new StateFuncs((int)eState.Out,		InitOut,	UpdateOut, null),
			new StateFuncs((int)eState.Buy,		InitBuy,	UpdateBuy, ExitBuy),
			new StateFuncs((int)eState.DataClear, null,		UpdateDataClear, null),
			new StateFuncs((int)eState.Error,		InitError,		UpdateError, ExitError)
		}, (int)eState.Awake);

		string sndasbpath = "Sound/Adv/SoundManage_GameOver.asb";
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(sndasbpath, true);

		ChangeState((int)eState.In);
	}

	// タップ処理
	private void Update() {

		// The sound asset is polled every frame until it is available. It is then instantiated
		// once, parented here, loads set 0 and plays effect 0, and the handle is cleared so this
		// block runs only once.
		if(0 <= m_SoundManagerLoadID) {
			GameObject sndobj = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if((GameObject)null != sndobj) {
				GameObject soundmgrobj = GameObject.Instantiate( sndobj ) as GameObject;

				if((GameObject)null != soundmgrobj) {
					m_Snd = soundmgrobj.GetComponent<SoundManager>();
					if(m_Snd) {
						m_Snd.transform.parent = this.transform;
						m_Snd.Init();
						m_Snd.Load(0);
						m_Snd.PlaySE(0, 0);
					}
				}
				m_SoundManagerLoadID = -1;
			}
		}

		// State updates pause while a coroutine owns the flow, but the sound poll above still
		// runs.
		if(m_ExecCoroutine) {
			return;
		}
		UpdateState();
	}

	private void OnDestroy() {
		// Unloads the sound set if it was created; ExitLoop may already have unloaded it.
		if( m_Snd != null ) {
			m_Snd.UnLoad(0);
		}
	}

	//------------------------------------------------------------------
	/*!
		@brief 'In'ステート
	*/
	private void InitIn() {
		m_Anim.PlayAnim((int)GameOverAnim.In);
	}
	/// <summary>
	/// When the intro ends, the loop animation starts and event battles end here. Otherwise the
	/// item refresh starts first, and its pause flag holds Loop back until the refresh completes,
	/// so the window is built with the refreshed count.
	/// </summary>
	private void UpdateIn() {
		if(false == m_Anim.IsAnimPlaying()) {
			m_Anim.PlayAnim((int)GameOverAnim.Loop, true);
			if(BattleSetting.isEventBattle) {
				ChangeState((int)eState.End);
				return;
			}
			StartCoroutine(UserItemUpdate());
			ChangeState((int)eState.Loop);
		}
	}

	//------------------------------------------------------------------
	/*!
		@brief 'Loop'ステート
	*/
	private void InitLoop(){

		//コンティニューウインドウ後始末
		if(m_ContinueWindow != null) {
			// Re-entering Loop drops the old window; once Unity destroys it, the null check in
			// UpdateLoop builds a new one with the current item count.
			Destroy(m_ContinueWindow.gameObject);
		}
	}

	/// <summary>
	/// The window is created on the first Loop update, and input is read from the next update
	/// onward.
	/// </summary>
	private void UpdateLoop() {
		//どのジャンルを選択したかを判別
		if(m_ContinueWindow == null) {
			GameObject continueWindow = GameObject.Instantiate( ContinueWindowPrefab ) as GameObject;
			m_ContinueWindow = continueWindow.GetComponent<BattleUIContinueWindow>();
			m_ContinueWindow.Create(m_UserItem.GetNum(c_ItemID) , m_GuiCamera);
			m_ContinueWindow.transform.parent = this.transform;
			m_ContinueWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);
		} else {
			switch(m_ContinueWindow.InputCheck()) {
				case (int)BattleUIContinueWindow.eButton.Close:
				{
					string mes = AllText.GetString(AllText.BattleGameOverHome);
					// Close asks for confirmation: Yes goes to DataClear, while No has no second
					// state and only closes the message.
					CallCommonWindow(mes, new string[]{AllText.GetString(AllText.CommonYes) , AllText.GetString(AllText.CommonNo)}, (int)eState.DataClear);
				}
				break;

				case (int)BattleUIContinueWindow.eButton.Use:
				{
					// CheckContinue sets the pause flag before its first yield, so the same press
					// is not handled again while the request runs.
					StartCoroutine(CheckContinue());
				}
				break;

				case (int)BattleUIContinueWindow.eButton.Buy:
				{

					// When RequestAny returns true, the purchase flow is not started for this
					// press.
					if(MobageBucketTestLoginAny.RequestAny())
					{
						break;
					}
					StartCoroutine(ShopDataUpdate());
				}
				break;
			}
		}
	}

	private void ExitLoop() {
		// Leaving Loop with a window open unloads the sound set and cancels any pending sound load
		// before the window is destroyed.
		if(m_ContinueWindow != null) {
			if(m_Snd != null) {
				m_Snd.UnLoad(0);
			}
			m_SoundManagerLoadID = -1;
			Destroy(m_ContinueWindow.gameObject);
		}
	}

	//------------------------------------------------------------------
	/*!
		@brief 'Out'ステート
	*/
	private void InitOut() {
		m_Anim.PlayAnim((int)GameOverAnim.Out);
	}
	private void UpdateOut() {
		if(false == m_Anim.IsAnimPlaying()) {
			ChangeState((int)eState.End);
		}
	}

	//----------------------------------------------
	//生産屋データ
	private ShopContents GetStoneData()
	{
		// A linear search of the shop table for c_ShopID; returns null when no entry matches.
		ShopContents[] dataall = ShopContentsTbl.tbl;
		for(int i = 0; i < dataall.Length; i++)
		{
			if( dataall[i].id != c_ShopID )
			{
				continue;
			}
			return dataall[i];
		}
		return null;
	}

	//購入処理
	private void InitBuy()
	{
		CircleIndicator.SetEnable(true);
	}

	private void UpdateBuy()
	{
		// Started from the update rather than Init. BuyStone sets m_ExecCoroutine before its first
		// yield, so later updates are skipped while it runs.
		StartCoroutine(BuyStone());
	}

	private void ExitBuy()
	{
		CircleIndicator.SetEnable(false);
	}

	//------------------------------------------------------------------
	/*!
		@brief	取得アイテムリストの更新をスタート
	*/
    private System.Collections.IEnumerator UserItemUpdate(){
	    CircleIndicator.SetEnable(true);

		m_ExecCoroutine = true;

		// ユーザーアイテムのダウンロードを要求
		m_UserItem.StartDownload("Item/GetUserItemList_Continue.php");

		// Polls the item download once per frame, then waits the same way for the game status
		// request, keeping the busy indicator and pause flag up the whole time.
		while(m_UserItem.isExec)
		{
			yield return 0;
		}

		//クエストリザルト後のゲーム状態を更新

		// GameSatusのDL
		AppWebGameStatus AppGameStatus = gameObject.AddComponent<AppWebGameStatus>();
		AppGameStatus.RequestGameStatus(UserStatus.systemInfo.UserID);
		while( !AppGameStatus.IsDone() )
		{
			yield return 0;
		}
		m_ExecCoroutine = false;

		CircleIndicator.SetEnable(false);
	}

	//--------------------------------------
	// コンティニューが可能かどうか確認
    private System.Collections.IEnumerator CheckContinue(){

		//	汎用通信開始
		m_ExecCoroutine = true;

		AppWebBattle WebBattle = gameObject.AddComponent<AppWebBattle>();

		bool isBattle = false;
		// The request is told whether the current scene is BattleMain.
		if(BMApplication.GetLoadedLevenName() == "BattleMain")
		{
			isBattle = true;
		}
		WebBattle.CheckContinue(isBattle);

		while( WebBattle.isExecRequest )
		{
			yield return 0;
		}

		// A granted continue records isContinue and plays the exit animation; a refusal returns to
		// Loop.
		if(WebBattle.continueData.isContinue)
		{
			m_IsContinue = true;
			ChangeState( (int)eState.Out );
		}
		else
		{
			ChangeState( (int)eState.Loop );
		}

		m_ExecCoroutine = false;
	}
	//--------------------------------------
	// ショップデータ取得
    private System.Collections.IEnumerator ShopDataUpdate(){

		m_ExecCoroutine = true;

		AppWebShop AppShop = gameObject.AddComponent<AppWebShop>();
		AppShop.RequestContentsGetList();

		while( !AppShop.IsDone() ) {
			yield return 0;
		}
		// The shop list is fetched before Buy so that BuyStone can look up its entry.
		GameObject.Destroy(AppShop);

		ChangeState((int)eState.Buy);

		m_ExecCoroutine = false;
	}
	//生産屋購入
	private System.Collections.IEnumerator BuyStone() {

		m_ExecCoroutine = true;

		ShopContents StoneData = GetStoneData();
		AppWebShop AppShop = gameObject.AddComponent<AppWebShop>();
		AppShop.RequestBuy(StoneData.id,1);
		while( !AppShop.IsDone() ) {
			yield return 0;
		}
		//購入処理でエラーが発生した際の処理
		if(MobagePurchase.IsPurchaseError(AppShop.errorCode))
		{
			// On a purchase error, the code is kept for the message in InitError and the state
			// moves to Error.
			m_AppShopErrCode = AppShop.errorCode;
			ChangeState((int)eState.Error);
			GameObject.Destroy(AppShop);
			yield break;
		}
		GameObject.Destroy(AppShop);

		// After a successful purchase, Loop is re-entered and the item list refreshed so the
		// rebuilt window shows the new count; UserItemUpdate also clears the pause flag.
		ChangeState((int)eState.Loop);

		StartCoroutine(UserItemUpdate());
	}

	//------------------------------------------------------------------
	/*!
		@brief 'ClearData'ステート
	*/
	private void UpdateDataClear() {
	    // ClearResumeData sets the pause flag before yielding, so the clear request is sent once.
	    StartCoroutine(ClearResumeData());
	}

	//エラーステート
	private void InitError()
	{
		//エラーメッセージ
		string mes = MobagePurchase.GetPurchaseErrorMsg(m_AppShopErrCode);//購入時エラー
		// The error message has a single Yes button, which returns to Loop.
		CallCommonWindow(mes, new string[]{AllText.GetString(AllText.CommonYes)}, (int)eState.Loop , true);
		CircleIndicator.SetEnable(false);
	}

	private void UpdateError() {}

	private void ExitError() {}

	//------------------------------------------------------------------
	// ウィンドウを開く

	private void CallCommonWindow(string Mes, string[] BtnMes, int NextState , bool IsBig = false){
		// Wraps a single next state; with only one entry, the No button just closes the window.
		CallCommonWindow(Mes, BtnMes, new int[]{NextState} , IsBig);
	}

	private void CallCommonWindow(string Mes, string[] BtnMes, int[] NextStats, bool IsBig = false)
	{
		m_CommonWindowBtnState = NextStats;

		GameObject WindowObj = GameObject.Instantiate( CommonMesWindowPrefab ) as GameObject;
		m_CommonWindow = WindowObj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, m_GuiCamera , IsBig);

		m_CommonWindow.transform.parent = this.transform;
		m_CommonWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -1.5f);

		StartCoroutine(CommonWindowExec());
	}

	//------------------------------------------------------------------
	// 共通ウィンドウ待ち
	private System.Collections.IEnumerator CommonWindowExec()
	{
		m_ExecCoroutine = true;

		//共通ウィンドウがスタートしてからのフレームチェックは次に存在する描画更新時まで抑制されるのでここで描画更新まで抑制
		yield return 0;

		bool isEnd = false;
		while(isEnd == false)
		{
			m_CommonWindow.InputCheck();
			// Yes is checked before No on each frame. A press ends the loop without another yield,
			// so the window is destroyed in the same frame.
			if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
			{
				isEnd = true;
				if(0<= m_CommonWindowBtnState[0]) ChangeState(m_CommonWindowBtnState[0]);
			}
			else if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No))
			{
				isEnd = true;
				if(2 <= m_CommonWindowBtnState.Length && 0<= m_CommonWindowBtnState[1]) ChangeState(m_CommonWindowBtnState[1]);
			}
			else
			{
				yield return 0;
			}
		}

		// Cleanup clears the shared button states and the pause flag after any state change chosen
		// above has been made.
		m_CommonWindowBtnState = null;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;

		m_ExecCoroutine = false;
	}


    /// <summary>
    /// Clears the quest resume data for this user, then ends the game-over sequence.
    /// </summary>
    private System.Collections.IEnumerator ClearResumeData() {

		m_ExecCoroutine = true;

		AppWebQuestResumeData AppResumeData = gameObject.AddComponent<AppWebQuestResumeData>();
		AppResumeData.ClearData_GameOver( UserStatus.systemInfo.UserID );
		while( !AppResumeData.IsDone() ) {
			yield return 0;
		}

		GameObject.Destroy(AppResumeData);

		ChangeState((int)eState.End);

		m_ExecCoroutine = false;
	}
}
