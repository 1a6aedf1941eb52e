/*
 * Builds a scrollable list of invitation panels, one per profile, under a header titled with the
 * quest-invite text. Init must run before Start, because Start sizes the panel array from the
 * profile list; without Init the list stays empty. Start also adds a CommonFlick component whose
 * scroll limits come from the profile count. Each frame, Update moves the panel root to follow the
 * flick position. DecRequest records the chosen user and disables every panel's button, and
 * GetResultUserID reports that choice.
 */
using UnityEngine;

public class HostList : MonoBehaviour {
	public GameObject HeaderPrefab;
	public HostListPanel PanelPrefab;
	
	/// <summary>
	/// Vertical step between panels in list units. Negating it gives the positive 0.2 used for the
	/// flick's offset and scroll-range maths.
	/// </summary>
	private const float ADD_CHILD_OFFSET = -0.2f;
	
	UserProfile[] m_ProfileList = new UserProfile[0];
	Camera m_GuiCamera = null;
	
	HostListPanel[] m_Panel = null;
	GameObject m_PanelRoot = null;
	/// <summary>
	/// Stays -1 until DecRequest stores a user ID, so -1 means no choice yet.
	/// </summary>
	int m_ResultUserID = -1;

	CommonFlick flick = null;
	CommonUIScrollBar scrollBar;

	public void Init(Camera in_GuiCamera, UserProfile[] in_ProfileList) {
		m_GuiCamera = in_GuiCamera;
		m_ProfileList = in_ProfileList;
	}

	// Use this for initialization
	void Start () {
		
		GameObject obj = Instantiate(HeaderPrefab) as GameObject;
		obj.transform.parent = transform;
		tk2dTextMesh txt = obj.GetComponentInChildren<tk2dTextMesh>();
		if(null != txt)
		{
			txt.text = AllText.GetString( AllText.QuestInviteTitle );
			txt.Commit();
		}
		
		// Panels go under their own empty root, so scrolling moves only that root and the header
		// stays fixed.
		m_PanelRoot = new GameObject();
		m_PanelRoot.name = "PanelRoot";
		m_PanelRoot.transform.parent = transform;
		m_PanelRoot.transform.localPosition = Vector3.zero;
		
		int panelNum = m_ProfileList.Length;
		m_Panel = new HostListPanel[panelNum];
		for(int i = 0; i < panelNum; ++i)
		{
			m_Panel[i] = Instantiate(PanelPrefab) as HostListPanel;
			m_Panel[i].transform.parent = m_PanelRoot.transform;
			// Each panel gets its index, its profile and the GUI camera.
			m_Panel[i].Create(i, m_ProfileList[i], m_GuiCamera);
		}
		//スクロールビュー・フリック処理
		var num = m_ProfileList.Length;
		
		flick = gameObject.AddComponent<CommonFlick>();
		flick.SetRect( 0f, 0.13f, 1f, 1f );
		flick.posToOfsY = -ADD_CHILD_OFFSET;
		// Number of rows beyond what one screen of 1.0 holds: the profile count minus one divided
		// by the 0.2 step, truncated to an int.
		flick.listOfsYMax = num - (int)(1.0f / (-ADD_CHILD_OFFSET));
		
		// Scroll extent is 0.2 per row minus the 1.67 of visible height, passed through ReturnBig
		// with 0. For example, 12 rows give 2.4 - 1.67 = 0.73.
		flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig(0.0f, ((-ADD_CHILD_OFFSET) * (num)) - (1.0f + 0.67f)));
	}
	
	public void DecRequest(int in_UserID) {
		m_ResultUserID = in_UserID;
		int panelNum = m_Panel.Length;
		for(int i = 0; i < panelNum; ++i) {
			m_Panel[i].SetButtonEnableFlag(false);
		}
	}
	
	public int GetResultUserID() {
		return m_ResultUserID;
	}
	
	// Update is called once per frame
	void Update () {
		if(null != flick){
			//フリック入力の更新
			flick.InputCheck();
			
			Vector3 listPos = m_PanelRoot.transform.localPosition;
			// 0.25 is the list's resting Y. The flick offset is added to it each frame rather than
			// accumulated.
			listPos.y = 0.25f + flick.pos.y;
			
			m_PanelRoot.transform.localPosition = listPos;
		}
	}
}
