/*
 * Drives the post-battle result screen: it instantiates the layout, window and button prefabs
 * under this object, renders into a texture through a custom off-center projection, and animates
 * EXP, GP and HP gauges plus a gold counter. Initialize (cameras, render texture, window, buttons)
 * and Unity's Start (main layout, gauges, name, gold) must both have run before InitVal, which
 * seeds the gauges from the main monster's stored data, and UpdateGage_HpExp then sets the gauge
 * targets. A three-state machine ticked in Update shows or hides the screen from m_DispFlag, runs
 * button logic while On, and while in Update steps one level at a time with a pause between fills.
 * The button panel is shown by SetBtnDisp and hidden by SetBtnDispOff, and the hide only finishes
 * after its animation stops.
 */
using System;
using System.Text;
using UnityEngine;
public class ResultLayout : MonoBehaviour
{
	/// <summary>
	/// Seconds each gauge or the gold counter takes to reach a new target; passed to every
	/// SetTgtVal call.
	/// </summary>
	public const float GAGE_MOVE_SEC = 0.4f;
	/// <summary>
	/// Pause in seconds, counted down by Exec_Update, between filling the EXP gauge to a level
	/// boundary and starting the next level's fill.
	/// </summary>
	public const float GAGE_WAIT_SEC = 1.6f;

	// +++メンバ+++

	public Render2DTex RenderTex;

	// Layout
	public GameObject Prefab_Layout;
	public GameObject Prefab_Window;
	public GameObject Prefab_Btn;

	// アクティブ管理オブジェクト
	private GameObject m_Layout;
	/// <summary>
	/// InitializeCore creates the window and button panel only when these are null, so repeated
	/// Initialize calls reuse them.
	/// </summary>
	private GameObject m_LayoutWindow;
	private GameObject m_LayoutBtn;

	// アニメ
	private Animation m_LayoutAnim;

	// その他
	private GameObject m_FoodNothingMsg;
	private tk2dTextMesh m_MnstrLv;	// 個体LV

	private Camera m_GuiCamera;
	/// <summary>
	/// State of the Off/On/Update machine dispatched in Update; InitializeCore resets it to Off.
	/// </summary>
	private eState m_State;
	/// <summary>
	/// Requested visibility; Exec_Off and Exec_On compare it with the current state to show or hide
	/// the screen.
	/// </summary>
	private bool m_DispFlag;
	/// <summary>
	/// Set by SetBtnDispOff so that Update hides the button panel once its closing animation stops;
	/// SetBtnDisp clears it.
	/// </summary>
	private bool m_BtnActiveOffReq;

	/// <summary>
	/// Level the EXP gauge is currently animating, which can differ from the stored level while
	/// Exec_Update steps through level-ups.
	/// </summary>
	private int m_Level;
	/// <summary>
	/// Seconds left before the next level step while in the Update state.
	/// </summary>
	private float m_CntFlt;

	/// <summary>
	/// Indexed by eBtnType; an entry stays null when InitButton could not find or set up that
	/// button.
	/// </summary>
	private CommonUIButton[] m_Btn;
	private GameObject[] m_ObjBtn;

	private Tansaku_CounterText m_Gold = null;

	/// <summary>
	/// EXP thresholds bounding the current gauge: it runs from the previous level's requirement to
	/// the next one's.
	/// </summary>
	private int m_PrevLevelExp;
	private int m_NextLevelExp;

	/// <summary>
	/// Set from outside through the DispBtnFlag properties and read only by SetBtnDisp.
	/// </summary>
	private bool m_DispFlag_BtnGoodJob = true;
	private bool m_DispFlag_BtnFood = true;

	private bool m_EnableInput = true;

	/// <summary>
	/// Both arrow flags are one-shot: SetBtnDisp shows the arrow and then clears the flag.
	/// </summary>
	private bool m_ArrowFlag_BtnGoodJob;	//褒める表示許可フラグ
	private bool m_ArrowFlag_BtnFood;		//餌を与える表示許可フラグ

