/*
 * Shows another player's monsters one at a time, with their equipment, a status window, a bottom
 * paging bar and a skill list, all driven by the StateBehaviour state machine. Start registers the
 * state functions with Wait as the idle state. StartEquipChange queues HomeExit, which Update
 * applies on the next frame; HomeExit and Start then each pass on in one update until
 * SelectEquipArea is reached. That state builds the windows and spawns the model, whose equipment
 * loads in a coroutine while m_LoadMonster blocks input. Paging states move m_Selectmonster and
 * rebuild, ViewSkillData swaps to the skill list, and Exit calls the end callback, destroys the
 * windows and returns to Wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipChangeMainOther : StateBehaviour
{
	public Camera MainCamera;
	public Camera EquipCamera;
	public Camera GUICamera;

	public GameObject EquipChangeStatusWindowPrefab;
	public GameObject BuddyCharaPrefab;
	public GameObject EquipListPrefab;
	public GameObject TopMenuPrefab;
	public GameObject EquipChangeItemWindowPrefab;
	public GameObject SkillListWindowPrefab;
	public GameObject EquipBottomWindowPrefab;
	public GameObject CommonMesWindowPrefab;

	public bool isLoadMonster { get { return m_LoadMonster; } }
	private static Camera s_GUICamera;
	public static Camera guiCamera { get { return s_GUICamera; } }

	private static EquipChangeMainOther s_Instance = null;
	public static EquipChangeMainOther instance { get { return s_Instance; } }

	//コルーチン実行中
	private bool m_ExecCoroutine = false;

	private EquipChangeStatusWindow m_StatusWindow = null;
	private TopMenuButton m_TopMenu = null;
	private EquipChangeItemWindow m_ItemList = null;
	private EquipChangeSkillListWindow m_SkillList = null;
	private EquipChangeBottomWindow m_Bottom = null;
	private BuddyChara m_Monster = null;
	private BuddyChara m_MonsterBuf = null;
	private MonsterInfo m_DefaultInfo = null;
	/// <summary>
	/// Euler rotation applied to the model. CreateMonster resets it to (270, 150, 0), and dragging
	/// changes only its y.
	/// </summary>
	private Vector3 m_Rot;
	/// <summary>
	/// True while a touch animation plays. MonsterExec blocks rotation and new taps until that clip
	/// ends, then loops clip 0 again.
	/// </summary>
	private bool m_MonsterOneshotAnim = false;

	public void SetMonsterInfo(MonsterInfo info){ m_DefaultInfo = info; }

	public delegate void Delegate_End(bool isHome);
	private Delegate_End m_Delegate_End = null;
	public void SetDelegate_End(Delegate_End func){ m_Delegate_End = func; }

	public delegate void Delegate_ViewInfo(bool isStart);
	private Delegate_ViewInfo m_Delegate_ViewInfo = null;
	public void SetDelegate_ViewInfo(Delegate_ViewInfo func){ m_Delegate_ViewInfo = func; }

	/// <summary>
	/// -1 means no change is queued. Update applies a queued state at the start of its next run and
	/// skips the rest of that frame.
	/// </summary>
	private int m_NextState = -1;
	private bool m_UseEqiupList = true;
	private bool m_UseTouchAnimation = true;
	public void SetUseEqiupList(bool flag){ m_UseEqiupList = flag; }
	public void SetUseTouchAnimation(bool flag){ m_UseTouchAnimation = flag; }

	public MonsterInfo selectMonsterInfo { get { return HomeOtherRoot.instance.otherHomeMonsterInfo[m_Selectmonster]; } }

	/// <summary>
	/// True only when settled in Wait with no change pending, either in the base class's
	/// m_ChangeState or in m_NextState.
	/// </summary>
	public bool isWait { get { return m_State == (int)eState.Wait && m_ChangeState == m_State && m_NextState == -1; } }

	private enum eState
	{
		HomeExit,
		Wait,
		Start,
		SelectEquipArea,
		ViewSkillData,
		MonsterPageChangeBack,
		MonsterPageChangeNext,
		Exit,
	}

	bool m_IsReStart = false;
	bool m_LoadMonster = false;
	bool m_PushHome = false;

	void Awake()
	{
		s_GUICamera = GUICamera;
		s_Instance = this;
		m_ExecCoroutine = false;
	}

	void OnDestroy()
	{
		s_GUICamera = null;
		s_Instance = null;
	}

	void Start()
	{
		// Wait gets no functions, so it does nothing each frame. Both paging states share
		// UpdatePageChange, and only ViewSkillData has an exit function.
		SetStateFuncs
		(
			new StateFuncs[]
			{
				new StateFuncs((int)eState.HomeExit, InitHomeExit, UpdateHomeExit, null),
				new StateFuncs((int)eState.Start, InitStart, UpdateStart, null),
				new StateFuncs((int)eState.SelectEquipArea, InitSelectEquipArea, UpdateSelectEquipArea, null),
				new StateFuncs((int)eState.ViewSkillData, InitViewSkillData, UpdateViewSkillData, ExitViewSkillData),
				new StateFuncs((int)eState.Exit, InitExit, UpdateExit, null),
				new StateFuncs((int)eState.MonsterPageChangeBack, InitPageChangeBack, UpdatePageChange, null),
				new StateFuncs((int)eState.MonsterPageChangeNext, InitPageChangeNext, UpdatePageChange, null)
			},
			(int)eState.Wait
		);
		ChangeState((int)eState.Wait);
	}

	public void StartEquipChange()
	{
		// Requests are ignored unless idle. The change is queued, so HomeExit begins on the next
		// Update rather than inside the caller's frame.
		if (m_State != (int)eState.Wait) return;

		m_IsReStart = false;
		DelayChangeState((int)eState.HomeExit);
	}

	public void EndEquipChange()
	{
		// Only honoured from SelectEquipArea. The change is immediate, and UpdateExit then runs on
		// a later Update.
		if (m_State != (int)eState.SelectEquipArea) return;

		ChangeState((int)eState.Exit);
	}

	void DelayChangeState(int state)
	{
		m_NextState = state;
	}

	void Update()
	{
		// 遅延変更実行中間フレームで実行するステートチェンジ処理
		if (0 <= m_NextState)
        {
			ChangeState(m_NextState);
            m_NextState = -1;
			// Returning here means the new state's update first runs on the following frame.
			return;
        }

		// While the message-window coroutine runs, neither the top menu nor the current state is
		// updated.
		if( m_ExecCoroutine )
			return;

		if (m_TopMenu != null)
			m_TopMenu.UpdateButton();

		//ボタン処理
		UpdateState();

	}

	void InitHomeExit()
	{
	}

	void UpdateHomeExit()
	{
		ChangeState((int)eState.Start);
	}

	void InitStart()
	{
		if (m_IsReStart)
		{
		}
	}

	void UpdateStart()
	{
		if (m_Monster != null)
		{
		}
		if (m_DefaultInfo != null && !m_IsReStart)
		{
		}
		ChangeState((int)eState.SelectEquipArea);
	}

	void InitSelectEquipArea()
	{
		//create equip list

		if (m_Bottom == null && m_UseEqiupList)
		{
			CreateBottom();
		}
		// The window is built on the first entry. On later entries, from the skill view or a page
		// change, only its info is rebuilt.
		if (m_StatusWindow == null)
		{
			//ステータスウィンドウ
			GameObject obj = Instantiate(EquipChangeStatusWindowPrefab) as GameObject;
			obj.transform.parent = transform;
			m_StatusWindow = obj.GetComponent<EquipChangeStatusWindow>();
			m_StatusWindow.Create();
		}
		else
		{
			m_StatusWindow.CreateInfo();
		}

        //Create monster
        if (m_Monster == null)
		{
			CreateMonster();
        }
        else if (!m_LoadMonster)
        {
            // モンスター再製
            Destroy(m_Monster.gameObject);
            m_Monster = null;
            // The monster is rebuilt unless a load is already running, so entering this state
            // again reloads the model and its equipment.
            CreateMonster();
        }

		//Create GUI
        if (CommonFunc.IsActive(MainCamera.gameObject))
        {
            CommonFunc.SetActive(MainCamera.gameObject, false);
            CommonFunc.SetActive(EquipCamera.gameObject, true);
        }
		if (m_TopMenu == null)
		{
			//戻るボタン
			GameObject obj = Instantiate(TopMenuPrefab) as GameObject;
			obj.transform.parent = transform;
			m_TopMenu = obj.GetComponent<TopMenuButton>();
			m_TopMenu.Init(GUICamera, AllText.GetString(AllText.EquipTitle) );
			if( BMApplication.GetLoadedLevenName() != "EventBattleParty" && BMApplication.GetLoadedLevenName() != "HomeOther" )
				m_TopMenu.SetReturnHomeIsNoSceneChange(); // ホーム遷移してその後捜索画面に移る
		}

		// Entering this state removes the skill list, so returning from ViewSkillData destroys
		// that window.
		if (m_SkillList != null)
		{
			Destroy(m_SkillList.gameObject);
			m_SkillList = null;
		}

		if (m_ItemList != null)
		{
			Destroy(m_ItemList.gameObject);
			m_ItemList = null;
		}

	}

	void CreateBottom()
	{
		GameObject obj = Instantiate(EquipBottomWindowPrefab) as GameObject;
		m_Bottom = obj.GetComponent<EquipChangeBottomWindow>();
		// m_Selectmonster indexes the other player's monster list. Paging keeps it within the
		// list.
		MonsterInfo info = HomeOtherRoot.instance.otherHomeMonsterInfo[m_Selectmonster]; // 他人モンスターリスト
		m_Bottom.Create(info.own_id, null);
	}

	void CreateMonster()
	{
		m_MonsterOneshotAnim = false;
        MonsterInfo info = HomeOtherRoot.instance.otherHomeMonsterInfo[m_Selectmonster];
		MonsterData monsterData = MonsterTbl.Instance.GetData(info.type);

        // All three tables are indexed by the monster's BaseType and have six entries, so BaseType
        // must be 0 to 5. For example, BaseType 1 places the model at (1.5, 0, -22.89) and the
        // camera at (1.5, 1, -25.5), pitched 2°.
        Vector3[] defPos = new Vector3[]
		{
			new Vector3(1.5f, 4.5f, -4f),
			new Vector3(1.5f, 0f, -22.894783f),
			new Vector3(1.5f, 0f, -22.894783f),
			new Vector3(1.5f, 4.5f, -4f),
			new Vector3(1.5f, 0f, -22.894783f),
			new Vector3(1.5f, 0f, -22.894783f),
		};

		Vector3[] camPos = new Vector3[]
		{
			new Vector3(1.5f, 3.8f, -8.5f),
			new Vector3(1.5f, 1f, -25.5f),
			new Vector3(1.5f, 1f, -26f),
			new Vector3(1.5f, 3.8f, -8.5f),
			new Vector3(1.5f, 1.3f, -26.5f),
			new Vector3(1.5f, 2f, -27f),
		};

		
		Vector3[] camRot = new Vector3[]
		{
			new Vector3(345f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(345f, 0f, 0f),
			new Vector3(0f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
		};

        const float Scale = 0.5f;
        Vector3 pos = defPos[monsterData.BaseType];
        m_Rot = new Vector3(270f, 150f, 0f);

		//carmera
		EquipCamera.transform.position = camPos[monsterData.BaseType];
		EquipCamera.transform.rotation = Quaternion.Euler(camRot[monsterData.BaseType]);

		//create
		GameObject obj = Instantiate(BuddyCharaPrefab,
		                             pos,
		                             Quaternion.Euler( m_Rot )) as GameObject;
        obj.transform.parent = transform;

		m_Monster = obj.GetComponent<BuddyChara>();
		// Clip 0 loops as the idle. Clips 9, 10 and 11 are the ones MonsterExec plays on tap, and
		// only clip 0 is loaded when touch animation is off.
		int[] animList = new int[]{0,9,10,11};
		if (!m_UseTouchAnimation)
			animList = new int[] { 0 };
		m_Monster.Create(info.type , -1, true, null, animList);
		// Scaling and equipment happen after the model reports it is created, inside the
		// coroutine.
		StartCoroutine(CreateMonsterMain(Scale));
	}

	IEnumerator CreateMonsterMain(float Scale)
    {
		CircleIndicator.SetEnable(true);
        // The flag stays set until every equipment slot has loaded. Input in SelectEquipArea and
        // MonsterExec is ignored meanwhile.
        m_LoadMonster = true;
		//wait
		while (!m_Monster.isCreate)
			yield return 0;

		m_Monster.PlayAnim(0, true);

		//scale
		m_Monster.transform.localScale = m_Monster.transform.localScale * Scale;

		//equip
		MonsterInfo info = HomeOtherRoot.instance.otherHomeMonsterInfo[m_Selectmonster];
		int[] Equips = info.equip.GetArray();
		// Exactly seven slots are loaded, so the equip array must hold at least seven entries.
		// Each load finishes before the next begins.
		for (int i = 0; i < 7; i++)
        {
			m_Monster.GetMonster().CreateEquip(Equips[i]);
			while (m_Monster.GetMonster().isEquipLoadExec)
				yield return 0;
		}
        if (m_MonsterBuf != null)
        {
            Destroy(m_MonsterBuf.gameObject);
            m_MonsterBuf = null;
        }
        m_LoadMonster = false;
		CircleIndicator.SetEnable(false);

	}

	void MonsterExec()
	{
		// With touch animation off, the model can neither be rotated nor tapped.
		if (!m_UseTouchAnimation)
			return;

        //アニメーション中に切り替わらないように
        if (m_MonsterOneshotAnim)
        {
            if (m_Monster.IsMonsterAnimEnd())
            {
                m_MonsterOneshotAnim = false;
                m_Monster.PlayAnim(0, true);
            }
            return;
        }

        //ロード中は行わない
        if (m_LoadMonster)
            return;            

        //モンスター回転
        Vector3 pos = GameInput.GetGameScreenMousePos();
		// Input counts only when the pointer's y lies strictly between 0.39 and 0.85.
		if (!(0.39f < pos.y) || !(pos.y < 0.85f))
			return;

		if (GameInput.GetButton("Fire1", GameInput.Layer.GAME))
		{
			// The left half turns the model positively at 90° per second, and the right half turns
			// it back. Holding for 0.5 s adds 45° to m_Rot.y.
			if (pos.x < 0.5f)
			{
				m_Rot.y += 90f * Time.deltaTime;
				m_Monster.transform.rotation = Quaternion.Euler(m_Rot);
			}
			else
			{
				m_Rot.y -= 90f * Time.deltaTime;
				m_Monster.transform.rotation = Quaternion.Euler(m_Rot);
			}
		}

        //モンスターアニメーション
        if (GameInput.GetButtonUp("Fire1", GameInput.Layer.GAME))
        {
            // The integer Random.Range excludes its upper bound, so amd is 0, 1 or 2 and n becomes
            // 9, 10 or 11.
            int amd = Random.Range(0, 3);

            int n = 0;
            switch (amd)
            {
                case 0: n = 9; break;
                case 1: n = 10; break;
                case 2: n = 11; break;
                case 3: n = 15; break;
            }

            // The clip plays once. The flag makes the next frames wait in MonsterExec for it to
            // end.
            m_Monster.PlayAnim(n, false, true);
            m_MonsterOneshotAnim = true;
        }
    }

	int m_Selectmonster = 0;

	/// <summary>
	/// Checks run in order (loading, top menu, status buttons, paging, then model touch), and the
	/// first one that acts ends the frame.
	/// </summary>
	void UpdateSelectEquipArea()
	{
        //ロード中は行わない
       if (m_LoadMonster)
            return;

        //ボタン処理
        if (m_TopMenu)
		{
			m_TopMenu.InputCheck();
			if (m_TopMenu.isBack || m_TopMenu.isHome)
			{
				CallExit();
				return;
			}
		}

		//装備一覧/////////////////////////////////
		m_StatusWindow.InputCheck();
		// Any status button press ends this frame's input handling. Only ViewSkillInfo opens the skill
		// list.
		for (int i = 0; i < (int)EquipChangeStatusWindow.eButton.Max; i++)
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
		/////////////////////////////////

		if (m_UseEqiupList)
		{
			//ボトム/////////////////////////////////
			m_Bottom.InputCheck();
			// If both buttons report down, Next wins.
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
			/////////////////////////////////
		}

		MonsterExec();
	}

	/// <summary>
	/// Rebuilds the bottom bar for the current selection. In HomeMain, EventBattleParty and
	/// HomeOther the model is not rebuilt here. Instead, InitSelectEquipArea rebuilds it when
	/// UpdatePageChange returns to that state. Elsewhere CreateMonster runs here and sets
	/// m_LoadMonster, so InitSelectEquipArea keeps that model.
	/// </summary>
	public void Refresh()
	{
		if (m_Monster == null)
			return;

        if (m_UseEqiupList)
        {
            // CreateBottom overwrites m_Bottom, so it need not be cleared first.
            Destroy(m_Bottom.gameObject);
		    CreateBottom();
		}

        //ホーム以外の場合は破壊して再生成
        if (BMApplication.GetLoadedLevenName() != "HomeMain" &&
            BMApplication.GetLoadedLevenName() != "EventBattleParty" &&
			BMApplication.GetLoadedLevenName() != "HomeOther")
        {
            Destroy(m_Monster.gameObject);
            m_Monster = null;
            CreateMonster();
        }

        m_StatusWindow.CreateTop();
		m_StatusWindow.CreateInfo();
	}


	/// <summary>
	/// Creates the skill list only once per visit, since InitSelectEquipArea destroys it. It tells
	/// the view-info callback that viewing has started and hides the equip camera until
	/// ExitViewSkillData restores it.
	/// </summary>
	void InitViewSkillData()
	{
        if (m_SkillList == null)
        {
			GameObject obj = Instantiate(SkillListWindowPrefab) as GameObject;
            m_SkillList = obj.GetComponent<EquipChangeSkillListWindow>();
            m_SkillList.Create();
		}

		if (m_Delegate_ViewInfo != null)
		{
			m_Delegate_ViewInfo(true);
		}
        CommonFunc.SetActive(EquipCamera.gameObject, false);
	}

	void UpdateViewSkillData()
	{
		//ボタン処理
		if (m_TopMenu)
		{
			m_TopMenu.InputCheck();
			// Back, or a true result from the skill list's InputCheck, queues the return.
			// ExitViewSkillData then runs on the next frame.
			if ((m_TopMenu.isBack) || (m_SkillList.InputCheck()))
			{
				DelayChangeState((int)eState.SelectEquipArea);
			}
			else if (m_TopMenu.isHome)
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
        CommonFunc.SetActive(EquipCamera.gameObject, true);
	}

    void CallExit()
    {
		// Records whether Home was pressed for the end callback. In EventBattleParty a Home press
		// is ignored and the screen stays open.
		m_PushHome = m_TopMenu.isHome;
        if (BMApplication.GetLoadedLevenName() == "EventBattleParty") // パーティ一覧からの場合
        {
            if( m_TopMenu.isHome ) return;
        }

		ChangeState((int)eState.Exit);
    }
	
	void InitExit()
	{
	}

	void UpdateExit()
	{
        // In EventBattleParty the level is faded out and reloaded. The end callback and the
        // cleanup below are skipped.
        if (BMApplication.GetLoadedLevenName() == "EventBattleParty")
        {
            BMApplication.FadeoutReloadLevel(GUICamera);

            ChangeState( (int)eState.Wait );
            return;
        }
		//コールバック呼ぶ
		if (m_Delegate_End != null)
		{
			m_Delegate_End(m_PushHome);
		}

        //後始末
        if (m_ItemList != null)
        {
            Destroy(m_ItemList.gameObject);
            m_ItemList = null;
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

        //カメラ切り替え
        CommonFunc.SetActive(EquipCamera.gameObject, false);
        CommonFunc.SetActive(MainCamera.gameObject, true);

        // Back in Wait, StartEquipChange works again. m_Selectmonster is not reset, so the next
        // start shows the last monster viewed.
        ChangeState((int)eState.Wait);
	}

	void InitPageChangeBack()
	{
		// Clamped at 0. Going back from the first monster keeps the index, but Refresh still runs.
		if (0 < m_Selectmonster)
			m_Selectmonster--;
	}

	void InitPageChangeNext()
	{
		// Clamped at the last index. With three monsters, index 2 stays 2.
		if (m_Selectmonster + 1 < HomeOtherRoot.instance.otherHomeMonsterInfo.Length)
			m_Selectmonster++;
	}

	void UpdatePageChange()
	{
		Refresh();

		ChangeState((int)eState.SelectEquipArea);
	}

	/// <summary>
	/// Polls the window once per frame. Yes queues the stored state when it is 0 or more, and No
	/// just closes. Either way the window is destroyed and m_ExecCoroutine is cleared, so Update
	/// resumes.
	/// </summary>
	private System.Collections.IEnumerator CommonWindowExec()
	{
		bool isEnd = false;
		while (!isEnd)
		{
			m_CommonWindow.InputCheck();
			if (m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes))
			{
				isEnd = true;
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
		m_CommonWindowYesState = -1;

		//後始末
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;
		m_ExecCoroutine = false;
	}

	private int m_CommonWindowYesState = -1;
	private EventBattleCommonWindow m_CommonWindow = null;

	private void CallCommonWindow(string Mes, string[] BtnMes, int NextState)
	{
		// Passing a negative NextState makes Yes only close the window.
		m_CommonWindowYesState = NextState;
		GameObject obj = Instantiate(CommonMesWindowPrefab) as GameObject;
		m_CommonWindow = obj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes, BtnMes, GUICamera);

		m_CommonWindow.transform.localPosition = new Vector3(0f, 0f, -3f);
		m_CommonWindow.transform.parent = this.transform;

		// Stops Update from advancing states until CommonWindowExec finishes.
		m_ExecCoroutine = true;
		StartCoroutine(CommonWindowExec());
	}
}
