/*
 * Shows the difficulty picker for a quest: six plate buttons plus a back button, built once by
 * Initialize and hidden until Open. Open finds the highest open difficulty from the area's open
 * level for the quest type. It caps that by the place's difficulty cap, clamps it to 0..6, and
 * styles each plate with InitPlate from that value and the place's clear level. While open, Update
 * runs Exec_Btn each frame to store the tapped difficulty and any back or escape press, which
 * callers read through CheckTapDifficulty and CheckBtnBack. Escape handling is registered in Open
 * and removed in Close.
 */
using UnityEngine;

public class QuestSelect_DifficultySelect : MonoBehaviour {
	// 状態.
	enum eState
	{
		Init,
		Exec,
	}
	
	// 始めるボタンの状態.
	enum ePlateType
	{
		 Clear,
		 Lock,
		 UnLock,
	}
	
	Camera			m_GuiCam;
	
	GameObject		m_TitleText;
	GameObject		m_EventText;
	
	GameObject		m_LayoutUI;
	
	GameObject[]	m_BtnObj;
	GameObject[]	m_Black;
	CommonUIButton[]	m_Btn;
	
	CommonUIButton	m_BtnBack;
	
	int				m_OpenLvMax;
	bool			m_Open;
	
	bool			m_Initialize    = false;
	
	bool			m_TapBack		= false;
	bool			m_EscapeOn		= false;
	/// <summary>
	/// Index of the difficulty tapped this frame, or -1; Exec_Btn rewrites it on every pass.
	/// </summary>
	int				m_TapDifficulty	= -1;
	
	// ------------------------------------
	
	/// 初期化.
	public bool Initialize(GameObject prefabUI, Camera guiCam)
	{
		string[]	btnName = {
			"Base_Icon1",
			"Base_Icon2",
			"Base_Icon3",
			"Base_Icon4",
			"Base_Icon5",
			"Base_Icon6",
		};
		
		// Repeat calls succeed without rebuilding the layout.
		if(m_Initialize) {
			return true;
		}
		
		if(prefabUI==null || guiCam==null) {
			return false;
		}
		
		// カメラ設定.
		m_GuiCam = guiCam;
		
		// レイアウトオブジェクトの生成.
		m_LayoutUI = Instantiate(prefabUI) as GameObject;
		if(m_LayoutUI==null) {
			return false;
		}
		
		m_LayoutUI.transform.parent = base.transform;
		m_LayoutUI.transform.localPosition = prefabUI.transform.localPosition;

		Tk2dUtil.SetText(m_LayoutUI, "Text_01", AllText.GetString(AllText.QuestSelectLevelTitle));
		
		m_Btn 	 = new CommonUIButton [6];
		m_BtnObj = new GameObject     [6];
		m_Black	 = new GameObject     [6];
		
		for(int i=0; i<6; ++i) {
			m_BtnObj[i] = CommonFunc.SearchChild(m_LayoutUI, btnName[i]);
			if(m_BtnObj[i]==null) {
				return false;
			}
			
			// テキストをセットする.
			Tk2dUtil.SetText(m_BtnObj[i], "Text_Level01", AllText.GetString(AllText.QuestSelectLevelLabel)[i]);
			Tk2dUtil.SetText(m_BtnObj[i], "Text_Locked" , "Locked");
			
			// ボタン各部設定.
			m_Btn[i] = TansakuUtil.SetUpCommonUIButtonBr(m_BtnObj[i], m_GuiCam, "Base_BG", null);
			if(m_Btn[i]==null) {
				return false;
			}
			
			m_Btn[i].PushSE = eCommonSE.Selection;
			
			// スプライト各部設定.
			m_Black[i] = CommonFunc.SearchChild(m_BtnObj[i], "Base_BG2");
			if(m_Black[i]==null) {
				return false;
			}
		}
		
		GameObject baseBtn = null;
		
		// 戻るボタン.
		baseBtn = CommonFunc.SearchChild(m_LayoutUI, "Btn_01");
		if(baseBtn==null) {
			return false;
		}
		
		m_BtnBack = TansakuUtil.SetUpCommonUIButton(baseBtn, m_GuiCam, "Btn_01", "Btn_Push");
		if(m_BtnBack==null) {
			return false;
		}
		
		m_BtnBack.PushSE = eCommonSE.UpperRightBack;
		
		Tk2dUtil.SetText(baseBtn, "Text_Btn", AllText.GetString(AllText.QuestSelectReturnMapBtn));
		
		// タイトルテキスト設定.
		baseBtn = CommonFunc.SearchChild(m_LayoutUI, "Window_Center");
		m_TitleText = CommonFunc.SearchChild(baseBtn, "Text_QuestName");
		if(m_TitleText==null) {
			return false;
		}
		
		// 事前テキスト設定.
		m_EventText = CommonFunc.SearchChild(m_LayoutUI, "Text_Event");
		if(m_EventText==null) {
			return false;
		}

		// 表示を初期化.
		Close();
		
		// Close runs before m_Initialize is set, so the layout starts hidden; because m_Open is
		// still false, no escape handler is removed.
		m_Initialize = true;
		
		return true;
	}

