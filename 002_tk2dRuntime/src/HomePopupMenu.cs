/*
 * Drives four quick buttons on the home screen: news, presents, friend requests and tutorial.
 * Their slots follow BtnType order and the matching names in s_BtnName. Init builds a
 * CommonUIButton per slot and hides every button. UpdateInfo then shows each one only when the
 * HomeMenuInfo gives it something to show. Update flashes them and routes presses to the parent
 * object by SendMessage. Until IntroSequence reports finished, the buttons stay disabled and
 * SetEnableInput leaves renderers alone.
 */
using UnityEngine;

public class HomePopupMenu : MonoBehaviour
{
	enum BtnType
	{
		Message,
		Present,
		Friend,
		Tutorial,
		
		Max,
	}

	// ボタンのジャンク名
	static string[] s_BtnName =
	{
		"Btn_Quick01",
		"Btn_Quick02",
		"Btn_Quick03",
		"Btn_Quick05",
	};

	static string FLASH_OBJ_NAME = "Btn_Push";

	Camera m_Camera;
	GameObject m_Base;
	
	CommonUIButton[] m_Btn = new CommonUIButton[(int)BtnType.Max];

	bool m_EnableInput = true;
	
	// 準備チュートリアル情報
	private TutorialAchieve	m_Achieve;

	public void Init(Camera camera, GameObject ui_obj)
	{
		m_Camera = camera;
		m_Base = ui_obj;

		if (m_Base == null) return;

		// ボタンセットアップ
		for (int i = 0; i < s_BtnName.Length; i++)
		{
			GameObject btn = CommonFunc.SearchChild(m_Base,s_BtnName[i]);
			// フラッシュ用のボタン
			GameObject flash_btn = CommonFunc.SearchChild(btn,FLASH_OBJ_NAME);
			
			m_Btn[i] = new CommonUIButton();
			m_Btn[i].Create(m_Camera,flash_btn,null,btn);

			CommonFunc.SetActiveRecursively(btn,false);	
			
			// 認証前ならボタン無効化
			if (!IntroSequence.CheckFinish())
			{
				m_Btn[i].Disable();
			}
		}
	}
	
	public bool IsEnableInput()
	{
		return m_EnableInput;
	}
	
	public void SetEnableInput(bool flag)
	{
		m_EnableInput = flag;

		// 認証前は除外
		if (!IntroSequence.CheckFinish())
		{
			return;
		}

		// ボタンにランプとボタン画像がある
		for (int i = 0; i < s_BtnName.Length; i++)
		{
			GameObject btn = CommonFunc.SearchChild(m_Base,s_BtnName[i]);
			if (btn.GetComponent<Renderer>())
			{
				btn.GetComponent<Renderer>().enabled = flag;	
			}
			GameObject lamp = CommonFunc.SearchChild(btn,"Btn_loop ");
			if (lamp.GetComponent<Renderer>())
			{
				lamp.GetComponent<Renderer>().enabled = flag;	
			}
			GameObject btn2 = CommonFunc.SearchChild(btn,"Btn_loop2");
			if (btn2.GetComponent<Renderer>())
			{
				btn2.GetComponent<Renderer>().enabled = flag;	
			}
		}

	}
	
	// 情報更新
	public void UpdateInfo(HomeMenuInfo info)
	{
		// 初期化中はボタンを無効化
		if (!IntroSequence.CheckFinish())
		{
			for (int i = 0; i < s_BtnName.Length; i++)
			{
				if (m_Btn[i] != null)
				{
					m_Btn[i].Disable();
				}
			}
			return;
		}

		{	// フレンド申請が来ている(フレンド申請が無い場合は非表示)
			// Each block shows or hides a whole button; for example, an empty friend_request array
			// hides the friend button.
			bool	enable		= (0 < info.friend_request.Length);
			Tk2dUtil.SetActiveRecursively(CommonFunc.SearchChild(m_Base,s_BtnName[(int)BtnType.Friend]),enable,FLASH_OBJ_NAME);
		}
		{	// 初回ログイン時にお知らせ情報が有ったら表示する。
			bool	enable		= false;
			if (0 < info.unread_news_num)
			{
				enable = true;
			}
			Tk2dUtil.SetActiveRecursively(CommonFunc.SearchChild(m_Base,s_BtnName[(int)BtnType.Message]),enable,FLASH_OBJ_NAME);
		}
		{	// プレゼント(1つでも受け取られていなければ表示)
			bool	enable		= (0 < info.present.Length);
			Tk2dUtil.SetActiveRecursively(CommonFunc.SearchChild(m_Base,s_BtnName[(int)BtnType.Present]),enable,FLASH_OBJ_NAME);
		}
		
		
		// 準備チュートリアル情報
		UpdateInfoTutorial(info);
	}
	
