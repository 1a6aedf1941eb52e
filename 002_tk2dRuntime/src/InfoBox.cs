/*
 * Drives a tabbed info panel with News, Present and Community tabs, a home or back button, and
 * unread badges. Start builds the UI prefab and the home button, which is disabled or turned into
 * a return button for certain intro sequence ranges. Start then builds the tab buttons and shows
 * the list for listMode. Each Update polls tab taps and rebuilds the active list on a tap, handles
 * home and back presses through the parent HomeMenu, and refreshes the badge counts. All of this
 * pauses while the news window is open. ResetMode destroys the old lists before creating one, so
 * at most one list child is current.
 */
using UnityEngine;

public class InfoBox : MonoBehaviour
{
	public enum ListMode
	{
		News,
		Present,
		Community,
		Max,
	};
	
	public Camera GuiCamera;
	public GameObject UIPrefab;
	public GameObject HomeButtonPrefab;
	public GameObject PresentPanelPrefab;
	public InfoBoxPresentList PresentListPrefab;
	public InfoBoxNewsList NewsListPrefab;
	public InfoBoxCommunityHistory CommunityHistoryPrefab;

	public InfoBox.ListMode listMode;
	public HomeMenuInfo menuInfo;

	public bool back_to_tutorial = false;

	private GameObject m_UIObj;
	private CommonHomeButton m_HomeBtn;
	/// <summary>
	/// Indexed by ListMode; Max sizes both arrays to one slot per tab.
	/// </summary>
	private CommonUIButton[] m_ModeBtn = new CommonUIButton[(int)ListMode.Max];
	/// <summary>
	/// Last badge count drawn per tab. It starts at 0, which matches the badges that CreateButtons
	/// hides, so a count of zero never triggers a redraw.
	/// </summary>
	private int[] m_ItemNum = new int[(int)ListMode.Max];
	/// <summary>
	/// Tab button child names in ListMode order.
	/// </summary>
	private static string[] s_ModeBtnName = { "Btn_01", "Btn_02", "Btn_03" };
	private InfoBoxPresentList m_PresentList = null;
	private InfoBoxNewsList m_NewsList = null;
	private InfoBoxCommunityHistory m_CommunityHistory = null;

	public void SetTutorialEnableHomeButton()
	{
		if ((null != m_HomeBtn) && (m_HomeBtn.IsEnable() == false)) {
			m_HomeBtn.SetArrowHomeButton();
			m_HomeBtn.Enable();
		}
	}

	public void SetTutorialEnableBackButton()
	{
		if ((null != m_HomeBtn) && (m_HomeBtn.IsEnable() == false)) {
			m_HomeBtn.SetArrowBackButton();
			m_HomeBtn.Enable();
		}
	}

	public void SetTutorialArrowPresent()
	{
		if (null == m_PresentList) {
			return;
		}

		m_PresentList.EnableTutorialArrow();
	}

	void Start()
	{
		if (UIPrefab) {
			m_UIObj = Instantiate(UIPrefab) as GameObject;
			if (m_UIObj) {
				m_UIObj.transform.parent = transform;
				AdjustPanel(m_UIObj);
				Tk2dUtil.SetText(m_UIObj, "Text_Midashi", AllText.GetString(AllText.HomeButtonNews));
			}
		}
		GameObject obj = Instantiate(HomeButtonPrefab) as GameObject;
		if (obj) {
			obj.transform.parent = transform;

			m_HomeBtn = obj.GetComponent<CommonHomeButton>();
			// Luaから開いた
			bool isLuaOpen = true;

			// モードボタンをOFF
			CommonHomeButton.eType HomeType = CommonHomeButton.eType.OnlyHomeButton;

			// ここからチュートリアル
			int secNo = IntroSequence.GetSequenceNo();
			// These ranges mean the box was opened from the tutorial; for example 10201 matches
			// and 10204 does not. The button becomes a return button and starts disabled.
			if( ((10200 <= secNo) && (secNo <= 10203)) 
				|| ((10700 <= secNo) && (secNo <= 10703)) 
				|| ((11000 <= secNo) && (secNo <= 11003))
				|| ((11400 <= secNo) && (secNo <= 11403))
				|| ((11700 <= secNo) && (secNo <= 11703))
				|| ((12000 <= secNo) && (secNo <= 12003))
			  )
			{
				back_to_tutorial = true;
				isLuaOpen = false;
			}
			else if( (12300 <= secNo) && (secNo <= 12303) )
			{
				isLuaOpen = false;
			}

			if (back_to_tutorial) {
				HomeType = CommonHomeButton.eType.OnlyReturnButton;
			}
			m_HomeBtn.Create(HomeType, GuiCamera);
		
			// The button stays disabled until SetTutorialEnableHomeButton or
			// SetTutorialEnableBackButton enables it again.
			if (false == isLuaOpen) {
				m_HomeBtn.Disable();
			}
		}

		// CreateButtons needs m_UIObj from above and ends in ResetMode, so the list for the
		// initial listMode is built here.
		CreateButtons();

		// Until the intro is finished, only the Present tab stays usable.
		if (false == IntroSequence.CheckFinish()) {
			EnableOnlyOneMode(ListMode.Present);
		}
	}

