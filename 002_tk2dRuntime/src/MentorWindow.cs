/*
 * Shows a paged message window built from a UI prefab, with previous/next buttons, a character
 * portrait and name, an optional tutorial check box and an optional darkened backdrop. Create
 * instantiates the prefab under this object, builds the three buttons, shows page 0 with the
 * mentor portrait and hides the check box. Each Update runs the buttons, and every page step goes
 * through SetMessageCurrentIdx, which redraws the text and applies the last-page options. Create
 * resets those options and they need the created UI, so they must be set after Create; each one
 * redraws the current page at once.
 */
using System;
using System.Text;

using UnityEngine;

public class MentorWindow : MonoBehaviour
{
	private const int						CHAR_MAX_PER_LINE = 14;

	private enum eCharaIdx
	{
		Mentor,
		Dwarf,
		Summon,
	}
	/// <summary>
	/// Indexed by eCharaIdx, so its order must match that enum and g_CharaName.
	/// </summary>
	static private string[] g_SpriteName = new string[]{
		"Menter",
		"DW_pct",
		"Madou_pct",
	};

	/// <summary>
	/// These names are resolved through AllText once, when the type is initialized.
	/// </summary>
	static private string[] g_CharaName = new string[]{
		AllText.GetString(AllText.MentorWindow_Name_Mentor),
		AllText.GetString(AllText.MentorWindow_Name_Dwarf),
		AllText.GetString(AllText.MentorWindow_Name_Summon),
	};

	public GameObject			UIPrefab;
	public Camera				GuiCamera;

	public bool					auto_create = false;

	private GameObject			m_UIObj = null;

	private GameObject			m_PrevObj = null;
	private GameObject			m_NextObj = null;
	private GameObject			m_CheckObj = null;
	private CommonUIButton		m_PrevBtn = null;
	private CommonUIButton		m_NextBtn = null;
	private CommonUIButton		m_CheckBtn = null;
	private string[]			m_MsgList = null;
	/// <summary>
	/// Ranges from 0 to m_MsgList.Length. The value Length means the reader stepped past the last
	/// page; IsPageEnd reports this, and no text is drawn for it.
	/// </summary>
	private int					m_MsgIdx = 0;

	private GameObject			m_BlackBg= null;
	
	// チェックボタン
	private bool				m_CheckFlag = false;

	// 外部コールバック
	private Func_OnPressCheckBox	m_Func_OnPressCheckBox = null;

	// 既読フラグ
	private bool				m_ReadLast = false;

	// 最後の文面は他の入力を受け付けない。
	private bool				m_StopOtherInput = false;

	// NextBtnを非表示にする。
	private bool				m_LastPageHide = false;

	// Close文字列に変更する。
	private bool				m_LastPageClose = false;
	private bool				m_NextBtnActive = true;
	
	public delegate void Func_OnPressCheckBox(bool new_flag);

	public void Create(Camera guiCamera, string[] msg_list)
	{
		// カメラ
		GuiCamera = guiCamera;
		
		// メッセージ
		m_MsgIdx = 0;
		m_MsgList = msg_list;
		
		// フラグ
		m_ReadLast = false;
		// A previous Create may still hold the input lock if its last page was never shown, so the
		// lock is released before the flags are reset.
		if (m_StopOtherInput)
		{
			GameInput.ClearDisableLayer();
		}
		m_StopOtherInput = false;
		m_LastPageHide = false;
		m_LastPageClose = false;

		// 生成
		m_UIObj = (GameObject)GameObject.Instantiate(UIPrefab);
		
		// 生成確認
		if ( null == m_UIObj )
		{
			Util.LogError("MentorWindow Create Failed...");
			return;
		}
		
		// 設定
		m_UIObj.transform.parent = this.transform;
		
		Vector3 pos = m_UIObj.transform.position;						// 座標取得
		pos.z += -5.0f;													// 前面移動
		m_UIObj.transform.position = pos;								// 座標セット
		
		CreatePrevButton(m_UIObj);
		CreateNextButton(m_UIObj);
		CreateCheckButton(m_UIObj);
		
		SetMessageCurrentIdx();
		
		ChangeChara_Menter();

		// ボタンを非表示
		DispTutorialCheckBox(false);
	}
	
