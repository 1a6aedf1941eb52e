/*
 * Lists the player's monsters as a scrolling column of plates under a category filter, with one
 * tap, skill-button and unselect check for the caller to poll. Initialize builds the UI, attaches
 * a FilterMonsterTopMenu to the same GameObject, and builds a per-category index table into the
 * monster array before any plate exists. Update reads flick input, then Update_Panel creates at
 * most one visible plate per frame from a small recycled pool and drops plates that scroll out of
 * range. Selection, leader and state marks live in arrays parallel to the monster array, so
 * sorting moves all three together. The top menu reaches SetMonsterCategory through
 * BroadcastMessage.
 */
using UnityEngine;
using System.Collections;

public class FilterMonsterSelect : MonoBehaviour
{
	//==============================================
	//
	//==============================================
	public enum eMonsterCategory
	{
		/// <summary>
		/// Each value's position matches the entry at the same index in s_MonsterCategoryTbl, and
		/// Max equals that table's length, 7.
		/// </summary>
		All = 0,
		DR,
		WV,
		BD,
		BF,
		HR,
		WO,
		Max,
	};
	
	//==============================================
	//
	//==============================================
	static int []							s_MonsterCategoryTbl = {
																	-1,
																	5,
																	0,
																	3,
																	4,
																	2,
																	1,
																};

	/// <summary>
	/// Is 7 here, and FilterMonsterTopMenu uses it to size its button arrays, so adding a category
	/// means growing this table and that class's sprite name table together.
	/// </summary>
	public static int 						monsterCategoryNum { get { return s_MonsterCategoryTbl.Length; } }

	//==============================================
	//
	//==============================================
	public GameObject	UI;
	public GameObject 	Prefab_Plate;
	public EquipChangeSkillListWindow Prefab_SkillWindow;

	private Camera			m_GuiCam;
	/// <summary>
	/// Indexed by position in the current category's list, not by monster array index; a slot is
	/// null while that row is off screen or not yet built.
	/// </summary>
	private FilterMonsterInfoPlate [] m_InfoPlate;	//モンスター表示プレハブ情報
	private MonsterInfo []	m_MonsInfo;			//モンスター情報
	private int				m_MonsCategory;
	/// <summary>
	/// One array per category, each holding indexes into m_MonsInfo in array order; it must be
	/// rebuilt whenever m_MonsInfo is reordered.
	/// </summary>
	private int[][]			m_MonsIndex;
	private int[]			m_isFriend;
	
	private CommonFlick		m_Flick;			//フリック処理

	private CommonUIButton	m_UnselectButton;

	private int				m_PlateNum;			//プレート数
	private float			m_PlateHeight = 0.2f;	//プレート一枚分の高さ
	private float			m_PlateBaseY = 0.4f;				//プレートベースの高さ
	private float			m_PlateLocalZ;
	private bool			m_Initialize = false;	//初期化completeスイッチ
	private bool			m_UseUnselectButton;

	/// <summary>
	/// Row whose plate was created last frame and still needs ApplyPosition; -1 once that refresh
	/// is done.
	/// </summary>
	private int				m_PlateCreateIter;	//次生成するプレート
	private int				m_PlateWaitCount;
	private bool			m_isPause;
	/// <summary>
	/// Parallel to m_MonsInfo by index; SwapOwnMonsterInfo keeps it and m_AssistIconType aligned
	/// with the monster array.
	/// </summary>
	private eMonstarPlateStatus[]		m_SelectStatus;
	private MonsterStateInfoCard.eIconType[]	m_AssistIconType;

	/// <summary>
	/// Recycled plate GameObjects; row i uses slot i % m_InstNum, so with 8 slots rows 3 and 11
	/// share one object, which works while no more than m_InstNum rows are in range at once.
	/// </summary>
	private GameObject[]	m_PlateInst;

    /// <summary>
    /// Read only by CreateUI, so this and the cost, guide and unselect-button setters take effect
    /// only if called before Initialize.
    /// </summary>
    private bool			m_DispCost = true;
    private string			m_CostMsg = string.Format( AllText.GetString(AllText.HomePartyCost),999, 999);
	private string			m_GuideMsg = string.Empty;

	private float			m_OffsetY;

	private MonsterThumnailManager	m_MonsterThumnailManager;

	/// <summary>
	/// Refreshed every Update from CheckTap; -1 means nothing was tapped this frame.
	/// </summary>
	private int				m_TapMonsID = -1;
	private bool			m_FlickValid = true;
	private int				m_InstNum = 8;
	private int				m_DrawNum = 8;
	private int				m_HideNum = 4;
	private bool			m_IsHome = false;

	//==============================================
	//プロパティ
	//==============================================
	public bool isPause
	{
		get { return m_isPause;}
		set { m_isPause = value;}
	}

	//==============================================
	//メソッド
	//==============================================
	public bool IsHome()
	{
		return m_IsHome;
	}
	
	/// <summary>
	/// Unlike SetPlateValidFlag, this also gates scrolling, since Exec_Flick returns early while
	/// m_FlickValid is false.
	/// </summary>
	public void SetValidFlag(bool flag)
	{
		if (m_InfoPlate == null) {
			return;
		}
		for (int i=0; i < m_InfoPlate.Length; i++) {
			if (m_InfoPlate[i] != null) {
				m_InfoPlate [i].Valid = flag;
			}
		}
		m_FlickValid = flag;
	}
	
