/// <summary>
/// Drives a message window built from parts assigned in the scene: a text box, a frame sized to the
/// text's line count, a layout object and a button row. An Initialize call lays out the text, frame
/// and buttons. ReqOpen or ReqClose then record a requested state, which Update applies on the next
/// frame by showing or hiding all parts. Button presses are polled on demand through
/// GetPushedBtnIdx, which also remembers the last press.
/// </summary>
public class MsgWindowCtrl : UnityEngine.MonoBehaviour {
	public TextBox TextBoxObj;
	public WindowFrame WindowFrameObj;
	public UnityEngine.GameObject WindowLayout;
	public WindowButton WindowBtn;
	
	private WindowManage.eMode m_Mode;
	private int m_LatestPushedBtn = -1;
	
	private eState m_State;
	private eState m_StateReq;
	private bool m_Initialize;
	private bool m_Active;

	private enum eState {
		Off,
		On
	};

	public bool Initialize(string text, TextBox.eAnchorType anchorType) {
		bool isActive = m_Active;  // 入る前の（ひとつ前の）表示状態を記憶しておく
		if (!isActive) {
			// Parts are shown while they are laid out, then hidden again afterwards if the window
			// was closed before the call.
			SetActive(true);
		}
		
		if (!TextBoxObj.Initialize(text, anchorType)) {
			return false;
		}
		int viewLine = TextBoxObj.GetLineNum();
		if (0 >= viewLine) {
			return false;
		}
		if (!WindowFrameObj.Initialize(viewLine)) {
			return false;
		}
		
		if (!isActive) {
			SetActive(false);
		}

		m_LatestPushedBtn = -1;
		m_Mode = WindowManage.eMode.Normal;
		m_Initialize = true;
		
		return true;
	}
	
	public bool Initialize(string text, TextBox.eAnchorType anchorType, string[] btnText, UnityEngine.Camera guiCamera) {
		bool isActive = m_Active;  // 入る前の（ひとつ前の）表示状態を記憶しておく
		if (!isActive) {
			SetActive(true);
		}
		
		if (!TextBoxObj.Initialize(text, anchorType)) {
			return false;
		}
		int viewLine = TextBoxObj.GetLineNum();
		if (0 >= viewLine) {
			return false;
		}
		
		int newNum = 0;
		// Offset count for the text: 0 with no buttons, 1 for one or two buttons, otherwise the
		// button count (for example, 3 buttons give 3).
		if (0 < btnText.Length) {
			if (3 > btnText.Length) {
				newNum = 1;
			} else {
				newNum = btnText.Length;
			}
		}
		TextBoxObj.SetPosCorrect(newNum);
		
		// Two extra lines make room for the button row, plus two more per button beyond the first
		// once there are three or more. For example, 3 text lines and 3 buttons give 3+2+4 = 9.
		viewLine += 2;
		if (2 < btnText.Length) {
			viewLine += (btnText.Length - 1) * 2;
		}
		
		if (!WindowFrameObj.Initialize(viewLine)) {
			return false;
		}
		
		// Buttons are placed half the frame height below the text box; with 9 lines that is 4.5
		// line heights down.
		float halfViewLine = viewLine * 0.5f;
		
		UnityEngine.Vector3 pos = TextBoxObj.transform.position;
		pos.y -= TextBoxObj.GetLineHeight() * halfViewLine;
		
		if (!WindowBtn.Initialize(btnText, guiCamera, pos)) {
			return false;
		}
		
		if (!isActive) {
			SetActive(false);
		}

		m_LatestPushedBtn = -1;
		m_Mode = WindowManage.eMode.Button;
		m_Initialize = true;
		
		return true;
	}

	/// <summary>
	/// ウインドウの文字列をクリアします。
	/// </summary>
	public void ClearText()
	{
		TextBoxObj.ClearText();
		WindowBtn.Clear();

		// With initialization cleared, ReqOpen and ReqClose return false until Initialize runs
		// again.
		m_Initialize = false;
	}

	public bool ReqOpen() {
		if (!m_Initialize) {
			return false;
		}
		
		m_StateReq = eState.On;
		
		return true;
	}
	
	public bool ReqClose() {
		if (!m_Initialize) {
			return false;
		}
		// ClearText resets m_Initialize, so a second ReqClose returns false until the window is
		// initialized again.
		ClearText();
		WindowBtn.Clear();
		
		m_Mode = WindowManage.eMode.None;
		m_StateReq = eState.Off;
		
		return true;
	}
	
	public int GetPushedBtnIdx() {
		if (WindowBtn == null) {
			return -1;
		}
		
		// Polls the button row at the time of the call. A negative result means no press, and only
		// non-negative results update the latest index.
		int pushedBtn = WindowBtn.CheckBtnOn();
		if (0 <= pushedBtn) {
			m_LatestPushedBtn = pushedBtn;
		}
		return pushedBtn;
	}
	
	public WindowManage.eMode GetMode()
	{
		return m_Mode;
	}
	
	public int GetLatestPushedBtnIdx()
	{
		return m_LatestPushedBtn;
	}

	public bool isActive {
		get {
			return m_Active;
		}
	}

	private void Start(){
		SetActive(false);
	}
	
	private void Update(){
		//UI画面等のつなぎ
		switch (m_State){
		case eState.Off:
			if( m_State != m_StateReq ){
				//なんかのオープンリクエストあり
				SetActive(true);
				m_State = m_StateReq;
			}
			break;
		case eState.On:
			if( m_State != m_StateReq ){
				//なんかのクローズリクエストあり
				SetActive(false);
				m_State = m_StateReq;
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows or hides every part that is assigned. The text box and frame go through
	/// CommonFunc.SetActive, while the layout and buttons use the recursive helper.
	/// </summary>
	private void SetActive(bool flag) {
		if (TextBoxObj != null) {
			CommonFunc.SetActive(TextBoxObj.gameObject, flag);
		}
		
		if (WindowFrameObj != null) {
			CommonFunc.SetActive(WindowFrameObj.gameObject, flag);
		}

		if (WindowLayout != null) {
			CommonFunc.SetActiveRecursively(WindowLayout.gameObject, flag );
		}
		
		if (WindowBtn != null) {
			CommonFunc.SetActiveRecursively(WindowBtn.gameObject, flag );
		}

		m_Active = flag;
	}
}
