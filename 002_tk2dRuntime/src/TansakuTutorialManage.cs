/*
 * Runs a scripted tutorial during an exploration quest. It shows mentor-window messages at given
 * map points and moments, and it places guide arrows toward the next point. Initialize must be
 * called after Awake and before Start, because Start uses the manager it stores. Initialize picks
 * the entry table for QuestMapManage.QuestNo, or destroys the object when there is none. Each
 * frame the state machine cycles through Wait, DispWait and Exec. m_TutorialIdx only moves forward
 * through the table, and the shared IntroSequence number gates which entries apply. Arrow
 * placement runs separately in UpdateArrow, on its own two-value flag.
 */
using UnityEngine;

public class TansakuTutorialManage : StateBehaviour
{
	private enum eState
	{
		Wait,
		DispWait,
		Exec,
	}
	
	public GameObject	Prefab_MentorWindow;
	public GameObject	Prefab_ArrowManage;

	private TutorialData[]			m_Data			= null;
	private TansakuTutorialArrowManage	m_ArrowManage	= null;

	private TansakuManage	m_TansakuManage	= null;
	private MentorWindow	m_MentorWindow	= null;

	/// <summary>
	/// -1 until the first point index is read from the manager in Exec_Wait.
	/// </summary>
	private int	m_PointIdx		= -1;
	/// <summary>
	/// Index of the current entry in m_Data. Exec_Wait advances it past stale entries, and
	/// Exit_Exec advances it after an entry finishes.
	/// </summary>
	private int	m_TutorialIdx	= 0;

	private enum eDispTiming
	{
		WaitStart,
		BattleStart,
		ResultStart,
	}

	private enum eArrowState
	{
		Wait,
		Disp,
	}
	private eArrowState	m_StateArrow = eArrowState.Wait;

	/// <summary>
	/// DispTiming holds an eDispTiming value as an int. SeqNo is compared with the IntroSequence
	/// number, and SeqEnd tells Exit_Exec to advance that number. Msg holds the pages passed to
	/// MentorWindow.Create.
	/// </summary>
	public struct TutorialData
	{
		public int		PointIdx;
		public int		DispTiming;
		public int		SeqNo;
		public bool		SeqEnd;
		public string[]	Msg;

		public TutorialData(int pointIdx, int dispTiming, int seqNo, bool seqEnd, string msg)
		{
			this.PointIdx	= pointIdx;
			this.DispTiming	= dispTiming;
			this.SeqNo		= seqNo;
			this.SeqEnd		= seqEnd;
			// The single-message constructor wraps its text in a one-element page array.
			this.Msg		= new string[] { msg };
		}

		public TutorialData(int pointIdx, int dispTiming, int seqNo, bool seqEnd, string[] msg)
		{
			this.PointIdx	= pointIdx;
			this.DispTiming	= dispTiming;
			this.SeqNo		= seqNo;
			this.SeqEnd		= seqEnd;
			this.Msg		= msg;
		}
	}

	public struct ArrowData
	{
		public enum eType
		{
			Point,
			ZakoUI,
			ResultUI,
		}

		public eType	Type;
		public int		Opt;
		public string	SetNodeName;
	}
	
	// Use this for initialization
	public void Initialize(TansakuManage tansakuManage)
	{
		if (tansakuManage == null)
		{
			return;
		}

		m_TansakuManage = tansakuManage;

		m_Data = GetTutorialData(QuestMapManage.QuestNo);
		// Quests without a table destroy the tutorial object. Until Initialize succeeds, Update
		// also stays idle because m_Data is null.
		if (m_Data == null)
		{
			Destroy(gameObject);
			return;
		}

		ChangeState((int)eState.Wait);
	}
	
	void Awake()
	{
		m_Data			= null;
		m_TansakuManage	= null;

		m_MentorWindow	= null;

		m_PointIdx		= -1;
		m_TutorialIdx	= 0;

		m_StateArrow		= eArrowState.Wait;

		StateBehaviour.StateFuncs[] states = new StateBehaviour.StateFuncs[]
		{
			new StateBehaviour.StateFuncs((int)eState.Wait       , null         , Exec_Wait    , null),
			new StateBehaviour.StateFuncs((int)eState.DispWait   , null         , Exec_DispWait, null),
			new StateBehaviour.StateFuncs((int)eState.Exec       , Init_Exec    , Exec_Exec    , Exit_Exec),
		};

		// -1 is passed as the starting state. Initialize sets Wait once a table exists.
		SetStateFuncs(states, -1);
	}

	// Use this for initialization
	void Start()
	{
		m_TansakuManage.SetForceDisable_BaseButton();

		ResultManage.SetDispFlag_BtnPraise(false);

		GameObject inst = Instantiate(Prefab_ArrowManage) as GameObject;
		if (inst == null)
		{
			return;
		}
		inst.transform.parent = transform;

		m_ArrowManage = inst.GetComponent("TansakuTutorialArrowManage") as TansakuTutorialArrowManage;
	}