	/// <summary>
	/// Copies every owned monster from UserStatus into a fresh array and initializes with no Y
	/// offset and the default pool, draw and hide counts.
	/// </summary>
	public bool InitializeOwnMonster(Camera guiCam, MonsterThumnailManager monsterThumnailManager, float plateLocalZ)
	{
		int ownMonsterNum = UserStatus.gameInfo.GetOwnMonsterNum();
		System.Collections.ArrayList tempInfoList = new System.Collections.ArrayList();
		for(int i = 0; i < ownMonsterNum; ++i)
		{
			MonsterInfo ownMonsterInfo = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			tempInfoList.Add(ownMonsterInfo);
		}
		
		MonsterInfo [] tempInfoArray = (MonsterInfo[])tempInfoList.ToArray(typeof(MonsterInfo));
		return Initialize(tempInfoArray, guiCam, monsterThumnailManager, plateLocalZ, 0, 8, 8, 4);
	}

	//--------------------------------------------
	// 初期化
	public bool Initialize( MonsterInfo []monsInfoTbl, Camera guiCam, MonsterThumnailManager monsterThumnailManager, float plateLocalZ=0, float OffsetY=0, int InstNum = 8, int DrawNum = 8, int HideNum = 4)
	{
		// Order matters: CreateUI must run before CreateTopMenu, which hands the UI object to the
		// menu, and CreateMonsterIndexTable must precede CreatePlate, which sizes the plate array
		// from m_MonsIndex[m_MonsCategory]. A failure in CreateUI or CreateTopMenu returns without
		// tearing down plates; later failures delete them.
		m_MonsInfo					= monsInfoTbl;
		m_MonsCategory				= 0;
		m_isFriend					= null;
		m_GuiCam					= guiCam;
		m_MonsterThumnailManager	= monsterThumnailManager;

		m_IsHome = false;

		DeletePlate();

		m_OffsetY = OffsetY;
		
		m_PlateLocalZ = plateLocalZ;

		m_InstNum = InstNum;
		m_DrawNum = DrawNum;
		m_HideNum = HideNum;

		if(!CreateUI())						{ return false; }

		if(!CreateTopMenu())				{ return false; }
		if(!CreateMonsterIndexTable())		{ return false; }
		if(!CreatePlate())					{ DeletePlate(); return false; }
		if(!CreateMonsterStateInfo())		{ DeletePlate(); return false; }
		if(!Init_Flick())					{ DeletePlate(); return false; }
		
		m_Initialize				= true;
		return m_Initialize;
	}

	//--------------------------------------------
	// タップチェック(display.size.==guiCamera.size.が前提)
	public int CheckTap(Camera guiCam)
	{
		// The camera argument is ignored; plates do their own hit testing.
		return CheckTap();
	}

	//--------------------------------------------
	// タップチェック
	public int CheckTap()
	{
		// Returns -1 while the skill list is open or the list is still moving from a flick, so a
		// drag never counts as a tap; otherwise the first live plate that reports a tap wins.
		if (CheckOpenSkillList())
		{
			return -1;
		}

		// チェック時スワイプ中なら判定しない
		if (m_Flick.isMove() == true)
		{
			return -1;
		}
		
		int tappedMonsID = -1;
		for(int i=0; i<m_PlateNum; i++)
		{
			if(m_InfoPlate[i] == null) {
				continue;
			}
			if(m_InfoPlate[i].CheckTap()) {
				tappedMonsID = m_InfoPlate[i].GetMonsterID();
				break;
			}
		}
		return(tappedMonsID);
	}

	//--------------------------------------------
	// スキルボタンタップチェック
	public int CheckTapSkillBtn()
	{
		// Unlike CheckTap, this does not wait for the flick to settle or for the skill list to
		// close.
		int tappedMonsID = -1;
		for(int i=0; i<m_PlateNum; i++)
		{
			if(m_InfoPlate[i] == null) {
				continue;
			}
			if(m_InfoPlate[i].CheckTapSkillBtn()) {
				return m_InfoPlate[i].GetMonsterID();
			}
		}
		return(tappedMonsID);
	}
	
	//--------------------------------------------
	// タップしたモンスターID取得
	public int GetTapMonsterID()
	{
		return m_TapMonsID;
	}
	
	//------------------------------------------
	// 選択解除ボタンが押されたか
	public bool IsPushUnselectButton()
	{
		return m_UnselectButton.HitCheck(false);	
	}

	public void SetDispCost(bool isDisp)
	{
		m_DispCost = isDisp;
	}
	