	private void DeleteOld()
	{
		if (m_PresentList) {
			Destroy(m_PresentList.gameObject);
		}
		if (m_NewsList) {
			Destroy(m_NewsList.gameObject);
		}
		if (m_CommunityHistory) {
			Destroy(m_CommunityHistory.gameObject);
		}
	}
	
	private void CraetePresentList()
	{
		m_PresentList = Instantiate(PresentListPrefab) as InfoBoxPresentList;
		if (m_PresentList) {
			m_PresentList.transform.parent = transform;
			// Btn_04 from the panel is handed to the present list; ResetMode hides it in the other
			// modes.
			m_PresentList.Create(menuInfo, CommonFunc.SearchChild(m_UIObj, "Btn_04"), GuiCamera);
		}
	}

	private void CreateNewsList()
	{
		m_NewsList = Instantiate(NewsListPrefab) as InfoBoxNewsList;
		if (m_NewsList) {
			m_NewsList.transform.parent = transform;
			m_NewsList.Create(GuiCamera);
		}
	}
		
	private void CraeteCommunityHistory()
	{
		m_CommunityHistory = Instantiate(CommunityHistoryPrefab) as InfoBoxCommunityHistory;
		if (m_CommunityHistory) {
			m_CommunityHistory.transform.parent = transform;
			m_CommunityHistory.Create(menuInfo, GuiCamera);
		}
	}
	
	private void CreateButtons()
	{
		// モードボタン
		for (int i = 0; i < (int)ListMode.Max; ++i) {
			GameObject obj = CommonFunc.SearchChild(m_UIObj, s_ModeBtnName[i]);
			if (null == obj) {
				continue;
			}
			// The pressed sprite and the badge start hidden; UpdateItemNum shows the badge once a
			// nonzero count appears.
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Btn_Push02"), false);
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Base_No"), false);
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Text_No"), false);

			m_ModeBtn[i] = new CommonUIButton();
			if (m_ModeBtn[i] == null) {
				continue;
			}
			GameObject hit = CommonFunc.SearchChild(obj, "Btn_Push02");
			m_ModeBtn[i].Create(GuiCamera, hit, null, obj);
			m_ModeBtn[i].PushSE = eCommonSE.Tab;
		}

		Tk2dUtil.SetText(m_ModeBtn[(int)ListMode.News].GetJDGObj(0), "Text_Btn", AllText.GetString(AllText.HomeInfoNews));
		Tk2dUtil.SetText(m_ModeBtn[(int)ListMode.Present].GetJDGObj(0), "Text_Btn", AllText.GetString(AllText.HomeInfoPresent));
		Tk2dUtil.SetText(m_ModeBtn[(int)ListMode.Community].GetJDGObj(0), "Text_Btn01", AllText.GetString(AllText.HomeInfoHistory)[0]);
		Tk2dUtil.SetText(m_ModeBtn[(int)ListMode.Community].GetJDGObj(0), "Text_Btn02", AllText.GetString(AllText.HomeInfoHistory)[1]);

		ResetMode();
	}

	/// <summary>
	/// Greys every other tab to half alpha, covering both its sprites and its text labels, and
	/// disables its button. The chosen tab is left untouched.
	/// </summary>
	private void EnableOnlyOneMode(ListMode mode)
	{
		for (int i = 0; i < (int)ListMode.Max; ++i) {
			if (mode == (ListMode)i) {
				continue;
			}
			GameObject obj = CommonFunc.SearchChild(m_UIObj, s_ModeBtnName[i]);
			if (null == obj) {
				continue;
			}
			string[] targets = { "Btn_Push01", "Icon_Btn" };
			for (int j = 0; j < targets.Length; ++j) {
				GameObject target = CommonFunc.SearchChildNameStrict(obj, targets[j]);
				if (target) {
					Color col = new Color(1f, 1f, 1f, 0.5f);
					Tk2dUtil.SetSpriteColor(target, col);
				}
			}
			string[] btnNames = { "Text_Btn", "Text_Btn01", "Text_Btn02" };
			for (int j = 0; j < btnNames.Length; ++j) {
				GameObject target = CommonFunc.SearchChildNameStrict(obj, btnNames[j]);
				if (target) {
					Color col = new Color(1f, 1f, 1f, 0.5f);
					Tk2dUtil.SetTextColor(target, col);
				}
			}
			if (m_ModeBtn[i] != null) {
				m_ModeBtn[i].Disable();
			}
		}
	}