	/// <summary>
	/// One gauge per eGage value before Max (EXP, GP, HP), filled by InitGage from Start; the gauge
	/// code indexes 0, 1 and 2 in that order.
	/// </summary>
	private ActionPointGage[] m_Gage = new ActionPointGage[(int)eGage.Max];

	// +++プロパティ+++

	// 入力許可フラグ
	public bool EnableFlag_Input
	{
		set { m_EnableInput = value; }
	}

	// +++メソッド+++

	// 初期化
	public bool Initialize(Camera guiCam, Camera renderCam)
	{
		// Both cameras are required; the GUI camera is handed to each button and Exec_Off needs it
		// to leave the Off state.
		if (guiCam == null || renderCam == null) return false;
		m_GuiCamera = guiCam;

		// レンダーテクスチャ作成
		if (!CraeteRenderTex(renderCam)) return false;

		// 初期化処理
		if (!InitializeCore()) return false;
		return true;
	}

	// 「褒める」ボタンを有効にするか
	public bool DispBtnFlag_GoodJob
	{
		set { m_DispFlag_BtnGoodJob = value; }
	}

	// 「餌を選択」ボタンを有効にるか
	public bool DispBtnFlag_Food
	{
		set { m_DispFlag_BtnFood = value; }
	}

	// 表示するかどうか。
	public void SetDispFlag(bool flag)
	{
		m_DispFlag = flag;
	}

	// レンダーテクスチャの削除
	public void DeleteRenderTex()
	{
		if(RenderTex != null)
		{
			GameObject.Destroy(RenderTex.gameObject);
		}
		RenderTex = null;
	}

	// 経験値に合わせてレベルを補正
	private int DebugAdjustLevel(MonsterInfo info)
	{
		// Starting from the stored level, steps up while the threshold for the current level is
		// below exp. Example: level 3, thresholds 50 for 3, 100 for 4 and 150 for 5, exp 120: 50 <
		// 120 gives 4, 100 < 120 gives 5, 150 stops, so 5; exp equal to a threshold does not step.
		int nextExp = TansakuUtil.CalcNextLevelExp(info.type, info.level);
		int level = info.level;
		while (nextExp < info.exp)
		{
			level++;
			nextExp = TansakuUtil.CalcNextLevelExp(info.type, level);
		}
		return level;
	}

	// 状態初期化
	public bool InitVal(int startHP)
	{
		if (m_Gage == null) return false;

		// Returns false without touching the gauges when the main monster is missing or an event
		// battle is running in the BattleMain scene.
		MonsterInfo user = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if ( user == null ) return false;

		//チュートリアル中なら更新しない
		if( BMApplication.GetLoadedLevenName() == "BattleMain" && BattleSetting.isEventBattle == true )
		{
			return false;
		}

		// The gauge starts from the level derived from exp, so m_Level can be higher than
		// user.level.
		m_Level = DebugAdjustLevel(user);	// デバッグ機能対応

		// 経験値ゲージ
		if (m_Level < user.MaxLV)
		{
			// Gauge range is [threshold for m_Level-1, threshold for m_Level]; for example
			// thresholds 100 and 200 with exp 150 show the gauge half full.
			m_PrevLevelExp = TansakuUtil.CalcNextLevelExp(user.type,m_Level-1);
			m_NextLevelExp = TansakuUtil.CalcNextLevelExp(user.type,m_Level);

			m_Gage[0].m_ExpFlag       = true;
			m_Gage[0].m_ExpValMin     = m_PrevLevelExp;
			m_Gage[0].m_ExpValStart   = user.exp;
			m_Gage[0].ValMax = m_NextLevelExp;
			m_Gage[0].ValMaxDisp = m_NextLevelExp;

			m_Gage[0].Val = user.exp;
		}
		else
		{  // 既に最大LV到達済み
			m_Level = user.MaxLV;
			// At max level the gauge spans the last two thresholds and is pinned full at the upper
			// one, whatever the exp.
			m_PrevLevelExp = TansakuUtil.CalcNextLevelExp(user.type,user.MaxLV-2);
			m_NextLevelExp = TansakuUtil.CalcNextLevelExp(user.type,user.MaxLV-1); // Nextがないので、現在値を入れる
			m_Gage[0].m_ExpFlag       = true;
			m_Gage[0].m_ExpValMin     = m_PrevLevelExp;
			m_Gage[0].m_ExpValStart   = m_NextLevelExp;
			m_Gage[0].ValMax = m_NextLevelExp;
			m_Gage[0].ValMaxDisp = m_NextLevelExp;

			m_Gage[0].Val = m_NextLevelExp;
		}
		// GPゲージ
		m_Gage[1].ValMax = UserStatus.gameInfo.PartyStatus.next_level_exp;
		m_Gage[1].Val    = UserStatus.gameInfo.PartyStatus.buddy_exp;
		// HPゲージ
		m_Gage[2].ValMax = UserStatus.gameInfo.PartyStatus.max.HP;
		m_Gage[2].Val = startHP;
		// ゴールド
		m_Gold.InitVal(QuestResumeData.GetGold());
		SetLevelText(); // テキスト

		return true;
	}