	// Update is called once per frame
	void Update()
	{
		// Stays idle until Initialize has stored the manager and data and a mentor prefab is
		// assigned.
		if (m_TansakuManage == null || m_Data == null || Prefab_MentorWindow == null)
		{
			return;
		}

		UpdateState();
		UpdateArrow();
	}

	private void Exec_Wait()
	{
		// Once every entry has run, Wait returns here every frame.
		if (m_TutorialIdx >= m_Data.Length)
		{
			return;
		}

		int	seqNo = IntroSequence.GetSequenceNo();
		// Entries behind the current sequence number are skipped one per frame. For example, in
		// quest 10001 with sequence 10500, entries 0 and 1 (10400) are skipped over two frames
		// before entry 2 is checked.
		if (m_Data[m_TutorialIdx].SeqNo < seqNo)
		{
			m_TutorialIdx++;
			return;
		}
		//同一ならば実行
		if (m_Data[m_TutorialIdx].SeqNo > seqNo)
		{
			return;
		}

		//ポイント番号取得
		m_PointIdx = m_TansakuManage.GetPointIdx();
		// A negative point index is treated as no current point, and the check is retried next
		// frame.
		if (m_PointIdx < 0)
		{
			return;
		}
		//指定ポイントでは無いなら抜ける
		if (m_PointIdx != m_Data[m_TutorialIdx].PointIdx)
		{
			return;
		}
		
		//開始待ち
		ChangeState((int)eState.DispWait);
	}

	private void Exec_DispWait()
	{
		bool	check = false;
		// Each timing waits for its own condition. BattleStart and ResultStart also place an arrow
		// on the battle button or on the result layout, and hand the arrow manager the tap check
		// that follows.
		switch ((eDispTiming)m_Data[m_TutorialIdx].DispTiming)
		{
			case eDispTiming.WaitStart		: check = m_TansakuManage.CheckWait();						break;
			case eDispTiming.BattleStart	:
			{
				check = m_TansakuManage.CheckBattleAttackInit();
				if (m_ArrowManage != null && check == true)
				{
					Vector3		p = new Vector3(0.0f, 0.0f, -1.0f);
					m_ArrowManage.Disp(m_TansakuManage.GetLayoutInst_BattleButton(), "Tutorial_Arrow00", m_TansakuManage.CheckTap_BattleBtn, p, 1.0f);
				}
			}
			break;
			case eDispTiming.ResultStart	:
			{
				check = ResultManage.CheckState_PraiseSelect();
				if (m_ArrowManage != null && check == true)
				{
					Vector3		p = new Vector3(0.0f, 0.0f, -0.1f);
					m_ArrowManage.Disp(ResultManage.GetLayoutInst(), "Tutorial_Arrow00", ResultManage.CheckState_GoodJob, p, 1.0f);
				}
			}
			break;
		}

		if (check == false)
		{
			return;
		}

		ChangeState((int)eState.Exec);
	}

	private void Init_Exec()
	{
		GameObject	mentori = Instantiate(Prefab_MentorWindow) as GameObject;
		if (mentori == null)
		{
			Debug.Log("Mentor Window is null");
			return;
		}

		if (m_Data[m_TutorialIdx].Msg != null)
		{
			m_MentorWindow = mentori.GetComponent("MentorWindow") as MentorWindow;
			if (m_MentorWindow == null)
			{
				Debug.Log("Mentor Window is null");
				return;
			}
			m_MentorWindow.transform.parent = transform;
			// Result-screen entries use the result GUI camera and window position. Other entries
			// use the exploration camera and push the window 3 units back in z.
			if (m_Data[m_TutorialIdx].DispTiming == (int)eDispTiming.ResultStart)
			{
				Camera	cam = ResultManage.GetGUICamera();
				m_MentorWindow.Create(cam,				m_Data[m_TutorialIdx].Msg);
			}
			else
			{
				m_MentorWindow.Create(m_TansakuManage.GuiCamera,	m_Data[m_TutorialIdx].Msg);
			}
			m_MentorWindow.SetWindowPos_Center();
			m_MentorWindow.SetNextButton_LastPageHide();
			m_MentorWindow.StopOtherInput_AllPageRead();

			Vector3		p = m_MentorWindow.transform.localPosition;
			if (m_Data[m_TutorialIdx].DispTiming == (int)eDispTiming.ResultStart)
			{
				p = ResultManage.GetMentorWindowSetPos(p);
			}
			else
			{
				p.z += 3.0f;
			}
			m_MentorWindow.transform.localPosition = p;
		}
	}

	private void Exec_Exec()
	{
		if (m_MentorWindow == null)
		{
			return;
		}

		bool	check = false;
		// Exec ends when the follow-up action for the timing is seen: moving to the next point,
		// tapping the battle button, or the result screen reaching its GoodJob state.
		switch ((eDispTiming)m_Data[m_TutorialIdx].DispTiming)
		{
			case eDispTiming.WaitStart		: check = m_TansakuManage.CheckStart_MoveNextPoint();	break;
			case eDispTiming.BattleStart	: check = m_TansakuManage.CheckTap_BattleBtn();			break;
			case eDispTiming.ResultStart	: check = ResultManage.CheckState_GoodJob();			break;
		}
	
		if (check == false)
		{
			return;
		}

		ChangeState((int)eState.Wait);
	}
	