	private void UpdateItemNum()
	{
		for (int i = 0; i < (int)ListMode.Max; ++i) {
			GameObject obj = CommonFunc.SearchChild(m_UIObj, s_ModeBtnName[i]);
			if (null == obj) {
				continue;
			}
			int num = 0;
			switch ((ListMode)i) {
			case ListMode.News:
				// With the old system, the unread flags in news_data are counted.
				if (menuInfo.use_new_mail_system == 0) {
					for (int k = 0; k < menuInfo.news_data.Length; ++k) {
						if (false == menuInfo.news_data[k].flg_read) {
							++num;
						}
					}
				}
				else {
					// With the new system, mail_list_data is counted only if it exists and is not
					// shorter than the stored unread count. Otherwise the stored count is kept: a
					// stored 5 with a list of 3 keeps 5.
					if (menuInfo.mail_list_data != null && menuInfo.unread_news_num <= menuInfo.mail_list_data.Length) {
						for (int k = 0; k < menuInfo.mail_list_data.Length; ++k) {
							if (false == menuInfo.mail_list_data[k].isRead) {
								++num;
							}
						}
					}
					else {
						num = menuInfo.unread_news_num;
					}
				}
				// The result is written back, so the shared unread count follows the list.
				menuInfo.unread_news_num = num;
				break;
			case ListMode.Present:
				num = menuInfo.present_num;
				break;
			// Community keeps 0, so its badge never shows.
			case ListMode.Community:
				// まだ数ない
				break;
			}
			// The badge is redrawn only when its count changes.
			if (m_ItemNum[i] == num) {
				continue;
			}
			// 変化した
			m_ItemNum[i] = num;
			// 反映
			if (num <= 0) {
				// Zero or a negative count hides the badge; a positive count shows it with the
				// number.
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Base_No"), false);
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Text_No"), false);
			}
			else {
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Base_No"), true);
				CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(obj, "Text_No"), true);
				Tk2dUtil.SetText(obj, "Text_No", num.ToString());
			}
		}
	}

	private void ResetButtons()
	{
		// モードボタン
		for (int i = 0; i < (int)ListMode.Max; ++i) {
			GameObject obj = CommonFunc.SearchChild(m_UIObj, s_ModeBtnName[i]);
			tk2dSprite sprite = CommonFunc.SearchChild(obj, "Btn_Push01").GetComponent<tk2dSprite>();
			string spriteName;
			// The selected tab gets the Btn_Info02 sprite, the others Btn_Info01.
			if (i == (int)listMode) {
				spriteName = "Btn_Info02";
			}
			else {
				spriteName = "Btn_Info01";
			}
			sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
		}
	}

	private void ResetMode()
	{
		ResetButtons();
		// Old lists are destroyed first, so tapping the current tab rebuilds its list from
		// scratch.
		DeleteOld();
		switch (listMode) {
		case ListMode.News:
			CreateNewsList();
			break;
		case ListMode.Present:
			CraetePresentList();
			break;
		case ListMode.Community:
			CraeteCommunityHistory();
			break;
		}
		// Btn_04 belongs to the present list and is hidden in the other modes.
		if (listMode != ListMode.Present) {
			GameObject present_index = CommonFunc.SearchChild(m_UIObj, "Btn_04");
			if (present_index) {
				CommonFunc.SetActiveRecursively(present_index, false);
			}
		}
	}
	
	/// <summary>
	/// Runs every tab button each frame and returns the index of the first hit, or -1. With enable
	/// false the buttons still run Exec, but taps are not checked.
	/// </summary>
	public int UpdateModeButton(bool enable)
	{
		float time = Time.deltaTime;

		for (int i = 0; i < (int)ListMode.Max; ++i) {
			if (m_ModeBtn[i] == null) {
				continue;
			}
			m_ModeBtn[i].Exec(time);
			if (enable) {
				if (m_ModeBtn[i].HitCheck(false) == true) {
					return i;
				}
			}
		}
		return -1;
	}

	private void UpdateHomeButton()
	{
		if (null == m_HomeBtn) {
			return;
		}

		m_HomeBtn.InputCheck();
		// Presses take effect only if the parent object carries HomeMenu.
		GameObject parent = this.gameObject.transform.parent.gameObject;
		HomeMenu menu = parent.GetComponent<HomeMenu>();
		if (null == menu) {
			return;
		}
		// Home advances the intro sequence at PresentBoxToHome before closing; back closes the box
		// and reopens the tutorial.
		if (m_HomeBtn.isPushHome) {
			IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.PresentBoxToHome);

			menu.FinishInfoBox();
		}
		else if (m_HomeBtn.isPushBack) {
			menu.FinishInfoBox();
			menu.OpenTutorial();
		}
	}

	private void AdjustPanel(GameObject obj)
	{
		GameObject mask = CommonFunc.SearchChild(obj, "Mask");
		GameObject message = CommonFunc.SearchChild(obj, "Mask_Black02");
		// Only the z of Mask_Black02 changes, to 0.5; x and y are kept.
		message.transform.localPosition = new Vector3(message.transform.localPosition.x, message.transform.localPosition.y, 0.5f);
	}

	void Update()
	{
		// While the news window is open, the tabs, the home button and the badges are all frozen.
		if (m_NewsList != null && m_NewsList.isOpenNewsWindow) {
			// お知らせウィンドウ表示中はスルー
			return;
		}

		int tap = UpdateModeButton(true);
		if (0 <= tap) {
			// The tapped index is used directly as the new ListMode.
			listMode = (ListMode)tap;
			ResetMode();
		}

		UpdateHomeButton();

		UpdateItemNum();
	}
}