	public void Create(Camera guiCamera, string msg)
	{
		// メッセージ一括生成
		string[] message =
		{
			msg
		};
		
		Create(guiCamera, message);
	}

	/// <summary>
	/// ゲーム画面を暗くする。
	/// </summary>
	/// <param name="alpha">暗さ: (0-1)</param>
	public void ShowBlackBg(float alpha = 0.75f)
	{
		if (null == m_UIObj)
		{
			return;
		}

		if (null != m_BlackBg)
		{
			GameObject.Destroy(m_BlackBg);
		}

		// この色が黒。
		float white = 0.17f;

		// Clones the window's upper mask sprite under the same parent, scales it to 200 by 150 and
		// tints it grey 0.17 with the given alpha. Any previous clone is destroyed first, so only
		// one exists at a time.
		GameObject org_bg = CommonFunc.SearchChildNameStrict(m_UIObj, "Mask_Black1");
		m_BlackBg = (GameObject)GameObject.Instantiate(org_bg);
		m_BlackBg.transform.parent = org_bg.transform.parent;

		Vector3 pos = m_BlackBg.transform.position;
		pos.y = 0.0f;				// 同じ高さ
		pos.z += 0.1f;				// 少し前に
		m_BlackBg.transform.position = pos;
		m_BlackBg.transform.localScale = new Vector3(200.0f, 150.0f, 1.0f);

		Tk2dUtil.SetSpriteColor(m_BlackBg, new Color(white, white, white, alpha));
	}

	/// <summary>
	/// ゲーム画面を明るく。
	/// </summary>
	public void HideBlackBg()
	{
		if (null != m_BlackBg)
		{
			GameObject.Destroy(m_BlackBg);
		}
	}

	/// <summary>
	///	ウィンドウ座標中心
	/// </summary>
	public void SetWindowPos_Center()
	{
		if (null == m_UIObj)
		{
			return;
		}

		Vector3 pos = m_UIObj.transform.localPosition;
		pos.y = -0.5f;
		m_UIObj.transform.localPosition = pos;
	}
	
	/// <summary>
	///	ウィンドウ座標下
	/// </summary>
	public void SetWindowPos_Bottom()
	{
		if (null == m_UIObj)
		{
			return;
		}
		
		Vector3 pos = m_UIObj.transform.localPosition;
		pos.y = -1.1f;
		m_UIObj.transform.localPosition = pos;
	}

	/// <summary>
	///	ウィンドウ座標上
	/// </summary>
	public void SetWindowPos_Upper()
	{
		if (null == m_UIObj)
		{
			return;
		}
		
		Vector3 pos = m_UIObj.transform.localPosition;
		// Restores the prefab's own local Y.
		pos.y = UIPrefab.transform.localPosition.y;
		m_UIObj.transform.localPosition = pos;
	}

	/// <summary>
	///	ウィンドウ座標下
	/// </summary>
	public void SetWindowPos_Lower()
	{
		if (null == m_UIObj)
		{
			return;
		}
		
		Vector3 pos = m_UIObj.transform.localPosition;
		pos.y = -1.045f;							// おおよそでみんな使ってるのでまとめた。
		m_UIObj.transform.localPosition = pos;
	}

	// 最後にNextBtnの文字をCloseにする。
	public void ChangeNextButtonText_Close()
	{
		if (null == m_UIObj)
		{
			return;
		}
		
		m_LastPageClose = true;
		SetMessageCurrentIdx();
	}

	/// <summary>
	/// NextBtn 表示・非表示指定
	/// </summary>
	public void SetActiveNextButton(bool flg)
	{
		if (null == m_NextBtn)
		{
			return;
		}
	
		// The "Btn_Push" image under the next object is always hidden, even when flg is true. The
		// flag is kept so that last-page hiding only toggles a button the caller wants shown.
		GameObject	SearchObj = CommonFunc.SearchChild(m_NextObj,"Btn_Push");
		
		CommonFunc.SetActiveRecursively(m_NextObj, flg);
		CommonFunc.SetActiveRecursively(SearchObj, false);					// NextObjで描画してしまっているPush画像の無効化

		m_NextBtnActive = flg;
	}
	