	/// <summary>
	/// Marks every monster with this own ID as Leader in the stored status, then sets isMain on
	/// every live plate: true for the match, false for all others.
	/// </summary>
	public void SetLeader( int monsOwnID )
	{
		for(int i=0; i<m_MonsInfo.Length; i++) {
			if(m_MonsInfo[i] == null) {
				continue;
			}
			if(m_MonsInfo[i].own_id == monsOwnID) {
				m_SelectStatus[i] = eMonstarPlateStatus.Leader;
			}
		}
		
		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] == null) {
				continue;
			}
			m_InfoPlate[i].isMain = (m_InfoPlate[i].GetMonsterID() == monsOwnID);
		}
	}
	
	/// <summary>
	/// Stored status covers plates created later, when rows scroll into view; the second loop
	/// updates only a plate already on screen.
	/// </summary>
	public void SetSelect( int monsOwnID ){
		for(int i=0; i<m_MonsInfo.Length; i++) {
			if(m_MonsInfo[i] == null) {
				continue;
			}
			if(m_MonsInfo[i].own_id == monsOwnID) {
				m_SelectStatus[i] = eMonstarPlateStatus.Select;
			}
		}

		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] == null) {
				continue;
			}
			if(m_InfoPlate[i].GetMonsterID() != monsOwnID) {
				continue;
			}
			m_InfoPlate[i].isSelected = true;
			break;
		}
	}

	public void SetSelectOff( int monsOwnID ){
		for(int i=0; i<m_MonsInfo.Length; i++) {
			if(m_MonsInfo[i] == null) {
				continue;
			}
			if(m_MonsInfo[i].own_id == monsOwnID) {
				m_SelectStatus[i] = eMonstarPlateStatus.None;
			}
		}

		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] == null) {
				continue;
			}
			if(m_InfoPlate[i].GetMonsterID() != monsOwnID) {
				continue;
			}
			m_InfoPlate[i].isMain = false;
			m_InfoPlate[i].isSelected = false;
			break;
		}
	}

	/// <summary>
	/// The icon is stored whichever way isOn goes; isOn only picks between the State and None
	/// status for plates built later.
	/// </summary>
	public void SetState( int monsOwnID ,bool isOn ,MonsterStateInfoCard.eIconType Icon){
		for (int i = 0; i < m_MonsInfo.Length; i++) {
			if (m_MonsInfo [i] == null) {
				continue;
			}
			if (m_MonsInfo [i].own_id == monsOwnID) {
				m_AssistIconType [i] = Icon;
				if (isOn) {
					m_SelectStatus [i] = eMonstarPlateStatus.State;
				} else {
					m_SelectStatus [i] = eMonstarPlateStatus.None;
				}
			}
		}
		
		for (int i = 0; i < m_PlateNum; i++) {
			if (m_InfoPlate [i] == null) {
				continue;
			}
			if (m_InfoPlate [i].GetMonsterID () != monsOwnID) {
				continue;
			}
			m_InfoPlate [i].isMain = false;
			m_InfoPlate [i].isSelected = false;
			m_InfoPlate [i].isStateSelected = true;
			m_InfoPlate [i].assistIconType = Icon;
			break;
		}
	}
	
	public void UseUnselectButton(bool flag)
	{
		m_UseUnselectButton = flag;
	}

	public void SetCostMessage(string in_Msg)
	{
		m_CostMsg = in_Msg;
	}

	public void SetGuideMessage(string in_Msg)
	{
		m_GuideMsg = in_Msg;
	}
	
	public bool CheckOpenSkillList()
	{
		return EquipChangeMain.instance.isLoadMonsterState;
	}

	//--------------------------------------------
	//任意のモンスター分類に切り替える
	public void SetMonsterCategory(int category)
	{
		if(!m_Initialize) {
			return;
		}
		if(category < 0 || category >= s_MonsterCategoryTbl.Length) {
			return;
		}
		m_MonsCategory = category;
		DeletePlate();
		CreatePlate();

		Init_Flick();
	}

	//==============================================
	private void Update()
	{
		// Flick input runs before Update_Panel, so CheckRangeIn sees this frame's scroll position
		// when choosing which rows to keep or build.
		if(!m_Initialize) {
			return;
		}

		if (m_isPause)
		{
			return ;
		}
		
		if (CheckOpenSkillList())
		{
			return;
		}
			// フリック状態チェック
		Exec_Flick();
		
		Update_Panel();
		
		m_UnselectButton.Exec( Time.deltaTime );
		
		// noGameObjMode
		if(m_GuiCam == null) {
			return;
		}
		// タップチェック
		m_TapMonsID = CheckTap( m_GuiCam );

		if (m_TapMonsID < 0) {
			return;
		}
	}

	/// <summary>
	/// Plates are destroyed on disable and rebuilt here, which is how OpenEquipChange's hide and
	/// OnEquipWindowEnd's show refresh the list.
	/// </summary>
	private void OnEnable()
	{
		if(!m_Initialize) {
			return;
		}
		DeletePlate();
		CreatePlate();
		Init_Flick();
	}

	private void OnDisable()
	{
		if(!m_Initialize) {
			return;
		}

		DeletePlate();
	}

	//==============================================
	//------------------------------------------
	// フリック初期化
	private bool Init_Flick()
	{
		// A fresh CommonFlick replaces the old one, so the scroll position always restarts at min.
		Destroy(m_Flick);
		m_Flick			= gameObject.AddComponent<CommonFlick>();
		if(m_Flick == null) {
			return false;
		}
		
		//下部移動制限値
		float diff = 0;
		// Worked example: 10 plates with HideNum 4 gives 0.2 * 6 - 0.4 = 0.8, so with OffsetY 0
		// the range is -0.15 to 0.65; with 4 or 5 plates diff stays 0 and the list cannot scroll.
		if (m_PlateNum - m_HideNum >0)
		{
			diff =Mathf.Max(0, m_PlateHeight * (m_PlateNum  - m_HideNum) - m_PlateBaseY*1f);
		}

		float y0 = -0.15f;

		y0 -= m_OffsetY;
		
		m_Flick.posToOfsY = m_PlateHeight;					//1cmで1つ分スクロール
		m_Flick.min = new Vector2(0, y0);					//上部移動制限
		m_Flick.max = new Vector2(0, diff + y0);			//下部移動制限
		
		m_Flick.listOfsY = 0;
		m_Flick.listOfsYMax = m_PlateNum;
		
		m_Flick.pos = m_Flick.min;
		
		return true;
	}
	
	//------------------------------------------
	// フリック状態チェック
	private void Exec_Flick()
	{
		if(m_Flick == null) {
			return;
		}

		if (!m_FlickValid)
		{
			return;
		}
		
		m_Flick.InputCheck();
		
		// Every live plate is repositioned each frame from its row index and the current flick
		// state, with m_DrawNum passed along.
		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] != null) {
				TansakuUtil.Calc_FlickPlate(m_InfoPlate[i].gameObject,
											m_Flick, i, m_PlateBaseY, m_PlateHeight, m_DrawNum, false);
			}
		}
	}

	//------------------------------------------
	private bool CreateUI()
	{
		if(UI == null) { return false; }

		//使われなくなったボタン非表示にする
		GameObject BtnObj = CommonFunc.SearchChild( UI, "Btn_02" );
		if( BtnObj != null ){
			CommonFunc.SetActiveRecursively( BtnObj, false );
		}

		Tk2dUtil.SetText( UI, "Text_Guide" , AllText.GetString( AllText.MonsterSelect_GuideMes ) );
		// Parenting the UI under this object and zeroing local Z keeps it on this object's plane.
		UI.transform.parent			= gameObject.transform;
		Vector3 nowPos = UI.transform.localPosition;
		nowPos.z = 0;
		UI.transform.localPosition	= nowPos;

		//画面上部テキスト設定
		Tk2dUtil.SetText( UI, "Text_Midashi", AllText.GetString(AllText.QuestMonsterSelectTitle) );
		
		GameObject Base_Cost = CommonFunc.SearchChild( UI, "Base_Cost" );
		if(Base_Cost != null) {

			// スタミナ消費量
			CommonFunc.SetActiveRecursively(Base_Cost, m_DispCost);
			Tk2dUtil.SetText( Base_Cost, "Text_01", m_CostMsg );
		}
		
		//------
		GameObject ButtonUnselect	= CommonFunc.SearchChildAndActive( UI, "Btn_01" ,true);
		GameObject ButtonUnselect1	= CommonFunc.SearchChild( ButtonUnselect, "Btn_Push" );
		// The unselect button is built only once, so a later Initialize keeps the camera from the
		// first call.
		if( m_UnselectButton == null ){
			m_UnselectButton = new CommonUIButton();
			m_UnselectButton.Create( m_GuiCam, ButtonUnselect1, null, ButtonUnselect );

			//上画面選択解除ボタンテキスト
			Tk2dUtil.SetText( ButtonUnselect,"Text_01",AllText.GetString(AllText.QuestMonsterSelectDeselect) );
		}
		SetUnselectButtonEnable(m_UseUnselectButton);
		SetUnselectButtonVisible(true);

		//画面下部ガイドテキスト
		GameObject BtnObj_Text = CommonFunc.SearchChild( UI, "Text_Guide" );
		if( BtnObj_Text != null )
		{
			// A non-empty guide message hides the unselect button and turns it off for good,
			// overriding UseUnselectButton.
			if( (m_GuideMsg != null) && (m_GuideMsg.Length > 0) )
			{
				CommonFunc.SetActive( BtnObj_Text, true );
				//テキストセット
				Tk2dUtil.SetText( UI, "Text_Guide", m_GuideMsg );

				UseUnselectButton( false );
				SetUnselectButtonEnable(false);
				SetUnselectButtonVisible(false);
			}
			else
			{
				CommonFunc.SetActive( BtnObj_Text, false );

			}
		}
		return true;
	}

	private bool CreateTopMenu()
	{
		// The menu must sit on this same GameObject, because its BroadcastMessage reaches
		// SetMonsterCategory only on this object and its children.
		FilterMonsterTopMenu topMenu = gameObject.GetComponent<FilterMonsterTopMenu>();
		if (null == topMenu)
		{
			topMenu = gameObject.AddComponent<FilterMonsterTopMenu>();
			if(null == topMenu) { return false; }
		}
		
		topMenu.Init( UI, m_GuiCam );
		
		return true;
	}
	
	//--------------------------------------------
	// モンスター位置決定専用プレハブ生成
	private bool CreatePlate()
	{
		if(Prefab_Plate == null) {
			return false;
		}
		// No monster data yields an empty list rather than a failure.
		if(m_MonsInfo == null || m_MonsIndex == null) {
			m_PlateNum = 0;
			m_InfoPlate = null;
			return true;
		}

		m_PlateNum = m_MonsIndex[m_MonsCategory].Length;
		m_InfoPlate = new FilterMonsterInfoPlate[m_PlateNum];

		m_PlateCreateIter = 0;
		m_PlateWaitCount = 0;
		
		for(int i=0; i<m_PlateNum; i++) {
			m_InfoPlate[i] = null;
		}
		// A new pool is allocated on every call; plate objects are then made lazily in
		// Update_Panel.
		m_PlateInst = new GameObject[m_InstNum];
		return true;
	}

	/// <summary>
	/// Its values index the priority table in SortOwnMonsterInfoWithSelectStatus, so its order and
	/// that table must stay in step.
	/// </summary>
	enum eMonstarPlateStatus
	{
		None = 0,
		Select,
		Leader,
		State,
	};
		
	//--------------------------------------------
	// 所持モンスターのステータス配列を追加
	private bool CreateMonsterStateInfo()
	{
		if(m_MonsInfo == null) { return true; }
		
		// Both arrays start all None and default icon, so stored marks are lost on every
		// Initialize.
		m_SelectStatus = new eMonstarPlateStatus[m_MonsInfo.Length];
		m_AssistIconType = new MonsterStateInfoCard.eIconType[m_MonsInfo.Length];
		return true;
	}
	
	//--------------------------------------------
	// 表示するモンスターのインデックステーブル作成
	private bool CreateMonsterIndexTable()
	{
		m_MonsIndex = new int[s_MonsterCategoryTbl.Length][];
		
		if(m_MonsInfo == null) {
			return true;
		}

		for(int i=0; i<m_MonsIndex.Length; i++) {
			int baseType = s_MonsterCategoryTbl[i];

			System.Collections.ArrayList list = new System.Collections.ArrayList();
			for(int j=0; j<m_MonsInfo.Length; j++) {
				MonsterInfo info = m_MonsInfo[j];
				if(info == null) {
					continue;
				}
				// Monsters whose MonsterData is missing are left out of every filtered category
				// but still appear under category 0.
				if(baseType != -1) {
					MonsterData data = MonsterTbl.Instance.GetData(info.type);
					if(data == null) {
						continue;
					}
					if(data.BaseType != baseType) {
						continue;
					}
				}
				list.Add(j);
			}
			
			m_MonsIndex[i] = (int[])list.ToArray(typeof(int));
		}
		return true;
	}
	
	
	//--------------------------------------------
	// モンスターのインデックス取得
	private int GetMonsterIndex(int category, int index)
	{
		// Returns -1 for any out-of-range category or row, which Update_Panel and OpenEquipChange
		// treat as no monster.
		if(category < 0 || category >= m_MonsIndex.Length || index < 0 || index >= m_MonsIndex[category].Length) {
			return -1;
		}
		return m_MonsIndex[category][index];
	}

	//--------------------------------------------
	
	public void SortOwnMonsterInfo()
	{
		if(!m_Initialize) { return; }
		// m_isFriend is set to null by Initialize, so sorting runs on any initialized list.
		if(m_isFriend != null) { return; }
		
		// Each pass is stable, so the last pass is the primary key: status first, then rarity from
		// high to low, then type from low to high, with null entries sunk to the end.
		SortOwnMonsterInfoWithMonsterType();
		SortOwnMonsterInfoWithRarity();
		SortOwnMonsterInfoWithSelectStatus();
		
		CreateMonsterIndexTable();
		// The fresh empty array makes Update_Panel rebuild visible rows in the new order, reusing
		// the pooled objects.
		m_InfoPlate	= new FilterMonsterInfoPlate[m_PlateNum];
	}

	private void SortOwnMonsterInfoWithMonsterType()
	{
		for(int i = 0; i < m_MonsInfo.Length - 1; ++i)
		{
			for(int j = i + 1; j < m_MonsInfo.Length; ++j)
			{
				if(m_MonsInfo[j] == null)
				{
					continue;
				}

				// Strict comparison keeps equal types in their current order; a null at i is
				// displaced by any non-null entry.
				if((m_MonsInfo[i] == null) || (m_MonsInfo[i].type > m_MonsInfo[j].type))
				{
					SwapOwnMonsterInfo(i, j);
				}
			}
		}
	}

	private void SortOwnMonsterInfoWithRarity()
	{
		for(int i = 0; i < m_MonsInfo.Length - 1; ++i)
		{
			MonsterData topData = null;
			if(m_MonsInfo[i] != null)
			{
				topData = MonsterTbl.Instance.GetData(m_MonsInfo[i].type);
			}

			for(int j = i + 1; j < m_MonsInfo.Length; ++j)
			{
				MonsterData data = null;
				if(m_MonsInfo[j] != null)
				{
					data = MonsterTbl.Instance.GetData(m_MonsInfo[j].type);
				}

				if(data == null)
				{
					continue;
				}

				// topData tracks the entry now at i, so later candidates are compared against the
				// moved one; entries with no MonsterData are never moved forward.
				if((topData == null) || (topData.Rarity < data.Rarity))
				{
					SwapOwnMonsterInfo(i, j);
					topData = data;
				}
			}
		}
	}

	private void SortOwnMonsterInfoWithSelectStatus()
	{
		// Indexed by eMonstarPlateStatus: None 0, Select 2, Leader 3, State 1, so the order after
		// sorting is Leader, Select, State, then None.
		int[] priority = new int[]{0, 2, 3, 1}; // mainLeader > stateFriend > selected > unselect
		
		for(int i = 0; i < m_MonsInfo.Length - 1; ++i)
		{
			for(int j = i + 1; j < m_MonsInfo.Length; ++j)
			{
				if(m_MonsInfo[j] == null)
				{
					continue;
				}

				if((m_MonsInfo[i] == null) || priority[(int)m_SelectStatus[i]] < priority[(int)m_SelectStatus[j]])
				{
					SwapOwnMonsterInfo(i, j);
				}
			}
		}
	}

	/// <summary>
	/// Rotates rather than swaps: entry j moves to i and i..j-1 shift right by one, e.g. i=1, j=3
	/// turns [a,b,c,d] into [a,d,b,c]. Array.Copy handles the overlapping ranges, and the other
	/// entries keep their relative order, which makes the sorts stable.
	/// </summary>
	private void SwapOwnMonsterInfo(int i, int j)
	{
		MonsterInfo tempInfo = m_MonsInfo[j];
		System.Array.Copy(m_MonsInfo, i, m_MonsInfo, i + 1, j - i);
		m_MonsInfo[i] = tempInfo;
		
		eMonstarPlateStatus tempStatus = m_SelectStatus[j];
		System.Array.Copy(m_SelectStatus, i, m_SelectStatus, i + 1, j - i);
		m_SelectStatus[i] = tempStatus;

		MonsterStateInfoCard.eIconType tempIcon = m_AssistIconType[j];
		System.Array.Copy(m_AssistIconType, i, m_AssistIconType, i + 1, j - i);
		m_AssistIconType[i] = tempIcon;
	}

	//==============================================
	//------------------------------------------
	private void Update_Panel()
	{
		if(m_InfoPlate == null) {
			return;
		}
		
		// プレート作って待ってるとこ
		if(m_PlateWaitCount > 0) {
			// カウントアップ待ち
			m_PlateWaitCount--;
			if(m_PlateWaitCount > 0) {
				return;
			}

			// カウントアップしたので以降生成する
			if(m_PlateCreateIter >= 0) {
				if(m_InfoPlate[m_PlateCreateIter] != null) {
					// リフレッシュ
					m_InfoPlate[m_PlateCreateIter].ApplyPosition();
				}
			}
			
			// 生成情報リセット
			m_PlateCreateIter = -1;
		}

		// 表示不要プレートは削除
		for(int i=0; i<m_PlateNum; i++) {
			// Out-of-range plates are only deactivated; the object stays in m_PlateInst for reuse.
			if(m_InfoPlate[i] != null && !CheckRangeIn(i))
			{
				CommonFunc.SetActiveRecursively(m_InfoPlate[i].gameObject, false);
				m_InfoPlate[i] = null;
			}
		}

		// 新規プレート生成
		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] == null && CheckRangeIn(i))
			{
				//パネル情報を生成した分だけ次のプレートの生成処理を抑止する
				m_PlateCreateIter = i;
				
				int index = GetMonsterIndex(m_MonsCategory, i);
				// An invalid index, a null monster or a failed plate Initialize stops without
				// setting the wait count, so the same row is tried again next frame.
				if(index == -1) { break; }
				
				MonsterInfo monsInfo = m_MonsInfo[index];
				eMonstarPlateStatus Status = m_SelectStatus[index];
				MonsterStateInfoCard.eIconType Icon = m_AssistIconType[index];
				if(monsInfo == null) { break; }

				GameObject newObj = m_PlateInst[i % m_InstNum];
				if( newObj == null )
				{
					m_PlateInst[i % m_InstNum] = Instantiate(Prefab_Plate) as GameObject;
					m_PlateInst[i % m_InstNum].AddComponent<FilterMonsterInfoPlate>();
					newObj = m_PlateInst[i % m_InstNum];
				}
				else
				{
					CommonFunc.SetActiveRecursively(newObj,true);
				}

				newObj.transform.position	= Prefab_Plate.transform.position;
				newObj.transform.parent		= gameObject.transform;
				Vector3 nowPos = newObj.transform.localPosition;
				nowPos.z = m_PlateLocalZ;
				// Y 9999 is a placeholder; the real height comes from Exec_Flick and ApplyPosition
				// on the following frames.
				nowPos.y = 9999;
				newObj.transform.localPosition = nowPos;
				
				m_InfoPlate[i] = (FilterMonsterInfoPlate)newObj.GetComponent("FilterMonsterInfoPlate");
				m_InfoPlate[i].Disp_CardType = true;
				m_InfoPlate[i].assistIconType = Icon;
				
				m_InfoPlate[i].isSelected = false;
				m_InfoPlate[i].isMain = false;
				m_InfoPlate[i].isStateSelected = false;
				// Flags are cleared first because a recycled object keeps its previous row's
				// values.
				switch( Status )
				{
					case eMonstarPlateStatus.Leader:
						m_InfoPlate[i].isMain = true;
						break;
					case eMonstarPlateStatus.Select:
						m_InfoPlate[i].isSelected = true;
						break;
					case eMonstarPlateStatus.State:
						m_InfoPlate[i].isStateSelected = true;
						break;
				}
				
				if(!m_InfoPlate[i].Initialize(monsInfo, m_MonsterThumnailManager, m_GuiCam)) { break; }

				if (!IntroSequence.CheckFinish ()) {
					if (i == 0) {
						m_InfoPlate [i].AttachTutorialArrow ();
					}
				}
				
				m_PlateWaitCount = 1;
				// 更新回数が２回必要なので１回で処理抜けして続きから処理する
				break;
			}
		}
	}	
	
	//------------------------------------------
	// 表示範囲をチェックする（表示範囲外の場合はプレート生成しない）
	private bool CheckRangeIn( int in_Index )
	{
		int DrawMax = m_DrawNum;
		bool bResult = false;

		// Converts scroll distance into whole rows: pos.y - min.y = 0.45 with height 0.2 gives
		// floor(2.25) = 2, so rows 2 to 9 pass with DrawNum 8.
		double diff = System.Math.Floor((m_Flick.pos.y - m_Flick.min.y) / m_PlateHeight);
		int listOfsY =(int) (diff * (-1));

		if (0.0f <= (in_Index + listOfsY) && (in_Index + listOfsY) < DrawMax)
		{
			bResult = true;
		}
		return bResult;
	}
	
	//------------------------------------------
	// プレート入力チェック有効/無効切り替え
	private void SetPlateValidFlag(bool flag)
	{
		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] != null) {
				m_InfoPlate[i].Valid = flag;
			}
		}
		
		if(m_UseUnselectButton == false)
		{
			return;
		}
		
		SetUnselectButtonEnable(flag);
		SetUnselectButtonVisible(flag);
	}

	private void SetUnselectButtonEnable(bool flag)
	{
		if(flag)
		{
			m_UnselectButton.Enable();
		}
		else
		{
			m_UnselectButton.Disable();
		}
	}

	private void SetUnselectButtonVisible(bool flag)
	{
		// Searching with activation on means Btn_01 is found even while hidden, so it can be shown
		// again.
		GameObject ButtonUnselect	= CommonFunc.SearchChildAndActive( UI, "Btn_01",true );
		CommonFunc.SetActiveRecursively( ButtonUnselect, flag );
	}
	//------------------------------------------
	// プレート削除
	private void DeletePlate()
	{
		// Only the objects held in m_InfoPlate are destroyed; the counters reset so Update_Panel
		// starts with no pending refresh.
		TutorialArrow.Off();
		for(int i=0; i<m_PlateNum; i++) {
			if(m_InfoPlate[i] != null) {
				Destroy(m_InfoPlate[i].gameObject);
			}
		}

		m_InfoPlate = null;
		m_PlateNum = 0;

		m_PlateCreateIter = 0;
		m_PlateWaitCount = 0;
	}

	public bool OpenEquipChange(int monsterID, Camera guiCam, EquipChangeMain.Delegate_End outerDelegate=null)
	{
		MonsterInfo monsterInfo = null;

		// Gathers the current category's monsters in display order as the list the equip screen
		// gets, looking up the target by id. The index table holds only non-null entries, so
		// currentMonsterInfo is never null here.
		System.Collections.ArrayList tempInfoList = new System.Collections.ArrayList();
		for(int i = 0; i < m_PlateNum; ++i)
		{
			int index = GetMonsterIndex(m_MonsCategory, i);
			
			if(index < 0)
			{
				continue;
			}
			
			MonsterInfo currentMonsterInfo = m_MonsInfo[index];
			
			if(currentMonsterInfo.id == monsterID)
			{
				monsterInfo = currentMonsterInfo;
			}
			
			tempInfoList.Add(currentMonsterInfo);
		}
		
		if((monsterInfo == null) || (tempInfoList.Count == 0))
		{
			return false;
		}

		// OnEquipWindowEnd is added first, so it restores this screen before outerDelegate runs.
		EquipChangeMain.Delegate_End equipWindowEndDelegate = new EquipChangeMain.Delegate_End(OnEquipWindowEnd);
		if(outerDelegate != null)
		{
			equipWindowEndDelegate += outerDelegate;
		}

		EquipChangeMain.instance.GUICamera = guiCam;
		EquipChangeMain.instance.SetUseEqiupList(true);
		EquipChangeMain.instance.SetChangeEqiup(false);
		EquipChangeMain.instance.StartEquipChange(false);
		EquipChangeMain.instance.SetMonsterInfo(monsterInfo, (MonsterInfo[])tempInfoList.ToArray(typeof(MonsterInfo)));
		EquipChangeMain.instance.SetDelegate_End(equipWindowEndDelegate);
		EquipChangeMain.instance.SetDelegate_ViewInfo(new EquipChangeMain.Delegate_ViewInfo(OnViewInfo));
		EquipChangeMain.instance.SetUseTouchAnimation(false);

		// Deactivating triggers OnDisable, which destroys the plates until OnEquipWindowEnd
		// reactivates the object.
		CommonFunc.SetActive(gameObject, false);
		
		return true;
	}
	
	private void OnEquipWindowEnd(bool isHome)
	{
		// Stored for IsHome, then the equip manager's callbacks and settings are reset for other
		// users of EquipChangeMain.
		m_IsHome = isHome;
		CommonFunc.SetActive(gameObject, true);
		
		EquipChangeMain.instance.SetDelegate_End(null);
		EquipChangeMain.instance.SetDelegate_ViewInfo(null);
		EquipChangeMain.instance.SetChangeEqiup(true);
		EquipChangeMain.instance.SetUseEqiupList(true);
		EquipChangeMain.instance.SetUseTouchAnimation(true);
	}
	
	private void OnViewInfo(bool isStart)
	{
	}

}

