/// <summary>
/// Builds the top menu bar from prefabs under this object and wraps its home/back button. Init must
/// run first. UpdateButton then forwards polling to the home button each frame, and InputCheck or
/// isBack/isHome report presses. A home press loads the home scene with a fade, unless
/// SetReturnHomeIsNoSceneChange was called.
/// </summary>
public class TopMenuButton : UnityEngine.MonoBehaviour {
	private enum eTopButton {
		Home = 0,
		Back,
		
		Max,
	};

	public UnityEngine.GameObject TopMenuPrefab;
	public UnityEngine.GameObject TopButtonPrefab;
	public UnityEngine.GameObject HomeButtonPrefab;

	private CommonHomeButton m_HomeButton;	//ホームボタン用のクラス変数
	private UnityEngine.Camera m_Camera;	//カメラのクラス変数
	/// <summary>
	/// Cleared by SetReturnHomeIsNoSceneChange, so that a home press is still reported but no scene
	/// is loaded.
	/// </summary>
	private bool m_HomeIsSceneChange = true;
	private bool m_Enable = true;

	public bool isBack { get { return (m_HomeButton != null) ? m_HomeButton.isPushBack : false; } }
	public bool isHome { get { return (m_HomeButton != null) ? m_HomeButton.isPushHome : false; } }

	private void Awake() {
	}

	private void Update() {
	}

	//ボタン初期化
	public void Init(UnityEngine.Camera GUICamera) {
		Init(GUICamera, null);
	}
	
	//ボタン初期化
	public void Init(UnityEngine.Camera GUICamera, string menu_text) {
		m_Camera = GUICamera;

		//*** ボタンメニューの背景 ***//
		UnityEngine.Vector3 pos = TopMenuPrefab.transform.position;
		// The background keeps the prefab's x and y but is set to z -0.01; the home button below
		// uses z 0.2.
		pos.z = -0.01f;
		
		//ボタンメニューの背景をインスタンス化して、親を設定
		UnityEngine.GameObject top_menu = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(TopMenuPrefab, pos, TopMenuPrefab.transform.rotation);
		top_menu.transform.parent = this.transform;

		if (null == menu_text) {
			// Without a title, every direct child of the bar is hidden. This runs before the home
			// button is added, so the button stays visible.
			foreach(UnityEngine.Transform child in top_menu.transform) {
				child.gameObject.SetActive(false);
			}
		}

		//*** ホームボタン *** //
		pos = HomeButtonPrefab.transform.position;
		pos.z = 0.2f;
		
		//ホームボタンをインスタンス化して、親を設定
		UnityEngine.GameObject home_btn = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(HomeButtonPrefab, pos, HomeButtonPrefab.transform.rotation);
		home_btn.transform.parent = top_menu.transform;

		//ホームボタンを設定
		m_HomeButton = home_btn.GetComponent<CommonHomeButton>();
		if (null != m_HomeButton) {
			m_HomeButton.Create(CommonHomeButton.eType.HomeAndBackButton, m_Camera);
		}

		if (null != menu_text) {
			SetMenuTitleText(top_menu, menu_text);
		}
	}

	public void SetReturnHomeIsNoSceneChange() {
		m_HomeIsSceneChange = false;
	}

	public void UpdateButton() {
		if (null != m_HomeButton) {
			m_HomeButton.InputCheck();
		}
	}
	public bool InputCheck() {
		// Back is checked before home. Both cases return true, and only home can start a scene
		// change.
		if (null != m_HomeButton) {
			if (m_HomeButton.isPushBack) {
				return true;
			}
			if (m_HomeButton.isPushHome) {
				if(m_HomeIsSceneChange)
				BMApplication.FadeoutLoadLevel("HomeMain", m_Camera);
				return true;
			}
		}

		return false;
	}

	/////////////////////////// private /////////////////////////////
	
	private void SetMenuTitleText(UnityEngine.GameObject menuObj, string title_text) {
		UnityEngine.GameObject text_obj = CommonFunc.SearchChild(menuObj, "Text_Midashi");
		// Expects the menu bar to have a child named Text_Midashi.
		tk2dTextMesh txt = text_obj.GetComponent<tk2dTextMesh>();

		if (null == txt) {
			return;
		}

		txt.text = title_text;
		txt.Commit();
	}

	public void Enable() {
		// Repeat calls are ignored, so the home button gets only one Enable or Disable per change
		// of state.
		if (m_Enable) {
			return;
		}

		if (null != m_HomeButton) {
			m_HomeButton.Enable();
		}
		
		m_Enable = true;
	}

	public void Disable() {
		if (!m_Enable) {
			return;
		}

		if (null != m_HomeButton) {
			m_HomeButton.Disable();
		}
		
		m_Enable = false;
	}
}
