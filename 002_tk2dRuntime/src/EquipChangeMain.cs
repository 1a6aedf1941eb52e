/*
 * Runs an equipment-change screen as a state machine in which each eState value maps to an init,
 * update and exit function registered in Start. StartEquipChange leaves Wait by fading out the
 * home screen. Start then leads to SelectEquipArea, the hub state from which skill view, item
 * selection, monster paging and exit are reached. Equip, remove and remove-all pass back through
 * Start with m_IsReStart set so data is downloaded and the UI rebuilt. Exit tears everything down
 * and returns to Wait. Static accessors expose the manager, GUI camera and current instance, and a
 * coroutine flag pauses state updates while a confirmation window is open.
 */
using UnityEngine;
using System.Collections;
using System;

public class EquipChangeMain : StateBehaviour
{
	/// <summary>
	/// The numeric values are the int state IDs passed to ChangeState. isLoadMonsterState relies on
	/// this ordering, so inserting a member before Start shifts that check.
	/// </summary>
	private enum eState
	{
		HomeExit = 0,
		Wait,
		Start,//2
		SelectEquipArea,//3
		ViewSkillData,//4
		SelectItem,//5
		ChangeEquip,//6
		RemoveEquip,//7
		RemoveAllEquip,//8
		MonsterPageChangeBack,//9
		MonsterPageChangeNext,//10
		Exit,//11
	}

	public EquipChangeManager Manager;

	[SerializeField]
	public Camera MainCamera;
	[SerializeField]
	public Camera EquipCamera;
	[SerializeField]
	public Camera GUICamera;
    [SerializeField]
	public GameObject EquipChangeStatusWindowPrefab;
	[SerializeField]
	public GameObject BuddyCharaPrefab;
	[SerializeField]
	public GameObject EquipListPrefab;
	[SerializeField]
	public GameObject TopMenuPrefab;
	[SerializeField]
	public GameObject EquipChangeItemWindowPrefab;
	[SerializeField]
	public GameObject SkillListWindowPrefab;
	[SerializeField]
	public GameObject EquipBottomWindowPrefab;
    [SerializeField]
	public GameObject CommonMesWindowPrefab;

	//--------------------
	public TutorialArrow TutorialArrowPrefab;
	public MentorWindow MentorWindowPrefab;

	//--------------------
	static private Camera s_GUICamera = null;
	static public Camera guiCamera
	{
		get
		{
			return s_GUICamera;
		}
	}
	static private EquipChangeManager s_Manager = null;
	static public EquipChangeManager equipChangeManager
	{
		get
		{
			return s_Manager;
		}
	}
	//--------------------
	static private EquipChangeMain s_Instance = null;
	static public EquipChangeMain instance
	{
		get
		{
			return s_Instance;
		}
	}
	//--------------------
	private int m_NextState = -1;
	/// <summary>
	/// While true, Update returns before UpdateState. CallCommonWindow sets it and CommonWindowExec
	/// clears it, so no state logic runs while a confirmation window waits for input.
	/// </summary>
	private bool m_ExecCoroutine = false;
	private bool m_UseEqiupList = true;
	private bool m_UseTouchAnimation = true;

	//--------------------
	private EquipChangeStatusWindow m_StatusWindow = null;
	private EquipChangeEquipList m_EquipList = null;
	private TopMenuButton m_TopMenu = null;
	private EquipChangeItemWindow m_ItemList = null;
	private EquipChangeSkillListWindow m_SkillList = null;
	private EquipChangeBottomWindow	m_Bottom = null;
	private BuddyChara m_Monster = null;
	private BuddyChara m_MonsterBuf = null;
	private MonsterInfo m_DefaultInfo = null;
	private MonsterInfo[] m_TargetInfoList = null;
	/// <summary>
	/// Euler angles of the displayed monster. MonsterExec changes only y, and the result is
	/// reapplied as the model's rotation.
	/// </summary>
	Vector3 m_Rot;
	bool m_MonsterOneshotAnim = false;
	//--------------------
	public delegate void Delegate_End(bool isHome);

	Delegate_End m_Delegate_End = null;
	/// <summary>
	/// A null info stores -1 in Manager.selectMonster, which StartEquipChange treats as no
	/// selection. UpdateStart later reapplies m_DefaultInfo.id on first entry.
	/// </summary>
	public void SetMonsterInfo(MonsterInfo info, MonsterInfo[] infoList = null)
	{
		m_DefaultInfo = info;
		m_TargetInfoList = infoList;
		if (info == null)
		{
			Manager.selectMonster = -1;
		}
		else
		{
			Manager.selectMonster = info.id;
		}
	}

	public void SetDelegate_End(Delegate_End func)
	{
		m_Delegate_End = func;
	}

	//---------------------
	public delegate void Delegate_ViewInfo(bool isStart);

	Delegate_ViewInfo m_Delegate_ViewInfo = null;
	public void SetDelegate_ViewInfo(Delegate_ViewInfo func)
	{
		m_Delegate_ViewInfo = func;
	}

	//--------------------
	public void SetUseEqiupList(bool flag)
	{
		m_UseEqiupList = flag;
	}

	public void SetUseTouchAnimation(bool flag)
	{
		m_UseTouchAnimation = flag;
	}

