/*
 * Runs one exploration scene as a per-frame state machine. Awake instantiates the GUI, map,
 * screen, item-use, effect and sound objects and adds the battle, event and web components; Start
 * initializes the map and screen and requests the start info from the server. Update then
 * dispatches on m_State: loading, waiting for input, moving to a tapped point, and running that
 * point's event, with branches into result, item, message, info, error, game-over and end
 * handling. Server replies land in callbacks that fill m_EventData and the user status, and the
 * event and game-over steps hold off while m_NetworkProcess_NextPoint is set. SetState resets
 * m_Step so each Exec method restarts its own sub-sequence, and m_StatePrev lets overlay states
 * return to where they were opened from.
 */
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// 8番迷宮.TansakuManege統括クラス
/// </summary>
public class TansakuManage : MonoBehaviour
{
	public TansakuScreenManage Prefab_TansakuScreen;
	public TansakuMapManage Prefab_TansakuMap;
	public TansakuGui Prefab_Gui;
	public WindowManage Prefab_WindowManage;
	public ResultManage Prefab_ResultManage;
	public BattleUIGameOver BattleGameOverPrefab = null;
	public TansakuGui_WinLose Prefab_WinLose;
	public Tansaku_Encount	Encount_Prefab;
	public TansakuSound Prefab_TansakuSound;
	public TansakuGui_GetYale Prefab_GetYaleWindow;
	public TansakuEffectManager EffectMgrPrefab;
	public GameObject QuestClearSeqPrefab = null;
	public GameObject Prefab_ItemUse;
	public TansakuScreen_MapModel Prefab_MapModel;
	public float DIG_POPUP_WAIT_TIME = 1.5f;

	/// <summary>
	/// Handed to the ResultManage instance in Awake as its MonsterSetTrans.
	/// </summary>
	public Transform MonsterTrans;
	/// <summary>
	/// //セットするチュートリアルマネージャープレハブ
	/// </summary>
	public TansakuTutorialManage	Prefab_TansakuTutorial;

	/// <summary>
	/// Values of m_State; Update calls one Exec method per value, and QuestInfo and ItemInfo share
	/// Exec_ViewInfo, which tells them apart by m_State.
	/// </summary>
	enum eState
	{
		ResourceLoad,
		Wait,
		Move,
		Event,
		QuestResult,
		Yale,
		UseItem,
		MsgWindow,
		Error,
		QuestInfo,
		ItemInfo,
		GameOver,
		End,
	};

	/// <summary>
	/// Phases of Exec_Event, advanced with ++, so the declared order is the order they run in.
	/// </summary>
	enum eEventState
	{
		Init,
		FadeIn,
		Done,
	};

	enum eExecDigState
	{
		Init,
		LoadWait,
		DispMsg,
		EventCard_Init,
		EventCard_Exec,
		End,
	};

	/// <summary>
	/// Indexed by (int) of the main monster's base type in Awake, so the entry order must follow
	/// the eMonsterBaseType values; a base type of six or more would index past the end and throw.
	/// </summary>
	public static eTansakuEffect[] DigEffectArr = new eTansakuEffect[]
	{
		eTansakuEffect.Dig_WV,
		eTansakuEffect.Dig_WO,
		eTansakuEffect.Dig_HR,
		eTansakuEffect.Dig_BD,
		eTansakuEffect.Dig_BF,
		eTansakuEffect.Dig_DR,
	};

	// ボス戦の場合のシーン名
	public const string HomeSceanName = "HomeMain";
	/// <summary>
	/// Loaded when a Target point with clear condition 0 finishes its encounter, either from Update
	/// or after a tap in Event_Done.
	/// </summary>
	public const string BossSceanName = "BattleMain";
	/// <summary>
	/// Seeded into m_CntFlt by Event_Init for boss and raid points; Event_Done counts it down by
	/// deltaTime and ignores taps until it reaches zero.
	/// </summary>
	private const float BATTLE_WAIT_SEC = 1.5f;

	/// <summary>
	/// GuiCameraの取得.
	/// </summary>
	/// <value>The GUI camera.</value>
	public Camera GuiCamera { get { if( m_GuiManage == null ) { return null; } return m_GuiManage.GuiCamera; } }

	#region public method
	/// <summary>
	/// 決定待ち状態かを確認する.
	/// </summary>
	/// <returns><c>true</c> if is waiting; otherwise, <c>false</c>.</returns>
	public bool CheckWait()
	{
		return ( m_State == eState.Wait );
	}

	/// <summary>
	/// イベントチェック.
	/// </summary>
	/// <returns><c>true</c>, if event was checked, <c>false</c> otherwise.</returns>
	public bool CheckEvent()
	{
		return ( m_State == eState.Event );
	}

	/// <summary>
	/// 攻撃エフェクト発生タイミングかの確認.
	/// </summary>
	/// <returns><c>true</c> 発生タイミング.<c>false</c> 発生タイミング以外.</returns>
	public bool CheckBattleAttackInit()
	{
		// True only during Event state, and only while the battle sequence itself reports its
		// attack-init moment.
		if( m_State != eState.Event )		{ return false; }
		if( m_SeqBattle == null )			{ return false; }
		if( m_SeqBattle.CheckBattleAttackInit() == false )	{ return false; }

		// 攻撃発生タイミング[true]
		return true;
	}

	/// <summary>
	/// 現在のポイントIdxの取得.
	/// </summary>
	/// <returns>そのポイント.</returns>
	public int GetPointIdx() { if( m_TansakuMap == null ) { return -1; } return m_TansakuMap.GetPointIdx(); }

	/// <summary>
	/// BaseButtonの強制無効化.
	/// </summary>
	public void SetForceDisable_BaseButton()
	{
		if( m_GuiManage == null ) { return; }
		m_GuiManage.SetForceDisable_BaseButton();
	}

	/// <summary>
	/// バトルボタンの入力トリガ有無の設定.
	/// </summary>
	/// <param name="flag">true 有効化、false 無効化</param>
	public void SetInputEnableFlag_BattleButton( bool flag )
	{
		if( m_GuiManage == null ) { return; }
		m_GuiManage.SetInputEnableFlag_BattleBtn( flag );
	}

	/// <summary>
	/// 移動開始確認.
	/// </summary>
	/// <returns><c>true</c>, if start move next point was checked, <c>false</c> otherwise.</returns>
	public bool CheckStart_MoveNextPoint()
	{
		if( m_TansakuMap == null ) { return false; }
		return m_TansakuMap.IsMove();
	}

	/// <summary>
	/// バトルボタンのタップ確認.
	/// </summary>
	/// <returns>The tap battle button.</returns>
	public bool CheckTap_BattleBtn()
	{
		if( m_GuiManage == null ) { return false; }
		return m_GuiManage.CheckTapThisFrame_BattleBtn();
	}