	// 最後のページで NextBtn を表示させないようにする。
	public void SetNextButton_LastPageHide()
	{
		if (null == m_UIObj)
		{
			return;
		}

		m_LastPageHide = true;
		SetMessageCurrentIdx();
	}

	/// <summary>
	///	ウィンドウ不透明度セット
	/// </summary>
	public void SetBackOpaque()
	{
		if (null == m_UIObj)
		{
			return;
		}
		
		tk2dSprite A = CommonFunc.SearchChild(m_UIObj, "Mask_Black1").GetComponent<tk2dSprite>();					// 上透明度
		tk2dSprite B = CommonFunc.SearchChild(m_UIObj, "Mask_Black2").GetComponent<tk2dSprite>();					// 下透明度
		
		// Copies the lower mask's colour, alpha included, onto the upper mask.
		A.color = B.color;
	}
	
	// ページがおわり
	public bool IsPageEnd()
	{
		if ( null == m_MsgList )
		{
			return false;
		}
		
		// True only after StepPageNext has moved one past the last page. False when no list is
		// set.
		return (m_MsgIdx == m_MsgList.Length);
	}
	
	public bool IsPageLast()
	{
		// Set once the last page has been shown and not cleared by going back. Only Create resets
		// it.
		return (m_ReadLast);
	}

	public int GetPageNow()
	{
		return m_MsgIdx;
	}

	public void ChangeChara_Menter()
	{
		ChangeChara((int)eCharaIdx.Mentor);
	}
	
	public void ChangeChara_Dwarf()
	{
		ChangeChara((int)eCharaIdx.Dwarf);
	}
	
	public void ChangeChara_Summon()
	{
		ChangeChara((int)eCharaIdx.Summon);
	}
	
	public void StopOtherInput_AllPageRead()
	{
		if (null == m_UIObj)
		{
			return;
		}

		m_StopOtherInput = true;
		// Blocks every input layer except this window until the last page is shown. If the current
		// page is already the last, as with a single message, the redraw below releases the lock
		// at once.
		GameInput.SetDisableLayerWithoutOne(GameInput.Layer.MENTOR_WINDOW);
		SetMessageCurrentIdx();
	}

	public void SetFunc_OnPressCheckBox(Func_OnPressCheckBox in_Func)
	{
		m_Func_OnPressCheckBox = in_Func;
	}

	// チュートリアルから利用されるチェックボックスの表示非表示
	public void DispTutorialCheckBox(bool flag)
	{
		if (null == m_UIObj)
		{
			return;
		}

		if (null == m_CheckBtn)
		{
			return;
		}
		
		if (flag)
		{
			m_CheckBtn.Enable();
		}
		else
		{
			m_CheckBtn.Disable();
		}
	
		// 表示
		GameObject BtnJDGObj = m_CheckBtn.GetJDGObj((int)CommonUIButton.eJDG.Button);
		if (null == BtnJDGObj)
		{
			return;
		}
		
		CommonFunc.SetActiveRecursively(BtnJDGObj, flag);
		
		// 非表示にしたあとに、状態を戻す
		m_CheckFlag = false;
		if (m_CheckObj)
		{
			CommonFunc.SetActive(m_CheckObj, m_CheckFlag);
		}
	}

	void Start()
	{
		// When auto_create is set, the window opens with two fixed sample pages.
		if ( false == auto_create ) return;
		
		// メッセージ確認
		string[] message =
		{
			"test message \n111",
			"test message\n222",
		};
		
		// 生成
		Create(GuiCamera, message);
	}
	
	void Update()
	{
		UpdateButton();
	}
	