public class FilterMonsterTopMenu : MonoBehaviour
{
	/// <summary>
	/// Indexed by category number, so it must have one entry per s_MonsterCategoryTbl entry.
	/// </summary>
	static string[]		s_CategoryIconSpriteName = {
														"Sozai_All",
														"MonsterBtnA",
														"MonsterBtnB",
														"MonsterBtnC",
														"MonsterBtnD",
														"MonsterBtnE",
														"MonsterBtnF",
													};

	int					m_SelectCategory;
	CommonUIButton[]	m_SelectBtn			= new CommonUIButton[FilterMonsterSelect.monsterCategoryNum];
	GameObject[]		m_SelectBtnObj		= new GameObject[FilterMonsterSelect.monsterCategoryNum];
	
	bool				m_SelectEnable		= true;

	//==============================================
	public void Init( GameObject Sprite , Camera GUICamera )
	{
		m_SelectCategory = 0;

		InitMenu( Sprite , GUICamera );
	}
	//------------------------------------------
	// 有効/無効切り替え
	public void SetSelectEnable(bool flag)
	{
		m_SelectEnable			= flag;
	}
	//==============================================
	private void Start()
	{
	}
	
	//==============================================
	// Update is called once per frame
	private void Update()
	{
		if (!m_SelectEnable)
		{
			return;
		}

		// Polling stops while SetSelectEnable(false) is in effect, so category changes are
		// ignored.
		UpdateSelectCategory();
	}
	