	// 状態更新(取得バトル終了時１回呼ぶ)
	public bool UpdateGage_HpExp(int resultHP, MonsterInfo noExpInfo)
	{
		if (m_Gage == null) return false;
		if (noExpInfo == null) return false;
		MonsterInfo user = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		if ( user == null ) return false;

		// 経験値
		if (m_Level < user.MaxLV)
		{
			// 一旦最大値まで動かす
			if ( user.exp > m_NextLevelExp )
			{
				m_Gage[0].SetTgtVal( m_NextLevelExp, GAGE_MOVE_SEC );
				m_Gage[2].SetTgtVal( resultHP      , GAGE_MOVE_SEC );
				m_State    = eState.Update;
				m_CntFlt   = GAGE_WAIT_SEC;
			}
			else
			{
				// No level-up: EXP and HP go straight to their final values and the machine
				// returns to On.
				m_Gage[0].SetTgtVal( user.exp             , GAGE_MOVE_SEC );
				m_Gage[2].SetTgtVal( UserStatus.gameInfo.PartyStatus.now.HP , GAGE_MOVE_SEC );
				m_State = eState.On;
			}
		}
		else
		{  // 既に最大LV到達済み
			// At max level only HP moves; the EXP gauge stays pinned full.
			m_Gage[2].SetTgtVal( UserStatus.gameInfo.PartyStatus.now.HP , GAGE_MOVE_SEC );
			m_State = eState.On;
		}

		// GPゲージの値は変わらないので、何もしない

		// ゴールド
		m_Gold.SetTgtVal(QuestResumeData.GetGold(),GAGE_MOVE_SEC);

		return true;
	}

	// 状態更新(「褒める」＆「餌」終了時)
	public void UpdateGage_HpBp()
	{
		// Only the HP gauge (index 2) gets a new target; the others keep theirs.
		if (m_Gage == null) return;
		m_Gage[2].SetTgtVal( UserStatus.gameInfo.PartyStatus.now.HP , GAGE_MOVE_SEC );
	}

	//「褒める」ボタンのチュートリアル矢印表示
	public void SetArrowGoodJob()
	{
		m_ArrowFlag_BtnGoodJob = true;
	}

	//「餌」ボタンのチュートリアル矢印表示
	public void SetArrowFood()
	{
		m_ArrowFlag_BtnFood = true;
	}

