//=============================================================================
// HomeMenu Intro Control
//		ホームメニューのチュートリアルコントロール
//															Data:2014/04/21
//=============================================================================
using UnityEngine;

//##################################################################
// Data
//##################################################################
public class HomeMenuIntroCtrl : MonoBehaviour
{
	#region DATA
	/// <summary>
	/// Chooses which HomeMenu input mode UpdateMenu applies for a step. The six Only* values also
	/// make UpdateMentorWindowLastPage add an arrow and a new marker to the one enabled button.
	/// MenuOut moves the menu out instead of changing its input.
	/// </summary>
	private enum MenuButtonType {
		OnlyTutorial,    // チュートリアルへ誘導するためのメニューだけタッチ出来る
		OnlyParty,          // パーティメニューだけタッチ出来る
		OnlyQuest,           // クエストメニューだけタッチ出来る
		OnlyCraft,            // クラフトメニューだけタッチ出来る
		OnlyEquip,            // 装備メニューだけタッチ出来る
		OnlySummon,       // 召喚メニューだけタッチ出来る
		AllDisable,        // メニューはタッチ出来ない
		AllEnable,         // メニューはタッチ出来る
		MenuOut,          // 退場演出
	} ;
	
	/// <summary>
	/// Chooses which MentorWindow placement call OpenMentorWindow makes.
	/// </summary>
	private enum WindowPos {
		Top,       // TOP
		Middle,   // 中央
		Bottom,   // Bottom
	} ;
	
	/// <summary>
	/// One tutorial step, found by intro_seq. A null windowMsg means no mentor window opens for
	/// that step, but the step's button mode and home-button flag are still applied.
	/// </summary>
	private class Data {
		public int intro_seq;
		public MenuButtonType menuButtonType;
		public string[] windowMsg;   //!< Windowの表示テキスト
		public bool enableWindowNextButton;  // WindowのNextボタン
		public WindowPos windowPos;
		public bool enableTutorialHomeButton;
		
		public Data(int _intro_seq, MenuButtonType _menuButtonType, string[] _windowMsg, bool _enableWindowNextButton, WindowPos _windowPos, bool _enableTutorialHomeButton) {
			intro_seq = _intro_seq;
			menuButtonType = _menuButtonType;
			windowMsg = _windowMsg;
			enableWindowNextButton = _enableWindowNextButton;
			windowPos = _windowPos;
			enableTutorialHomeButton = _enableTutorialHomeButton;
		}
	} ;
	
	/// <summary>
	/// Static, so every instance shares it. The first Awake builds it and later instances reuse it.
	/// </summary>
	private static Data[] s_Data = null;
	#endregion
	