	private void UpdateButton()
	{
		float dt = Time.deltaTime;

		// 有効チェックボックス
		if (null != m_CheckBtn)
		{
			m_CheckBtn.Exec(dt);
			// Each hit toggles the mark and notifies the callback.
			if (m_CheckBtn.HitCheck(true))
			{
				FlipCheck();
			}
		}
	
		// 有効前へボタン
		if (null != m_PrevBtn)
		{
			m_PrevBtn.Exec(dt);
			// １ページ目には戻れない
			if ( true == (0 < m_MsgIdx) )
			{
				if (m_PrevBtn.HitCheck(false, true))
				{
					StepPagePrev();
				}
			}
			
			// 状態変化があれば処理する。
			bool	At1Page = true;							// １ページしかない
			// Visibility is recomputed every frame. The button shows only when there are two or
			// more pages and the index is above 0, and SetActiveRecursively runs only when that
			// result differs from the current state.
			if ( 1 < m_MsgList.Length )
			{
				At1Page = false;
			}
			
			bool	Prev_IsActive = true;
			if ( 0 == m_MsgIdx )
			{
				Prev_IsActive = false;
			}
			if ( At1Page )
			{
				Prev_IsActive = false;
			}
				
			if ( Prev_IsActive != CommonFunc.IsActive(m_PrevObj) )
			{
				CommonFunc.SetActiveRecursively(m_PrevObj, Prev_IsActive);
			}
		}
		
		// 有効次へボタン
		if (null != m_NextBtn)
		{
			m_NextBtn.Exec(dt);
			// 最後のページでは先に進めない
			if ( false == (IsPageEnd()) )
			{
				// Once IsPageEnd is true, further Next hits are ignored.
				if (m_NextBtn.HitCheck(false, true))
				{
					StepPageNext();
				}
			}
		}
	}

	private void StepPagePrev()
	{
		// メッセージがない
		if ( null == m_MsgList )
		{
			return;
		}
		
		// １コマ前に戻れない
		if ( 0 >= m_MsgIdx ) {
			return;
		}
		
		// ページ更新
		--m_MsgIdx;
		
		// メッセージセット
		SetMessageCurrentIdx();
	}
	
	private void StepPageNext()
	{
		// メッセージがない
		if ( null == m_MsgList )
		{
			return;
		}
		
		// １コマ先に進めない
		if ( m_MsgList.Length <= m_MsgIdx ) {
			// Stops at m_MsgList.Length, so one step past the last page is allowed and marks the
			// end.
			return;
		}
		
		// ページ更新
		++m_MsgIdx;
		
		// メッセージセット
		SetMessageCurrentIdx();
	}

	private void SetMessageCurrentIdx()
	{
		if (null == m_UIObj)
		{
			return;
		}

		// メッセージリストがない
		if (null == m_MsgList)
		{
			return;
		}

		// Indexes outside the list, including the end position Length, leave the current text as
		// it is.
		if ((0 > m_MsgIdx) || (m_MsgList.Length <= m_MsgIdx))
		{
			return;
		}

		// 最後のページ
		if (m_MsgIdx == (m_MsgList.Length - 1))
		{
			// With three messages, this branch runs at index 2.
			m_ReadLast = true;

			// 他の入力を受け付ける
			if (m_StopOtherInput)
			{
				m_StopOtherInput = false;
				GameInput.ClearDisableLayer();
			}

			// 最後のページで表示を隠す
			if (m_LastPageHide)
			{
				// 表示指定されている場合のみ隠す
				if (m_NextBtnActive)
				{
					// Guarded by m_NextBtnActive, as is the restore below, so neither branch
					// overrides a hide made through SetActiveNextButton.
					m_NextBtn.Disable();
					CommonFunc.SetActiveRecursively(m_NextObj, false);
				}
			}

			// Closeに変更する
			if (m_LastPageClose)
			{
				// Switches the label to Close on the last page. Earlier pages get the next-page
				// label back, so stepping back reverts it.
				Tk2dUtil.SetText(m_NextObj, "Text_Btn", AllText.GetString(AllText.CommonClose));
			}
		}
		else
		{
			// 最後のページで表示を隠す
			if (m_LastPageHide)
			{
				// 表示指定されている場合のみ戻す
				if (m_NextBtnActive)
				{
					m_NextBtn.Enable();
					CommonFunc.SetActiveRecursively(m_NextObj, true);
				}
			}

			// NextPageに変更する
			if (m_LastPageClose)
			{
				Tk2dUtil.SetText(m_NextObj, "Text_Btn", AllText.GetString(AllText.CommonPageNext));
			}
		}

		// 文書
		Tk2dUtil.SetText(m_UIObj, "Text_01", Util.MakeInsertedNewLineText(m_MsgList[m_MsgIdx], CHAR_MAX_PER_LINE, true));
	}