	// ボタン表示
	public void SetBtnDisp(bool foodOn,int foodNum)
	{
		if(m_LayoutBtn == null) return;

		// Local offset given to the tutorial arrow before each arrow is shown on the button panel.
		Vector3 p = new Vector3(0, 0, -0.2f);

		//矢印表示
		if(m_ArrowFlag_BtnGoodJob)
		{
			TutorialArrow.LocalPosClear();
			TutorialArrow.defPos = p;
			TutorialArrow.On(m_LayoutBtn,"Tutorial_Arrow00");
			m_ArrowFlag_BtnGoodJob = false;
		}
		// If both flags are set, both arrows are requested in turn on the same panel.
		if(m_ArrowFlag_BtnFood)
		{
			TutorialArrow.LocalPosClear();
			TutorialArrow.defPos = p;
			TutorialArrow.On(m_LayoutBtn,"Tutorial_Arrow01");
			m_ArrowFlag_BtnFood = false;
		}

		// セットアップ
		m_BtnActiveOffReq = false;
		CommonFunc.SetActive(m_LayoutBtn, true);

		// アニメ再生
		m_LayoutAnim.Play("Result_Btn01");

		// 各ボタンのアクティブ有効無効を設定
		if (m_DispFlag_BtnGoodJob == false)
		{
			CommonFunc.SetActive(m_ObjBtn[(int)eBtnType.GoodJob],false);
			m_Btn[(int)eBtnType.GoodJob].Disable();
		}
		// Food button outcome: hidden when its display flag is off; otherwise enabled only when
		// foodOn and foodNum > 0; disabled with the no-food message when foodOn and foodNum is 0
		// or less; disabled without the message when foodOn is false.
		if (m_DispFlag_BtnFood == false)
		{
			CommonFunc.SetActive(m_ObjBtn[(int)eBtnType.Food],false);
			m_Btn[(int)eBtnType.Food].Disable();
			CommonFunc.SetActive(m_FoodNothingMsg,false);
		}
		else
		{	// 選択可の場合は、持ち合わせを見て判定
			if (foodOn)
			{	// 持ち合わせが0かどうかチェック
				if(foodNum > 0)
				{
					m_Btn[(int)eBtnType.Food].Enable();
					CommonFunc.SetActive(m_FoodNothingMsg,false);
				}
				else
				{
					m_Btn[(int)eBtnType.Food].Disable();
					CommonFunc.SetActive(m_FoodNothingMsg,true);
				}
			}
			else
			{	// 有効でない場合は、押せないようにして、「餌なし」表記は行わない。
				m_Btn[(int)eBtnType.Food].Disable();
				CommonFunc.SetActive(m_FoodNothingMsg,false);
			}
		}
	}

	// ボタン表示：オフ
	public void SetBtnDispOff()
	{
		if (m_LayoutBtn == null) return;

		// アニメ再生、状態遷移
		m_LayoutAnim.Play("Result_Btn02");
		// Update finishes the hide and deactivates the panel only after the Result_Btn02 animation
		// stops playing.
		m_BtnActiveOffReq = true;
	}

	// 押されたボタンの種類を返す
	public int CheckHitBtn(bool foodOn)
	{
		// Returns the eBtnType index of the first button whose HitCheck succeeds, checking GoodJob
		// before Food, or -1 when input is disabled or nothing was hit; Food is skipped when
		// foodOn is false.
		int hitType = -1;

		if ( m_EnableInput == false ) return hitType;
		for (int i = 0; i < (int)eBtnType.Num; i++)
		{
			if(foodOn == false && i == (int)eBtnType.Food) continue;	//餌ボタンは押させない
			if (m_Btn[i].HitCheck(true))
			{
				hitType = i;
				break;
			}
		}
		return hitType;
	}

	// アクションポイントゲージを取得
	public ActionPointGage GetGage(eGage gageType)
	{
		if (m_Gage == null) return null;
		return m_Gage[(int)gageType];
	}

