/*
 * Drives the target award screen as a sequence of states: download the award list, show the list
 * window, and on a press request the receipt and show the result in a message window before
 * returning to the list. Each server request starts in a state's init handler. Update withholds
 * the state's update handler while the manager is busy, so that handler runs only after the
 * response has arrived. The GUI camera and the manager are published as statics for rows such as
 * TargetAwardList and are cleared on destroy.
 */
using UnityEngine;
using System.Collections;

public class TargetAwardMain : StateBehaviour
{
	public RankingManager Manager;
	public Camera GUICamera;
	public GameObject HomeButtonPrefab;
	public GameObject AwardWindowPrefab;
	public GameObject CommonMesWindowPrefab;

	private static Camera s_GUICamera;
	public static Camera guiCamera { get { return s_GUICamera; } }

	private static RankingManager s_RankingManager;
	public static RankingManager manager { get { return s_RankingManager; } }

	private enum eState
	{
		Wait,
		DownloadData,		//データのダウンロード
		TargetAwardMain,	//メイン画面
		ReceiptAward,		//報酬受け取り
	}

	void Awake()
	{
		s_GUICamera = GUICamera;
		s_RankingManager = Manager;
	}

	void OnDestroy()
	{
		s_GUICamera = null;
		s_RankingManager = null;
	}

	
	private bool m_ExecCoroutine;
	private TargetAwardWindow m_AwardWindow;

	private CommonHomeButton m_HomeButton;
	
	private EventBattleCommonWindow m_CommonWindow;
	
	//次のステートへの予約
	private int m_NextState = -1;
	/// <summary>
	/// State entered when the message window's Yes button is pressed; -1 when no window is open.
	/// </summary>
	private int m_CommonWindowYesState = -1;

	//スタート
	void Start()
    {
		m_ExecCoroutine = false;
		SetStateFuncs( new StateFuncs[]{ new StateFuncs( (int)eState.DownloadData, InitDownloadData, UpdateDownloadData, null)
										,new StateFuncs( (int)eState.TargetAwardMain, InitTargetAwardMain, UpdateTargetAwardMain, null)
										,new StateFuncs( (int)eState.ReceiptAward, InitReceiptAward, UpdateReceiptAward, null)
		} , (int)eState.Wait );
		ChangeState( (int)eState.DownloadData );
    }

	//次のフレームでステートを切り替える
	private void DelayChangeState(int state)
	{
		// Deferred so the switch happens at the start of the next Update instead of inside the
		// state handler that is running.
		m_NextState = state;
	}

    void Update()
    {
		//次のステートへの予約チェック
		if (0 <= m_NextState)
		{
			// A pending switch uses the whole frame; the new state's update runs from the
			// following frame on.
			ChangeState(m_NextState);
			m_NextState = -1;
			return;
		}

		//ランキングはロード中か
		if (Manager.isExec || m_ExecCoroutine)
		{
			return;
		}

		// Reached only when no request and no message window is active.
		UpdateState();
    }

	private void InitDownloadData()
	{
		CircleIndicator.SetEnable(true);
		Manager.RequestTargetAward();
	}

	private void UpdateDownloadData()
	{
		CircleIndicator.SetEnable(false);
		// Runs only after Update has seen the download finish, so the list can be built from the
		// received data.
		ChangeState( (int)eState.TargetAwardMain );
	}

	private void InitTargetAwardMain()
	{
		// The window is built once; when the screen returns here after a receipt, only its list is
		// rebuilt.
		if ( m_AwardWindow == null )
		{
			GameObject RankingWindow = Object.Instantiate(AwardWindowPrefab) as GameObject;
			m_AwardWindow = RankingWindow.GetComponent<TargetAwardWindow>();
			m_AwardWindow.Create();
		}
		else
		{
			m_AwardWindow.ListCreate();
		}
		if (m_HomeButton == null)
		{
			GameObject Obj = Object.Instantiate(HomeButtonPrefab) as GameObject;
			m_HomeButton = Obj.GetComponent<CommonHomeButton>();
			m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton,GUICamera);
		}
	}

	private void UpdateTargetAwardMain()
	{
		// A non-negative result from the window's input check means an award row was pressed.
		if (0 <= m_AwardWindow.InputCheck())
		{
			//受け取り
			DelayChangeState( (int)eState.ReceiptAward );
		}

		//ホームボタン
		m_HomeButton.InputCheck();
		if (m_HomeButton.isPushBack)
		{
			//前の画面へ
			BMApplication.FadeoutLoadLevel(BMApplication.GetPrevLevelName(), GUICamera);
		}
		if (m_HomeButton.isPushHome)
		{
			//ホーム画面へ
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
		}
	}

	private void InitReceiptAward()
	{
		CircleIndicator.SetEnable(true);
		Manager.ReceiptTargetAward();
	}

	private void UpdateReceiptAward()
	{
		CircleIndicator.SetEnable(false);

		//表示するメッセージの選択
		string str = string.Empty;
		ReceiptTargetAwardData Data = Manager.receiptTargetAwardData;
		// State 1 formats the success message from the received award and 3 shows the server's own
		// text; unlisted states leave the message empty.
		switch( Data.State )
		{
			case 1:
			{
				//XXポイント貯めたので、(報酬)受け取り
				str = string.Format( AllText.GetString( AllText.RankingAwardGet )
									,manager.targetAwardInfo.RankingTitle
									,Data.TargetAward.TargetNum
									,Data.TargetAward.UnitName
									,Data.TargetAward.AwardItemName );
			}
			break;
			case 0:
			{
				//XXが足りないので、受け取れません
				str = AllText.GetString( AllText.RankingAwardGetNG );
			}
			break;
			case 2:
			{
				//もう受け取ってるよ
				str = AllText.GetString( AllText.RankingAwardGetDone );
			}
			break;
			case 3:
				//サーバーから文章
				str = Data.ExMes;
			break;
		}

		//OK
		CallCommonWindow( str
						,new string[1]{ "OK" }
						,(int)eState.TargetAwardMain );
	}

	//共通ウィンドウの処理
	void CallCommonWindow(string Mes, string[] BtnMes,int NextState)
	{
		m_CommonWindowYesState = NextState;
		
		GameObject Obj = Object.Instantiate(CommonMesWindowPrefab) as GameObject;
		m_CommonWindow = Obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes,BtnMes,GUICamera);
		// The local position is set before parenting, while it still equals the world position.
		// Assigning the parent keeps that world pose, so the window stays at Z -3.
		m_CommonWindow.transform.localPosition = new Vector3(0.0f,0.0f,-3.0f);	//Zを１下げる
		m_CommonWindow.transform.parent = transform;
		
		// Blocks UpdateState until the window closes.
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}
	
	IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		// Polls the window once per frame. Yes schedules the stored state; No only closes the
		// window and leaves the current state running.
		while(!isEnd)
		{
			m_CommonWindow.InputCheck();
			if ( m_CommonWindow.IsButtonDown ( EventBattleCommonWindow.eButton.Yes ) )
			{
				isEnd = true;
				DelayChangeState(m_CommonWindowYesState);
			}
			else if ( m_CommonWindow.IsButtonDown ( EventBattleCommonWindow.eButton.No ) )
			{
				isEnd = true;
			}
			else
			{
				yield return 0;
			}
		}
		m_CommonWindowYesState = -1;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		m_ExecCoroutine = false;
	}
}
