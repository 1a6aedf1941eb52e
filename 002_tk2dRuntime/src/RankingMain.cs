/*
 * Runs the ranking scene as a small state machine. Start picks either the personal or the team
 * branch from the static isTeamRanking flag. Each branch downloads its data through RankingManager
 * and then shows a window with home and back buttons. Awake publishes the inspector camera and
 * manager as statics for other code, and OnDestroy clears them.
 */
using UnityEngine;

public class RankingMain : StateBehaviour
{
    enum eState
    {
        Wait,
        DownloadData,
        RankingMain,
		
		TeamDownloadData,
		TeamRankingMain,
    }
    
    static Camera          s_GUICamera;
    static RankingManager  s_RankingManager;
    static bool            s_isTeamRanking;

    /// <summary>
    /// Static, so it keeps its value across scene loads and must be set before this scene starts.
    /// </summary>
    static public bool isTeamRanking
    { get { return s_isTeamRanking; } set { s_isTeamRanking = value; } }

    public static Camera guiCamera
    { get { return s_GUICamera; } }

    public static RankingManager manager
    { get { return s_RankingManager; } }

   

    //　インスペクタ上で設定する.
    public RankingManager Manager;
    public Camera GUICamera;
    public GameObject HomeButtonPrefab;
    public GameObject RankingWindowPrefab;
    public TeamRankingWindow TeamRankingWindowPrefab;

    bool                    m_ExecCoroutine;
    RankingWindow     m_RankingWindow;
	TeamRankingWindow		m_TeamRankingWindow;
    CommonHomeButton       m_HomeButton;
    bool                   m_IsEnd;
	
	/// <summary>
	/// Static, so it survives scene loads; it holds where the back button leads.
	/// </summary>
	static string s_PrevScene = string.Empty;


    void Awake()
    {
        //　初期化を行う.
        s_GUICamera = GUICamera;
        s_RankingManager = Manager;
    }

    void OnDestroy()
    {
        s_GUICamera = null;
        s_RankingManager = null;
    }

    void Start()
    {
        m_IsEnd = false;
        m_ExecCoroutine = false;


        //　ステート郡を作成.
        SetStateFuncs(new StateFuncs[]{
            new StateFuncs((int)eState.DownloadData, InitDownloadData, UpdateDownloadData, null),
            new StateFuncs((int)eState.RankingMain, InitRankingMain, UpdateRankingMain, null),
			new StateFuncs((int)eState.TeamDownloadData, InitTeamDownloadData, UpdateTeamDownloadData, null),
			new StateFuncs((int)eState.TeamRankingMain, InitTeamRankingMain, UpdateTeamRankingMain, null),
        },
        (int)eState.Wait);


        //　自身のランキングをダウンロード開始.
        if (s_isTeamRanking)
        {
            // The initial state Wait has no functions, so this call starts the actual flow.
            ChangeState((int)eState.TeamDownloadData);
        }
        else
        {
            ChangeState((int)eState.DownloadData);
        }
			
		string	prev	= BMApplication.GetPrevLevelName();
		// Coming back from HomeOther keeps the stored scene, so back still returns to the scene
		// that first opened the ranking.
		if( prev != "HomeOther" ){
			s_PrevScene	= prev;
		}
    }

    /// <summary>
    /// A pending state for DelayChangeState; -1 means none is pending.
    /// </summary>
    int m_NextState = -1;

    void DelayChangeState(int state)
    {
        m_NextState = state;
    }

    void Update()
    {
        // A pending change is applied in its own frame, and the state update is skipped until the
        // next one.
        if (0 <= m_NextState)
        {
            ChangeState(m_NextState);
            m_NextState = -1;
            return;
        }

        // While a manager request is in flight, state updates pause. The download states' update
        // functions therefore first run once the data has arrived.
        if (Manager.isExec || m_ExecCoroutine)
            return;

        UpdateState();
    }

    //　ランキングData受信.
    void InitDownloadData()
    {
        CircleIndicator.SetEnable( true );
        Manager.RequestRanking(-1);//-1なら自分の順位の相対4人データを取ってくる
    }
    void UpdateDownloadData()
    {
        CircleIndicator.SetEnable( false );
        //　完了したらステート遷移.
        ChangeState((int)eState.RankingMain);
    }
    void InitRankingMain()
    {
        m_IsEnd = false;
        // The window and home button are made once and reused if this state is entered again.
        if (m_RankingWindow == null)
        {
            GameObject window = Instantiate(RankingWindowPrefab) as GameObject;
            m_RankingWindow = window.GetComponent<RankingWindow>();
            m_RankingWindow.Create();
        }

        if (m_HomeButton == null)
        {
            GameObject homeobj = Instantiate(HomeButtonPrefab) as GameObject;
            m_HomeButton = homeobj.GetComponent<CommonHomeButton>();
            m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, GUICamera);
        }
    }
    void UpdateRankingMain()
    {
        // m_IsEnd stops further input once a scene fade has been started, so no second load is
        // requested.
        if (m_IsEnd)
            return;

        m_HomeButton.InputCheck();
        if (m_HomeButton.isPushBack)
        {
            m_IsEnd = true;
            // Back returns to the scene recorded in Start, home goes to HomeMain, and a true
            // result from the window leads to HomeOther.
            BMApplication.FadeoutLoadLevel(s_PrevScene, GUICamera);
            return;
        }
        if (m_HomeButton.isPushHome)
        {
            m_IsEnd = true;
            BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
        }

        if (m_RankingWindow.InputCheck())
        {
            m_IsEnd = true;
            BMApplication.FadeoutLoadLevel("HomeOther", GUICamera);
            return;
        }
    }
	
	void InitTeamDownloadData()
    {
        CircleIndicator.SetEnable( true );
        Manager.RequestTeamRanking();
    }
    void UpdateTeamDownloadData()
    {
        CircleIndicator.SetEnable( false );
        //　完了したらステート遷移.
        ChangeState((int)eState.TeamRankingMain);
    }
	
	void InitTeamRankingMain()
    {
        m_IsEnd = false;
        if (m_TeamRankingWindow == null)
        {
            // Instantiating a component prefab returns the new copy's component, so no
            // GetComponent call is needed here.
            m_TeamRankingWindow = Instantiate(TeamRankingWindowPrefab) as TeamRankingWindow;
            m_TeamRankingWindow.Create();
        }

        if (m_HomeButton == null)
        {
            GameObject homeobj = Instantiate(HomeButtonPrefab) as GameObject;
            m_HomeButton = homeobj.GetComponent<CommonHomeButton>();
            m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, GUICamera);
        }
    }
    void UpdateTeamRankingMain()
    {
        if (m_IsEnd)
            return;
		
		m_TeamRankingWindow.InputCheck();

        m_HomeButton.InputCheck();
        if (m_HomeButton.isPushBack)
        {
            m_IsEnd = true;
            BMApplication.FadeoutLoadLevel(s_PrevScene, GUICamera);
            return;
        }
        if (m_HomeButton.isPushHome)
        {
            m_IsEnd = true;
            BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
        }
    }
}