	void Start()
	{
		// Runs once while m_Layout is null; a missing child ends setup early and leaves the later
		// parts (level text, name, gold) unset.
		if (m_Layout == null)
		{
			m_Layout = LayoutInstantiate(Prefab_Layout);
			if (m_Layout == null) return;

			if (!InitGage(m_Layout)) return;
			m_MnstrLv = TansakuUtil.SearchChildTextMesh(m_Layout, "Text_PC_Level02");
			if ( m_MnstrLv == null ) return;
			string monsterName = string.Empty;
			MonsterInfo user = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
			// Without an owned main monster, the name is rebuilt from the player side's battle
			// data.
			if ( user == null )
			{
				// 戦闘を生き残ったのみのため、BattleData内の名前を参照する
				BattleCharaData charaData = BattleSetting.GetBattleData( eBattleSide.eBattleSide_Player );
				monsterName = MonsterTbl.Instance.GetMonsterName( charaData.m_MonsterID, charaData.m_HeadOPName, charaData.m_TailOPName ) + charaData.m_FusionOPName;
			}
			else
			{
				monsterName = user.GetMonsterName();
			}
			if ( !TansakuUtil.ChangeTextMeshText(m_Layout, "Text_PC_Name02", monsterName )) return;

			GameObject layoutName = CommonFunc.SearchChild(m_Layout, "Gold_Logo");
			// The counter component is added before the Gold_Logo check, so m_Gold exists even
			// when SetUp is skipped.
			m_Gold = m_Layout.AddComponent<Tansaku_CounterText>();

			if (layoutName == null) return;
			m_Gold.SetUp(layoutName, "Text_gold", "Text_UP_gold");
		}
	}

	void Update()
	{
		// 状態
		switch (m_State)
		{
			case eState.Off:	Exec_Off();		break;
			case eState.On:		Exec_On();		break;
			case eState.Update:	Exec_Update();	break;
		}

		// Checked every frame after the state step; a missing panel only clears the request.
		if(m_BtnActiveOffReq)
		{
			if (m_LayoutBtn == null)
			{
				m_BtnActiveOffReq = false;
				return;
			}

			// Waits frame by frame until the closing animation ends before deactivating.
			if(m_LayoutAnim.isPlaying) return;
			CommonFunc.SetActive(m_LayoutBtn, false);
			m_BtnActiveOffReq = false;
		}
	}

	// ★初期化処理
	private bool InitializeCore()
	{
		if (m_LayoutWindow == null)
		{
			m_LayoutWindow = LayoutInstantiate(Prefab_Window);
			if (m_LayoutWindow == null) return false;
		}
		
		// ボタンレイアウト作成
		if (m_LayoutBtn == null)
		{
			m_LayoutBtn = LayoutInstantiate(Prefab_Btn);
			if (m_LayoutBtn == null) return false;
			if (!InitButton(m_LayoutBtn)) {
				Util.Log( "Can't Initialize Result Button");
				return false;
			}
			m_LayoutAnim = m_LayoutBtn.GetComponent<Animation>();
		}

		// Looked up on every call, even when the button panel already existed.
		m_FoodNothingMsg = CommonFunc.SearchChild(m_LayoutBtn, "Base_NofoodMsg");
		Tk2dUtil.SetText(m_FoodNothingMsg, "Text_01", AllText.GetString(AllText.QuestFoodHaveNoItem));
		
		// Everything starts hidden in Off; Exec_Off shows it once SetDispFlag(true) has been
		// called and a GUI camera is set.
		SetActiveFlag(false);
		m_State = eState.Off;
		return true;
	}

	// Off状態
	private void Exec_Off()
	{
		if (m_DispFlag == true && m_GuiCamera != null)
		{
			// 有効化
			SetActiveFlag(true);
			m_State = eState.On;
		}
		else
		{
			return;
		}
	}

	// On状態
	private void Exec_On()
	{
		if (m_DispFlag == false)
		{  // 開始要求がおりない
			SetActiveFlag(false);
			m_State = eState.Off;
			return;
		}

		// 入力チェック
		for (int i = 0; i < (int)eBtnType.Num; i++)
		{	// ボタンの挙動だけ保証する
			// Buttons InitButton could not set up are null, so only existing ones are ticked.
			if (m_Btn[i] != null)
			{
				m_Btn[i].Exec(Time.deltaTime);
			}
		}
	}