	private void CreatePrevButton(GameObject ui)
	{
		if (null == ui)
		{
			return;
		}
		
		m_PrevBtn = new CommonUIButton();
		
		if (null == m_PrevBtn)
		{
			return;
		}
		
		m_PrevObj = CommonFunc.SearchChild(ui, "Btn_01");
		// The push graphic is the direct child "Btn_Push", found by this class's exact-name
		// search.
		m_PrevBtn.Create(GuiCamera, MentorWindow.SearchChild(m_PrevObj, "Btn_Push"), null, m_PrevObj);
		m_PrevBtn.inputLayer = GameInput.Layer.MENTOR_WINDOW;				// 受け入れレイヤーはこの層の時のみ

		// The previous button is created hidden; UpdateButton shows it once there is a page to go
		// back to.
		Tk2dUtil.SetText(m_PrevObj, "Text_Btn", AllText.GetString(AllText.CommonPagePrev));

		// 生成時に非表示
		CommonFunc.SetActiveRecursively(m_PrevObj, false);
	}
	
	private void CreateNextButton(GameObject ui)
	{
		if (null == ui)
		{
			return;
		}
		
		m_NextBtn = new CommonUIButton();
		
		if (null == m_NextBtn)
		{
			return;
		}
		
		m_NextObj = CommonFunc.SearchChild(ui, "Btn_02");
		m_NextBtn.Create(GuiCamera, MentorWindow.SearchChild(m_NextObj, "Btn_Push"), null, m_NextObj);
		m_NextBtn.inputLayer = GameInput.Layer.MENTOR_WINDOW;				// 受け入れレイヤーはこの層の時のみ

		Tk2dUtil.SetText(m_NextObj, "Text_Btn", AllText.GetString(AllText.CommonPageNext));
		m_NextBtnActive = true;
	}

	private void CreateCheckButton(GameObject ui)
	{
		if (null == ui)
		{
			return;
		}

		m_CheckBtn = new CommonUIButton();
		if (null == m_CheckBtn)
		{
			return;
		}

		// UIをセット
		GameObject CheckObj = CommonFunc.SearchChild(ui, "Btn_Check ");
		// The check box is set up with CreateSimple on the whole "Btn_Check " object, and its mark
		// child mirrors m_CheckFlag.
		m_CheckBtn.CreateSimple(GuiCamera, CheckObj);
		m_CheckBtn.inputLayer = GameInput.Layer.MENTOR_WINDOW;

		// チェック状態
		m_CheckObj = CommonFunc.SearchChild(CheckObj, "Btn_CheckMark");
		if (m_CheckObj)
		{
			CommonFunc.SetActive(m_CheckObj, m_CheckFlag);
		}

		Tk2dUtil.SetText(CheckObj, "Text_Btn", AllText.GetString(AllText.HomeTutorialViewDone));
	}

	private void FlipCheck()
	{
		m_CheckFlag = !m_CheckFlag;
		if (m_CheckObj)
		{
			CommonFunc.SetActive(m_CheckObj, m_CheckFlag);
		}

		if (null != m_Func_OnPressCheckBox)
		{
			// Receives the new state after the toggle.
			m_Func_OnPressCheckBox(m_CheckFlag);
		}
	}

	/// <summary>
	/// Searches only direct children and returns the first exact name match. Returns null when
	/// either argument is null or nothing matches.
	/// </summary>
	private static GameObject SearchChild(GameObject Obj, string SearchObjName)
	{
		if (null == SearchObjName)
		{
			return null;
		}
		
		if (Obj == null) {
			return null;
		}
		
		foreach(Transform t in Obj.transform)
		{
			if (t.gameObject.name.Equals(SearchObjName)) 
			{
				return t.gameObject;
			}
		}
		
		return null;
	}

	private void ChangeChara(int idx)
	{
		if (null == m_UIObj)
		{
			return;
		}

		// The portrait keeps its object; only its sprite id changes, looked up by name in the
		// sprite's own collection.
		tk2dSprite tilingSprite = CommonFunc.SearchChild(m_UIObj, "Menter ").GetComponent<tk2dSprite>();
		tilingSprite.spriteId = tilingSprite.GetSpriteIdByName(g_SpriteName[idx]);
		
		// 名前
		Tk2dUtil.SetText(m_UIObj, "Text_02", g_CharaName[idx]);
	}
}
