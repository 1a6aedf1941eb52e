/*
 * Runs one battle scene as a state machine whose update functions are driven from FixedUpdate. A
 * setup coroutine logs in if needed and fetches battle data from the server unless debug data is
 * in use. It then builds the map, both fighters, the camera, the UI and the sound, and may restore
 * a saved battle. While it or any other blocking coroutine runs, m_ExecCoroutine holds state
 * updates back. The states then go from the VS intro through the fight to a win or game over, with
 * tutorial mentor messages in between, and end in Exit, which waits for the battle log upload and
 * loads the next scene.
 */
using UnityEngine;
using MobageUnity;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// バトルメインシーン
/// </summary>
public class BattleMain : StateBehaviour {

    /// <summary>
    /// シーンの状態
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// Awake is the only member with no entry in the table that Start registers.
        /// </summary>
        Awake,              // Init前の状態
        Create,
        LoadError,
        Start,
        StartMentorMes,
        Main,
        Win,
        WinMentorMes,
        GameOver,
        Exit,
    }
    
    /// <summary>
    /// 
    /// シーン名情報
    /// 
    /// </summary>
    public const string SceneName_Home = "HomeMain";
    
    /// <summary>
    /// Public prefab and camera fields are set on the component in the Unity Inspector; the private
    /// fields hold the instances built from them during setup.
    /// </summary>
    public GameObject    BattleMapPrefab;
    public Camera        m_Camera;        // カメラ
    public Camera        m_GuiCamera;     // UI用カメラ
    
    private BattleCamera m_BattleCamera;  // バトル用カメラ
    
    private CameraFader             m_CameraFader;        // フェード
    /// <summary>
    /// Index 0 is the player and index 1 the enemy. The same array is registered on BattleCommon.
    /// </summary>
    private BattleChara[]           m_Fgt;                // バトルキャラ

    public GameObject               BattleCharaPrefab;
    public GameObject               BattleEffectPrefab;
    private BattleEffectManager     m_EffectManager;      // バトルエフェクトマネージャー
    
    public GameObject               BattleUIPrefab;
    public GameObject               BattleUIBossGaugePrefab;
    public GameObject               BattleUIEnemyGaugePrefab;
    public GameObject               BattleUIEnemyPrefab;
    /// <summary>
    /// Index 0 is the player UI and index 1 the enemy gauge, matching the fighter indices.
    /// </summary>
    private BattleUIMain[]          m_UIMain;             // バトルのGUI
    
    private BattleMap               m_BattleMap;          // バトルマップ

    public GameObject               BattleCutinMainPrefab;
    private BattleCutIn             m_BattleCutIn;        // カットイン
    
    public GameObject               SkillNameDispPrefab;
    private BattleSkillNameDisp     m_SkillNameDisp;      // スキル名表示

    public GameObject               BattleUIPauseTutorial;
    private CommonUIButton          m_PauseBtn;           // ポーズボタン
    private GameObject              m_PauseTutorial;      // ポーズ時のチュートリアル
    
    public GameObject               ResultManageObj;
    
    public QuestClearSeq            QuestClearPrefab;
    private QuestClearSeq           m_SeqClear;

    private AppWeb                  m_AppWeb;             // 通信クラス

    private bool                    m_NetworkProcess;     // Web通信中かどうか
    /// <summary>
    /// While true, FixedUpdate skips both the game timer and the state update.
    /// </summary>
    private bool                    m_ExecCoroutine;      // コルーチン実行中かどうか
    private bool                    m_Win;                // 勝敗

    /// <summary>
    /// One entry per friend sub character of the player, slot 2 + index. True means that friend
    /// attack is still pending.
    /// </summary>
    private bool[]                  m_FriendAttack;       // サブの攻撃が開始されるかどうか

    public GameObject               BattleStartPrefab;
    private BattleUIStart           m_BattleStart;        // VS情報

    public GameObject               BattleWinPrefab;
    private BattleUIWin             m_BattleWin;          // 勝利表示
    
    public GameObject               BattleGameOverPrefab;
    private BattleUIGameOver        m_BattleGameOver;     // ゲームオーバー

    private bool                    m_ExecUploadBattleLog;// バトルログアップロード実行中かどうか
    /// <summary>
    /// Result of the save restore attempt, set at the end of setup and read by UpdateCreate.
    /// </summary>
    private BattleSave.eLoadState   m_LoadState;

    public GameObject               CommonMesWindowPrefab;
    private EventBattleCommonWindow m_CommonWindow;       // 共通ウィンドウ
    /// <summary>
    /// The state to enter when the common window's Yes is pressed; -1 means none.
    /// </summary>
    private int                     m_CommonWindowYesState = -1;

    /// <summary>
    /// Stays -1 until the sound manager asset bundle load has been requested.
    /// </summary>
    private int                     m_SoundManagerLoadID  = -1;  // サウンドマネージャーロードID

    /// <summary>
    /// Ensures UpdateExit turns the circle indicator on only once while it waits.
    /// </summary>
    private bool                    m_ExitCircleIndicator;

    public MentorWindow             MentorWindowPrefab;
    public TutorialArrow            TutorialArrowPrefab;
    private MentorWindow            m_MentorWindow;       // チュートリアル用チュートリアルウィンドウ

    /// <summary>
    /// 
    /// 開始処理
    /// 
    /// </summary>
    void Start() {

        // StateBehaviour の初期化
        m_ExecCoroutine = false;
        // Each entry pairs a state with the init, update and exit functions the base class uses
        // for it; a null exit means that state needs no cleanup. StartMentorMes and WinMentorMes
        // share UpdateMentorMes and ExitMentorMes, which branch on m_State.
        SetStateFuncs( new StateFuncs[] {
            new StateFuncs( (int)eState.Create,         InitCreate,         UpdateCreate,       null ),
            new StateFuncs( (int)eState.Start,          InitStart,          UpdateStart,        ExitStart ),
            new StateFuncs( (int)eState.StartMentorMes, InitStartMentorMes, UpdateMentorMes,    ExitMentorMes ),
            new StateFuncs( (int)eState.LoadError,      InitLoadError,      UpdateLoadError,    null ),
            new StateFuncs( (int)eState.Main,           InitMain,           UpdateMain,         null ),
            new StateFuncs( (int)eState.Win,            InitWin,            UpdateWin,          ExitWin ),
            new StateFuncs( (int)eState.WinMentorMes,   InitWinMentorMes,   UpdateMentorMes,    ExitMentorMes ),
            new StateFuncs( (int)eState.GameOver,       InitGameOver,       UpdateGameOver,     ExitGameOver ),
            new StateFuncs( (int)eState.Exit,           InitExit,           UpdateExit,         null )
        }, 0 );

        // Removes any arrow left over before placing a fresh one at the origin. InitCreate later
        // sets the arrow's GUI camera and Z offset.
        TutorialArrow.Delete();

        TutorialArrow arrow  = Instantiate(TutorialArrowPrefab) as TutorialArrow;
        arrow.gameObject.transform.position = Vector3.zero;
        
        // ステート開始
        ChangeState((int)eState.Create);
    }
    
    /// <summary>
    /// 
    /// 破棄時 処理
    /// 
    /// </summary>
    void OnDestroy() {
        // Releases the shared battle state held by BattleCommon when this scene object is
        // destroyed.
        BattleCommon.Exit();
    }
    
    /// <summary>
    /// 
    /// 更新
    /// 
    /// </summary>
    void Update() {
        
        // メイン以外はポーズ処理をしない
        if( m_State != (int)eState.Main ){
            // Outside Main the time scale is forced back to 1, so no other state ever runs paused.
            Time.timeScale = 1.0f;
            return;
        }

        // Each hit on the button flips Time.timeScale between 0 and 1, and the pause panel is
        // shown only while paused. Unity does not call FixedUpdate at a time scale of 0, so
        // pausing also halts the state machine. Update keeps running, which is what lets the same
        // button resume.
        if (m_PauseBtn != null) {
            m_PauseBtn.Exec(Time.deltaTime);
            if (m_PauseBtn.HitCheck()) {
                if (0.0f < Time.timeScale ) {
                    CommonFunc.SetActive(m_PauseTutorial,  true);
                    Time.timeScale = 0.0f;
                }
                else {
                    CommonFunc.SetActive(m_PauseTutorial,  false);
                    Time.timeScale = 1.0f;
                }
            }
        }
    }
    
    /// <summary>
    /// 
    /// フォーカスされた時の処理
    /// 
    /// </summary>
    void OnApplicationFocus() {
        // Any focus callback during Main pauses the battle and shows the pause panel, leaving the
        // player to resume with the pause button. In any other state it clears the pause.
        if (m_State == (int)eState.Main) {
            CommonFunc.SetActive(m_PauseTutorial,  true);
            Time.timeScale = 0.0f;
        }
        else {
            CommonFunc.SetActive(m_PauseTutorial,  false);
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// 
    /// 物理演算毎の呼び出し
    /// 
    /// </summary>
    void FixedUpdate() {
        // Blocks while setup, the result sequence or a common window is running.
        if( m_ExecCoroutine ){
            return;
        }
        // The shared game timer is stepped once per physics tick, just before the current state's
        // update.
        GameDefine.Instance.TimeUpdate();

        UpdateState();
    }

    /// <summary>
    /// 
    /// バトル生成
    /// 
    /// </summary>
    void InitCreate() {

        // Tutorial arrows are placed using the UI camera, with a Z offset of 3.
        TutorialArrow.guiCamera    = m_GuiCamera;
        TutorialArrow.cameraZOffset = 3.0f;
        
        // The flag keeps FixedUpdate from calling UpdateCreate until InitConnection has finished,
        // so UpdateCreate sees the final m_LoadState.
        m_ExecCoroutine = true;
        StartCoroutine( InitConnection() );
    }

    /// <summary>
    /// 
    /// バトル生成
    /// 
    /// </summary>
    void UpdateCreate() {
        // A save that failed to read goes through the error window first. A fresh start and a
        // restored save both go straight to the VS intro.
        if( m_LoadState == BattleSave.eLoadState.SaveFileReadError ){
            ChangeState( (int)eState.LoadError );
        }
        else {
            ChangeState( (int)eState.Start );
        }
    }
    
    /// <summary>
    /// 
    /// セーブデータ読み込みエラー
    /// 
    /// </summary>
    void InitLoadError() {
        // The window has a single OK button; its Yes answer moves on to Start. CallCommonWindow
        // holds state updates back while the window is open.
        CallCommonWindow( AllText.GetString( AllText.BattleLoadError ), new string[] { "OK" }, (int)eState.Start );
    }
    
    /// <summary>
    /// 
    /// セーブデータ読み込みエラー
    /// 
    /// </summary>
    void UpdateLoadError() {
        // カメラの更新
        m_BattleCamera.Exec();

        // ユーザーズステイタスウィンドウ
        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Exec();
        }
    }
    
    /// <summary>
    /// 
    /// インフォメーション情報取得
    /// 
    /// </summary>
    private IEnumerator InitConnection() {

        // 一定期間フェードアウト後、画面表示したいだけ
        GameObject fobj = new GameObject();
        // A near-instant fade-out on the UI camera hides the screen during setup. The matching
        // fade-in starts at the end of this coroutine.
        fobj.transform.parent = transform;
        m_CameraFader = fobj.AddComponent< CameraFader >();
        m_CameraFader.TargetCam  = m_GuiCamera;
        m_CameraFader.FadeSec    = 0.01f;
        m_CameraFader.StartFadeOut();

        // サークルインジケータON
        CircleIndicator.SetEnable( true );

        // ログインチェック
        if ( 0 > UserStatus.systemInfo.UserID ) {
            // With no current user ID, the last saved login ID is used to log in again. If none
            // was ever saved, the coroutine ends here without building the battle.
            int userId = PlayerPrefs.GetInt("LastLoginID", -1);
            if ( 0 > userId ) {
                yield break;    // ログイン経験無し
            }

            AppWebLogin WebLogin = gameObject.AddComponent<AppWebLogin>();
            if (WebLogin) {
                WebLogin.Request(userId, string.Empty, -1);
            }
            // Polls every frame until the login request completes, then removes the temporary
            // component.
            while ( !WebLogin.IsDone() ) {
                yield return null;
            }
            Destroy(WebLogin);
        }

        // With debug data the server is skipped and BattleSetting is used as it already stands.
        if (!BattleSetting.isDegugData) {
            AppWebBattle WebBattle = gameObject.AddComponent<AppWebBattle>();

            if (WebBattle) {
                // 戦闘情報を取る
                if ( BattleSetting.isEventBattle ) {
                    WebBattle.GetEventBattleMonsterData();
                }
                else {
                    WebBattle.GetBattleMonsterData();
                }
                // The same AppWebBattle component is reused for the key request below, so this
                // response is read before that request starts.
                while ( WebBattle.isExecRequest ) {
                    yield return null;
                }

                // The server response fills the player data, the battle log server path, the skill
                // and passive tables and the calculation version before anything is built.
                BattleSetting.SetPlayerData( WebBattle.battleMonsterData );

                AppWebBattleLog.serverPath = WebBattle.battleMonsterData.LogServer;

                SkillTbl.Instance.UpdateSkillData( WebBattle.battleMonsterData.SkillData );
                PassiveBtlTbl.UpdateData(          WebBattle.battleMonsterData.PassiveSkillData );

                // バトルの計算方式設定
                BattleSetting.battleCalcVer = (eBattleCalc)WebBattle.battleMonsterData.BattleCalcVer;

                // バトルタイプ設定
                BattleSetting.battleType = eBattleType.NormalBattle;

                // チュートリアル時のバトルチェック
                switch (  IntroSequence.GetSequenceNo() ) {
                    // A tutorial battle is recognised only by the intro sequence number. Any other
                    // number keeps NormalBattle.
                    case 10600:     BattleSetting.battleType = eBattleType.TutorialBattle_01;  break;
                    case 11300:     BattleSetting.battleType = eBattleType.TutorialBattle_02;  break;
                }

                // Save and load keys are fetched only for non-event battles; the resume check
                // further down also excludes event battles.
                if ( !BattleSetting.isEventBattle ) {
                    WebBattle.GetBattleKey();
                    while ( WebBattle.isExecRequest ) {
                        yield return null;
                    }

                    BattleSave.saveKey = WebBattle.saveKey;
                    BattleSave.loadKey = WebBattle.loadKey;
                }

                Destroy( WebBattle );
            }
        }
        
        // 未使用リソースのアンロード
        Resources.UnloadUnusedAssets();

        CommonFunc.SetActive( ResultManageObj, true );

        m_ExecUploadBattleLog = false;

        // Battle data slot 0 is the player and slot 1 the enemy.
        int PlayerMonster = BattleSetting.GetBattleData( 0 ).m_MonsterID;
        int PlayerLevel   = BattleSetting.GetBattleData( 0 ).m_Level;
        int EnemyMonster  = BattleSetting.GetBattleData( 1 ).m_MonsterID;
        int EnemyLevel    = BattleSetting.GetBattleData( 1 ).m_Level;
        int MotifID       = BattleSetting.mapMotifID;

        // マップ作成
        GameObject Obj = Instantiate( BattleMapPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
        m_BattleMap = Obj.GetComponent< BattleMap >();
        m_BattleMap.Create( MotifID );

        // Seeds the battle random generator from the clock. The cast to uint keeps only the low 32
        // bits of the tick count.
        GameDefine.Instance.BattleSRand( (uint)System.DateTime.Now.Ticks );
        GameDefine.Instance.TimeUpdate();
        GameDefine.Instance.TimeUpdate();

        // エフェクトマネージャー
        GameObject EffectManagerObj              = Instantiate( BattleEffectPrefab ) as GameObject;
        m_EffectManager                          = EffectManagerObj.GetComponent< BattleEffectManager >();
        BattleCommon.Instance.SetBattleEffectManager( m_EffectManager );

        // エフェクトの事前ロード
        EffectLoad();

        // キャラクター作成
        GameObject[] FgtObj = new GameObject[2];
        // The array is registered with BattleCommon while still empty. The fighters assigned below
        // are reached through that same array reference.
        m_Fgt               = new BattleChara[2];
        BattleCommon.Instance.SetFgt( m_Fgt );
        FgtObj[0] = Instantiate( BattleCharaPrefab, new Vector3( 0.0f, 0.0f, 0.0f ), Quaternion.Euler( new Vector3(270f, 0f, 0f)) ) as GameObject;    // プレイヤー側
        FgtObj[1] = Instantiate( BattleCharaPrefab, new Vector3( 0.0f, 0.0f, 0.0f ), Quaternion.Euler( new Vector3(270f, 0f, 0f)) ) as GameObject;    // 敵

        // The player is created and waited on until isCreate before the enemy's Create is called.
        // Each side receives the opponent's level, and the enemy's gender argument is always true.
        m_Fgt[0]  = (BattleChara)FgtObj[0].GetComponent( "BattleChara" );
        m_Fgt[0].Create(
                PlayerMonster,                                  // モンスターのマカイID
                0,                                              // キャラクター順列情報を格納する小分類情報(メイン/1Pか2P目か)
                UserStatus.systemInfo.Gender == UserProfile.Gender.Male,  // 性別
                0,                                              // 宝石のオーバーロード状態(必殺技効果)
                EnemyLevel,                                     // 敵側のレベル
                MotifID                                         // マップの背景ID
            );

        while( m_Fgt[ 0 ].isCreate == false ){
            yield return null;
        }

        m_Fgt[ 1 ]  = (BattleChara)FgtObj[1].GetComponent( "BattleChara" );
        m_Fgt[ 1 ].Create(
                EnemyMonster,                                   // モンスターのマカイID
                -1,                                             // キャラクター順列情報を格納する小分類情報(メインキャラじゃないから-1で固定)
                true,                                           // 性別
                2,                                              // 宝石のオーバーロード状態(必殺技効果)
                PlayerLevel,                                    // プレイヤー側のレベル
                MotifID                                         // マップの背景ID
            );
        
        while( m_Fgt[ 1 ].isCreate == false ){
            yield return null;
        }
        // Always-on effects are created only once both fighters have finished loading.
        m_Fgt[ 0 ].EffectMgr.CreateAlwaysEffect();
        m_Fgt[ 1 ].EffectMgr.CreateAlwaysEffect();

        // FgtNo matches the array index, and each fighter holds the other as its enemy.
        m_Fgt[ 0 ].FgtNo = 0;
        m_Fgt[ 1 ].FgtNo = 1;
        m_Fgt[ 0 ].SetEnemy ( m_Fgt[ 1 ] );
        m_Fgt[ 1 ].SetEnemy ( m_Fgt[ 0 ] );

        // レイヤー設定
        CommonFunc.SetLayerRecursively( FgtObj[ 0 ], LayerMask.NameToLayer( "BattleMonsterPC" ) );
        CommonFunc.SetLayerRecursively( FgtObj[ 1 ], LayerMask.NameToLayer( "BattleMonsterCom" ) );

        if (BattleSetting.isEventBattle) {
            // In event battles only the enemy's damage rate comes from the event setting; the
            // player's is fixed at 1.0.
            m_Fgt[0].SetDamageUpRate(1.0f);
            m_Fgt[1].SetDamageUpRate(BattleSetting.enemyDmgUpRate);
        }

        // カメラ
        m_BattleCamera                            = (BattleCamera)m_Camera.GetComponent( "BattleCamera" );
        m_BattleCamera.Create();                  
        BattleCommon.Instance.SetCamera( m_Camera );
        BattleCommon.Instance.SetBattleCamera( m_BattleCamera );
        BattleCommon.Instance.SetGuiCamera( m_GuiCamera );

        // 戦闘UI生成
        m_UIMain          = new BattleUIMain[ 2 ];
        // m_UIMain[0] is added to the main UI prefab. m_UIMain[1] is added to the enemy gauge,
        // which is the boss gauge in event battles, and the enemy status panel is parented under
        // it. Create receives the array index as its side.
        GameObject BattleUIMainObj              = Instantiate( BattleUIPrefab ) as GameObject;
        m_UIMain[0]       = BattleUIMainObj.AddComponent<BattleUIMain>();
        m_UIMain[ 0 ].transform.parent = transform;

        GameObject BattleUIEnemyGaugeObj = null;
        if (BattleSetting.isEventBattle) {
            BattleUIEnemyGaugeObj   = Instantiate(BattleUIBossGaugePrefab) as GameObject;    // 敵ゲージ
        }
        else {
            BattleUIEnemyGaugeObj   = Instantiate(BattleUIEnemyGaugePrefab) as GameObject;    // 敵ゲージ
        }

        GameObject BattleUIEnemyObj = Instantiate( BattleUIEnemyPrefab ) as GameObject;    // 敵ステータス
        BattleUIEnemyObj.transform.parent = BattleUIEnemyGaugeObj.transform;
        m_UIMain[ 1 ]     = BattleUIEnemyGaugeObj.AddComponent<BattleUIMain>();
        m_UIMain[ 1 ].transform.parent = transform;

        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Create( loop );
        }

        BattleCommon.Instance.SetUIMain( m_UIMain );

        // ポーズボタン
        m_PauseBtn                            = new CommonUIButton();
        // The pause button is found by child name inside the main UI, and Btn_Push is passed as
        // its flash object.
        GameObject btn   = CommonFunc.SearchChild(BattleUIMainObj, "Btn_Stop");
        GameObject flash = CommonFunc.SearchChild(BattleUIMainObj, "Btn_Push");
        m_PauseBtn.Create(m_GuiCamera, flash,  null,  btn);

        // ポーズ時のチュートリアル
        m_PauseTutorial = Instantiate( BattleUIPauseTutorial ) as GameObject;
        m_PauseTutorial.transform.parent = transform;
        // The panel starts hidden and is shown only while the game is paused.
        CommonFunc.SetActive(m_PauseTutorial,  false);
        Tk2dUtil.SetText( m_PauseTutorial, "Text_Midashi00",                          AllText.GetString( AllText.BattlePauseTitle ) );
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("1/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_Heal   ) );
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("2/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_Poison ) );
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("3/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_Shield ) );
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("6/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_Dodge  ) );
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("5/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_Counter));
        Tk2dUtil.SetText( m_PauseTutorial.transform.FindChild("4/Text_01").gameObject, AllText.GetString( AllText.BattlePauseEffectNote_FixState ) );

        // スキル名前
        GameObject SkillNameObj        = Instantiate( SkillNameDispPrefab ) as GameObject;
        m_SkillNameDisp                = SkillNameObj.GetComponent< BattleSkillNameDisp > ();
        BattleCommon.Instance.skillNameDisp = m_SkillNameDisp;

        BattleSkillCalc.Init();

        m_FriendAttack = new bool[ 2 ];
        // A saved battle is loaded only for a non-debug, non-event, non-tutorial battle that
        // QuestResumeData marks as a start target. Otherwise State stays NotSaveFile.
        BattleSave.eLoadState State = BattleSave.eLoadState.NotSaveFile;
        if(    !BattleSetting.isDegugData 
            && !BattleSetting.isEventBattle
            &&  QuestResumeData.CheckStartTarget()
            && !BattleSetting.isTutorialBattle )
        {
            State = BattleSave.Load();
        }


        switch( State ){
        // A fresh battle leaves both friend attacks pending for FriendAttackCheck.
        case BattleSave.eLoadState.NotSaveFile:
            m_FriendAttack[ 0 ] = true;
            m_FriendAttack[ 1 ] = true;
            BattleCommon.Instance.isEndFriendAttack = false;
            break;

        // After a restore, the friend attacks count as already used.
        case BattleSave.eLoadState.SaveFileReadOK:
            m_FriendAttack[ 0 ] = false;
            m_FriendAttack[ 1 ] = false;
            BattleCommon.Instance.isEndFriendAttack = true;
            break;

        case BattleSave.eLoadState.SaveFileReadError:
            // A failed read drops the player's HP to zero by adding its negative; for example, HP
            // 120 gets AddHP(-120). Friend attacks are also marked as used.
            m_Fgt[ 0 ].GetStatus().AddHP( -m_Fgt[ 0 ].GetStatus().HP );
            m_FriendAttack[ 0 ] = false;
            m_FriendAttack[ 1 ] = false;
            BattleCommon.Instance.isEndFriendAttack = true;
            break;
        }

        // UpdateCreate reads this to choose between LoadError and Start.
        m_LoadState = State;

        // カットイン
        Obj                 = Instantiate( BattleCutinMainPrefab ) as GameObject;
        Obj.transform.parent = transform;
        m_BattleCutIn       = Obj.GetComponent< BattleCutIn >();
        m_BattleCutIn.Create();
        BattleCommon.Instance.SetCutIn( m_BattleCutIn );
        
        // サウンドマネージャーロード
        string rel_path = "Sound/Battle/SoundManagerBattle.asb";
        // The load is only requested here. The prefab is polled by this ID once the map has
        // loaded.
        m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData( rel_path, true );

        // Each fighter is stepped once and the camera twice before the waits below, so they
        // already hold a state before the fade-in.
        m_Fgt[0].Exec();
        m_Fgt[1].Exec();
        m_BattleCamera.Exec();
        m_BattleCamera.Exec();
        m_Win = false;

        // Opens the battle log with the player character; the log is closed by BatteEnd on a win
        // or a final loss.
        BattleLog.BattleStart( BattleSetting.GetPlayerChara() );
        
        // バトルマップのロード待ち
        while( m_BattleMap.IsLoaded() == false ){
            yield return null;
        }

        // マップ生成
        m_BattleMap.CreateMap();

        // サウンドマネージャーロード待ち
        while( true ){
            // The loop yields before each poll, so it always takes at least one frame. Once the
            // prefab exists it exits whether or not a SoundManager was found; in that case
            // BattleCommon gets no sound manager and ResultCompSequence skips its volume change.
            yield return null;

            // リソースの取得
            GameObject Prefab = AssetBundleManager_Local.instance.GetPrefab( m_SoundManagerLoadID );
            if( Prefab == null ){
                continue;
            }
            
            // サウンドマネージャー生成
            GameObject Sndmgobj = Instantiate( Prefab ) as GameObject;

            if (Sndmgobj != null) {
                SoundManager SndMgr = Sndmgobj.GetComponent<SoundManager> ();

                if (SndMgr != null) {
                    //サウンドマネージャーのInitは毎回呼ぶ必要
                    SndMgr.Init ();
                    SndMgr.LoadAll ();

                    // An event battle whose settings give a BGMID of 0 or more plays that track;
                    // every other case uses the default call.
                    if ( BattleSetting.isEventBattle && BattleSetting.eventBattleSettingData != null && 0 <= BattleSetting.eventBattleSettingData.BGMID) {
                        SndMgr.PlayBGM(3, BattleSetting.eventBattleSettingData.BGMID);
                    } else {
                        SndMgr.PlayBGM(1, 0);
                    }

                    BattleCommon.Instance.soundManager = SndMgr;
                }
            }

            break;
        }

        // フェードインスタート
        m_CameraFader.FadeSec    = 0.01f;
        // Shows the finished battle, mirroring the fade-out at the start of setup.
        m_CameraFader.StartFadeIn();

        // サークルインジケータOFF
        CircleIndicator.SetEnable( false );

        // 通信処理終了
        m_ExecCoroutine = false;
    }
    
    /// <summary>
    /// 
    /// スタート処理の初期化
    /// 
    /// </summary>
    void InitStart() {
        // Creates the VS intro display, which UpdateStart watches until it reports isEnd.
        GameObject Obj = Instantiate( BattleStartPrefab ) as GameObject;
        m_BattleStart           = Obj.GetComponent< BattleUIStart > ();
    }
    
    /// <summary>
    /// 
    /// スタートの処理
    /// 
    /// </summary>
    void UpdateStart() {
        // カメラの更新
        m_BattleCamera.Exec();

        // ユーザーズステイタスウィンドウ
        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Exec();
        }
        
        // If the VS display object is gone, the intro is skipped straight to Main, even in a
        // tutorial.
        if( m_BattleStart == null ){
            ChangeState( (int)eState.Main );
            return;
        }

        if (m_BattleStart.isEnd) {
            // A tutorial battle shows the opening mentor message before the fight.
            if ( BattleSetting.isTutorialBattle ) {
                ChangeState( (int)eState.StartMentorMes );
            } else {
                ChangeState( (int)eState.Main );
            }
        }
    }
    
    /// <summary>
    /// 
    /// スタートの終了処理
    /// 
    /// </summary>
    void ExitStart() {
        if( m_BattleStart != null ){
            Destroy( m_BattleStart.gameObject );
            m_BattleStart = null;
        }
    }

    
    /// <summary>
    /// 
    /// スタート処理の初期化
    /// 
    /// </summary>
    void InitStartMentorMes() {
        // The message text depends on which of the two tutorial battles is running.
        m_MentorWindow = Instantiate( MentorWindowPrefab ) as MentorWindow;
        switch(  BattleSetting.battleType ) {
            case eBattleType.TutorialBattle_01: m_MentorWindow.Create( m_GuiCamera, IntroText.GetString(IntroText.Intro_Battle_01_A)); break;
            case eBattleType.TutorialBattle_02: m_MentorWindow.Create( m_GuiCamera, IntroText.GetString(IntroText.Intro_Battle_02_A)); break;
        }
    }
    
    /// <summary>
    /// 
    /// 勝利後メッセージの初期化
    /// 
    /// </summary>
    void InitWinMentorMes() {
        m_MentorWindow = Instantiate( MentorWindowPrefab ) as MentorWindow;
        switch(  BattleSetting.battleType ) {
            case eBattleType.TutorialBattle_01: m_MentorWindow.Create( m_GuiCamera, IntroText.GetString(IntroText.Intro_Battle_01_B)); break;
            case eBattleType.TutorialBattle_02: m_MentorWindow.Create( m_GuiCamera, IntroText.GetString(IntroText.Intro_Battle_02_B)); break;
        }
    }
    
    /// <summary>
    /// 
    /// メッセージの処理
    /// 
    /// </summary>
    void UpdateMentorMes() {
        
        // Both mentor states share this function. The page end leads to Main from the opening
        // message and to Exit from the closing one.
        if( m_MentorWindow.IsPageEnd() ){
            switch( m_State ){
                case (int)eState.StartMentorMes: ChangeState( (int)eState.Main ); break;
                case (int)eState.WinMentorMes:   ChangeState( (int)eState.Exit ); break;
            }
        }
    }
    
    /// <summary>
    /// 
    /// メッセージの終了処理
    /// 
    /// </summary>
    void ExitMentorMes() {
        // Shared cleanup for both mentor states.
        Destroy( m_MentorWindow.gameObject );
        m_MentorWindow = null;
    }

    /// <summary>
    /// 
    /// メイン処理の初期化
    /// 
    /// </summary>
    void InitMain() {
        
        // チュートリアルで矢印が必要なとき
        if( BattleSetting.battleType == eBattleType.TutorialBattle_02 ){
            // Only the second tutorial battle points an arrow at the player UI.
            TutorialArrow.OldOn( m_UIMain[0].gameObject, "Tutorial_Arrow01", 0.0f );
        }
        // ResultManage is given the player's HP at the moment Main starts.
        ResultManage.InitVal( BattleCommon.Instance.GetFgt( 0 ).GetStatus().HP );
    }

    /// <summary>
    /// 
    /// メインの処理
    /// 
    /// </summary>
    void UpdateMain() {
        // サブの攻撃が始まるかどうかのチェック
        FriendAttackCheck();

        // カットイン執行中はバトルの動作止める
        bool Cutin = m_BattleCutIn.Exec();

        // The enemy (index 1) is checked before the player. If both reach Lose in the same
        // frame, the battle counts as a win.
        for( int loop = 1; loop >= 0; loop-- ){
            // The first fighter found in Lose decides the outcome, and the method returns at once,
            // so no fighter is stepped that frame. A player loss goes to GameOver. An enemy loss
            // closes the log, starts the upload alongside the Win state, and goes to Win.
            if( m_Fgt[ loop ].GetCond().Cond == (int)eBattleCharaCond.Lose ){
                if( loop == 0 ){
                    BattleLog.AddLog( eBattleLogType.PlayerDead, eBattleLogOwner.System, -1 );
                    ChangeState( (int)eState.GameOver );
                }
                else {
                    BattleLog.AddLog( eBattleLogType.PlayerWin, eBattleLogOwner.System, -1 );

                    BattleLog.BatteEnd();
                    StartCoroutine( UploadBattleLog() );
                    ChangeState( (int)eState.Win );
                }
                return;
            }
        }

        // このフレームで使う入力の決定
        for( int loop = 0; loop < 2; loop++ ){
            // Both fighters are stepped before any skill calculation in this frame.
            m_Fgt[ loop ].Exec();
        }

        // スキルの効果計算
        for( int loop = 0; loop < 2; loop++ ){
            // A fighter whose one-time Atk flag is set has its skill resolved with -1 as the sub
            // number. Otherwise, for the player only, a frame where the cut-in Exec returned true
            // resolves the friend skill chosen in FriendAttackCheck (sub number 2 or 3). It then
            // clears the enemy's EnemyAtk stop.
            if( m_Fgt[ loop ].GetCond().ChkOneTimeFlag( eCondOTFlag.Atk ) ){
                BattleSkillCalc.SkillCalcMain( loop,  -1 );
            }
            else if( loop == 0 && Cutin ){

                // スキル計算も結果も次のフレームに来てからする
                BattleSkillCalc.SkillCalcMain( loop,  m_Fgt[ loop ].GetBattleInput().lastSkillSubNo );

                m_Fgt[ loop ].GetEnemy().GetStatus().SetStopFgt( eBattleCharaStopType.EnemyAtk, false );
            }

            // 攻撃の文字
            if( m_Fgt[ loop ].GetCond().CondIsAtk() ){
                // カメラ特殊演出
                if( m_Fgt[ loop ].GetNowAtkData().CameraNo != 0 &&
                    m_Fgt[ loop ].GetEnemy().GetStatus().StopFlag( eBattleCharaStopType.EnemyAtk ) ){
                    // A special camera move runs only when the current attack data has a nonzero
                    // camera number and its target is stopped by EnemyAtk.
                    m_BattleCamera.SetCamera( m_Fgt[ loop ].GetNowAtkData().CameraNo, loop );
                }

            }

            // 最後にこの処理で調整する
            m_Fgt[ loop ].PlayerLockAtEnemy();
        }

        // The camera and UI update after both fighters have moved.
        m_BattleCamera.Exec();

        // ユーザーズステイタスウィンドウ
        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Exec();
        }
    }


    /// <summary>
    /// Starts at most one friend cut-in per call, for the player side only. It does nothing while
    /// either fighter is at 0 HP or less, once friend attacks are finished, before the cut-in
    /// reports isGenOK, or while either fighter is in a damage state. An event battle marks friend
    /// attacks finished at once.
    /// </summary>
    private void  FriendAttackCheck() {
        if (m_Fgt[0].GetStatus().HP <= 0 || m_Fgt[1].GetStatus().HP <= 0) {
            return;
        }
        // それぞれフレンドの攻撃が終わっているのなら何もしない
        if ( BattleCommon.Instance.isEndFriendAttack ) {
            return;
        }

        // イベント戦ならフレンドの攻撃はしない
        if ( BattleSetting.isEventBattle ) {
            BattleCommon.Instance.isEndFriendAttack    = true;
            m_FriendAttack[ 0 ] = false;
            m_FriendAttack[ 1 ] = false;
            return;
        }

        // カットインがGEN初期化していない場合何もしない
        if ( !m_BattleCutIn.isGenOK ) {
            return;
        }

        // どちらかがダメージ中の場合何もしない
        for ( int i = 0; i < 2; i++ ) {
            if ( m_Fgt[i].GetCond().CondIsDmg() ) {
                return;
            }
        }

        // カットイン実行中は何もしない
        if ( !m_BattleCutIn.isExec ) {
            // While no cut-in is running, the first pending slot whose sub character is enabled
            // starts its cut-in and records its number for UpdateMain. A disabled slot is just
            // cleared. For example, with both pending and slot 2 enabled, slot 2 starts now and
            // slot 3 waits for a later call after this cut-in ends.
            bool flag = true;
            for (int i = 0; i < 2 && flag; i++) {
                if (m_FriendAttack[i] == false) {
                    continue;
                }

                if (m_Fgt[0].GetStatus().GetSubCharaData(2 + i).isEnable == false) {
                    m_FriendAttack[i] = false;
                    continue;
                }

                m_BattleCutIn.StartCutIn( 2 + i );
                m_Fgt[ 0 ].GetBattleInput().lastSkillSubNo = 2 + i;
                m_FriendAttack[i] = false;
                flag = false;
            }
        }
        // 両方のフレンド攻撃が終わったら終了フラグを立てる
        if ( m_FriendAttack[0] == false &&
             m_FriendAttack[1] == false ) {
                // Once both entries are false, isEndFriendAttack is set and later calls return
                // early.
                BattleCommon.Instance.isEndFriendAttack = true;
        }
    }
    
    /// <summary>
    /// 
    /// 勝利処理の初期化
    /// 
    /// </summary>
    void InitWin() {
        TutorialArrow.Off();
        // InitExit reads m_Win to choose between the result sequence and a plain log upload.
        m_Win = true;
        GameObject Obj = Instantiate( BattleWinPrefab ) as GameObject;
        m_BattleWin  = Obj.GetComponent< BattleUIWin > ();
    }

    /// <summary>
    /// 
    /// 勝利の処理
    /// 
    /// </summary>
    void UpdateWin() {
        // カメラの更新
        m_BattleCamera.Exec();

        // ユーザーズステイタスウィンドウ
        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Exec();
            // Only fighters with HP above zero play their winner motion.
            if( 0 < m_Fgt[ loop ].GetStatus().HP ){
                m_Fgt[ loop ].WinnerExec();
            }
        }

        bool End = false;
        // A missing win display ends the state at once, the same as a finished one.
        if( m_BattleWin == null ){
            End = true;
        }
        else if( m_BattleWin.isEnd ){
            End = true;
        }

        if( End ){
            
            // A tutorial battle shows the closing mentor message before leaving.
            if ( BattleSetting.isTutorialBattle ) {
                ChangeState( (int)eState.WinMentorMes );
            } else {
                ChangeState( (int)eState.Exit );
            }
        }
    }
    
    /// <summary>
    /// 
    /// 勝利の終了処理
    /// 
    /// </summary>
    void ExitWin() {
        if( m_BattleWin != null ){
            Destroy( m_BattleWin.gameObject );
            m_BattleWin = null;
        }
    }
    
    /// <summary>
    /// 
    /// ゲームオーバー処理の初期化
    /// 
    /// </summary>
    void InitGameOver() {
        // A game over clears m_Win, so a later Exit takes the upload-only path.
        m_Win = false;
        GameObject Obj           = Instantiate( BattleGameOverPrefab ) as GameObject;
        m_BattleGameOver         = Obj.GetComponent< BattleUIGameOver > ();
        m_BattleGameOver.SetGuiCamera( m_GuiCamera );
    }

    /// <summary>
    /// 
    /// ゲームオーバーの処理
    /// 
    /// </summary>
    void UpdateGameOver() {
        
        // カメラの更新
        m_BattleCamera.Exec();

        // ユーザーズステイタスウィンドウ
        for( int loop = 0; loop < 2; loop++ ){
            m_UIMain[ loop ].Exec();
            if( 0 < m_Fgt[ loop ].GetStatus().HP ){
                m_Fgt[ loop ].WinnerExec();
           }
        }

        // Nothing happens until the game-over display reports isEnd; isContinue then chooses
        // between resuming and leaving.
        if( m_BattleGameOver.isEnd ){
            
            // コンティニュー時
            if( m_BattleGameOver.isContinue ){

                // Y座標戻す ( 負けポーズで地面から離れるので )
                Vector3 pos = m_Fgt[ 0 ].transform.position;
                pos.y = MonsterTbl.Instance.GetBaseData( m_Fgt[ 0 ].GetMonsterType() ).BaseY;
                m_Fgt[ 0 ].transform.position = pos;

                // The player comes back at half recovery and in Wait. The enemy AI cooldown is
                // reset through a cast that needs the enemy input to be a BattleInputAI.
                m_Fgt[ 0 ].GetStatus().HalfRecover();

                m_Fgt[ 0 ].GetCond().ChangeCond( (int)eBattleCharaCond.Wait );
                ((BattleInputAI)m_Fgt[ 1 ].GetBattleInput()).SetDefaultCoolTime();
                
                // Both inputs are rebuilt for their own fighter before Main resumes.
                m_Fgt[ 0 ].GetBattleInput().Create( m_Fgt[ 0 ] );
                m_Fgt[ 1 ].GetBattleInput().Create( m_Fgt[ 1 ] );
                BattleLog.AddLog( eBattleLogType.PlayerContinue, eBattleLogOwner.System, -1 );
                ChangeState( (int)eState.Main );
            }
            // ゲーム終了
            else {
                // A final loss closes the log here; its upload starts in InitExit.
                BattleLog.AddLog( eBattleLogType.PlayerLose, eBattleLogOwner.System, -1 );
                BattleLog.BatteEnd();
                ChangeState( (int)eState.Exit );
            }
        }
    }
    
    /// <summary>
    /// 
    /// ゲームオーバーの終了処理
    /// 
    /// </summary>
    void ExitGameOver() {
        if( m_BattleGameOver != null ){
            Destroy( m_BattleGameOver.gameObject );
            m_BattleGameOver = null;
        }
    }
    
    /// <summary>
    /// 
    /// 終了処理の初期化
    /// 
    /// </summary>
    void InitExit() {
        m_ExitCircleIndicator = false;
        // A non-event win runs the result sequence with state updates held back. An event win adds
        // nothing here, because its log upload began when the win was detected in UpdateMain.
        if( m_Win ){
            // チュートリアルでもリザルトがあることに後々なる可能性もあるので今は念のため処理止めてない
            if ( !BattleSetting.isEventBattle ) {
                m_ExecCoroutine = true;
                StartCoroutine( ResultCompSequence() );
            }
        }
        // 負けのときはアップロードするだけ
        else {
            // A loss only uploads the battle log before leaving.
            StartCoroutine( UploadBattleLog() );
        }
    }

    /// <summary>
    /// 
    /// 終了の処理
    /// 
    /// </summary>
    void UpdateExit() {
        
        // バトルログ送信待ち
        if( m_ExecUploadBattleLog ){
            // While an upload is running, the circle indicator is turned on once and the scene
            // waits.
            if ( m_ExitCircleIndicator == false ) {
                m_ExitCircleIndicator = true;
                CircleIndicator.SetEnable( true );
            }
            return;
        }

        // With no upload in progress, event battles go to the event battle setting scene and all
        // others to the home scene.
        CircleIndicator.SetEnable( false );
        
        if( BattleSetting.isEventBattle ){
            BMApplication.FadeoutLoadLevel( "EventBattleSetting", m_GuiCamera );
        }
        else {
            BMApplication.FadeoutLoadLevel( SceneName_Home, m_GuiCamera );
        }
    }

    /// <summary>
    /// 
    /// クエストクリアの経験値コルーチン
    /// 
    /// </summary>
    private IEnumerator ResultCompSequence() {

        SoundManager SndMgr = BattleCommon.Instance.soundManager;

        // UpdateExit cannot run until this flag is cleared, so the scene change waits for the
        // result sequence to finish.
        m_ExecCoroutine = true;
        
        m_SeqClear = Instantiate( QuestClearPrefab ) as QuestClearSeq;
        m_SeqClear.Init( QuestClearSeq.Type.CallInBattle, m_GuiCamera, MentorWindowPrefab );
        
        for( int loop = 0; loop < 2; loop++ ){
            // Hides both battle UIs while the quest clear sequence is shown.
            CommonFunc.SetActiveRecursively( m_UIMain[loop].gameObject, false );
        }

        while( m_SeqClear.IsEnd() == false ){
            
            // 通信エラー時はホームへ戻る
            if (m_SeqClear.GetWebErrorNo() > 0) {
                BMApplication.LoadLevel( SceneName_Home );
                m_ExecCoroutine = false;
                yield break;
            }

            yield return null;
            // After each frame the BGM volume follows the sequence's ratio, if there is a sound
            // manager.
            if( SndMgr != null ){
                SndMgr.SetLocalVolumeBGM( 1, m_SeqClear.GetBgmRatio() );
            }
        }

        m_ExecCoroutine = false;
    }
    
    /// <summary>
    /// 
    /// 通信成功時
    /// 
    /// </summary>
    private void InfoSuccess( string text ) {
        // The text is ignored; only the flag read by IsInfoSuccess is set.
        m_NetworkProcess   = true;
    }
    
    /// <summary>
    /// 
    /// 通信が終了しているか
    /// 
    /// </summary>
    private bool IsInfoSuccess() {
        return m_NetworkProcess;
    }
    
    /// <summary>
    /// 
    /// 通信が失敗したとき
    /// 
    /// </summary>
    private void InfoError( int err_no ) {
    }

    /// <summary>
    /// 
    /// バトルログのアップロード
    /// 
    /// </summary>
    private IEnumerator UploadBattleLog() {
        // StartCoroutine runs this method up to its first yield at once, so if the upload started,
        // m_ExecUploadBattleLog is already true when StartCoroutine returns. If the component is
        // missing or UploadBattleLogData returns false, the flag is never set and UpdateExit does
        // not wait.
        AppWebBattleLog WebBattleLog  = gameObject.AddComponent< AppWebBattleLog >();
        if( WebBattleLog == null ){
            yield break;
        }
        if( !WebBattleLog.UploadBattleLogData() )
        {
            yield break;
        }

        m_ExecUploadBattleLog = true;

        while( WebBattleLog.IsDone() == false ){
            yield return null;
        }
        
        // Clearing the flag lets UpdateExit load the next scene.
        m_ExecUploadBattleLog = false;
    }

    /// <summary>
    /// 
    /// 共通ウィンドウを呼ぶ
    /// 
    /// </summary>
    private void CallCommonWindow( string Mes, string[] BtnMes, int NextState ) {
        
        // Stores the state to enter on Yes; a negative value means no change.
        m_CommonWindowYesState = NextState;
        
        GameObject Obj         = Instantiate( CommonMesWindowPrefab ) as GameObject;
        m_CommonWindow         = Obj.GetComponent< EventBattleCommonWindow >();
        m_CommonWindow.Create( Mes, BtnMes, m_GuiCamera );
        // The window is placed at local Z -3 before being parented to this object.
        m_CommonWindow.transform.localPosition = new Vector3( 0.0f, 0.0f, -3.0f );
        m_CommonWindow.transform.parent        = transform;

        // State updates stay held back until CommonWindowExec closes the window.
        m_ExecCoroutine = true;
        StartCoroutine( CommonWindowExec() );
    }
    
    /// <summary>
    /// 
    /// 共通ウィンドウの処理
    /// 
    /// </summary>
    private IEnumerator CommonWindowExec() {
        bool isEnd = false;
        while( isEnd == false ){
            // Input is checked every frame, and the coroutine yields only when no button was
            // pressed, so a press is handled and the window closed in the same frame.
            m_CommonWindow.InputCheck();
            if( m_CommonWindow.IsButtonDown( EventBattleCommonWindow.eButton.Yes ) ){
                isEnd = true;
                // Yes changes to the stored state if it is 0 or more. No closes the window without
                // a state change.
                if( 0 <= m_CommonWindowYesState ){
                    ChangeState( m_CommonWindowYesState );
                }
            }
            else if( m_CommonWindow.IsButtonDown( EventBattleCommonWindow.eButton.No ) ){
                isEnd = true;
            }
            else {
                yield return null;
            }
        }

        // Resets the stored state and removes the window, then lets FixedUpdate resume state
        // updates.
        m_CommonWindowYesState = -1;
        Destroy( m_CommonWindow.gameObject );
        m_CommonWindow         = null;
        m_ExecCoroutine        = false;
    }
    
    /// <summary>
    /// 
    /// エフェクトを事前ロード
    /// 
    /// </summary>
    private void EffectLoad() {
        // デフォルトのエフェクトはロードしておく
        m_EffectManager.LoadEffectPrefab( 4 );
        m_EffectManager.LoadEffectPrefab( 45 );
        m_EffectManager.LoadEffectPrefab( 47 );
    }
}