	/// 開く.
	public void Open(int placeId, int questId)
	{
		if(!m_Initialize) {
			return;
		}
		
		if(m_Open) {
			return;
		}
		
		SetActiveLayout(true);
		
		m_Open 		= true;
		m_EscapeOn	= false;
		// Registered here and removed in Close only when m_Open was true, so each successful Open
		// pairs with exactly one removal.
		EscapeButton.SetOnPush(OnPushEscapeButton);
		
		// 各種値を取得する.
		int areaId    = QuestDataTbl.Instance.GetAreaID(questId);
		int questType = QuestDataTbl.Instance.GetQuestType(questId);
		int questNum  = QuestClearData.GetDifficultyCap(placeId);
		
		if(questType==eQuestType.SP) {
			m_OpenLvMax = QuestClearData.GetOpenLv_SP(areaId);
		}
		else {
			m_OpenLvMax = QuestClearData.GetOpenLv_Nrml(areaId);
		}
		
		// E.g. an area open level of 5 with a cap of 3 for this place gives 3.
		if(m_OpenLvMax>questNum) {
			// 該当クエストの開放最大値が設置済み最大値を超えたら補正を掛ける.
			m_OpenLvMax = questNum;
		}
		
		// 補正.
		if(m_OpenLvMax<0) {
			m_OpenLvMax = 0;
		}
		else if(m_OpenLvMax>=6) {
			m_OpenLvMax = 6;
		}
		
		// マップパラメタ.
		int clearLv = QuestClearData.GetClearLv(placeId);
		
		// 初期化.
		for(int i=0; i<6; ++i) {
			// 各ボタンの初期化.
			if(m_BtnObj[i]==null) {
				continue;
			}
			
			// The result of InitPlate is ignored, so a plate that fails partway keeps whatever it
			// was given before the failure.
			InitPlate(m_BtnObj[i], m_GuiCam, i, m_OpenLvMax, clearLv, questId);
		}
		
		// 現在のクエスト名を表示する.
		if(m_TitleText!=null) {
			QuestUtil.SetTextQuestName(m_TitleText, questId);
		}
		
		if(m_EventText!=null) {
			Tk2dUtil.SetText(m_EventText, string.Empty);
		}
	}
	
	/// 閉じる.
	public void Close()
	{
		if(m_Open) {
			EscapeButton.DelOnPush(OnPushEscapeButton);
		}
		m_Open = false;
		
		SetActiveLayout(m_Open);
	}	
	
	/// 開いているかどうか.
	public bool isOpen()
	{
		return m_Open;
	}
	
	/// 戻るボタン用処理.
	public bool CheckBtnBack()
	{
		return m_TapBack;
	}
	
	/// 難度選択.
	public int CheckTapDifficulty()
	{
		return m_TapDifficulty;
	}
	
	/// エスケープ受付.
	void OnPushEscapeButton()
	{
		m_EscapeOn = true;
	}
	
	// ------------------------------------
	
	void Update()
	{
		if(!m_Initialize || !m_Open) {
			return;
		}
		
		Exec_Btn();
	}
	
	void Exec_Btn()
	{
		if(!m_Initialize || !m_Open) {
			return;
		}
		
		// Reset each frame, so a tap is reported for one frame only; if two buttons hit in the
		// same frame, the higher index wins.
		m_TapDifficulty = -1;
		
		// Only buttons up to the open level are executed and hit-tested, so plates above it never
		// report taps.
		for(int i=0; i<=m_OpenLvMax && i<m_Btn.Length; ++i) {
			if(m_Btn[i]!=null) {
				m_Btn[i].Exec(Time.deltaTime);
				if(m_Btn[i].HitCheck(true)) {
					m_TapDifficulty = i;
				}
			}
		}
		
		// 戻るボタン判定.
		m_TapBack = false;
		if(m_BtnBack!=null) {
			m_BtnBack.Exec(Time.deltaTime);
			m_TapBack = m_BtnBack.HitCheck(true);
		}
		
		// エスケープボタンが押されていたら判定する.
		if(m_EscapeOn) {
			// An escape press recorded by the callback counts as a back tap for this frame and is
			// consumed.
			m_TapBack	= true;
			m_EscapeOn	= false;
		}
	}
	
	// レイアウトの表示切替.
	void SetActiveLayout(bool flag)
	{
		if(m_LayoutUI!=null) {
			CommonFunc.SetActive(m_LayoutUI, flag);
		}
	}
	