	 //--------------------
	bool m_ChangeEquip = true;
    public void SetChangeEqiup(bool flag)
    {
        m_ChangeEquip = flag;
    }

	bool m_InputEnable = true;
	public bool InputEnable
	{
		set
		{
			m_InputEnable = value;
		}
		get
		{
			return m_InputEnable;
		}
	}

	public bool isLoadMonster
	{
		get
		{
			return m_LoadMonster;
		}
	}

	/// <summary>
	/// True for every state numbered above Start, from SelectEquipArea (3) through Exit (11), and
	/// false for HomeExit, Wait and Start.
	/// </summary>
	public bool isLoadMonsterState
	{
		get
		{
			if ((int)eState.Start < m_State)
				return true;
			return false;
		}
	}

	//--------------------
	void Awake()
	{
		// The statics point at the last instance to wake. OnDestroy nulls them, so readers of
		// instance, guiCamera or equipChangeManager must handle null once this object is gone.
		s_Manager = Manager;
		s_GUICamera = GUICamera;
		s_Instance = this;
		m_ExecCoroutine = false;
	}

	void OnDestroy()
	{
		s_GUICamera = null;
		s_Manager = null;
		s_Instance = null;
	}

	//--------------------
	void Start ()
	{
		// Wait gets no functions and is passed as the initial state, so in Wait UpdateState does
		// nothing until StartEquipChange queues HomeExit.
		SetStateFuncs(new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs((int)eState.HomeExit, new StateBehaviour.InitFunc(InitHomeExit), new StateBehaviour.ExecFunc(UpdateHomeExit), new StateBehaviour.ExitFunc(ExitCommon))		,
			new StateBehaviour.StateFuncs((int)eState.Start, new StateBehaviour.InitFunc(InitStart), new StateBehaviour.ExecFunc(UpdateStart), new StateBehaviour.ExitFunc(ExitCommon))		,
			new StateBehaviour.StateFuncs((int)eState.SelectEquipArea, new StateBehaviour.InitFunc(InitSelectEquipArea), new StateBehaviour.ExecFunc(UpdateSelectEquipArea), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.ViewSkillData, new StateBehaviour.InitFunc(InitViewSkillData), new StateBehaviour.ExecFunc(UpdateViewSkillData), new StateBehaviour.ExitFunc(ExitViewSkillData))	,
			new StateBehaviour.StateFuncs((int)eState.SelectItem, new StateBehaviour.InitFunc(InitSelectItem), new StateBehaviour.ExecFunc(UpdateSelectItem), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.ChangeEquip, new StateBehaviour.InitFunc(InitChangeEquip), new StateBehaviour.ExecFunc(UpdateChangeEquip), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.RemoveEquip, new StateBehaviour.InitFunc(InitRemoveEquip), new StateBehaviour.ExecFunc(UpdateRemoveEquip), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.RemoveAllEquip, new StateBehaviour.InitFunc(InitRemoveAllEquip), new StateBehaviour.ExecFunc(UpdateRemoveAllEquip), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.Exit, new StateBehaviour.InitFunc(InitExit), new StateBehaviour.ExecFunc(UpdateExit), new StateBehaviour.ExitFunc(ExitCommon))	,
			new StateBehaviour.StateFuncs((int)eState.MonsterPageChangeBack, new StateBehaviour.InitFunc(InitPageChangeBack), new StateBehaviour.ExecFunc(UpdatePageChange), new StateBehaviour.ExitFunc(ExitCommon)),
			new StateBehaviour.StateFuncs((int)eState.MonsterPageChangeNext, new StateBehaviour.InitFunc(InitPageChangeNext), new StateBehaviour.ExecFunc(UpdatePageChange), new StateBehaviour.ExitFunc(ExitCommon)),
		},(int)eState.Wait);
		ChangeState((int)eState.Wait);
	}

	//--------------------
	public void StartEquipChange(bool ExitHome = true)
	{
		// Calls made in any state other than Wait are ignored, so a second start while the screen
		// is open does nothing.
		if (m_State != (int)eState.Wait)
			return;

		m_ExitHome = ExitHome;
		m_IsReStart = false;

		// A stored selection is dropped to -1 when the player no longer owns that monster or its
		// home_flag is 0.
		if (0 <= Manager.selectMonster)
		{
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(Manager.selectMonster);
			if (info == null)
			{
				Manager.selectMonster = -1;
			}
			else if (info.home_flag == 0)
			{
				Manager.selectMonster = -1;
			}
		}
		// Queued rather than applied, so the switch and InitHomeExit happen in the next Update
		// instead of inside the caller's stack.
		DelayChangeState((int)eState.HomeExit);
	}

	//--------------------
	public void EndEquipChange()
	{
		// Only SelectEquipArea may be closed from outside. Exit passes m_PushHome to the end
		// delegate, and that field is written only by CallExit.
		if (m_State != (int)eState.SelectEquipArea)
			return;

		ChangeState((int)eState.Exit);
	}

	//--------------------
	void DelayChangeState(int state)
	{
		m_NextState = state;
	}

	//--------------------
	void Update()
	{
		// A queued state is applied first and consumes the whole frame. The change is therefore
		// seen one frame after the input that requested it.
		if (0 <= m_NextState)
		{
			ChangeState(m_NextState);
			m_NextState = -1;
			return;
		}

		// HomeExit is exempt so its fade-out can run while AllDataDownload, started in
		// InitHomeExit, is still executing. Every other state waits for the manager to finish.
		if (Manager.isExec && m_State != (int)eState.HomeExit)
		{
			return;
		}

		if (m_ExecCoroutine)
			return;

		if( m_TopMenu != null )
		{
			m_TopMenu.UpdateButton();
		}

		UpdateState();
	}

	//--------------------
	void InitHomeExit()
	{
		// The download is started before the fade so both run at once. UpdateHomeExit only waits
		// on the fader.
		Manager.AllDataDownload();

		if (HomeRoot.instance != null)
		{
			HomeRoot.instance.fader.StartFadeOut();
		}
	}

	void UpdateHomeExit()
	{
		if (HomeRoot.instance != null)
		{
			if (!HomeRoot.instance.fader.CheckFadeEnd())
				return;

			// With m_ExitHome the home menu is deleted and must be rebuilt by HomeRoot.Start in
			// UpdateExit. Otherwise the home object is only hidden and reshown later.
			if (m_ExitHome)
			{
				HomeRoot.instance.DeleteHomeMenu();
			}
			else
			{
				CommonFunc.SetActive(HomeRoot.instance.gameObject, false);
			}
		}

		ChangeState((int)eState.Start);
	}

	//--------------------
	void InitStart()
	{
		// Sets the intro mode from the intro sequence number. UpdateStart repeats the check when
		// it fades back in.
		if (IntroSequence.GetSequenceNo() == 11900)
		{
			Manager.type = eEquipChangeType.Intro;
		}
		else if (IntroSequence.GetSequenceNo() == 11901)
		{
			Manager.type = eEquipChangeType.IntroDone;
		}

		// Any existing arrow is removed before a new one is placed at the origin. Later states
		// position it with TutorialArrow.OldOn and ExitCommon turns it off.
		TutorialArrow.Delete();
		if (TutorialArrowPrefab)
		{
			TutorialArrow ta = Instantiate(TutorialArrowPrefab) as TutorialArrow;

			ta.gameObject.transform.position = Vector3.zero;
		}


		// After equip, remove or remove-all, the data is fetched again. Update then holds
		// UpdateStart until Manager.isExec clears.
		if (m_IsReStart)
		{
			Manager.AllDataDownload();
		}
	}

	void UpdateStart()
	{
		// Destroying the list here forces InitSelectEquipArea to rebuild it from the freshly
		// downloaded data.
		if (m_EquipList != null)
		{
			Destroy(m_EquipList.gameObject);
			m_EquipList = null;
		}

		// The default monster is applied only on first entry. A restart keeps whichever monster
		// was selected, including one reached by paging.
		if (m_DefaultInfo != null)
		{
			if (!m_IsReStart)
			{
				Manager.selectMonster = m_DefaultInfo.id;
			}
		}

		if (HomeRoot.instance != null)
		{
			// Fades in only when the fader's alpha is not 0, so a restart that never faded out
			// does not trigger a fade.
			if (HomeRoot.instance.fader.alpha != 0)
			{
				HomeRoot.instance.fader.StartFadeIn();

				if (IntroSequence.GetSequenceNo() == 11900)
				{
					Manager.type = eEquipChangeType.Intro;
				}
				else if (IntroSequence.GetSequenceNo() == 11901)
				{
					Manager.type = eEquipChangeType.IntroDone;
				}
			}
		}

		ChangeState((int)eState.SelectEquipArea);
	}

	//--------------------
	void InitSelectEquipArea()
	{
		TutorialArrow.guiCamera = GUICamera;
		TutorialArrow.cameraZOffset = 5;

		if (m_Bottom == null && m_UseEqiupList)
			CreateBottom();

		// The status window is created once and on later entries only refreshes its info.
		if (m_StatusWindow == null)
		{
			GameObject obj = Instantiate(EquipChangeStatusWindowPrefab) as GameObject;
			obj.transform.parent = this.transform;
			m_StatusWindow = obj.GetComponent<EquipChangeStatusWindow>();
			m_StatusWindow.Create();
		}
		else
		{
			m_StatusWindow.CreateInfo();
		}

		//--------------------
		if (m_EquipList == null && m_UseEqiupList)
		{
			CreateEquipList();
		}

		//--------------------
		if (m_Monster == null)
		{
			// Starts asynchronous loading. m_LoadMonster stays true until CreateMonsterMain
			// finishes.
			CreateMonster();
		}
		else if (!m_LoadMonster)
		{
			// With the same type, the old model is kept in m_MonsterBuf, which is destroyed only
			// after the new model and its equipment have loaded. With a different type, it is
			// destroyed at once.
			if (m_Monster.monsterType == Manager.selectMonsterInfo.type)
			{
				m_MonsterBuf = m_Monster;
				m_Monster = null;
				CreateMonster();
			}
			else
			{
				Destroy(m_Monster.gameObject);
				m_Monster = null;
				CreateMonster();
			}
		}

		// Swaps from the scene camera to the equipment camera. UpdateExit reverses both.
		if (null != MainCamera
		 && CommonFunc.IsActive(MainCamera.gameObject))
		{
			CommonFunc.SetActive(MainCamera.gameObject, false);
		}

		CommonFunc.SetActive(EquipCamera.gameObject, true);

		//--------------------
		if (m_TopMenu == null)
		{
			GameObject obj = Instantiate(TopMenuPrefab) as GameObject;
			obj.transform.parent = this.transform;
			m_TopMenu = obj.GetComponent<TopMenuButton>();
			m_TopMenu.Init(GUICamera, AllText.GetString(AllText.EquipTitle) );

			// Outside the EventBattleParty scene, returning home does not change the scene.
			if (BMApplication.GetLoadedLevenName() != "EventBattleParty")
				m_TopMenu.SetReturnHomeIsNoSceneChange();

			// In Intro mode the top menu stays disabled. In IntroDone mode, UpdateSelectEquipArea
			// enables it after the mentor window ends.
			if (Manager.type == eEquipChangeType.Intro)
			{
				m_TopMenu.Disable();
			}
		}

		//--------------------
		if (m_SkillList != null)
		{
			// Windows from the skill and item states are dropped when returning to this hub state.
			Destroy(m_SkillList.gameObject);
			m_SkillList = null;
		}

		if (m_ItemList != null)
		{
			Destroy(m_ItemList.gameObject);
			m_ItemList = null;
		}

		//--------------------
		if (Manager.type == eEquipChangeType.Intro)
		{
			// The mentor window is deleted by ExitCommon when this state ends.
			m_MentorWindow = Instantiate(MentorWindowPrefab) as MentorWindow;
			m_MentorWindow.Create(GUICamera, IntroText.GetString(IntroText.Intro_Equip_01_A));
			m_MentorWindow.SetActiveNextButton(false);
		}
		else if (Manager.type == eEquipChangeType.IntroDone)
		{
			m_MentorWindow = Instantiate(MentorWindowPrefab) as MentorWindow;
			m_MentorWindow.Create(GUICamera, IntroText.GetString(IntroText.Intro_Equip_01_C));
			m_MentorWindow.SetWindowPos_Center();
		}
	}

	private void CreateEquipList()
	{
		//--------------------
		GameObject obj = Instantiate(EquipListPrefab) as GameObject;
		obj.transform.parent = this.transform;
		m_EquipList = obj.GetComponent<EquipChangeEquipList>();
		m_EquipList.Create(m_ChangeEquip);
	}

	//--------------------
	private void CreateBottom()
	{
		//--------------------
		GameObject obj = Instantiate(EquipBottomWindowPrefab) as GameObject;
		m_Bottom = obj.GetComponent<EquipChangeBottomWindow>();
		m_Bottom.Create(Manager.selectMonster, m_TargetInfoList);
	}

	//--------------------
	void CreateMonster()
	{
		// Clears any pending one-shot so MonsterExec does not wait on an attack animation of the
		// discarded model.
		m_MonsterOneshotAnim = false;
		MonsterInfo info = Manager.selectMonsterInfo;
		MonsterData data = MonsterTbl.Instance.GetData(info.type);
		Vector3[] pos = {
			new Vector3(1.5f,4.5f,-4.0f),
			new Vector3(1.5f,0.0f,-22.894783f),
			new Vector3(1.5f,0.0f,-22.894783f),
			new Vector3(1.5f,4.5f,-4.0f),
			new Vector3(1.5f,0.0f,-22.894783f),
			new Vector3(1.5f,0.0f,-22.894783f),
		};

		Vector3[] posCamera = {
			new Vector3(1.5f,3.8f, -8.5f),
			new Vector3(1.5f,1.0f, -25.5f),
			new Vector3(1.5f,1.0f, -26.0f),
			new Vector3(1.5f,3.8f, -8.5f),
			new Vector3(1.5f,1.3f, -26.5f),
			new Vector3(1.5f,2.0f, -27.0f),
		};

		Vector3[] rotCamera = {
			new Vector3(345,0,0),
			new Vector3(2,0,0),
			new Vector3(2,0,0),
			new Vector3(345,0,0),
			new Vector3(0,0,0),
			new Vector3(2,0,0),
		};

		float fScale = 0.5f;

		// All three tables are indexed by the monster's BaseType, so they require it to be 0 to 5.
		// For BaseType 1, the model sits at (1.5, 0, -22.89) and the camera sits at (1.5, 1,
		// -25.5) pitched 2 degrees.
		Vector3 OffsetPos = pos[data.BaseType];

		m_Rot = new Vector3(270.0f, 150.0f, 0.0f);
		EquipCamera.transform.position = posCamera[data.BaseType];
		EquipCamera.transform.rotation = Quaternion.Euler(rotCamera[data.BaseType]);

		GameObject charaObj = Instantiate(BuddyCharaPrefab, OffsetPos, Quaternion.Euler(m_Rot)) as GameObject;
		charaObj.transform.parent = this.transform;
		m_Monster = charaObj.GetComponent<BuddyChara>();

		// These animations are loaded for touch reactions.
		int[] stateIdx = new int[]{(int)eBuddyCharaAnim.Wait,
							(int)eBuddyCharaAnim.Atk_0,
							(int)eBuddyCharaAnim.Atk_1,
							(int)eBuddyCharaAnim.Atk_2};
		// With touch animation off, a single default 0 entry is passed instead.
		if (!m_UseTouchAnimation)
		{
			stateIdx = new int[1];
		}
		m_Monster.Create(info.type, -1, true, null, stateIdx);
		// Scale 0.5 is applied by the coroutine after the model reports isCreate.
		StartCoroutine(CreateMonsterMain(fScale));
	}

	IEnumerator CreateMonsterMain(float Scale)
	{
		// The indicator also covers earlier equip and remove work, since those states turn it on
		// and it is turned off only when this coroutine ends.
		CircleIndicator.SetEnable(true);
		m_LoadMonster = true;
		// Polls once per frame until the model is built.
		while (!m_Monster.isCreate)
		{
			yield return 0;
		}
		m_Monster.PlayAnim((int)eBuddyCharaAnim.Wait, true);
		m_Monster.transform.localScale = m_Monster.transform.localScale * Scale;

		//装備取得
		for (int i=0;i<7;i++)
		{
			//装備生成
			m_Monster.GetMonster().CreateEquip(Manager.equipData[i].ItemID);
			// Seven equipment slots load one at a time, each waiting until the previous load ends,
			// so Manager.equipData must hold at least seven entries.
			while (m_Monster.GetMonster().isEquipLoadExec)
			{
				yield return 0;
			}
		}

		// The previous model of the same type is removed only now, which avoids an empty stage
		// while loading.
		if (m_MonsterBuf != null)
		{
			Destroy(m_MonsterBuf.gameObject);
			m_MonsterBuf = null;
		}
		m_LoadMonster = false;
		CircleIndicator.SetEnable(false);
	}

	private void MonsterExec()
	{
		// Touch is ignored while the equipment list's window is open or touch animation is
		// disabled.
		if (m_UseEqiupList && m_EquipList.isOpenWindow)
		{
			return;
		}

		if (!m_UseTouchAnimation)
		{
			return;
		}

		// While an attack animation plays, input is ignored. Once it ends, the looping Wait
		// animation resumes.
		if (m_MonsterOneshotAnim)
		{
			if (m_Monster.IsMonsterAnimEnd())
			{
				m_MonsterOneshotAnim = false;
				m_Monster.PlayAnim((int)eBuddyCharaAnim.Wait, true);
			}
			return;
		}

		if (m_LoadMonster)
			return;

		Vector3 pos = GameInput.GetGameScreenMousePos();
		// Only positions with y strictly between 0.39 and 0.85 react.
		if (!(0.39f < pos.y) ||
			!(pos.y < 0.85f))
		{
            return;
		}

		// 押して長押ししたら回転
		if (GameInput.GetButton("Fire1", GameInput.Layer.GAME))
		{
			// Holding on the left half turns the model at +90 degrees per second around y, and on
			// the right half at -90. For example, 0.5 seconds held on the left adds 45 degrees.
			if (pos.x < 0.5f)
			{
				m_Rot.y += 90.0f * Time.deltaTime;
				m_Monster.transform.rotation = Quaternion.Euler(m_Rot);
			}
			else
			{
				m_Rot.y -= 90.0f * Time.deltaTime;
				m_Monster.transform.rotation = Quaternion.Euler(m_Rot);
			}
		}

		// 離したら攻撃アニメ、
		if (GameInput.GetButtonUp("Fire1", GameInput.Layer.GAME))
		{
			// Random.Range with int bounds excludes the upper bound, giving 0, 1 or 2, one per
			// attack animation.
			int num = UnityEngine.Random.Range(0,3);
			int animNo = 0;
			switch (num)
			{
			case 0:
				animNo = (int)eBuddyCharaAnim.Atk_0;
				break;
			case 1:
				animNo = (int)eBuddyCharaAnim.Atk_1;
				break;
			case 2:
				animNo = (int)eBuddyCharaAnim.Atk_2;
				break;
			case 3:
				animNo = (int)eBuddyCharaAnim.Atk_2;
				break;
			}
			
			m_Monster.PlayAnim((int)animNo, false, true);
			m_MonsterOneshotAnim = true;
		}
	}

	//--------------------
	private void UpdateSelectEquipArea()
	{
		// No input is accepted until the model and its equipment have finished loading.
		if (m_LoadMonster == true)
			return;

		if (Manager.type == eEquipChangeType.IntroDone && m_MentorWindow != null)
		{
			// ウィンドウが出現中はインプットを受け付けない
			if (m_MentorWindow.IsPageEnd())
			{
				// ウィンドウ閉じる
				DeleteMentorWindow();

				// [HOME][BACK]を圧せるようにする
				m_TopMenu.Enable();

				// 矢印出現
				TutorialArrow.OldOn(m_TopMenu.gameObject, null, 180.0f);
			}

			return;
		}

		// Input is read in priority order: top menu, status window, paging buttons, equipment
		// list, then monster touch. The first handled input ends the frame.
		if (m_TopMenu && m_InputEnable)
		{
			m_TopMenu.InputCheck();
			if (m_TopMenu.isBack || m_TopMenu.isHome)
			{
				CallExit();
				return;
			}
		}

		if (m_InputEnable)
		{
			m_StatusWindow.InputCheck();
			// Only the first two status buttons are checked. Pressing either one consumes the
			// input, but only ViewSkillInfo changes the state.
			for (int i=0;i<2;i++)
			{
				if (m_StatusWindow.IsButtonDown((EquipChangeStatusWindow.eButton)i))
				{
					if (i == (int)EquipChangeStatusWindow.eButton.ViewSkillInfo)
					{
						ChangeState((int)eState.ViewSkillData);
					}
					return;
				}
			}
		}

		if (m_UseEqiupList)
		{
			// Paging is checked only when the list's window is closed.
			if (!m_EquipList.isOpenWindow)
			{
				m_Bottom.InputCheck();
				if (m_Bottom.IsButtonDown(EquipChangeBottomWindow.eButton.Next) ||
					m_Bottom.IsButtonDown(EquipChangeBottomWindow.eButton.Back))
				{
					if (m_Bottom.IsButtonDown(EquipChangeBottomWindow.eButton.Next))
					{
						ChangeState((int)eState.MonsterPageChangeNext);
					}
					else
					{
						ChangeState((int)eState.MonsterPageChangeBack);
					}
					return;
				}
			}

			m_EquipList.InputCheck();
			// Nine list buttons are checked. Any button other than the tab and remove-all
			// is used directly as the equipment area index.
			for (int i = 0; i < 9; i++)
			{
				if (m_EquipList.IsButtonDown((EquipChangeEquipList.eButton)i))
				{
					switch (i)
					{
					case (int)EquipChangeEquipList.eButton.Tab:
						break;
					case (int)EquipChangeEquipList.eButton.AllRemove:
						if (CanEquipChange())
						{
							// Yes queues RemoveAllEquip through the window coroutine, and No only
							// closes it.
							CallCommonWindow(AllText.GetString(AllText.EquipAllRemoveMes), new string[]{AllText.GetString(AllText.CommonYes), AllText.GetString(AllText.CommonNo)}, (int)eState.RemoveAllEquip);
						}
						else
						{
							// -1 makes the single button only close the notice.
							CallCommonWindow(AllText.GetString(AllText.EquipCheckResume), new string[]{AllText.GetString(AllText.CommonYes)}, -1);
						}
						break;
					// The button's index becomes the selected area, and the state change is queued
					// for the next frame.
					default:
						if (CanEquipChange())
						{
							Manager.selectEquipArea = i;
							DelayChangeState((int)eState.SelectItem);
						}
						else
						{
							CallCommonWindow(AllText.GetString(AllText.EquipCheckResume), new string[] { AllText.GetString(AllText.CommonYes) }, -1);
						}
						break;
					}
					return;
				}
			}
		}

		MonsterExec();
	}

	public bool CanEquipChange()
	{
		// While quest resume data is valid, a monster placed as main, sub A or sub B in that quest
		// cannot change equipment.
		if (QuestResumeData.CheckValid())
		{
			// レジューム中のモンスターは、装備外し禁止
			if (	QuestMonsterOwnID.Data.Main == Manager.selectMonsterInfo.id
				||	QuestMonsterOwnID.Data.Sub_A == Manager.selectMonsterInfo.id
				||	QuestMonsterOwnID.Data.Sub_B == Manager.selectMonsterInfo.id)
			{
				return false;
			}
		}
		return true;
	}

	public void Refresh()
	{
		// Does nothing before the first model has been created.
		if (m_Monster == null)
			return;

		// Rebuilds the manager's equipment data for the current selection, then recreates the list
		// and bottom window so they show it.
		Manager.ReDoEquipData();

		if (m_UseEqiupList)
		{
			Destroy(m_EquipList.gameObject);
			CreateEquipList();

			Destroy(m_Bottom.gameObject);
			CreateBottom();
		}


		// ホーム→ショップシーン→ホームと戻る際に次のバグするので、場合分け
		// モンスターがどんどん増えてしまってモンスターを表示するまでの秒数をカウントする表示が出続ける
		bool isHomeSceneFlag = false;
		
		if( BMApplication.GetLoadedLevenName() == "HomeMain" )
		{
			isHomeSceneFlag = true;
		}


		// In the four listed scenes the model is not rebuilt here. On paging, InitSelectEquipArea
		// still rebuilds it afterward, since m_Monster is non-null and not loading.
		if ( isHomeSceneFlag == false && 
			BMApplication.GetLoadedLevenName() != "EventBattleParty" &&
			BMApplication.GetLoadedLevenName() != "HomeStorage" &&
			BMApplication.GetLoadedLevenName() != "QuestSelect")
		{
			Destroy(m_Monster.gameObject);
			m_Monster = null;
			CreateMonster();
		}

		// Refreshes both the top and info parts, unlike InitSelectEquipArea, which refreshes only
		// the info.
		m_StatusWindow.CreateTop();
		m_StatusWindow.CreateInfo();
	}

	//--------------------
	void InitViewSkillData()
	{
		//--------------------
		if (m_SkillList == null)
		{
			// Created once per visit. The skill list is destroyed by InitSelectEquipArea or
			// UpdateExit.
			GameObject obj = Instantiate(SkillListWindowPrefab) as GameObject;
			m_SkillList = obj.GetComponent<EquipChangeSkillListWindow>();
			m_SkillList.Create();
		}

		// The delegate gets true on entry and false from ExitViewSkillData, and the equipment
		// camera is hidden for the duration.
		if (m_Delegate_ViewInfo != null)
		{
			m_Delegate_ViewInfo(true);
		}
		CommonFunc.SetActive(EquipCamera.gameObject, false);
	}

	void UpdateViewSkillData()
	{
		if (m_TopMenu)
		{
			m_TopMenu.InputCheck();
			// Back or input reported by the skill list queues a return to SelectEquipArea. Because
			// of short-circuiting, the skill list is not polled in a frame where Back was pressed.
			if (m_TopMenu.isBack ||
				m_SkillList.InputCheck())
			{
				DelayChangeState((int)eState.SelectEquipArea);
			}
			else if(m_TopMenu.isHome)
			{
				CallExit();
				return;
			}
		}
	}

	void ExitViewSkillData()
	{
		if (m_Delegate_ViewInfo != null)
		{
			m_Delegate_ViewInfo(false);
		}
		// Calls ExitCommon as well, since this state has its own exit function instead of the
		// shared one.
		CommonFunc.SetActive(EquipCamera.gameObject, true);
		ExitCommon();
	}

	//--------------------
	void InitSelectItem()
	{
		// The status window, bottom window and equipment list are destroyed and the model hidden
		// while the item window is shown. InitSelectEquipArea rebuilds them on return.
		if( m_StatusWindow != null )
		{
			Destroy(m_StatusWindow.gameObject);
			m_StatusWindow = null;
		}
		
		if( m_Bottom != null )
		{
			Destroy(m_Bottom.gameObject);
			m_Bottom = null;
		}
		
		if( m_EquipList != null )
		{
			Destroy(m_EquipList.gameObject);
			m_EquipList = null;
		}
		
		if( m_Monster != null )
		{
			CommonFunc.SetActiveRecursively(m_Monster.gameObject, false);
		}
		

		// Created once, then destroyed when SelectEquipArea is entered again.
		if (m_ItemList == null)
		{
			GameObject obj = Instantiate(EquipChangeItemWindowPrefab) as GameObject;
			obj.transform.parent = this.transform;
			m_ItemList = obj.GetComponent<EquipChangeItemWindow>();
			m_ItemList.Create();
		}
		//--------------------
		if (Manager.isIntro)
		{
			m_MentorWindow = Instantiate(MentorWindowPrefab) as MentorWindow;
			m_MentorWindow.Create(GUICamera, IntroText.GetString(IntroText.Intro_Equip_01_B));
			m_MentorWindow.SetActiveNextButton(false);
		}
	}

	void UpdateSelectItem()
	{
		if (m_TopMenu)
		{
			m_TopMenu.InputCheck();
			if (m_TopMenu.isBack)
			{
				DelayChangeState((int)eState.SelectEquipArea);
				return;
			} 
			else if (m_TopMenu.isHome)
			{
				CallExit();
				return;
			}
		}

		// Inputs other than Equip and Remove leave the state unchanged.
		switch (m_ItemList.InputCheck())
		{
		case EquipChangeItemWindow.eInput.Equip:
			ChangeState((int)eState.ChangeEquip);
			break;
		case EquipChangeItemWindow.eInput.Remove:
			ChangeState((int)eState.RemoveEquip);
			break;
		}
	}

	//--------------------
	void InitChangeEquip()
	{
		// The indicator stays on through the restart until CreateMonsterMain finishes loading the
		// rebuilt model.
		CircleIndicator.SetEnable(true);
		Manager.ChangeEquip();
	}
	void UpdateChangeEquip()
	{
        // Runs once Manager.isExec clears, since Update does not call this state's update while
        // the manager executes.
        IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Equip);

		//UIの更新かける
		m_IsReStart = true;
		// Returning through Start with m_IsReStart set re-downloads data and rebuilds the UI,
		// keeping the current monster.
		ChangeState((int)eState.Start);
	}

	//--------------------
	void InitRemoveEquip()
	{
		// Same flow as ChangeEquip: the manager works while Update waits, then the screen
		// restarts.
		CircleIndicator.SetEnable(true);
		Manager.RemoveEquip();
	}
	void UpdateRemoveEquip()
	{
		//UIの更新かける
		m_IsReStart = true;
		ChangeState((int)eState.Start);
	}

	//--------------------
	void InitRemoveAllEquip()
	{
		// Reached only through the Yes button of the remove-all confirmation.
		CircleIndicator.SetEnable(true);
		Manager.RemoveAllEquip();
	}
	void UpdateRemoveAllEquip()
	{
		//UIの更新かける
		m_IsReStart = true;
		ChangeState((int)eState.Start);
	}
	/// <summary>
	/// Set by the equip and remove states and cleared by StartEquipChange. It selects restart
	/// behaviour in InitStart and UpdateStart.
	/// </summary>
	bool m_IsReStart = false;

	//--------------------
	bool m_LoadMonster = false;
	/// <summary>
	/// Whether Home rather than Back closed the screen, passed to the end delegate.
	/// </summary>
	bool m_PushHome = false;
	bool m_ExitHome = true;
	private void CallExit()
	{
		// Recorded before the event-scene check, so a Home press ignored there still updates
		// m_PushHome.
		m_PushHome = m_TopMenu.isHome;

		// イベントは、HOMEボタン圧せない
		if ( BMApplication.GetLoadedLevenName() == "EventBattleParty" )
		{
			if (m_TopMenu.isHome)
			{
				return;
			}
		}

		// The exit handler of the current state runs first, removing any mentor window and arrow.
		ChangeState((int)eState.Exit);
	}

	void InitExit()
	{
		// Fades out only when a home root exists. Otherwise UpdateExit proceeds at once.
		if (HomeRoot.instance != null)
		{
			HomeRoot.instance.fader.StartFadeOut();
		}
	}

	void UpdateExit()
	{
		if (HomeRoot.instance != null)
		{
			// Waits for the fade-out so the teardown below is hidden behind it.
			if (! HomeRoot.instance.fader.CheckFadeEnd() )
				return;
		}

		// The delegate runs before the windows and model are destroyed.
		if (m_Delegate_End != null)
		{
			m_Delegate_End(m_PushHome);
		}
		
		if (m_ItemList != null)
		{
			Destroy(m_ItemList.gameObject);
			m_ItemList = null;
		}
		if (m_EquipList != null)
		{
			Destroy(m_EquipList.gameObject);
			m_EquipList = null;
		}
		if (m_Monster != null)
		{
			Destroy(m_Monster.gameObject);
			m_Monster = null;
		}
		if (m_TopMenu != null)
		{
			Destroy(m_TopMenu.gameObject);
			m_TopMenu = null;
		}
		if (m_StatusWindow != null)
		{
			Destroy(m_StatusWindow.gameObject);
			m_StatusWindow = null;
		}
		if (m_Bottom != null)
		{
			Destroy(m_Bottom.gameObject);
			m_Bottom = null;
		}
		if (m_SkillList != null)
		{
			Destroy(m_SkillList.gameObject);
			m_SkillList = null;
		}

		// Restores the cameras swapped in InitSelectEquipArea.
		CommonFunc.SetActive(EquipCamera.gameObject, false);
		if ( null != MainCamera )
		{
			CommonFunc.SetActive(MainCamera.gameObject, true);
		}

		if (HomeRoot.instance != null)
		{
			// When the home menu was deleted on entry, home is restarted after clearing its
			// monster. Otherwise the hidden home object is reshown with a fade-in.
			if (m_ExitHome)
			{
				HomeLoadingProcess.ClearOwnMonster();
				HomeRoot.instance.Start();
			}
			else
			{
				HomeRoot.instance.fader.StartFadeIn();
				CommonFunc.SetActive(HomeRoot.instance.gameObject, true);
			}
		}

		TutorialArrow.Delete();
		// Back in Wait, the screen can be opened again by StartEquipChange.
		ChangeState((int)eState.Wait);
	}

	void InitPageChangeBack()
	{
		// The init functions only shift the page, and both page states share UpdatePageChange.
		m_Bottom.page--;
	}
	void InitPageChangeNext()
	{
		m_Bottom.page++;
	}

	void UpdatePageChange()
	{
		// Selects the monster owned on the new page, then rebuilds data and widgets before
		// returning to the hub.
		Manager.selectMonster = m_Bottom.thisPageOwnID;

		Refresh();
		ChangeState((int)eState.SelectEquipArea);
	}

	//--------------------
	private void CallCommonWindow(string Mes, string[] BtnMes, int NextState)
	{
		// A negative value means Yes only closes the window.
		m_CommonWindowYesState = NextState;
		GameObject obj = Instantiate(CommonMesWindowPrefab) as GameObject;
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, GUICamera);
		m_CommonWindow.transform.localPosition = new Vector3(0,0,-3);
		m_CommonWindow.transform.parent = this.transform;
		// Stops Update from calling UpdateState until CommonWindowExec ends.
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}

	int m_CommonWindowYesState = -1;

	EventBattleCommonWindow m_CommonWindow = null;

	IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		while (!isEnd)
		{
			// Polled once per frame. The loop yields only when no button was pressed, so a press
			// ends it in the same frame.
			m_CommonWindow.InputCheck();

			if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
			{
				isEnd = true;
				// The chosen state is queued and applied by the next Update, which handles
				// m_NextState before checking m_ExecCoroutine.
				if (0 <= m_CommonWindowYesState)
				{
					DelayChangeState(m_CommonWindowYesState);
				}
			}
			else if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No))
			{
				isEnd = true;
			}
			else
			{
				yield return 0;
			}
		}
		// Clears the stored state and the window so the next CallCommonWindow starts fresh, then
		// releases Update.
		m_CommonWindowYesState = -1;
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		m_ExecCoroutine = false;
	}

	//--------------------
	MentorWindow m_MentorWindow = null;

	//--------------------
	void DeleteMentorWindow()
	{
		if (m_MentorWindow != null)
		{
			Destroy(m_MentorWindow.gameObject);
			m_MentorWindow = null;
		}
	}

	//--------------------
	void ExitCommon()
	{
		// Shared exit for every state except ViewSkillData, which calls it itself. Mentor windows
		// and the arrow never outlive the state that showed them.
		TutorialArrow.Off();

		DeleteMentorWindow();
	}
}