	/// <summary>
	/// バトルボタンのUIレイアウトインスタンスを取得.
	/// </summary>
	/// <returns>The inst BattleButton.</returns>
	public GameObject GetLayoutInst_BattleButton()
	{
		if( m_GuiManage == null ) { return null; }
		return m_GuiManage.GetInst_BattleButton();
	}

	/// <summary>
	/// ポイントの名前を取得.
	/// </summary>
	/// <returns>The name point.</returns>
	/// <param name="idx">Index.</param>
	public string GetName_Point( int idx )
	{
		if( m_TansakuMap == null ) { return null; }
		return m_TansakuMap.GetName_Point( idx );
	}

	/// <summary>
	/// マップのルートの取得.
	/// </summary>
	/// <returns>The inst map root.</returns>
	public GameObject GetInst_MapRoot() { return m_TansakuMap.GetInst_PointRoot(); }

	#endregion

	void Awake()
	{
		// m_IndicatorOnNum starts at zero because SetDispFlagIndicator treats it as a reference
		// count.
		m_ErrorNo = -1;
		m_MainMonsID = -1;
		m_IndicatorOnNum = 0;

		// ゲームオーバー時は体力を0にして、見えるようにしてあげる.
		if( QuestResumeData.CheckGameOver() )
		{
			// Game-over HP is written inside a BeginEdit/EndEdit pair, as every status write in
			// this class is.
			UserStatus.BeginEdit();
			UserStatus.gameInfo.SetHPNow( 0 );
			UserStatus.EndEdit();
		}
		// The main monster's base type chosen here drives the dig effect, the sound set and the
		// battle sequence's type below.
		m_MainMonsID = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main ).type;
		eMonsterBaseType baseType = (eMonsterBaseType)( MonsterTbl.Instance.GetData( m_MainMonsID ).BaseType );

		// UI作成を任せる
		if( Prefab_WindowManage )
		{
			GameObject.Instantiate( Prefab_WindowManage, Vector3.zero, Quaternion.identity );
		}
		if( Prefab_ResultManage )
		{
			// The result manager is placed at (100,100,100) and receives MonsterTrans as its
			// monster anchor.
			ResultManage work = GameObject.Instantiate( Prefab_ResultManage, new Vector3(100,100,100), Quaternion.identity ) as ResultManage;
			if( work != null )
			{
				work.MonsterSetTrans = this.MonsterTrans;
			}
		}
		//GUIプレハブの作成
		if( Prefab_Gui )
		{
			m_GuiManage = GameObject.Instantiate( Prefab_Gui ) as TansakuGui;
			m_GuiManage.transform.parent = this.transform;
		}
		//TansakuScreenManageプレハブの作成
		if( Prefab_TansakuScreen )
		{
			m_Screen = GameObject.Instantiate( Prefab_TansakuScreen ) as TansakuScreenManage;
			if( m_Screen != null )
			{
				m_Screen.Prefab_MapModel = Prefab_MapModel;
				m_Screen.transform.parent = this.transform;
				// The screen shares the GUI instance, so the GUI has to be created first.
				m_Screen.m_GuiManage = m_GuiManage;
			}
		}
		//TansakuMapManageプレハブの作成
		if( Prefab_TansakuMap )
		{
			m_TansakuMap = GameObject.Instantiate( Prefab_TansakuMap ) as TansakuMapManage;
			m_TansakuMap.transform.parent = this.transform;
		}

		// アイテム使用画面.
		GameObject objWork = GameObject.Instantiate( Prefab_ItemUse ) as GameObject;
		if( objWork != null )
		{
			m_ItemUse = objWork.GetComponent( "Quest_ItemUse" ) as Quest_ItemUse;
			m_ItemUse.Initialize_HP( m_GuiManage, m_GuiManage.GuiCamera );
			objWork.transform.parent = this.transform;
			objWork.transform.localPosition = new Vector3( 0f, 0f, 0.7f );
		}

		// 洞窟の探索に付随する各コンポーネント
		m_SeqBattle = gameObject.AddComponent<Tansaku_SeqBattle>();
		m_SeqEvent = gameObject.AddComponent<Tansaku_SeqEvent>();
		if( m_SeqBattle != null )
		{
			m_SeqBattle.Initialize( m_Screen, m_TansakuMap, m_GuiManage, Prefab_WinLose, baseType );
		}
		if( m_SeqEvent != null )
		{
			m_SeqEvent.Initialize( m_GuiManage );
		}

		// 探索エフェクト管理.
		// UIScren配下だと、コンポーネントが動かないので、HierarchyのTansakuManの直下.
		if( EffectMgrPrefab != null )
		{
			m_EffMgr = GameObject.Instantiate( EffectMgrPrefab ) as TansakuEffectManager;
			// Only the one dig effect for this monster's base type is loaded, and the same manager
			// is then shared with the screen.
			m_EffMgr.LoadEffectPrefab( DigEffectArr[ (int)baseType ] );

			m_Screen.m_EffMgr = m_EffMgr;
		}

		// サウンドコンポーネント
		if( Prefab_TansakuSound != null )
		{
			TansakuSound objSound = GameObject.Instantiate( Prefab_TansakuSound ) as TansakuSound;
			if( objSound != null )
			{
				TansakuSound.Initialize( baseType );
				objSound.transform.parent = this.transform;
			}
		}

		// チュートリアルマネージャー
		if( IntroSequence.CheckFinish() == false )
		{
			// The tutorial manager is created only while the intro sequence has not finished, and
			// it receives this manager.
			TansakuTutorialManage objWork2 = GameObject.Instantiate( Prefab_TansakuTutorial ) as TansakuTutorialManage;
			objWork2.Initialize( this );
		}

		// Web用クラス.
		m_AppWeb = gameObject.AddComponent<AppWeb>();