	// プレート初期化.
	bool InitPlate(GameObject btnBase, Camera guiCam, int plateIdx, int openIdx, int clearIdx, int questId)
	{
		string plateObj	 = "Base_BG";
		string iconObj	 = "Icon_01";
		string lvObj	 = "Text_Level02";
		string staminaObj= "Text_Level03";
		
		int[] clearColor = {  50, 170, 200 };
		int[] lockColor  = {  86,  86,  86 };
		
		tk2dSprite sprite = TansakuUtil.SearchChildSprite(btnBase, plateObj);
		if(sprite==null) {
			return false;
		}
		
		if(plateIdx<0 || openIdx<0) {
			return false;
		}
		
		// Indexes above m_OpenLvMax are Lock; those at or below are Clear, except the plate at the
		// open level, which is UnLock while that level is above the clear level. E.g. open 2,
		// clear 1: plates 0-1 Clear, 2 UnLock, 3-5 Lock.
		ePlateType plateType = ePlateType.Lock;
		if(plateIdx<=m_OpenLvMax) {
			plateType = ePlateType.Clear;
			if(plateIdx==openIdx) {
				if(openIdx>clearIdx) {
					plateType = ePlateType.UnLock;
				}
			}
		}
		
		bool flagCommingForm = false;
		
		// 選択タイプによって、種類と色を変える.
		switch(plateType) {
			// クリア.
			case ePlateType.Clear	:
				sprite.color = Util.ConvColor255ToColor(clearColor[0], clearColor[1], clearColor[2]);
				
				if(!TansakuUtil.ChangeSprite(btnBase, iconObj, "CheckMark01")) {
					return false;
				}
				
				if(m_Black[plateIdx]==null) {
					return false;
				}
				CommonFunc.SetActive(m_Black[plateIdx], false);
				break;
				
			// アンロック.
			case ePlateType.UnLock	: {
				sprite.color = Util.ConvColor255ToColor(clearColor[0], clearColor[1], clearColor[2]);
				
				GameObject icon = CommonFunc.SearchChild(btnBase, iconObj);
				if(icon==null) {
					return false;
				}
				
				// 非表示.
				CommonFunc.SetActive(icon, false);
				
				if(m_Black[plateIdx]==null) {
					return false;
				}
				CommonFunc.SetActive(m_Black[plateIdx], false);
				break;
			}
				
			// ロック.
			case ePlateType.Lock	:
				flagCommingForm = true;
				
				sprite.color = Util.ConvColor255ToColor(lockColor[0], lockColor[1], lockColor[2]);
				
				if(!TansakuUtil.ChangeSprite(btnBase, iconObj, "Icon_Key")) {
					return false;
				}
				
				if(m_Black[plateIdx]==null) {
					return false;
				}
				CommonFunc.SetActive(m_Black[plateIdx], true);
				break;
			
			// 上記以外は非想定.
			default:
				break;
		}
		
		// ロック中の表示.
		GameObject nextroomObj = CommonFunc.SearchChild(btnBase, "Base_BG3 ");
		// The overlay is shown only for Lock plates; for plates 3 and up its text is also set with
		// a fixed color, whatever the plate type.
		CommonFunc.SetActive(nextroomObj, flagCommingForm);
		if(3 <= plateIdx)
		{
			Tk2dUtil.SetTextAndColor(nextroomObj, "Text_CommingSoon", "Locked", new Color(1.0f, 0.98039216f, 0, 1));
		}
			
		// レベルを取得.
		int[] lvList = QuestDataTbl.Instance.GetEnemyLvTbl(questId);
		// Enemy level and stamina come from per-quest tables indexed by plate; a missing or short
		// table stops setup after the icon and color are already applied.
		if(lvList==null || plateIdx>=lvList.Length) {
			Util.Log("EnemyLvTbl is non.");
			return false;
		}
		int	 lv		 = lvList[plateIdx];
		string lvStr = lv.ToString();
		string text  = "Lv."+lvStr;
		if(!TansakuUtil.ChangeTextMeshText(btnBase, lvObj, text)) {
			Util.Log("cant change level no.");
			return false;
		}
		
		// スタミナを取得.
		int[] stmList = QuestDataTbl.Instance.GetStaminaTbl(questId);
		if(stmList==null || plateIdx>=stmList.Length) {
			Util.Log("EnemyLvTbl is non.");
			return false;
		}
		int stamina  = stmList[plateIdx];
		string stmStr = stamina.ToString();
		if(!TansakuUtil.ChangeTextMeshText(btnBase, staminaObj, stmStr)) {
			Util.Log("cant change stamina no.");
			return false;
		}
		
		return true;
	}
}