	// Update状態
	private void Exec_Update()
	{
		// When the pause ends, advances one level and then either stops at max level or rebuilds
		// the gauge range for the new level.
		if (m_CntFlt <= 0f)
		{
			// LV加算
			MonsterInfo user = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
			if (user == null) return;

			// 最大LV到達でLVUP不可
			m_Level++;
			// Reaching max level ends the sequence with only HP refreshed; the EXP gauge keeps its
			// last range.
			if (user.MaxLV <= m_Level)
			{
				m_Gage[2].ValMax = UserStatus.gameInfo.PartyStatus.max.HP; // 念のため最大値を更新
				m_Gage[2].SetTgtVal(UserStatus.gameInfo.PartyStatus.now.HP, GAGE_MOVE_SEC);
				SetLevelText();	// 文言更新
				m_State = eState.On;
				return;
			}

			//EXP
			m_PrevLevelExp = m_NextLevelExp;
			m_NextLevelExp = TansakuUtil.CalcNextLevelExp(user.type, m_Level);
			m_Gage[0].ValMax = m_NextLevelExp;
			m_Gage[0].ValMaxDisp = m_NextLevelExp;
			m_Gage[0].m_ExpValMin = m_PrevLevelExp;
			if ( user.exp > m_NextLevelExp )
			{
				m_Gage[0].SetTgtVal( m_NextLevelExp, GAGE_MOVE_SEC );
				m_State = eState.Update;
				m_CntFlt = GAGE_WAIT_SEC;
			}
			else
			{
				m_Gage[0].SetTgtVal(user.exp, GAGE_MOVE_SEC);
				m_State = eState.On;
			}

			//GP・・・変更なし

			//HP
			m_Gage[2].ValMax = UserStatus.gameInfo.PartyStatus.max.HP;
			m_Gage[2].SetTgtVal(UserStatus.gameInfo.PartyStatus.now.HP, GAGE_MOVE_SEC);

			SetLevelText();	// 文言更新
		}
		// カウントダウン
		m_CntFlt -= Time.deltaTime;
	}

	// アクティブフラグ設定
	private void SetActiveFlag(bool flag)
	{
		// Toggles the render texture, main layout and window together; the button panel is shown
		// and hidden separately by SetBtnDisp and SetBtnDispOff.
		if (RenderTex != null)
		{
			CommonFunc.SetActive(RenderTex.gameObject, flag);
		}
		if (m_Layout != null)
		{
			CommonFunc.SetActive(m_Layout, flag);
		}
		if (m_LayoutWindow != null)
		{
			CommonFunc.SetActive(m_LayoutWindow, flag);
		}
		// Only on show does each gauge reset its display with InitDisp.
		if (flag == false) return;

		for(int i=0; i< m_Gage.Length; i++)
		{
			if(m_Gage[i]== null) continue;
			m_Gage[i].InitDisp();
		}
	}

	// レベルの文言更新
	private void SetLevelText()
	{
		if (null == m_MnstrLv) return;

		MonsterInfo user = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
		if ( user == null) return;

		// Reads the stored level, not m_Level, so the text follows the saved data rather than the
		// animated gauge.
		string levelText = "Lv." + user.level.ToString();
		TansakuUtil.ChangeTextMeshText(m_MnstrLv, levelText); // テキスト
	}