	//------------------------------------------
	private void UpdateSelectCategory()
	{
		int last = m_SelectCategory;
		
		for(int i=0; i<m_SelectBtn.Length; i++) {
			if(m_SelectBtn[i] == null) {
				continue;
			}
			m_SelectBtn[i].Exec( Time.deltaTime );
			
			// If several buttons report a hit in one frame, the highest index wins.
			if(m_SelectBtn[i].HitCheck(true)) {
				m_SelectCategory = i;
			}
		}
		
		if(m_SelectCategory == last) {
			return;
		}

		ActivateSelectButton(last, false);
		ActivateSelectButton(m_SelectCategory, true);
		
		// Reaches FilterMonsterSelect.SetMonsterCategory on this GameObject and any component of a
		// child that defines it.
		BroadcastMessage("SetMonsterCategory", m_SelectCategory);

	}

	//------------------------------------------
	// Menu
	private void InitMenu( GameObject Sprite , Camera GUICamera )
	{
		InitSelectButton(Sprite, GUICamera);
	}
	
	private void InitSelectButton( GameObject Sprite , Camera GUICamera ){
        // Button 0 is the child named "All"; the others are children named "1" to "6", and any
        // missing one is skipped, leaving its slot null.
        InitSelectButton(0, CommonFunc.SearchChildNameStrict(Sprite, "All"), GUICamera);
		for(int i = 1; i < FilterMonsterSelect.monsterCategoryNum; ++i) {
			GameObject selectBtnObj = CommonFunc.SearchChildNameStrict(Sprite, i.ToString());
			if(null == selectBtnObj) { continue; }
			InitSelectButton(i, selectBtnObj, GUICamera);
		}
	}