	/**
	 *	 チュートリアル情報アイコン設定
	 */
	private void	UpdateInfoTutorial(HomeMenuInfo info)
	{
		//==============================
		// ボタンの有効制御
		for( int btn_idx=0; btn_idx<s_BtnName.Length; ++btn_idx){
			if (m_Btn[btn_idx] != null)
			{
				m_Btn[btn_idx].Enable();
			}
		}
		
		
		//==============================
		// Tutorial 用処理
		
		// コンポーネント削除
		if( null != m_Achieve){
			// A fresh TutorialAchieve is added on every update, and the previous one is destroyed
			// first so only one is kept on this object.
			Destroy(m_Achieve);
		}
		// 対象画像取得
		GameObject	target_obj	= CommonFunc.SearchChild(m_Base,s_BtnName[(int)BtnType.Tutorial]);
		
		m_Achieve = gameObject.AddComponent<TutorialAchieve>();
		
		if( null == m_Achieve){
			return;
		}
		
		// ステータス文字列設定
		m_Achieve.SetStateText(info.tutorial);
		
		// ボタンアイコン
		Tutorial.PopupIcon	icon	= Tutorial.GetPopupIconState(m_Achieve);
		// Beginner and Present both show the tutorial button. Present also swaps its sprite to the
		// named one when a tk2dSprite is present. None or any other state hides it.
		switch(icon){
		case Tutorial.PopupIcon.Beginner:
			Tk2dUtil.SetActiveRecursively(target_obj,true,FLASH_OBJ_NAME);
			break;
		case Tutorial.PopupIcon.Present:
			Tk2dUtil.SetActiveRecursively(target_obj,true,FLASH_OBJ_NAME);
			tk2dSprite	spr	= target_obj.GetComponent<tk2dSprite>();
			if(spr){
				spr.spriteId	= spr.GetSpriteIdByName("kokuchi_YouseiGet");
			}
			break;
		case Tutorial.PopupIcon.None:
		default:
			CommonFunc.SetActiveRecursively(target_obj,false);
			break;
		}
        
	}
	
	void Start()
	{
	
	}
	
	// 更新
	void Update()
	{
		// No flashing or input is processed while the home fader is still partly opaque.
		if (HomeRoot.instance.fader.alpha>0.0f) return;

		// フラッシュ処理
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < m_Btn.Length; i++)
		{
			m_Btn[i].Exec(deltaTime);
			
			// Exec has already run, so buttons keep flashing while input is disabled; only hit
			// checks stop.
			if (!m_EnableInput) continue;
			
			// ボタン入力検知
			if (m_Btn[i].HitCheck(false))
			{
				OnButtonHit(i);	
			}
		}
	}
	
	// 個別ボタンに対する入力検出
	void OnButtonHit(int btn_idx)
	{
		// The index maps back onto BtnType because m_Btn slots follow that enum order.
		switch((BtnType)btn_idx)
		{
		case BtnType.Message:
			// お知らせボタン
			gameObject.transform.parent.gameObject.SendMessage("OpenInfoBox", InfoBox.ListMode.News);
			break;
		case BtnType.Present:
			// プレゼントボタン
			gameObject.transform.parent.gameObject.SendMessage("OpenInfoBox", InfoBox.ListMode.Present);
			break;
		case BtnType.Friend:
			// フレンド一覧ボタン
			gameObject.transform.parent.gameObject.SendMessage("OpenFriendList", FriendList.ListMode.Request);
			break;
		case BtnType.Tutorial:
			// 攻略ボタン
			gameObject.transform.parent.gameObject.SendMessage("OpenTutorial");
			break;
		}		
	}
}