	// ボタン初期化
	private bool InitButton(GameObject layoutInst)
	{
		// Parallel arrays indexed by eBtnType (GoodJob, Food).
		string[] BaseName      = { "BtnBase01"   , "BtnBase02" };
		string[] BtnSpriteName = { "BtnBase01"   , "BtnBase02" };
		string[] BtnPushName   = { "Btn_Push"    , "Btn_Push" };
		string[] LightName     = { "light02"     , "light02" };
		string[] BtnTextName   = { AllText.GetString(AllText.QuestFoodBtnGoodJob) , AllText.GetString(AllText.QuestFoodBtnFood) };

		m_ObjBtn = new GameObject[(int)eBtnType.Num];
		if (m_ObjBtn == null) return false;
		m_Btn = new CommonUIButton[(int)eBtnType.Num];
		if (m_Btn == null) return false;

		for (int i = 0; i < (int)eBtnType.Num; i++)
		{
			m_ObjBtn[i] = CommonFunc.SearchChild(layoutInst, BaseName[i]);
			// A missing child leaves that button null and moves on, so InitButton still returns
			// true.
			if (m_ObjBtn[i] == null) continue;
			m_Btn[i] = TansakuUtil.SetUpCommonUIButton(
					layoutInst, m_GuiCamera, BtnSpriteName[i], BtnPushName[i], LightName[i]);
			if (m_Btn[i] == null) continue;

			if(i==(int)eBtnType.Food || i==(int)eBtnType.GoodJob)
			{
				//ボタンSEを無効にする 押したら画像使うのですぐは消さない
				m_Btn[i].PushSE = eCommonSE.Max;
			}

			Tk2dUtil.SetText(m_ObjBtn[i], "Text_Btn", BtnTextName[i] );
		}

		return true;
	}

	// ゲージ作成
	private bool InitGage(GameObject layoutInst)
	{
		// Parallel name arrays indexed by eGage; the loop runs for EXP, GP and HP.
		string[] gageName	  = { "EXP_Logo"    , "GP_Logo"	  , "HP_Logo"    , "Move_Logo"};
		string[] barName	  = { "exp_bar02"   , "gp_bar02"	  , "hp_bar02"   , "move_bar02" };
		string[] barValName	  = { "exp_bar01"   , "gp_bar01"	  , "hp_bar01"   , "move_bar01" };
		string[] barUpName	  = { "exp_bar03"   , "gp_bar03"	  , "hp_bar03"   , "move_bar03" };
		string[] lightName	  = { "light02"     , "light02"	  , "light02"    , "light02" };
		// 文言
		string[] textName	  = { "Text_EXP"    , "Text_GP"     , "Text_HP"    , "Text_move"};
		string[] textUpName	  = { "Text_UP_EXP" , "Text_UP_GP"  , "Text_UP_HP" , "Text_UP_move"};

		// ゲージ生成
		for (int i = 0; i < (int)eGage.Max; i++)
		{
			GameObject layoutGage = CommonFunc.SearchChild(layoutInst, gageName[i]);
			if (layoutGage == null) return false;
			// Each gauge is its own component added to m_Layout, not to the child it drives. A
			// missing child returns false, so Start stops before the level and name text are set
			// up.
			m_Gage[i] = m_Layout.AddComponent<ActionPointGage>();
			if (null == m_Gage[i]) return false;
			m_Gage[i].SetUpH(layoutGage, barName[i], barValName[i], barUpName[i], lightName[i], textName[i], textUpName[i]);
		}
		return true;
	}

	// レイアウトオブジェクトをインスタンス化
	private GameObject LayoutInstantiate(GameObject prefab)
	{
		// Parents the instance under this object and uses the prefab's world position as its local
		// position.
		GameObject inst = Instantiate(prefab) as GameObject;
		if (inst == null) return null;
		inst.transform.parent = this.transform;
		inst.transform.localPosition = prefab.transform.position;
		return inst;
	}

