/*
 * Debug viewer for mentor dialogue: it builds a table of intro messages, each an array of pages,
 * and shows one at a time in a MentorWindow instance. NEXT and PREV buttons in OnGUI move the
 * message index with wraparound. Any change rebuilds the window from the prefab for the new
 * message. The label shows the message index and the window's current page out of that message's
 * page count.
 */
using UnityEngine;

public class DebugMentorWindow : MonoBehaviour {

	public	MentorWindow	MentorWindowPrefab;
	public	Camera			GuiCamera;
	
	private MentorWindow	m_Mentor;
	private int m_MsgIdx;
	/// <summary>
	/// Outer index picks a message and the inner array holds its pages; built once in Start.
	/// </summary>
	private string[][] m_MsgList;
	
	// Use this for initialization
	void Start () {
		m_MsgList = CreateData();
		m_MsgIdx = 0;
		CreateWindow();
	}
	
	void CreateWindow()
	{
		// The previous window is destroyed before a new one is made, so only the newest stays;
		// m_Mentor tests false before the first window exists.
		if(m_Mentor){
			Destroy(m_Mentor.gameObject);
		}
		m_Mentor = Instantiate(MentorWindowPrefab ) as MentorWindow;
		m_Mentor.Create(GuiCamera, m_MsgList[m_MsgIdx]);
		m_Mentor.SetActiveNextButton(true);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	string[][] CreateData()
	{
		// Order here fixes the index shown in the label; a string[] source becomes a one-page
		// message, while a string[][] source keeps the page split IntroText.GetString returns.
		return new string[][]{
			ConvTextArray(IntroText.IntroMentor1),ConvTextArray(IntroText.IntroMentorSelMonster),ConvTextArray(IntroText.IntroDecideMonsterBtn),ConvTextArray(IntroText.IntroMentor2),
			ConvTextArray(IntroText.IntroMentor_MonsterExplain_1),ConvTextArray(IntroText.IntroMentor_MonsterExplain_2),ConvTextArray(IntroText.IntroMentor_MonsterExplain_3),ConvTextArray(IntroText.IntroMentor3),
			ConvTextArray(IntroText.Intro_Nursery_01_A),ConvTextArray(IntroText.Intro_Nursery_01_B),ConvTextArray(IntroText.Intro_PartySet_A),ConvTextArray(IntroText.Intro_PartySet_B),
			ConvTextArray(IntroText.Intro_PartySet_C),ConvTextArray(IntroText.Intro_PartySet_D),ConvTextArray(IntroText.Intro_Nursery_02_A),ConvTextArray(IntroText.Intro_Nursery_02_B),
			ConvTextArray(IntroText.Intro_Nursery_02_C),ConvTextArray(IntroText.Intro_Nursery_02_D),ConvTextArray(IntroText.Intro_Nursery_03_A),ConvTextArray(IntroText.Intro_Adventure_01_A),
			ConvTextArray(IntroText.Intro_Adventure_01_B),ConvTextArray(IntroText.Intro_Adventure_01_C),ConvTextArray(IntroText.Intro_Zako_01_A),ConvTextArray(IntroText.Intro_Zako_01_B),
			ConvTextArray(IntroText.Intro_Adventure_Exp),ConvTextArray(IntroText.Intro_Battle_01_A),ConvTextArray(IntroText.Intro_Battle_01_B),ConvTextArray(IntroText.Intro_Battle_01_C),
			ConvTextArray(IntroText.Intro_Nursery_04_A),ConvTextArray(IntroText.Intro_Nursery_04_B),ConvTextArray(IntroText.Intro_Nursery_04_C),ConvTextArray(IntroText.Intro_Nursery_04_D),
			ConvTextArray(IntroText.Intro_Nursery_05_A),ConvTextArray(IntroText.Intro_Craft_01_Home),ConvTextArray(IntroText.Intro_Craft_01_A),ConvTextArray(IntroText.Intro_Craft_01_B),
			ConvTextArray(IntroText.Intro_Craft_01_C),ConvTextArray(IntroText.Intro_Craft_01_D),ConvTextArray(IntroText.Intro_Craft_01_E),ConvTextArray(IntroText.Intro_Nursery_06_A),
			ConvTextArray(IntroText.Intro_Nursery_06_B),ConvTextArray(IntroText.Intro_Nursery_06_C),ConvTextArray(IntroText.Intro_Nursery_06_D),ConvTextArray(IntroText.Intro_Nursery_07_A),
			ConvTextArray(IntroText.Intro_Adventure_02_A),ConvTextArray(IntroText.Intro_Adventure_02_Start),ConvTextArray(IntroText.Intro_Adventure_02_Zako),ConvTextArray(IntroText.Intro_Adventure_02_B),
			ConvTextArray(IntroText.Intro_Adventure_02_C),ConvTextArray(IntroText.Intro_Battle_02_A),ConvTextArray(IntroText.Intro_Battle_02_B),ConvTextArray(IntroText.Intro_Battle_02_C),
			ConvTextArray(IntroText.Intro_Nursery_08_A),ConvTextArray(IntroText.Intro_Nursery_08_B),ConvTextArray(IntroText.Intro_Nursery_08_C),ConvTextArray(IntroText.Intro_Nursery_08_D),
			ConvTextArray(IntroText.Intro_Nursery_09_A),ConvTextArray(IntroText.Intro_Craft_02_Home),ConvTextArray(IntroText.Intro_Craft_02_A),ConvTextArray(IntroText.Intro_Craft_02_B),
			ConvTextArray(IntroText.Intro_Craft_02_C),ConvTextArray(IntroText.Intro_Nursery_10_A),ConvTextArray(IntroText.Intro_Nursery_10_B),ConvTextArray(IntroText.Intro_Nursery_10_C),
			ConvTextArray(IntroText.Intro_Nursery_10_D),ConvTextArray(IntroText.Intro_Nursery_11_A),ConvTextArray(IntroText.Intro_Equip_01_Home),ConvTextArray(IntroText.Intro_Equip_01_A),
			ConvTextArray(IntroText.Intro_Equip_01_B),ConvTextArray(IntroText.Intro_Equip_01_C),ConvTextArray(IntroText.Intro_Nursery_12_A),ConvTextArray(IntroText.Intro_Nursery_12_B),
			ConvTextArray(IntroText.Intro_Nursery_12_C),ConvTextArray(IntroText.Intro_Nursery_12_D),ConvTextArray(IntroText.Intro_Nursery_13_A),ConvTextArray(IntroText.Intro_Summon_01_Home),
			ConvTextArray(IntroText.Intro_Summon_01_A),ConvTextArray(IntroText.Intro_Summon_01_B),ConvTextArray(IntroText.Intro_Nursery_14_A),ConvTextArray(IntroText.Intro_Nursery_14_B),
			ConvTextArray(IntroText.Intro_Nursery_14_C),ConvTextArray(IntroText.Intro_Nursery_14_D),ConvTextArray(IntroText.Intro_Nursery_15_A),
		};
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width*0.1f, Screen.height*0.5f, Screen.width*0.8f, Screen.height*0.5f));
		float height = Screen.height * 0.1f;
		
