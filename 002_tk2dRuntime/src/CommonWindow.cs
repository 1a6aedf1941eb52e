/// <summary>
/// Builds a modal window from two prefabs instantiated under this object: a frame, and a parts
/// layer that holds the message text and up to three button slots. It then reports which button the
/// player pressed. One of the Initialize methods must run first; each one creates the objects,
/// fills in the text, sets the mode and leaves the window closed. ReqOpen and ReqClose only record
/// a requested state, and Update applies it on the next frame by flipping the isActive flag, then
/// ticks every button and records hits. Callers read GetPushedBtnIdx for this frame's press and
/// GetLatestPushedBtnIdx for the last press seen.
/// </summary>
public class CommonWindow : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject Prefab_WindowA;
	public UnityEngine.GameObject Prefab_WindowC;
	public UnityEngine.GameObject Prefab_WindowAPlus01;
	public UnityEngine.GameObject Prefab_WindowAPlus05;
	public UnityEngine.GameObject Prefab_WindowCPlus07;
	public UnityEngine.GameObject Prefab_WindowCPlus08;
	
	private UnityEngine.GameObject m_BaseWindow;
	private UnityEngine.GameObject m_Parts;
	private CommonUIButton[] m_Btn;
	
	/// <summary>
	/// Current open state, which Update moves to m_StateReq one frame after a request.
	/// </summary>
	private eState m_State;
	private eState m_StateReq;
	private bool m_Initialize;
	private bool m_Active;
	
	private WindowManage.eMode m_Mode;
	/// <summary>
	/// Stays -1 until a button is hit. Unlike m_NowPushedBtn it is not cleared each frame; only an
	/// Initialize call resets it.
	/// </summary>
	private int m_LatestPushedBtn = -1;
	private int m_NowPushedBtn = -1;

	private enum eState {
		Off,
		On
	};

	public bool Initialize(string text) {
		// Text-only window: no buttons are created, so Update returns before polling any.
		if (!InitBase(Prefab_WindowA, Prefab_WindowAPlus05, text)) {
			return false;
		}
		m_NowPushedBtn   = -1;
		m_LatestPushedBtn = -1;
		m_Mode           = WindowManage.eMode.Normal;
		m_Initialize      = true;
		
		SetActive(false);
		
		m_State     = eState.Off;
		m_StateReq  = eState.Off;
		
		return true;
	}

	public bool Initialize(string text, string[] btnText, UnityEngine.Camera guiCamera, bool isBig=false) {
		if (null == btnText) {
			return false;
		}
		int btnNum = btnText.Length;
		if (0 >= btnNum) {
			return false;
		}
		// Sized to the caller's count, but ChangeBtnTextCore fills at most the three slots in the
		// parts prefab. Unfilled entries stay null and Update skips them.
		m_Btn = new CommonUIButton[btnNum];

		UnityEngine.GameObject prefabBase = Prefab_WindowA;
		UnityEngine.GameObject prefabPlus = Prefab_WindowAPlus01;
		if (isBig) {
			prefabBase = Prefab_WindowC;
			prefabPlus = Prefab_WindowCPlus08;
		}

		// With three or more buttons the large C layout is used whatever isBig says, and all three
		// slots are shown.
		if (2 < btnNum) {
			//ボタン3個以上
			if (!InitBase(Prefab_WindowC, Prefab_WindowCPlus07, text)) {
				return false;
			}
			bool[] onFlag = { true, true, true };
			ChangeBtnTextCore(guiCamera, onFlag, btnText);
		} else if (2 == btnNum) {
			//ボタン2個
			if (!InitBase(prefabBase, prefabPlus, text)) {
				return false;
			}
			// Two buttons use the second and third slots, so btnText[0] goes on Btn_02 and
			// btnText[1] on Btn_03.
			bool[] onFlag = { false, true, true };
			ChangeBtnTextCore(guiCamera, onFlag, btnText);
		} else {
			//ボタン1個
			if (!InitBase(prefabBase, prefabPlus, text)) {
				return false;
			}
			bool[] onFlag = { true, false, false };
			ChangeBtnTextCore(guiCamera, onFlag, btnText);
		}
		m_NowPushedBtn    = -1;
		m_LatestPushedBtn = -1;
		m_Mode            = WindowManage.eMode.Button;
		m_Initialize      = true;

		SetActive(false);
		
		m_State     =  eState.Off;
		m_StateReq  =  eState.Off;
		
		return true;
	}
	
	public bool InitializeYesNoC(string text, string[] btnText, UnityEngine.Camera guiCamera) {
		if (null == btnText) {
			return false;
		}
		int btnNum = btnText.Length;
		if (0 >= btnNum) {
			return false;
		}
		m_Btn = new CommonUIButton[btnNum];
		
		// Same layout as the two-button case with the C prefabs, but the mode is set to Normal
		// rather than Button.
		if (!InitBase(Prefab_WindowC, Prefab_WindowCPlus08, text)) {
			return false;
		}
		bool[] onFlag = { false, true, true };
		ChangeBtnTextCore(guiCamera, onFlag, btnText);
		
		m_NowPushedBtn    = -1;
		m_LatestPushedBtn = -1;
		m_Mode            = WindowManage.eMode.Normal;
		m_Initialize      = true;
		
		SetActive(false);
		
		m_State     = eState.Off;
		m_StateReq  = eState.Off;
		
		return true;
	}
	
	public bool ReqOpen() {
		if (!m_Initialize) {
			return false;
		}
		
		m_StateReq = eState.On;
		return true;
	}
	
	public bool ReqClose() {
		// Destroys both instantiated objects and drops the buttons, so text and buttons come back
		// only through another Initialize call. Update turns isActive off on the next frame if it
		// was on.
		if (m_BaseWindow != null) {
			UnityEngine.Object.Destroy(m_BaseWindow);
			m_BaseWindow = null;
		}
		
		if (m_Parts) {
			UnityEngine.Object.Destroy(m_Parts);
			m_Parts = null;
		}

		if (null != m_Btn) {
			for (int i = 0; i < m_Btn.Length; ++i) {
				m_Btn[i] = null;
			}
			m_Btn = null;
		}
		
		m_Mode = WindowManage.eMode.None;
		m_StateReq = eState.Off;
		
		return true;
	}
	
	public WindowManage.eMode GetMode() {
		return m_Mode;
	}
	
	public int GetLatestPushedBtnIdx() {
		return m_LatestPushedBtn;
	}
	
	public int GetPushedBtnIdx() {
		return m_NowPushedBtn;
	}

	/// <summary>
	/// 指定したインデックスのボタンを無効化
	/// </summary>
	/// <param name="index">何番目のボタンか</param>
	public void SetButtonDisable(int index) {
		if (null == m_Btn) {
			return;
		}
		// Negative or out-of-range indexes are ignored, as are calls made before buttons exist or
		// after ReqClose.
		if (0 > index || m_Btn.Length <= index) {
			return;
		}
		m_Btn[index].Disable();
	}

	public bool isActive { get { return m_Active; } }

	private void Start(){
		m_Active = false;
	}
	
	private void Update(){
		//UI画面等のつなぎ
		switch (m_State){
		case eState.Off:
			if( m_State != m_StateReq ){
				//なんかのオープンリクエストあり（共通ボタン）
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
		
		if (null == m_Btn) {
			return;
		}
		
		// Reset every frame; if several buttons hit in the same frame, the highest index wins.
		m_NowPushedBtn = -1;
		for (int i = 0; i < m_Btn.Length; ++i) {
			if (null == m_Btn[i]) {
				continue;
			}
			// Each button is advanced by this frame's delta time before it is hit-tested.
			m_Btn[i].Exec( UnityEngine.Time.deltaTime );
			if (m_Btn[i].HitCheck(true)) {
				m_NowPushedBtn    = i;
				m_LatestPushedBtn = m_NowPushedBtn;
			}
		}
	}
	
	private bool InitBase(UnityEngine.GameObject prefabWindow, UnityEngine.GameObject prefabPlus, string text) {
		//プレハブから生成
		m_BaseWindow = UnityEngine.Object.Instantiate(prefabWindow) as UnityEngine.GameObject;
		if (m_BaseWindow == null) {
			return false;
		}
		// Both instances are parented to this object, so they move with it and are destroyed along
		// with it.
		m_BaseWindow.transform.parent = gameObject.transform;

		//プレハブから生成
		m_Parts = UnityEngine.Object.Instantiate(prefabPlus) as UnityEngine.GameObject;
		if (m_Parts == null) {
			return false;
		}
		m_Parts.transform.parent = gameObject.transform;
		
		//メッセージテキスト書き換え
		tk2dTextMesh viewText = TansakuUtil.SearchChildTextMesh(m_Parts, "Text_01");
		if (text == null) {
			return false;
		}
		TansakuUtil.ChangeTextMeshText(viewText, text);
		
		return true;
	}
	
	private void ChangeBtnTextCore(UnityEngine.Camera guiCam, bool[] onFlag, string[] btnText) {
		string[] searchName = {"Btn_01","Btn_02","Btn_03"};

		// Counts filled buttons separately from the slot index, so the n-th slot that gets filled
		// receives btnText[n] and m_Btn[n].
		int btnNum = 0;
		for (int i = 0; i < searchName.Length; ++i) {
			UnityEngine.GameObject obj = CommonFunc.SearchChild(m_Parts, searchName[i]);
			if (obj == null) {
				continue;
			}
			
			if (onFlag[i]) {
				if (!CommonFunc.IsActive(obj)) {
					CommonFunc.SetActiveRecursively(obj, true);
				}
				
				tk2dTextMesh btnLabel = TansakuUtil.SearchChildTextMesh(obj, "Text_Btn");
				// A shown slot that lacks its Text_Btn label or Btn_Push sprite is skipped and
				// uses up no button text.
				if (btnLabel == null) {
					continue;
				}
				UnityEngine.GameObject pushSprite = CommonFunc.SearchChild(obj, "Btn_Push");
				if (pushSprite == null) {
					continue;
				}
				
				m_Btn[btnNum] = new CommonUIButton();
				if (null == m_Btn[btnNum]) {
					continue;
				}
				TansakuUtil.ChangeTextMeshText(btnLabel, btnText[btnNum]);
				m_Btn[btnNum].Create(guiCam, pushSprite, null, obj);
				m_Btn[btnNum].inputLayer = GameInput.Layer.COMMON_WINDOW;
				++btnNum;
			} else {
				// Slots that are not wanted are hidden together with their children.
				CommonFunc.SetActiveRecursively(obj, false);
			}
		}
	}
	
	/// <summary>
	/// Only records the flag; no objects are shown or hidden here.
	/// </summary>
	private void SetActive(bool flag) {
		m_Active = flag;
	}
}