	// レンダーテクスチャーを作成
	private bool CraeteRenderTex(Camera renderCam)
	{
		// The RenderTex object is created on the RENDER_TO_TEXTURE_HD layer only when none is
		// assigned yet.
		if (RenderTex == null)
		{
			GameObject layer = new GameObject("RenderTex");
			if (layer == null) return false;
			Vector3 layer_pos = Vector3.zero; // position
			layer_pos.z = 1.1f;
			layer.layer = LayerMask.NameToLayer("RENDER_TO_TEXTURE_HD");
			layer.transform.parent = this.transform;
			layer.transform.localPosition = layer_pos;
			RenderTex = layer.AddComponent<Render2DTex>();
			if (RenderTex == null) return false;
		}

		// orgTexSize is read before RenderSize is overwritten, because scaleH compares the new
		// height with the original one.
		Vector2 orgTexSize = RenderTex.RenderSize;
		float infoSizeBottom = 460;	//元画面上部
		float infoSizeTop = -12;
		float infoSizeWidth = 560;
		// Texture area is 560 by 472 units (460 minus -12).
		float textureHeight = infoSizeBottom - infoSizeTop;

		RenderTex.RenderSize = new Vector2( infoSizeWidth, textureHeight);

		// =============
		float scaleH = textureHeight / orgTexSize.y;	// 拡大率とやらを加味しなければならない ＞＜
		// =============

		float nearPlane = renderCam.nearClipPlane;
		float farPlane  = renderCam.farClipPlane;
		float fov       = renderCam.fieldOfView;
		float aspect    = RenderTex.RenderSize.x / RenderTex.RenderSize.y;

		// =================================
		// ニアプレーン上の表示範囲
		float tanHalfFov = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
		// Near-plane view height from the vertical field of view: 2 * near * tan(fov / 2).
		float viewHeight = nearPlane * tanHalfFov * 2f;
		float viewWidth  = viewHeight * aspect;

		//中央を基準する
		float gui_left		= -viewWidth * 0.5f * scaleH;
		float gui_right		= viewWidth * 0.5f * scaleH;
		float gui_top		= viewHeight * 0.5f * (infoSizeBottom / (orgTexSize.y * 0.5f));
		float gui_bottom	= gui_top - viewHeight * scaleH;

		// =================================
		float width = 2f*nearPlane/(gui_right - gui_left);
		float height = 2f*nearPlane/(gui_top - gui_bottom);
		float p02 = (gui_right + gui_left)/(gui_right-gui_left);
		float p12 = (gui_top + gui_bottom)/(gui_top-gui_bottom);
		float p22 = -(farPlane + nearPlane)/(farPlane - nearPlane);	// near far
		float p23 = -(2f*farPlane*nearPlane) / (farPlane - nearPlane);	// near far
		const float p32 = -1f;

		Matrix4x4 guiMatrix = new Matrix4x4();
		guiMatrix[0,0] = width;
		guiMatrix[0,1] = 0.0f;
		guiMatrix[0,2] = p02;
		guiMatrix[0,3] = 0.0f;
		guiMatrix[1,0] = 0.0f;
		guiMatrix[1,1] = height;
		guiMatrix[1,2] = p12;
		guiMatrix[1,3] = 0.0f;
		guiMatrix[2,0] = 0.0f;
		guiMatrix[2,1] = 0.0f;
		guiMatrix[2,2] = p22;
		guiMatrix[2,3] = p23;
		guiMatrix[3,0] = 0.0f;
		guiMatrix[3,1] = 0.0f;
		guiMatrix[3,2] = p32;
		guiMatrix[3,3] = 0.0f;

		// カラのカメラ設定
		renderCam.aspect = aspect;
		renderCam.projectionMatrix = guiMatrix;

		// レンダーテクスチャへ適応
		RenderTex.TargetCamera = renderCam;
		RenderTex.Initialize();

		// 中央揃えに座標調整
		Vector3 pos = RenderTex.transform.localPosition;
		// Centres the texture vertically on the info area: (460 - 472 / 2) / 512 = 0.4375.
		pos.y = ((infoSizeBottom - textureHeight * 0.5f) / 512f);
		RenderTex.transform.localPosition = pos;

		return true;
	}

	// ▼Enum
	public enum eBtnType
	{
		GoodJob = 0,
		Food,
		Num,
	}

	public enum eGage
	{
		EXP = 0,
		GP,
		HP,
		Max,
	}

	/// <summary>
	/// Off: hidden. On: visible, with buttons ticked. Update: stepping through level-ups.
	/// </summary>
	private enum eState{
		Off = 0,
		On,
		Update,
	}
}