		// The index is captured before the buttons run so a change can be detected after the
		// layout area closes.
		int idx = m_MsgIdx;
		// GetPageNow counts from zero, so one is added for display; e.g. the first of three pages
		// reads 1/3.
		int page = m_Mentor.GetPageNow()+1;
		int pageMax = m_MsgList[m_MsgIdx].Length;
		GUILayout.Label("Msg : " + m_MsgIdx.ToString() + "   Page:" + page + "/" + pageMax, GUILayout.Height(height * 1.0f));
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("NEXT", GUILayout.Height(height*2))) {
			m_MsgIdx++;
			// Wraps forward: stepping past the last message returns to 0.
			if( m_MsgList.Length <= m_MsgIdx ){
				m_MsgIdx = 0;
			}
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("PREV", GUILayout.Height(height*2))) {
			m_MsgIdx--;
			// Wraps backward: 0 minus one becomes Length - 1, the last message.
			if( 0 > m_MsgIdx ){
				m_MsgIdx = m_MsgList.Length-1;
			}
		}
		GUILayout.EndArea();
		// The window is rebuilt only when a button changed the index; a fresh instance is created
		// for the new message.
		if( idx != m_MsgIdx ){
			CreateWindow();
		}
	}
	
	/// <summary>
	/// Wraps the single string from IntroText.GetString into a one-page array.
	/// </summary>
	string[] ConvTextArray( string[] text )
	{
		return new string[]{IntroText.GetString( text )};
	}

	/// <summary>
	/// The string[] that IntroText.GetString returns is used as the page list as is.
	/// </summary>
	string[] ConvTextArray( string[][] text )
	{
		return IntroText.GetString( text );
	}
}