	private void InitSelectButton( int btn_no, GameObject obj, Camera GUICamera ){
		if(btn_no < 0 || m_SelectBtn.Length <= btn_no) {
			return;
		}
		bool isSelect = (btn_no == m_SelectCategory);
		CommonFunc.SetActiveRecursively( obj, true );

		GameObject icon = CommonFunc.SearchChildNameStrict(obj, "Icon");
		tk2dSprite sprite = icon.GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(s_CategoryIconSpriteName[btn_no]);

		BoxCollider boxCol = icon.GetComponent<BoxCollider>();
		if(boxCol != null) {
			// DestroyImmediate rather than Destroy, since Destroy would keep the collider until
			// the end of the frame while Create runs right away.
			DestroyImmediate(boxCol);
		}
		m_SelectBtn[btn_no] = new CommonUIButton();
		m_SelectBtn[btn_no].Create( GUICamera, null, null, icon);

		m_SelectBtnObj[btn_no] = obj;
		ActivateSelectButton(btn_no, isSelect);
		
		GameObject activeMaker = CommonFunc.SearchChildNameStrict(obj, "01");
		CommonFunc.SetActiveRecursively( activeMaker, isSelect );
	}

	private void ActivateSelectButton(int btn_no, bool flg) {
		if(btn_no < 0 || m_SelectBtn.Length <= btn_no) {
			return;
		}
		if(m_SelectBtn[btn_no] == null) {
			return;
		}

		GameObject obj = m_SelectBtnObj[btn_no];

		GameObject icon = CommonFunc.SearchChildNameStrict(obj, "Icon");
		tk2dSprite sprite = icon.GetComponent<tk2dSprite>();
		if(null == sprite) {	// ここには入らないはず
			return;
		}
		if (flg) {
			sprite.color = Color.white;
		} else {
			// Unselected buttons are tinted to the gray given here; the selected one stays white
			// and shows its "01" child marker.
			sprite.color = Util.ConvColor255ToColor(110,110,110);
		}

		GameObject activeMaker = CommonFunc.SearchChildNameStrict(obj, "01");
		if(null != activeMaker) {
			CommonFunc.SetActiveRecursively( activeMaker, flg );
		}
	}
}