		// アイテム情報
		m_GetItemList = new GetItemList();
		// UpdateItemNum is handed over as the list's callback; EventInit_Item also calls it
		// directly after adding an item.
		m_GetItemList.Initialize( UpdateItemNum );
	}

	void Start()
	{
		// TansakuMapManageの初期化
		if( m_TansakuMap != null )
		{
			QuestMapData mapdata = QuestDataTbl.Instance.GetMapData();
			// Initialization failures of the map and screen are only logged, and Update keeps
			// running.
			if( m_TansakuMap.Initialize( mapdata ) == false )
			{
				Util.Log("Lower Screen Initialize failed");
			}
		}
		// TansakuScreenManageの初期化
		if( m_Screen != null )
		{
			if( m_Screen.Initialize( m_MainMonsID ) == false )
			{
				Util.Log("Tansaku Screen Initialize failed");
			}
		}

		// This sets m_NetworkProcess_NextPoint and raises the indicator until TansakuStartSuccess
		// or NetworkError clears them.
		GetStartInfo();

		m_PointType_Next	= ePointEventType.None;
		m_PointType			= ePointEventType.None;

		// 周期的にアイテムの有無をリクエストする
		m_EventBattleReqNum = gameObject.AddComponent<Tansaku_EventBattleReqNum>();
		m_EventBattleReqNum.Initialize( m_GuiManage );
		m_EventBattleReqNum.SetCheckSec( -1 );
	}

	void Update()
	{
		// ゲームオーバー時は体力を0にして、見えるようにしてあげる.
		if( QuestResumeData.CheckGameOver() )
		{
			// While the quest is flagged as game over, HP is pinned to 0 each frame and the
			// recovery timer is not ticked.
			UserStatus.BeginEdit();
			UserStatus.gameInfo.SetHPNow( 0 );
			UserStatus.EndEdit();
		}
		// タイマー更新
		else if( ExecTimer() )
		{
			// Each expiry of the recovery timer adds one pending recovery; Exec_Wait applies them
			// all at once and resets the count.
			m_RecvNum++;
		}

		// チェック.
		//	TansakuScreenManageかTansakuMapManageが作成されていない場合、
		//	以下の処理は動かさない.
		if( m_Screen == null || m_TansakuMap == null ) { return; }

		// ネットワーク動作中に色々状態を更新されるとバグるので、動かない様にしておく.
		if( m_NetworkProcess ) { return; }

		// エンカウントのパーツが無くなったら、バトル部分の処理を呼び出しておく.
		if( m_Encount != null )
		{
			// The encounter effect is polled here rather than in Exec_Event, so its end starts the
			// battle or the scene change on the first frame after it finishes.
			if( m_Encount.IsEnd() == true )
			{
				Destroy( m_Encount.gameObject );
				m_Encount = null;

				// エンカウント終了後に実行するシーケンスを決定.
				switch( m_PointType )
				{
					// 敵・ボス
				case ePointEventType.Enemy:
					if( m_SeqBattle != null )
					{
						// The battle starts with the option array and level-up info of the event
						// data last received for this point.
						m_SeqBattle.SetStart( m_EventData.Opt, m_EventData.LevelUpInfo );
					}
					break;

				// ボス戦、決戦シーンに遷移
				case ePointEventType.Target:
					// Only clear condition 0 goes to the boss scene; other conditions do nothing
					// here.
					int clearCondID = QuestDataTbl.Instance.GetClearCondID( QuestMapManage.QuestNo );
					if( clearCondID == 0 )
					{
						BMApplication.FadeoutLoadLevel( BossSceanName, m_GuiManage.GuiCamera );
					}
					break;

				// 襲来イベント - 裂け目ボス戦.
				case ePointEventType.EventBattle:
					BMApplication.FadeoutLoadLevel( "EventBattleSetting", m_GuiManage.GuiCamera );
					break;
				}
			}
		}

		switch( m_State )
		{
		// アセット読み込み
		case eState.ResourceLoad:
			// Loading ends when the screen reports its models are created; SetState(Wait) then
			// enables the buttons after this disable call.
			if( UpdateResourceLoad() )
			{
				// イベントが終わったのでボタン有効化
				if( m_GuiManage != null )
				{
					m_GuiManage.SetButtonDisable();
				}
				SetState( eState.Wait );
			}
			break;

		// 入力待ち
		case eState.Wait:
			Exec_Wait();
			break;

		// マップ移動中
		case eState.Move:
			Exec_Move();
			break;

		// イベント処理
		case eState.Event:
			Exec_Event();
			break;

		case eState.QuestResult:
			Exec_QuestResult();
			break;

		// 矢印取得
		case eState.Yale:
			Exec_Yale();
			break;

		case eState.UseItem:
			Exec_UseItem();
			break;

		// メッセージ表示
		case eState.MsgWindow:
			Exec_MsgWindow();
			break;
		
		// エラー表示
		case eState.Error:
			Exec_Error();
			break;

		// クエスト情報.
		case eState.QuestInfo:
		case eState.ItemInfo:
			Exec_ViewInfo();
			break;
			
		// ゲームオーバー.
		case eState.GameOver:
			Exec_GameOver();
			break;

		// ホーム画面へ
		case eState.End:
			BMApplication.FadeoutLoadLevel( HomeSceanName, m_GuiManage.GuiCamera );
			break;
		}
	}

	void Exec_Wait()
	{
		// 幸せの壺を使用したbad_endだったりしたらシーケンスを抜ける.
		if( CheckDead() || QuestResumeData.CheckGameOver() )
		{
			SetState( eState.GameOver );
			return;
		}

		// timer
		if( m_RecvNum > 0 )
		{
			// Recovery adds maxHP * Percent * m_RecvNum / 100 and floors the result, with no cap
			// applied in this method. For example, max 200, Percent 5 and two pending ticks add
			// 20, so 150 becomes 170. Pending ticks are kept while RecvTimerInfo is null.
			if( m_EventData.RecvTimerInfo != null )
			{
				float maxHP		= UserStatus.gameInfo.PartyStatus.max.HP;
				float nowHP		= UserStatus.gameInfo.PartyStatus.now.HP;
				nowHP			+= (maxHP * m_EventData.RecvTimerInfo.Percent * m_RecvNum * (1.0f / 100.0f));
				nowHP			= Mathf.Floor( nowHP );

				UserStatus.BeginEdit();
				UserStatus.gameInfo.SetHPNow( (int)nowHP );
				UserStatus.EndEdit();

				if( m_GuiManage != null )
				{
					m_GuiManage.UpdateStatusAnim();
				}
				m_RecvNum = 0;
			}
		}

		// 下画面が.フェードアウト中の場合、入力待ちにしない.
		if( m_Screen.CheckState_FadeOut() ){ return; }

		// キー待ち
		int btnID = Check_TapBtn();
		switch( btnID )
		{
		// ダウンロード待ち画面へ
		case 0:
			SetState( eState.End );
			return;

		// 回復アイテム使用
		case 1:
			TansakuSound.PlaySE_Common( TansakuSound.Common.Btn_HealItem );
			if( CheckHP_Full() )
			{
				// HPが満タンなら、使用不要ウィンドウ.
				WindowManage.SetText_OK( AllText.GetString(AllText.QuestRecoverDonotNeed), m_GuiManage.GuiCamera, false );
				// Overlays pass fade=false so m_EventState is kept, and their Exec methods return
				// via m_StatePrev or Wait.
				SetState( eState.MsgWindow, false );
			}
			else
			{
				SetState( eState.UseItem, false );
			}
			break;

		// クエスト情報.
		case 2:
			TansakuSound.PlaySE_Common( TansakuSound.Common.Btn_QuestInfo );
			SetState( eState.QuestInfo, false );
			break;

		// アイテム情報.
		case 3:
			SetState( eState.ItemInfo, false );
			break;
		}

		// A point tap starts the next-point request and Move together, so movement plays while the
		// server answers.
		if( m_TansakuMap.CheckTapPoint() == false )	{ return; }

		// 移動開始
		TansakuSound.PlaySE_Common( TansakuSound.Common.TapEventPoint );
		UpdateNextPointType( m_TansakuMap.GetPointIdx() );
		SetState( eState.Move );
	}

	void Exec_Move()
	{
		switch( m_Step )
		{
		case 0:
			// Step 0 only resets the timer; SetState has already requested screen and map movement
			// when entering Move.
			m_CntFlt	= 0.0f;
			m_Screen.ChangeReq_Move();
			m_Step++;
			break;

		case 1:
			if( m_Screen.CheckMode_Move() == false ) { break; }

			// Normally the fade-out starts once at least 4 s have passed and the map has stopped,
			// or at once on a tap. While a request is pending only the 6 s rule applies. For
			// example, a reply still outstanding at 6.2 s with the map stopped still starts the
			// fade, and Exec_Event then waits for the reply.
			bool backFlag = false;
			// ネットワーク通信中は待つ.
			if( m_NetworkProcess_NextPoint == false )
			{
				backFlag	= ( m_CntFlt >= 4.0f && m_TansakuMap.IsMove() == false );

				// タップでスキップ
				if( GameInput.GetMouseButton( 0, GameInput.Layer.GAME ) )
				{
					backFlag	= true;
					m_TansakuMap.SetMoveSkip();
				}
			}

			// 最低待ち時間を 6.0 sec へ
			if( backFlag == false )
			{
				backFlag = ( m_CntFlt >= 6.0f && m_TansakuMap.IsMove() == false );
			}

			if( backFlag )
			{
				m_Screen.ChangeReq_FadeOut();
				m_Step++;
			}

			// The counter is advanced after the checks, so a 4 s or 6 s threshold is seen one
			// frame after it is crossed.
			m_CntFlt += Time.deltaTime;
			break;

		case 2:
			// Entering Event with the default fade resets m_EventState to Init.
			SetState( eState.Event );
			break;
		}
	}

	void Exec_Event()
	{
		// イベント処理は4段階になっている.
		// ・１段階目、画面暗転開始通知.
		// ・２段階目、画面暗転中定型,アセット切り替え.
		// ・３段階目、実イベント.
		// ・４段階目、終了通知
		switch( m_EventState )
		{
		// イベント開始通知/
		case eEventState.Init:
			// 次のポイントタイプを取得するまで、イベント処理には入らない.
			if( m_NetworkProcess_NextPoint )
			{
				// The point type is only known once the GetNext reply arrives, so the event waits
				// here.
				return;
			}

			m_PointType = m_PointType_Next;
			if( m_PointType != ePointEventType.Target && m_PointType != ePointEventType.EventBattle )
			{
				// Boss and raid points skip the next map model because they leave the map scene;
				// the indicator raised here is lowered in FadeIn.
				m_Screen.LoadNextMapModel();
				SetDispFlagIndicator( true );
			}
			++m_EventState;
			break;

			// 画面フェードアウト中、次の下画面モデルの読み込み完了待ち.
		case eEventState.FadeIn:
			// ボス戦は画面にマップを表示しないので、ココではスルー
			if( m_PointType != ePointEventType.Target && m_PointType != ePointEventType.EventBattle )
			{
				if( m_Screen.CheckMapLoaded() == false )	{ break; }
			}
			// Lowering the indicator also runs for boss and raid points, which raised nothing; the
			// counter clamps at zero.
			SetDispFlagIndicator( false );

			Event_Init( m_PointType );
			++m_EventState;
			break;

			// イベント内容終了まで
		case eEventState.Done:
			if( Event_Done( m_PointType ) == false )	{ break; }

			// Assets and memory are released once per finished event, before the next state is
			// picked.
			UnityEngine.Resources.UnloadUnusedAssets();
			System.GC.Collect();

			// 敗北したらゲームオーバーへ
			if( m_PointType == ePointEventType.Enemy &&  m_SeqBattle.CheckLose() )
			{
				SetState( eState.GameOver );
				break;
			}

			// 矢印があったら取得.
			if( m_PointType != ePointEventType.Target
			&&  m_PointType != ePointEventType.EventBattle
			&&  m_EventData.Yale.ItemId >= 0 )
			{
				SetState( eState.Yale );
				break;
			}

			m_Screen.ChangeReq_Wait();
			SetState( eState.Wait );
			break;
		}
	}

	void Exec_Yale()
	{
		switch( m_Step )
		{
		case 0:
			// 矢折ウィンドウが作成されていない場合、作成する
			if( m_GetYaleWindow == null )
			{
				// The window is created on the first frame, and later frames poll isClose until
				// the player closes it.
				m_GetYaleWindow	= Instantiate( Prefab_GetYaleWindow ) as TansakuGui_GetYale;
				m_GetYaleWindow.Create( m_GuiManage.GuiCamera, m_EventData.Yale.Name );
			}
			// 矢折ウィンドウが閉じているかどうか.
			else if( m_GetYaleWindow.isClose == true )
			{
				// 矢折を取得しているのでアイテムを追加する.
				Destroy( m_GetYaleWindow.gameObject );
				m_GetYaleWindow = null;
				m_Step++;
			}
			break;

		case 1:
			// The item is packed into the same {id, count, option} shape as an event's Opt array
			// so EventInit_Item can take it.
			int[] YaleItem = new int[3] { m_EventData.Yale.ItemId, m_EventData.Yale.ItemNum, 0 };
			// アイテム画面を呼び出しのセット
			if( EventInit_Item( YaleItem ) == false )
			{
				m_Screen.ChangeReq_Wait();
				SetState( eState.Wait );
			}
			m_Step++;
			break;

		case 2:
			// Returns to Wait when there is no event sequence or once the item-get event finishes.
			if( m_SeqEvent == null || m_SeqEvent.CheckEnd() )
			{
				m_Screen.ChangeReq_Wait();
				SetState( eState.Wait );
			}
			break;
		}
	}

	void Exec_QuestResult()
	{
		switch( m_Step )
		{
		case 0:
			GameObject seq = (GameObject)Instantiate( QuestClearSeqPrefab );
			m_SeqClear = seq.GetComponent<QuestClearSeq>();
			// The clear sequence is created once in step 0 and polled every frame in step 1.
			m_SeqClear.Init( QuestClearSeq.Type.CallInQuestMap, m_GuiManage.GuiCamera );
			m_Step++;
			break;

		case 1:
			// BGMの音量を現象させる
			TansakuSound.SetBgmRatio( m_SeqClear.GetBgmRatio() );

			// クリアー演出が終了したら

			if( m_SeqClear.IsEnd() )
			{
				// Moving to step 2 stops this method from loading the home scene again on later
				// frames.
				BMApplication.LoadLevel( HomeSceanName );
				m_Step++;
			}

			// 通信中にエラー.
			if( m_SeqClear.GetWebErrorNo() > 0 )
			{
				m_ErrorNo = m_SeqClear.GetWebErrorNo();
				SetState( eState.Error );
			}
			break;
		}
	}

	void Exec_UseItem()
	{
		switch( m_Step )
		{
		case 0:
			// If the item window can't open, the state falls back to the one that opened it.
			if( m_ItemUse.SetOpen() )
			{
				m_Step++;
			}
			else
			{
				SetState( m_StatePrev, false );
				m_ItemUse.SetClose();
			}
			break;

		case 1:
			switch( m_ItemUse.GetResult() )
			{
			case Quest_ItemUse.eResult.Use:
				SetState( m_StatePrev, false );
				m_ItemUse.SetClose();
				// After an item is used, the list is refreshed so the counts shown are up to date.
				m_ItemUse.UpdateItemList();
				break;
			case Quest_ItemUse.eResult.Cancell:
				SetState( m_StatePrev, false );
				m_ItemUse.SetClose();
				break;
			case Quest_ItemUse.eResult.ToShop:
				// Going to the shop opens its regular category and leaves this scene.
				ItemShop.openCategory = ItemShop.Category.Regular;
				BMApplication.FadeoutLoadLevel( "ItemShop", m_GuiManage.GuiCamera );
				break;
			}
			break;
		}

	}

	void Exec_MsgWindow()
	{
		switch( m_Step )
		{
		// 実行要求
		case 0:
			// The text was set before entering this state, for example by SetText_OK in Exec_Wait.
			WindowManage.ReqOpen();
			m_Step++;
			break;

		// ウインド表示待ち（ウィンドクローズまで待ち）
		case 1:
			if( WindowManage.CheckOpen() )
			{
				// Any button index of 0 or more closes the window and returns to Wait.
				if( WindowManage.CheckBtnOn() >= 0 )
				{
					SetState( eState.Wait, false );
					WindowManage.ReqClose();
				}
			}
			break;
		}
	}

	void Exec_Error()
	{
		switch( m_Step )
		{
		case 0:
			// m_ErrorNo holds the web error code set by NetworkError or the clear sequence and
			// picks the back-to-home message.
			string message = TansakuUtil.GetErrorText_BackToHome( (AppWebBase.ErrorType)m_ErrorNo );
			string title = AllText.GetString( AllText.CommonError );
			SystemDialog.Open( title, message );
			m_Step++;
			break;

		case 1:
			// ウィンドウの結果が取得されるまで戻らない
			if( SystemDialog.GetResult() != SystemDialog.RESULT.NONE )
			{
				// ほかのエラーになる場合があるので、再送は行わない
				SetState( eState.End );
			}
			break;
		}
	}

	void Exec_ViewInfo()
	{
		switch( m_Step )
		{
		case 0:
			// クエスト情報ウィンドウ
			bool opFlag = false;
			// One method serves both info states and picks quest info or the item window by
			// m_State.
			if( m_State == eState.QuestInfo )
			{
				opFlag = m_GuiManage.QuestInfo_Open();
			}
			else
			{
				opFlag = m_GuiManage.ItemWindow_Open( m_GetItemList.GetDataArray(), m_GetItemList.GetTypeNum() );
			}

			if( opFlag == false )
			{
				// If a window fails to open, the state returns to the previous one with no fade.
				SetState( m_StatePrev, false );
				return;
			}

			m_Step++;
			break;

		case 1:
			// タップで閉じる
			if( m_State == eState.QuestInfo )
			{
				if( m_GuiManage.QuestInfo_CheckTapBtn() == false )	{ break; }
				m_GuiManage.QuestInfo_Close();
			}
			else
			{
				if( m_GuiManage.ItemWindow_CheckTapBtn() == false )	{ break; }
				m_GuiManage.ItemWindow_Close();
			}
			SetState( m_StatePrev, false );
			break;		
		}
	}

	void Exec_GameOver()
	{
		// After a continue request the flag stays set until its reply arrives, so this method
		// idles meanwhile.
		if( m_NetworkProcess_NextPoint )
		{
			return;
		}

		switch( m_Step )
		{
		case 0:
			m_BattleGameOver = Instantiate( BattleGameOverPrefab ) as BattleUIGameOver;
			// If instantiation fails, step 0 is simply retried next frame.
			if( m_BattleGameOver == null ) { break; }

			m_BattleGameOver.transform.parent = this.transform;
			m_BattleGameOver.transform.localPosition = new Vector3( 0f, 0f, 4f );
			m_BattleGameOver.SetGuiCamera( m_GuiManage.GuiCamera );
			m_Step++;
			break;

		case 1:
			if( m_BattleGameOver.isEnd )
			{
				if( m_BattleGameOver.isContinue )
				{
					if( m_BattleGameOver != null )
					{
						Destroy( m_BattleGameOver.gameObject );
						m_BattleGameOver = null;
					}

					// ゲームオーバーからの復帰の場合
					UpdateContinue();
				}
				else
				{
					BMApplication.FadeoutLoadLevel( HomeSceanName, m_GuiManage.GuiCamera );
				}
			}
			break;
		}
	}

	void SetState( eState nextState, bool fade = true )
	{
		// Every transition records the previous state for overlays and restarts the sub-step
		// counter.
		m_StatePrev		= m_State;
		m_State			= nextState;
		m_Step 			= 0;

		// With fade=false the current event phase survives the transition.
		if( fade )
		{
			m_EventState	= eEventState.Init;
		}

		// Buttons are enabled only in Wait and disabled in every other state.
		if( nextState == eState.Wait )
		{
			m_GuiManage.SetButtonEnable();
		}
		else
		{
			m_GuiManage.SetButtonDisable();
		}

		// Entering Move starts the screen's move mode and the map's movement right here.
		if( nextState == eState.Move )
		{
			m_Screen.ChangeReq_Move();
			m_TansakuMap.SetMove( 4.0f );
		}
	}
	
	bool Event_Init( ePointEventType pointType )
	{
		switch( pointType )
		{
		// エンカウント設定
		case ePointEventType.Enemy:
			if( m_SeqBattle != null )
			{
				// An enemy encounter only plays the encounter effect here; Update starts the
				// battle once that effect ends.
				m_Encount = Instantiate( Encount_Prefab ) as Tansaku_Encount;
				m_Encount.Make(2);
				TansakuSound.PlaySE_Common( TansakuSound.Common.Encount_Zako );
			}
			break;

		case ePointEventType.Item:
			TansakuSound.PlaySE_Common( TansakuSound.Common.EventTreasureBox );
			// Treasure points go through EventInit_Item, which adds the item to the list before
			// showing it.
			EventInit_Item( m_EventData.Opt );
			break;

		// 回復ポイント
		case ePointEventType.Heal:
			if( m_SeqEvent != null )
			{
				TansakuSound.PlaySE_Common( TansakuSound.Common.EventTreasureBox );
				m_SeqEvent.SetStart( Tansaku_SeqEvent.eType.Spring, m_EventData.Opt );
			}
			break;

		// トラップ
		case ePointEventType.Trap:
			if( m_SeqEvent != null )
			{
				TansakuSound.PlaySE_Common( TansakuSound.Common.EventTreasureBox );
				m_SeqEvent.SetStart( Tansaku_SeqEvent.eType.Trap, m_EventData.Opt );
			}
			break;

		// 宝玉
		case ePointEventType.Jewel:
			TansakuSound.PlaySE_Common( TansakuSound.Common.EventTreasureBox );
			WindowManage.SetText( AllText.GetString( AllText.QuestGetJewel ) );
			WindowManage.ReqOpen();
			break;
		
		// ボス戦
		case ePointEventType.Target:
			// Clear condition 0 plays the boss encounter and arms the tap delay; for every
			// condition the map assets are freed after a delay.
			int clearCondID = QuestDataTbl.Instance.GetClearCondID( QuestMapManage.QuestNo );
			if( clearCondID == 0 )
			{
				// 戦闘演出を切り替える.
				m_Encount = Instantiate( Encount_Prefab ) as Tansaku_Encount;
				m_Encount.Make(0);
				m_CntFlt = BATTLE_WAIT_SEC;
				TansakuSound.PlaySE_Common( TansakuSound.Common.Encount_Boss );
			}

			// マップのアセット廃棄.
			StartCoroutine( DestroyMap_Delay() );
			break;

		// 襲撃.
		case ePointEventType.EventBattle:
			// Raids always play encounter type 1 and free the map assets, just as boss points do.
			m_Encount = Instantiate( Encount_Prefab ) as Tansaku_Encount;
			m_Encount.Make( 1 );
			m_CntFlt = BATTLE_WAIT_SEC;

			// マップのアセット廃棄.
			StartCoroutine( DestroyMap_Delay() );

			// SE設定.
			TansakuSound.PlaySE_Common( TansakuSound.Common.Encount_EventBoss );
			break;

		default:
			break;
		}

		// Always returns true; Exec_Event does not use the result.
		return true;
	}

	IEnumerator DestroyMap_Delay()
	{
		// 短いと表示できない.
		int delayFrame = 90;
		for( int i = 0 ; i < delayFrame ; ++i ) { yield return null; }

		AssetBundleManager.instance.AllAssetDestroy();

		m_Screen.UnloadMapData();
	}

	/// <summary>
	/// Returns true once the current point's event is finished, and Exec_Event polls it every frame
	/// in the Done phase.
	/// </summary>
	bool Event_Done( ePointEventType pointType )
	{
		bool retFlag = false;

		switch( pointType )
		{
		// 戦闘終了確認
		case ePointEventType.Enemy:
			if( m_SeqBattle != null )
			{
				// A battle counts as finished only after Update has destroyed the encounter and
				// the battle sequence reports its end.
				if( m_Encount == null )
				{
					retFlag = m_SeqBattle.CheckEnd();
				}
			}
			break;

		case ePointEventType.Heal:
		case ePointEventType.Item:
		case ePointEventType.Trap:
			if( m_SeqEvent != null )
			{
				retFlag = m_SeqEvent.CheckEnd();
			}
			break;

		// 宝玉
		case ePointEventType.Jewel:
			// The jewel message closes on the first tap.
			if( GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) )
			{
				WindowManage.ReqClose();
				retFlag = true;
			}
			break;
		
		// ゴール. ボスバトル
		case ePointEventType.Target:
			int clearCondID = QuestDataTbl.Instance.GetClearCondID( QuestMapManage.QuestNo );
			switch( clearCondID )
			{
			// Both a tap after the countdown and the encounter's end in Update can load the boss
			// scene; this branch never returns true.
			case 0:
				if( m_CntFlt > 0.0f )
				{
					m_CntFlt -= Time.deltaTime;
				}
				else
				{
					if( GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) )
					{
						BMApplication.FadeoutLoadLevel( BossSceanName, m_GuiManage.GuiCamera );
					}
				}
				break;

			// 探索型
			case 1:
				// An exploration-type clear sets m_State directly, bypassing SetState, so
				// m_StatePrev and the buttons are left unchanged and the result sequence runs from
				// the next frame.
				m_State = eState.QuestResult;
				m_Step = 0;
				break;
			}
			break;

		// 襲撃・裂け目でのイベントバトル.
		case ePointEventType.EventBattle:
			// A raid waits out BATTLE_WAIT_SEC, then a tap closes the window and loads the raid
			// setup scene; this branch never returns true.
			if( m_CntFlt > 0.0f )
			{
				m_CntFlt -= Time.deltaTime;
			}
			else
			{
				if( GameInput.GetMouseButtonDown( 0, GameInput.Layer.GAME ) )
				{
					WindowManage.ReqClose();
					BMApplication.FadeoutLoadLevel( "EventBattleSetting", m_GuiManage.GuiCamera );
				}
			}
			break;

		default:
			// Point types with no event, such as None, finish at once.
			retFlag = true;
			break;
		}

		return retFlag;
	}

	int Check_TapBtn()
	{	
		// Buttons are scanned from 0 to 3, and the first tapped one wins.
		for( int i=0; i<4; ++i )
		{
			if( m_GuiManage.Check_TapBtn( (TansakuGui.eBtn)i ) )
			{
				return i;
			}
		}
		return -1;
	}

	bool UpdateResourceLoad()
	{
		// アセットバンドルリソースのロード完了確認
		return m_Screen.isCreateModelEnd;
	}

	bool CheckHP_Full()
	{
		float maxHP = UserStatus.gameInfo.PartyStatus.max.HP;
		float nowHP = UserStatus.gameInfo.PartyStatus.now.HP;
		return ( nowHP >= maxHP );
	}

	bool CheckDead()
	{
		// With no party status the player is treated as alive.
		if( UserStatus.gameInfo.PartyStatus == null ) { return false; }
		return( UserStatus.gameInfo.PartyStatus.now.HP <= 0 );
	}

	bool EventInit_Item( int[] eventOpt )
	{
		if( m_SeqEvent == null ) { return false; }

		// eventOpt needs at least two elements: [0] is the item id and [1] is the count. Nothing
		// is added when the event sequence is missing.
		m_GetItemList.AddItem( eventOpt[ 0 ], eventOpt[ 1 ] );
		UpdateItemNum();

		m_SeqEvent.SetStart( Tansaku_SeqEvent.eType.ItemGet, eventOpt );
		return true;
	}

	/// <summary>
	/// Filled by LitJson from the start and next-point replies, which match fields by name, so
	/// these names must match the reply keys.
	/// </summary>
	private class EventData
	{
		/// <summary>
		/// Passed unchanged to the battle, event and item sequences.
		/// </summary>
		public int[]			Opt;
		/// <summary>
		/// 1 sets the screen's RareFlag, 2 sets FlyFlag, and any other value clears both.
		/// </summary>
		public int				MapType;
		public int				EventID;
		public int				BuddyExp;
		public int				NextLevelExp;
		public QuestUserStatus	StatusNow;
		public QuestUserStatus	StatusMax;
		public LevelUpInfo		LevelUpInfo;
		public RecvTimer		RecvTimerInfo;
		public YaleData			Yale;
		/// <summary>
		/// Seconds handed to the event-battle request checker.
		/// </summary>
		public int				Check;
	};

	/// <summary>
	/// Reply shape of the continue request; its lower-case field names match that reply's keys.
	/// </summary>
	private class ContinueData
	{
		public ResumeData		resume_data;
		public QuestUserStatus	status_now;
		public int				check;
	};

	/// <summary>
	/// As a struct it is never null; Exec_Event treats ItemId &gt;= 0 as an item to award.
	/// </summary>
	private struct YaleData
	{
		public int				ItemId;
		public int				ItemNum;
		public string			Name;
	};

	#region timer
	// 捨てタイマー.
	private bool InitTimer()
	{
		// timer.
		if( m_EventData == null ) { return false; }
		if( m_EventData.RecvTimerInfo == null ) { return false; }

		// タイマー取得.
		if( m_TimerHP == null )
		{
			// The timer is created once and re-armed with the remaining seconds on every reply
			// that carries timer info.
			m_TimerHP = new CountDownTimer();
		}
		if( m_TimerHP == null ) { return false; }

		m_TimerHP.SetTimer( m_EventData.RecvTimerInfo.RemainSec );
		return true;
	}

	/// 捨てタイマー.
	private bool ExecTimer()
	{
		// 送信確認.
		if( m_EventData == null ) { return false; }
		if( m_EventData.RecvTimerInfo == null ) { return false; }
		if( m_TimerHP == null ) { return false; }

		bool reqFlag = false;

		// 時間切れチェック.
		long lRemainSec = m_TimerHP.GetRemainingTime();
		// Only an exact 0 triggers. The timer then re-arms with IntervalSec: RemainSec 30 and
		// IntervalSec 60 give a first recovery after 30 s and then one every 60 s.
		if( lRemainSec == 0 )
		{
			// サーバにリクエスト.
			reqFlag = true;
			m_TimerHP.SetTimer( m_EventData.RecvTimerInfo.IntervalSec );
		}

		return reqFlag;
	}
	#endregion

	#region indicator

	/// <summary>
	/// Reference-counted: the first show enables the indicator, and the matching last hide disables
	/// it. The count clamps at 0, so an unmatched hide has no further effect.
	/// </summary>
	private void SetDispFlagIndicator( bool flag )
	{
		if( flag )
		{
			if( m_IndicatorOnNum == 0 )
			{
				CircleIndicator.SetEnable( true );
			}

			m_IndicatorOnNum++;
		}
		else
		{
			m_IndicatorOnNum--;
			if( m_IndicatorOnNum <= 0 )
			{
				CircleIndicator.SetEnable( false );
				m_IndicatorOnNum = 0;
			}
		}
	}

	/// <summary>
	/// Used on network errors, where the matching hides will not come, so the count is reset along
	/// with the indicator.
	/// </summary>
	private void SetDispOffIndicator_Force()
	{
		CircleIndicator.SetEnable( false );
		m_IndicatorOnNum = 0;
	}

	#endregion

	#region network
	private void GetStartInfo()
	{
		// The flag and the indicator are cleared only by the success callback or NetworkError.
		m_NetworkProcess_NextPoint = true;
		SetDispFlagIndicator( true );

		if( m_AppWeb )
		{
			m_AppWeb.CodePath = "Game2/Tansaku/Start.php";

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField( "UserID", UserStatus.systemInfo.UserID );
			m_AppWeb.SetWWWForm( wwwForm );

			m_AppWeb.ExecRequest( TansakuStartSuccess, NetworkError );
		}
	}

	private void TansakuStartSuccess( string text )
	{
		// On a null parse the method returns early, and the flag and the indicator stay set.
		m_EventData = JsonMapper.ToObject<EventData>( text );
		if( m_EventData == null )
		{
			Util.Log( "Event data is null." );
			return;
		}

		// timer.
		if( m_EventData.RecvTimerInfo != null )
		{
			InitTimer();
		}

		m_EventBattleReqNum.SetCheckSec( m_EventData.Check );

		// All status updates from the reply go in one edit block.
		UserStatus.BeginEdit();

		if( m_EventData.StatusNow != null )
		{
			// HP、状態異常状態の更新.
			UserStatus.gameInfo.SetStatusNow( m_EventData.StatusNow );
		}

		if( m_EventData.StatusMax != null )
		{
			// HP、状態異常状態の更新.
			UserStatus.gameInfo.SetStatusMax( m_EventData.StatusMax );
		}

		// Buddy経験値の更新.
		UserStatus.gameInfo.SetBaddyExp( m_EventData.BuddyExp, m_EventData.NextLevelExp );

		UserStatus.EndEdit();

		// The quest BGM starts only after the start info arrives.
		TansakuSound.PlayBGM( QuestDataTbl.Instance.GetBGMID( QuestMapManage.QuestNo ) );

		SetDispFlagIndicator( false );
		m_NetworkProcess_NextPoint = false;
	}

	private void UpdateNextPointType( int pointIdx )
	{
		m_NetworkProcess_NextPoint = true;
		SetDispFlagIndicator( true );

		if( m_AppWeb )
		{
			m_AppWeb.CodePath = "Game2/Tansaku/GetNext.php";

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField( "UserID", UserStatus.systemInfo.UserID );
			// The tapped point index tells the server which point's event to send back.
			wwwForm.AddField( "PointIdx", pointIdx );
			m_AppWeb.SetWWWForm( wwwForm );

			m_AppWeb.ExecRequest( UpdateNextPointSuccess, NetworkError );
		}
	}

	private void UpdateNextPointSuccess( string text )
	{
		m_EventData = JsonMapper.ToObject<EventData>( text );
		if( m_EventData == null )
		{
			Util.Log( "Event data is null." );
			return;
		}

		// The converted type waits in m_PointType_Next until Exec_Event's Init phase copies it
		// into m_PointType.
		m_PointType_Next = TansakuUtil.ConvertEventIDToType( m_EventData.EventID );

		// 帰投ポイントに行ったので、オプションデータをリセットしておく.
		if( m_PointType_Next == ePointEventType.Start ) { ResultManage.InitVal(); }

		if( m_EventData != null && m_EventData.RecvTimerInfo != null )
		{
			InitTimer();
		}

		m_EventBattleReqNum.SetCheckSec( m_EventData.Check );

		UserStatus.BeginEdit();

		if( m_EventData.StatusNow != null )
		{
			// HP、状態異常状態の更新.
			UserStatus.gameInfo.SetStatusNow( m_EventData.StatusNow );
		}

		if( m_EventData.StatusMax != null )
		{
			// HP、状態異常状態の更新.
			UserStatus.gameInfo.SetStatusMax( m_EventData.StatusMax );
		}

		// Buddy経験値の更新.
		UserStatus.gameInfo.SetBaddyExp( m_EventData.BuddyExp, m_EventData.NextLevelExp );

		UserStatus.EndEdit();

		if( m_Screen != null )
		{
			m_Screen.RareFlag = ( m_EventData.MapType == 1 );
			m_Screen.FlyFlag = ( m_EventData.MapType == 2 );
		}

		// The start point always clears both map flags, overriding MapType; for example, MapType 2
		// at the start point leaves FlyFlag false.
		if( m_PointType_Next == ePointEventType.Start )
		{
			m_Screen.RareFlag = false;
			m_Screen.FlyFlag = false;
		}

		SetDispFlagIndicator( false );
		m_NetworkProcess_NextPoint = false;
	}

	private void UpdateContinue()
	{
		m_NetworkProcess_NextPoint = true;
		SetDispFlagIndicator( true );

		if( m_AppWeb )
		{
			m_AppWeb.CodePath = "Game2/Tansaku/Continue.php";

			WWWForm wwwForm = new WWWForm();
			// This request sends the user id under a different form key than the other two
			// requests.
			wwwForm.AddField( "user_id", UserStatus.systemInfo.UserID );
			m_AppWeb.SetWWWForm( wwwForm );

			m_AppWeb.ExecRequest( UpdateContinueSuccess, NetworkError );
		}
	}

	private void UpdateContinueSuccess( string text )
	{
		ContinueData retData = JsonMapper.ToObject<ContinueData>( text );
		if( retData == null )
		{
			Util.Log( "continue data is null." );
			return;
		}

		// 寄り道ポイントを最後ポイントに戻す.
		// クエスト再開データの書き換え.
		if( retData.resume_data != null )
		{
			// The reply's resume data replaces the stored quest resume data, which moves the
			// detour point back to the last point.
			QuestResumeData.SetData( retData.resume_data );
		}

		// HPを再度回復した値にする.
		if( retData.status_now != null )
		{
			UserStatus.BeginEdit();
			UserStatus.gameInfo.SetStatusNow( retData.status_now );
			UserStatus.EndEdit();
		}
		m_EventBattleReqNum.SetCheckSec( retData.check );

		// HPアニメーションに足す.
		m_GuiManage.UpdateStatusAnim();

		// 下画面のフェードイン開始.
		m_TansakuMap.SetFadeIn( 0.2f );

		// Wait状態へ遷移.
		m_Screen.ChangeReq_Wait();
		SetState( eState.Wait );

		SetDispFlagIndicator( false );
		m_NetworkProcess_NextPoint = false;
	}

	private void NetworkError( int err_no )
	{
		SetDispOffIndicator_Force();
		// Clearing the flag lets Exec_Event and Exec_GameOver stop waiting, and the Error state
		// takes over from here.
		m_NetworkProcess_NextPoint = false;

		m_Step = 0;
		m_ErrorNo = err_no;
		SetState( eState.Error );
	}

	private void UpdateItemNum()
	{
		// The GUI shows the total count across all items in the list.
		m_GuiManage.UpdateGetItemNum( m_GetItemList.GetNum_All() );
	}
	#endregion

	/// <summary>
	/// Starts at FadeIn, but entering Event through SetState always resets it to Init first.
	/// </summary>
	private eEventState			m_EventState	= eEventState.FadeIn;
	private ePointEventType		m_PointType		= ePointEventType.None;
	/// <summary>
	/// Written by the next-point reply and promoted to m_PointType only when the event begins, so
	/// movement can overlap the request.
	/// </summary>
	private ePointEventType		m_PointType_Next= ePointEventType.None;
	private int					m_ErrorNo		= -1;
	private int					m_MainMonsID	= -1;
	
	private Tansaku_SeqBattle	m_SeqBattle		= null;
	private Tansaku_SeqEvent	m_SeqEvent		= null;

	// 探索画面の本体
	private TansakuGui				m_GuiManage		= null;
	private TansakuMapManage		m_TansakuMap	= null;
	private TansakuScreenManage		m_Screen		= null;
	private TansakuEffectManager	m_EffMgr		= null;
	private AppWeb					m_AppWeb		= null;
	private QuestClearSeq			m_SeqClear		= null;
	private Quest_ItemUse			m_ItemUse		= null;
	private BattleUIGameOver		m_BattleGameOver= null;

	// 戦闘ウィンドウ.
	private Tansaku_Encount			m_Encount		= null;
	private EventData				m_EventData		= null;
	private CountDownTimer			m_TimerHP		= null;

	private eState					m_State			= eState.ResourceLoad;
	private eState					m_StatePrev		= eState.ResourceLoad;
	private GetItemList				m_GetItemList	= null;

	/// <summary>
	/// Sub-step of the current Exec method; SetState resets it to 0.
	/// </summary>
	private int				m_Step			= 0;
	private int				m_RecvNum		= 0;
	private	int				m_IndicatorOnNum= 0;
	private bool			m_NetworkProcess = false;
	/// <summary>
	/// Shared wait flag for the start, next-point and continue requests; the event and game-over
	/// steps check it.
	/// </summary>
	private bool			m_NetworkProcess_NextPoint = false;
	/// <summary>
	/// Shared between Move's elapsed time and the boss or raid tap delay; Exec_Move resets it in
	/// step 0 and Event_Init sets it for the delay.
	/// </summary>
	private	float			m_CntFlt		= 0.0f;
	private TansakuGui_GetYale	m_GetYaleWindow	= null;
	private	AppWebQuestDig	m_AppWebQuestDig= null;
	private Tansaku_EventBattleReqNum	m_EventBattleReqNum = null;
}

// TansakuManage