	public MentorWindow	MentorWindowPrefab;
	/// <summary>
	/// The window for the current step. Clear destroys it on every step change, and
	/// UpdateMentorWindowPageEnd destroys it at step 12400.
	/// </summary>
	private MentorWindow m_Mentor;
	private Camera m_Camera;
	/// <summary>
	/// Write-only. OpenMentorWindow passes it to MentorWindow.Create, so it must be set before the
	/// first step that has text.
	/// </summary>
	public Camera guiCamera {
		set {
			m_Camera = value;
		}
	}
	/// <summary>
	/// Step table. In most ids the last two digits number sub-steps of one group, for example 10100
	/// to 10104. 10104 has no text, so it only disables the menu. 12400 is the only entry with
	/// MenuOut and with the close-button flag set. Some ids reuse the same text, such as 10400,
	/// 10500 and 10600.
	/// </summary>
	private Data[] CreateData() {
		return new Data[] {
			new Data(10000, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_01_A), false, WindowPos.Top, false),
			new Data(10001, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_01_B), false, WindowPos.Top, false),
			new Data(10100, MenuButtonType.OnlyParty, ConvTextArray(IntroText.Intro_PartySet_A), false, WindowPos.Top, false),
			new Data(10101, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_PartySet_B), false, WindowPos.Middle, false),
			new Data(10102, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_PartySet_C), false, WindowPos.Bottom, false),
			new Data(10103, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_PartySet_D), false, WindowPos.Bottom, false),
			new Data(10104, MenuButtonType.AllDisable, null, false, WindowPos.Top, false),
			new Data(10200, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_02_A), false, WindowPos.Middle, false),
			new Data(10201, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_02_B), false, WindowPos.Top, false),
			new Data(10202, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_02_C), false, WindowPos.Bottom, false),
			new Data(10203, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_02_D), false, WindowPos.Bottom, true),
			new Data(10300, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_03_A), false, WindowPos.Top, false),
			new Data(10400, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_01_A), false, WindowPos.Top, false),
			new Data(10500, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_01_A), false, WindowPos.Top, false),
			new Data(10600, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_01_A), false, WindowPos.Top, false),
			new Data(10700, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_04_A), false, WindowPos.Middle, false),
			new Data(10701, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_04_B), false, WindowPos.Top, false),
			new Data(10702, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_04_C), false, WindowPos.Bottom, false),
			new Data(10703, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_04_D), false, WindowPos.Bottom, false),
			new Data(10800, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_05_A), false, WindowPos.Top, false),
			new Data(10900, MenuButtonType.OnlyCraft, ConvTextArray(IntroText.Intro_Craft_01_Home), false, WindowPos.Middle, false),
			new Data(11000, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_06_A), false, WindowPos.Middle, false),
			new Data(11001, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_06_B), false, WindowPos.Top, false),
			new Data(11002, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_06_C), false, WindowPos.Bottom, false),
			new Data(11003, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_06_D), false, WindowPos.Bottom, false),
			new Data(11100, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_07_A), false, WindowPos.Top, false),
			new Data(11200, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_02_A), false, WindowPos.Top, false),
			new Data(11201, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_02_A), false, WindowPos.Top, false),
			new Data(11202, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_02_A), false, WindowPos.Top, false),
			new Data(11300, MenuButtonType.OnlyQuest, ConvTextArray(IntroText.Intro_Adventure_02_A), false, WindowPos.Top, false),
			new Data(11400, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_08_A), false, WindowPos.Middle, false),
			new Data(11401, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_08_B), false, WindowPos.Top, false),
			new Data(11402, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_08_C), false, WindowPos.Bottom, false),
			new Data(11403, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_08_D), false, WindowPos.Bottom, false),
			new Data(11500, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_09_A), false, WindowPos.Top, false),
			new Data(11600, MenuButtonType.OnlyCraft, ConvTextArray(IntroText.Intro_Craft_02_Home), false, WindowPos.Middle, false),
			new Data(11700, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_10_A), false, WindowPos.Middle, false),
			new Data(11701, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_10_B), false, WindowPos.Top, false),
			new Data(11702, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_10_C), false, WindowPos.Bottom, false),
			new Data(11703, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_10_D), false, WindowPos.Bottom, false),
			new Data(11800, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_11_A), false, WindowPos.Top, false),
			new Data(11900, MenuButtonType.OnlyEquip, ConvTextArray(IntroText.Intro_Equip_01_Home), false, WindowPos.Middle, false),
			new Data(12000, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_12_A), false, WindowPos.Middle, false),
			new Data(12001, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_12_B), false, WindowPos.Top, false),
			new Data(12002, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_12_C), false, WindowPos.Bottom, false),
			new Data(12003, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_12_D), false, WindowPos.Bottom, false),
			new Data(12100, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_13_A), false, WindowPos.Top, false),
			new Data(12200, MenuButtonType.OnlySummon, ConvTextArray(IntroText.Intro_Summon_01_Home), false, WindowPos.Middle, false),
			new Data(12300, MenuButtonType.OnlyTutorial, ConvTextArray(IntroText.Intro_Nursery_14_A), false, WindowPos.Middle, false),
			new Data(12301, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_14_B), false, WindowPos.Top, false),
			new Data(12302, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_14_C), false, WindowPos.Bottom, false),
			new Data(12303, MenuButtonType.AllDisable, ConvTextArray(IntroText.Intro_Nursery_14_D), false, WindowPos.Bottom, false),
			new Data(12400, MenuButtonType.MenuOut, ConvTextArray(IntroText.Intro_Nursery_15_A), true, WindowPos.Middle, false),
		} ;
	}
	/// <summary>
	/// Wraps the single string from IntroText.GetString in a one-element array. That gives a
	/// one-page window, so OpenMentorWindow's has_msg is false and the next button is hidden.
	/// </summary>
	private string[] ConvTextArray(string[] text) {
		string[] res = new string[] {
			IntroText.GetString(text),
		} ;
		return res;
	}
	/// <summary>
	/// Takes the jagged form, one inner array per page, and returns whatever page array
	/// IntroText.GetString produces.
	/// </summary>
	private string[] ConvTextArray(string[][] text) {
		return IntroText.GetString(text);
	}
	/// <summary>
	/// Makes the last-page actions run only once per step. UpdateSeqNumber clears it on each step
	/// change.
	/// </summary>
	private bool m_UpdatedLastPage = false;
	private void Awake() {
		if(s_Data == null) {
			s_Data = CreateData();
		}
		m_UpdatedLastPage = false;
	}
	
	private void Start() {
		// Lets a step change take effect as soon as IntroSequence reports it, rather than waiting
		// for the next Update poll.
		IntroSequence.AddChangeListener(new IntroSequence.StateChangeListener(SeqChangeListener));
	}
	
	private void OnDestroy() {
		// A new delegate over the same instance and method compares equal to the one registered in
		// Start.
		IntroSequence.DecChangeListener(new IntroSequence.StateChangeListener(SeqChangeListener));
	}
	
	/// <summary>
	/// The passed number is only compared. UpdateSeqNumber reads the current number from
	/// IntroSequence again before applying anything.
	/// </summary>
	private void SeqChangeListener(int seq_no) {
		if(m_SeqNo != seq_no) {
			UpdateSeqNumber();
		}
	}
	/// <summary>
	/// -1 means no step has been applied yet. The first UpdateSeqNumber applies any other number,
	/// and UpdateMenu treats -1 as "no previous step".
	/// </summary>
	private int m_SeqNo = -1;
	/// <summary>
	/// The step is refreshed before the window checks, so those checks run against the current
	/// step.
	/// </summary>
	private void Update() {
		UpdateSeqNumber();
		UpdateMentorWindow();
	}
	private void UpdateSeqNumber() {
		int next_seq = IntroSequence.GetSequenceNo();
		if(m_SeqNo != next_seq) {
			// UpdateMenu runs before m_SeqNo is assigned because it reads m_SeqNo as the previous
			// step when deciding on MenuOut.
			UpdateMenu(next_seq);
			m_SeqNo = next_seq;
			m_UpdatedLastPage = false;
		}
	}
	/// <summary>
	/// Linear search that returns the first matching entry. It returns null when the number is not
	/// in the table, for example a negative one, and UpdateMenu then only clears the window.
	/// </summary>
	private Data GetData(int seq_no) {
		if(s_Data == null) {
			Debug.Log("Data is null ");
			return null;
		}
		for(int i = 0; i < s_Data.Length; ++ i) {
			if(seq_no == s_Data[i].intro_seq) {
				
				return s_Data[i];
			}
		}
		return null;
	}
	private void UpdateMentorWindow() {
		if(null == m_Mentor) {
			return;
		}
		// The page-end check runs first; at step 12400 it finishes the intro and destroys the
		// window.
		UpdateMentorWindowPageEnd();
		UpdateMentorWindowLastPage();
	}
	/// <summary>
	/// Runs every frame while the window reports page end. Only step 12400 has an action: it tells
	/// HomeMenu the intro is finished and removes the window.
	/// </summary>
	private void UpdateMentorWindowPageEnd() {
		if(false == m_Mentor.IsPageEnd()) {
			return;
		}
		// HomeMenu must sit on the same GameObject; without it both window checks do nothing.
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		int seq_no = m_SeqNo;
		switch(seq_no) {
		// チュートリアルボタン演出開始
		case 12400:
			home_menu.FinishIntroSequence();
			Object.Destroy(m_Mentor.gameObject);
			break;
		}
	}
	/// <summary>
	/// Runs once per step, when the window first reaches its last page. It shows the step-specific
	/// hint, removes the dark background, then highlights the single enabled menu button. For
	/// example, 10101 points at the main card, while 10100 (OnlyParty) gets the arrow and new
	/// marker on the party button.
	/// </summary>
	private void UpdateMentorWindowLastPage() {
		if(false == m_Mentor.IsPageLast()) {
			return;
		}
		if(m_UpdatedLastPage) {
			return;
		}
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		
		int seq_no = m_SeqNo;
		switch(seq_no) {
		// 戻るボタン
		case 10203:
		case 10703:
		case 11003:
		case 11403:
		case 11703:
		case 12003:
			home_menu.infoBox.SetTutorialEnableBackButton();
			break;
		// ホームボタン
		case 12303:
			home_menu.infoBox.SetTutorialEnableHomeButton();
			break;
		// パーティ切り替え
		case 10101:
			home_menu.homePartyMenu.SetTutorialArrowMainCard();
			break;
		// プレゼントボタン
		case 10202:
		case 10702:
		case 11002:
		case 11402:
		case 11702:
		case 12002:
		case 12302:
			home_menu.infoBox.SetTutorialArrowPresent();
			break;
		}
		// 背景除去
		if(null != m_Mentor) {
			// Undoes the 0.75 darkening that UpdateMenu adds at steps 10101 and 10202. It is
			// called for every step.
			m_Mentor.HideBlackBg();
		}
		
		// Menuボタン演出開始
		Data data = GetData(m_SeqNo);
		if(null != data) {
			switch(data.menuButtonType) {
			case MenuButtonType.OnlyTutorial:
			case MenuButtonType.OnlyParty:
			case MenuButtonType.OnlyQuest:
			case MenuButtonType.OnlyCraft:
			case MenuButtonType.OnlyEquip:
			case MenuButtonType.OnlySummon:
				home_menu.SetEnableMenuOneButtonArrow();
				home_menu.SetEnableMenuOneButtonNew();
				break;
			}
		}
		// Set even when no case matched, so the switch is not re-run on later frames of the same
		// step.
		m_UpdatedLastPage = true;
	}
	private void UpdateMenu(int seq_no) {
		// Captured before UpdateSeqNumber overwrites m_SeqNo, so it still holds the previous step,
		// or -1 on the first one.
		int pre_seq = m_SeqNo;
		if(0 > seq_no) {
			Clear();
		}
		
		// Runs for every step change, so the old window is removed even when the new step has no
		// table entry.
		Clear();
		Data data = GetData(seq_no);
		
		
		if(null != data) {
			// ボタンの入力設定
			switch(data.menuButtonType) {
			case MenuButtonType.OnlyTutorial:
				SetMenuInputEnableOnlyTutorial();
				break;
			case MenuButtonType.OnlyParty:
				SetMenuInputEnableOnlyParty();
				break;
			case MenuButtonType.OnlyQuest:
				SetMenuInputEnableOnlyAdv();
				break;
			case MenuButtonType.OnlyCraft:
				SetMenuInputEnableOnlyCraft();
				break;
			case MenuButtonType.OnlyEquip:
				SetMenuInputEnableOnlyEquip();
				break;
			case MenuButtonType.OnlySummon:
				SetMenuInputEnableOnlySummon();
				break;
			case MenuButtonType.AllEnable:
				SetMenuInputEnable(true);
				break;
			case MenuButtonType.AllDisable:
				SetMenuInputEnable(false);
				break;
			case MenuButtonType.MenuOut:
				// Moves the menu out only when 12400 is reached from an earlier step in this
				// instance. If 12400 is the first step seen, pre_seq is -1 and the menu stays in
				// place.
				if(0 <= pre_seq) {
					SetMenuOut();
				}
				break;
			}
			// チュートリアルウインドウ
			if(null != data.windowMsg) {
				// テキスト設定
				OpenMentorWindow(data.windowMsg, data.enableWindowNextButton, data.windowPos);
				// 事前に背景を暗くする
				if(null != m_Mentor) {
					// These two steps darken the screen while the text is read.
					// UpdateMentorWindowLastPage lifts it at the last page.
					if(seq_no == 10101 || seq_no == 10202) {
						m_Mentor.ShowBlackBg(0.75f);
					}
				}
			}
			// Only 10203 passes true. Every other step with an entry passes false, which turns the
			// tutorial home button off again.
			SetTutorialHomeButton(data.enableTutorialHomeButton);
		}
	}
	/// <summary>
	/// Destroy is deferred by Unity and the field is left as is. Unity's null check reports it as
	/// null once destruction is done.
	/// </summary>
	private void Clear() {
		if(null != m_Mentor) {
			Object.Destroy(m_Mentor.gameObject);
		}
	}
	private void OpenMentorWindow(string[] str, bool isCloseButton, WindowPos pos) {
		// With two or more pages the next button is shown. A single page, as
		// ConvTextArray(string[]) produces, hides it.
		bool has_msg = (2 <= str.Length);
		m_Mentor = Instantiate(MentorWindowPrefab) as MentorWindow;
		m_Mentor.transform.parent = this.transform;
		m_Mentor.Create(m_Camera, str);
		m_Mentor.SetActiveNextButton(has_msg);
		
		// True only for 12400: its next button becomes a close button. All other windows block
		// other input until every page is read and hide the next button on the last page.
		if(isCloseButton) {
			m_Mentor.ChangeNextButtonText_Close();
		} else {
			m_Mentor.StopOtherInput_AllPageRead();
			m_Mentor.SetNextButton_LastPageHide();
		}
		
		// The local position taken after parenting is written back after the placement call, as
		// the existing note describes.
		Vector3 pos_save = m_Mentor.transform.localPosition;
		// 各種設定
		switch(pos) {
		case WindowPos.Top:
			m_Mentor.SetWindowPos_Upper();
			break;
		case WindowPos.Middle:
			m_Mentor.SetWindowPos_Center();
			break;
		case WindowPos.Bottom:
			m_Mentor.SetWindowPos_Lower();
			break;
		}
		// Z座標は戻す
		m_Mentor.transform.localPosition = pos_save;
	}
	
	/// <summary>
	/// This and the following wrappers look up HomeMenu each time and do nothing when it is absent.
	/// </summary>
	private void SetMenuInputEnable(bool flag) {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnable(flag);
	}
	
	private void SetMenuOut() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetOutPos();
	}
	private void SetMenuInputEnableOnlyTutorial() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlyTutorial();
	}
	private void SetMenuInputEnableOnlyParty() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlyParty();
	}
	
	private void SetMenuInputEnableOnlyAdv() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlyAdv();
	}
	
	private void SetMenuInputEnableOnlyCraft() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlyCraft();
	}
	
	private void SetMenuInputEnableOnlyEquip() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlyEquip();
	}
	
	private void SetMenuInputEnableOnlySummon() {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		home_menu.SetMenuInputEnableOnlySummon();
	}
	/// <summary>
	/// Does nothing when either HomeMenu or its tutorial is missing.
	/// </summary>
	private void SetTutorialHomeButton(bool enable) {
		HomeMenu home_menu = gameObject.GetComponent<HomeMenu>();
		if(null == home_menu) {
			return;
		}
		Tutorial tutorial = home_menu.tutorial;
		if(null == tutorial) {
			return;
		}
		tutorial.EnableHomeButton(enable);
	}
}