	/// <summary>
	/// Runs on the switch from Exec back to Wait. Exec_Exec only switches while m_MentorWindow is
	/// set, so the window exists here.
	/// </summary>
	private void Exit_Exec()
	{
		Destroy(m_MentorWindow.gameObject);
		m_MentorWindow = null;

		// Advancing the shared sequence number here is what lets the later entries, which have
		// higher SeqNo values, pass the checks in Exec_Wait.
		if (m_Data[m_TutorialIdx].SeqEnd == true)
		{
			IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Tansaku);
		}
		m_TutorialIdx++;
	}

	private void UpdateArrow()
	{
		if (m_TansakuManage == null || m_ArrowManage == null)
		{
			return;
		}

		switch (m_StateArrow)
		{
			case eArrowState.Wait :
			{
				if (m_TansakuManage.CheckWait() == false)
				{
					break;
				}
				// Outside Wait, the arrow appears only once the mentor window shows its last page.
				if (m_State != (int)eState.Wait)
				{
					if (m_MentorWindow == null)
					{
						break;
					}
					if (m_MentorWindow.IsPageLast() == false)
					{
						break;
					}
				}

				//次の移動ポイント番号
				int	nextPointIdx = GetNextPointIdx(m_TansakuManage.GetPointIdx());
				if (nextPointIdx < 0)
				{
					break;
				}
				string	pointName = m_TansakuManage.GetName_Point(nextPointIdx);
				GameObject	mapRoot = m_TansakuManage.GetInst_MapRoot();
				if (mapRoot == null)
				{
					break;
				}
				Vector3	pos = new Vector3(0.0f, 0.3f, -0.1f);
				float	disp_length = 2.5f;
				// The arrow targets the next point's node under the map root, raised 0.3 on y,
				// with display length 2.5. The manager's CheckEvent is passed alongside it.
				m_ArrowManage.Disp(mapRoot, pointName, m_TansakuManage.CheckEvent, pos, disp_length);
				m_StateArrow = eArrowState.Disp;
			}
			break;
			case eArrowState.Disp :
			{
				if (m_ArrowManage == null)
				{
					m_StateArrow = eArrowState.Wait;
					return;
				}
				// When the arrow manager reports the arrow gone, the flag returns to Wait, so a
				// new arrow can be placed on a later frame.
				if (m_ArrowManage.CheckDisp() == false)
				{
					m_StateArrow = eArrowState.Wait;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Builds the entry table for a quest. Entries must be listed in the order they run, since
	/// m_TutorialIdx never moves back. Any other quest number returns null.
	/// </summary>
	private TutorialData[] GetTutorialData(int questNo)
	{
		//導入クエスト１－１
		if (questNo == 10001)
		{
			TutorialData[] data = new TutorialData[5];
			data[0] = new TutorialData(2, (int)eDispTiming.WaitStart  , 10400, false, IntroText.GetString(IntroText.Intro_Adventure_01_B));
			data[1] = new TutorialData(0, (int)eDispTiming.WaitStart  , 10400, true , IntroText.GetString(IntroText.Intro_Adventure_01_C));
			data[2] = new TutorialData(3, (int)eDispTiming.BattleStart, 10500, false, IntroText.GetString(IntroText.Intro_Zako_01_A));
			data[3] = new TutorialData(3, (int)eDispTiming.ResultStart, 10500, false, IntroText.GetString(IntroText.Intro_Zako_01_B));
			data[4] = new TutorialData(3, (int)eDispTiming.WaitStart  , 10500, true , IntroText.GetString(IntroText.Intro_Adventure_Exp));
			return data;
		}

		//導入クエスト１－２
		if (questNo == 10002)
		{
			TutorialData[] data = new TutorialData[4];
			data[0] = new TutorialData(2, (int)eDispTiming.WaitStart  , 11200, false, IntroText.GetString(IntroText.Intro_Adventure_02_Start));
			data[1] = new TutorialData(0, (int)eDispTiming.WaitStart  , 11200, true , IntroText.GetString(IntroText.Intro_Adventure_02_B));
			data[2] = new TutorialData(3, (int)eDispTiming.BattleStart, 11201, true , IntroText.GetString(IntroText.Intro_Adventure_02_Zako));
			data[3] = new TutorialData(1, (int)eDispTiming.WaitStart  , 11202, true , IntroText.GetString(IntroText.Intro_Adventure_02_C));
			return data;
		}

		return null;
	}

	private int GetNextPointIdx(int pointIdxNow)
	{
		// Maps the current point to the point the arrow shows: 0 goes to 3, 1 to 4, 2 to 0 and 3
		// to 1. Point 4 and out-of-range indexes give -1, so no arrow is placed.
		int[]	NextBufIdx = new int[]
		{
			3,
			4,
			0,
			1,
			-1,
		};

		if (pointIdxNow < 0 || pointIdxNow >= NextBufIdx.Length)
		{
			return -1;
		}
		return NextBufIdx[pointIdxNow];
	}
}
