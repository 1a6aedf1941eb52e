/*
 * Shows a scrollable list of monster plates to pick from, built either from the player's own
 * monsters or from supporter entries, and reports which monster was tapped. Initialize stores the
 * data in parallel per-index arrays, rebuilds the UI prefab, sizes the status arrays and a small
 * pool of card and plate objects, then creates a fresh CommonFlick for scrolling. Each Update runs
 * flick input, then Update_Panel, which hides plates that scroll out of range and builds at most
 * one newly visible plate per frame from the pool. It then checks taps: a plate's skill button
 * opens a skill list window that blocks all other input until it closes, otherwise the tapped
 * monster's id goes to m_TapMonsID. Leader, selection and assist marks are kept per index in
 * m_SelectStatus, so they survive plate recycling and sorting and are reapplied whenever a plate
 * is rebuilt.
 */
using UnityEngine;
using System.Collections;

public class MonsterSelect : MonoBehaviour
{
	//───────────────────────────────
	// 定数
	
	private enum eMonstarPlateStatus
	{
		/// <summary>
		/// Every slot starts as None in CreatePlate, and SetSelectOff or SetState with isOn false
		/// return it to None.
		/// </summary>
		None		= 0,	// 何でもない
		Select,				// 選択時
		Leader,				// リーダー時
		/// <summary>
		/// The select-status sort ranks this below Select and Leader but above None.
		/// </summary>
		State,				// アシスト時
	}
	
	//───────────────────────────────
	// Prefab

	public GameObject Prefab_Plate;
	public GameObject Prefab_Card;
	public GameObject Prefab_UI;
	/// <summary>
	/// Handed to every card as its portrait prefab when the card is set up.
	/// </summary>
	public MonsterPortrait Prefab_Portrait;
	/// <summary>
	/// Instantiated when a plate's skill button is tapped; while that instance exists, plates and
	/// taps are blocked.
	/// </summary>
	public EquipChangeSkillListWindow Prefab_SkillWindow;

	
	//───────────────────────────────
	// 作業変数

	private GameObject m_UI			= null;
	/// <summary>
	/// Update skips all tap handling while this is null.
	/// </summary>
	private Camera m_GuiCam 		= null;

	/// <summary>
	/// One slot per monster index, but only plates inside the visible range are non-null; the rest
	/// are null and get rebuilt when scrolled back into view.
	/// </summary>
	private MonsterInfoPlate[] m_InfoPlate = null;
	/// <summary>
	/// Indexed in step with m_SelectStatus, m_AssistIconType and the supporter arrays; the
	/// own-monster Initialize keeps the caller's array itself, so sorting reorders that array too.
	/// </summary>
	private MonsterInfo[] m_MonsInfo = null;

	/// <summary>
	/// These supporter arrays are null on the own-monster path; when name, rank and cool time are
	/// present, plates use the supporter overload of Initialize.
	/// </summary>
	private string[] m_UserName		= null;
	private int[] m_UserRank		= null;
	private int[] m_CoolTime		= null;
	/// <summary>
	/// A value of 1 marks a friend; a non-null array also stops SortOwnMonsterInfo.
	/// </summary>
	private int[] m_isFriend		= null;

	private CommonFlick m_Flick				= null;
	private CommonUIButton m_UnselectButton	= null;
	private CommonUIScrollBar m_ScrollBar	= null;
	private EquipChangeSkillListWindow m_SkillListWindow = null;

	/// <summary>
	/// Overwritten each frame Update reaches the tap check, so it is -1 on frames with no plate
	/// tap.
	/// </summary>
	private int m_TapMonsID			= -1;
	/// <summary>
	/// Equals m_MonsInfo.Length after CreatePlate and is 0 after DeletePlate or when there is no
	/// data.
	/// </summary>
	private int m_PlateNum			= 0;
	private float m_PlateLocalZ		= 0f;
	
	private bool m_Initialize		= false;
	private bool m_UseUnselectButton	= false;
	
	/// <summary>
	/// Index of the plate built last; -1 once its position has been applied.
	/// </summary>
	private int m_PlateCreateIter	= 0;
	/// <summary>
	/// Frames left before the last built plate gets ApplyPosition; 0 means nothing is pending.
	/// </summary>
	private int m_PlateWaitCount	= 0;
	private bool m_isPause          = false;
	
	private eMonstarPlateStatus[] m_SelectStatus = null;
	private MonsterStateInfoCard.eIconType[] m_AssistIconType = null;
	
	/// <summary>
	/// Pools of m_InstNum objects shared by all indices through index modulo m_InstNum.
	/// </summary>
	private GameObject[] m_CardInst = null;
	private GameObject[] m_PlateInst = null;
	
	/// <summary>
	/// Spacing between plates in local Y, also used as the flick's posToOfsY and as the unit in
	/// CheckRangeIn.
	/// </summary>
	private float m_PlateHeight = 0.62f;
	private float m_PlateBaseY = 0.5f;
	private float m_OffsetY = 0.0f;
	private bool m_DispCost		= true;
	/// <summary>
	/// Starts as the cost format filled with 999 and 999; it is only read in CreateUI, so
	/// SetCostMessage and SetDispCost must come before Initialize to show.
	/// </summary>
	private string m_CostMsg	= string.Format(AllText.GetString(AllText.HomePartyCost), 999, 999);
	
	private bool m_FlickValid	= true;	//入力を受け付けるかどうか

	private int m_InstNum = 4; //インスタンス数
	private int m_DrawNum = 4; //描画数
	private int m_HideNum = 2; //画面外に消える数

    public bool isPause
    {
  		// While true, Update does nothing at all.
  		get{ return m_isPause; }
		set{ m_isPause = value; }
	}
		
	// 入力を受け付けるかどうかのフラグ
	public void SetValidFlag(bool flag)
	{
		// まだ初期化されてない場合は無視
		if( m_InfoPlate == null )
			return;
			
		// Only plates that currently exist are changed; unlike SetPlateValidFlag this also gates
		// flick input and leaves the unselect button alone.
		for( int i=0; i<m_InfoPlate.Length; i++ ){
			if( m_InfoPlate[i] != null )
				m_InfoPlate[i].Valid = flag;
		}
		
		m_FlickValid = flag;
	}

	//============================================================
	//初期化
	//============================================================

	// 持っているモンスターの一覧から作る
	public bool InitializeOwnMonster( Camera guiCam, float plateLocalZ )
	{
		// Copies the own-monster list into an array and builds with the default layout counts.
		int monsNum = UserStatus.gameInfo.GetOwnMonsterNum();
		ArrayList monsInfoList = new ArrayList();
		for (int i = 0; i < monsNum; i++) 
		{
			MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			monsInfoList.Add(mons);
		}

		MonsterInfo[] monsInfoTbl = (MonsterInfo[])monsInfoList.ToArray(typeof(MonsterInfo));
		return Initialize( monsInfoTbl, guiCam, plateLocalZ);
	}

	// サポーター用
	public bool Initialize( SupporterMonsInfo[] supporterMonsInfoTbl, Camera guiCam, float plateLocalZ = 0f )
	{
		//============================================================
		//サポーター情報ある
		if( supporterMonsInfoTbl != null ){
			// All five arrays share the supporter table's length, so index i describes one
			// supporter across every array.
			m_MonsInfo = new MonsterInfo[supporterMonsInfoTbl.Length];
			m_UserName = new string[supporterMonsInfoTbl.Length];
			m_UserRank = new int[supporterMonsInfoTbl.Length];
			m_CoolTime = new int[supporterMonsInfoTbl.Length];
			m_isFriend = new int[supporterMonsInfoTbl.Length];
			for( int i=0; i<supporterMonsInfoTbl.Length; i++ ){
				m_MonsInfo[i] = supporterMonsInfoTbl[i].info;
				m_UserName[i] = supporterMonsInfoTbl[i].name;
				m_UserRank[i] = supporterMonsInfoTbl[i].rank;
				m_CoolTime[i] = supporterMonsInfoTbl[i].cool_time;
				m_isFriend[i] = supporterMonsInfoTbl[i].is_friend;
			}
			// The camera is stored only when a table is given.
			m_GuiCam = guiCam;
			
		//============================================================
		//サポーター情報ない
		}else{
			// With no table, CreatePlate sees null data and the list ends up with zero plates.
			m_MonsInfo = null;
			m_UserName = null;
			m_UserRank = null;
			m_CoolTime = null;
			m_isFriend = null;
		}
			
		// DeletePlate still uses the old m_PlateNum and m_InfoPlate, so the previous plates are
		// destroyed before new ones are sized.
		DeletePlate();
		m_PlateLocalZ = plateLocalZ;
		
		// UI comes first because Init_Flick reads m_UI for the scroll bar and m_PlateNum for the
		// scroll range set by CreatePlate; a failed UI step returns without clearing plates.
		if( ! CreateUI() )				return false;
		if( ! CreatePlate() ){ DeletePlate(); return false; }
		if( ! Init_Flick() ){ DeletePlate(); return false; }

		// This flag lets Update, OnEnable, OnDisable and SortOwnMonsterInfo run.
		m_Initialize = true;
		return m_Initialize;
	}
	
	// 自分持ってるモンスター用
	public bool Initialize( MonsterInfo[] monsInfoTbl, Camera guiCam, float plateLocalZ = 0f, float OffsetY = 0.0f, int InstNum = 4, int DrawNum = 4, int HideNum = 2 )
	{
		m_MonsInfo = monsInfoTbl;
		
		// サポーター関連リセット
		m_UserName = null;
		m_UserRank = null;
		m_CoolTime = null;
		m_isFriend = null;

		m_GuiCam = guiCam;
		
		DeletePlate();
		m_PlateLocalZ = plateLocalZ;
		// These layout values persist, so a later supporter Initialize reuses whatever counts were
		// set last.
		m_OffsetY = OffsetY;
		m_InstNum = InstNum;
		m_DrawNum = DrawNum;
		m_HideNum = HideNum;
		
		if( ! CreateUI() )				return false;
		if( ! CreatePlate() ){ DeletePlate(); return false; }
		if( ! Init_Flick() ){ DeletePlate(); return false; }

		m_Initialize = true;
		return m_Initialize;
	}
	


	//============================================================
	// ■処理部分
	//============================================================
	public int CheckTap( Camera guiCam )
	{
		// The camera argument is ignored.
		return CheckTap();
	}

	//---------------------------------------------------
	// モンスターが選択されてるかどうかを返す (-1なら選択不可）
	public int CheckTap()
	{
		// Returns -1 while the skill window is open or the list is being flicked, so a drag is
		// never read as a tap.
		if (m_SkillListWindow != null)
		{
			return -1;
		}
		// フリック中はタップしてないものとして処理
		if( m_Flick.isMove() )
			return -1;
				
		int flag = -1;
		// Only live plates are tested, and the first one that reports a tap wins.
		for( int i=0 ;i<m_PlateNum ; i++ ){
			if( m_InfoPlate[i] == null )		continue;
			if( m_InfoPlate[i].CheckTap() ){
				flag = m_InfoPlate[i].GetMonsterID();
				break;
			}
		}
		return flag;
	}
	/// <summary>
	/// Returns the plate index rather than a monster id, because Update uses it to index
	/// m_MonsInfo.
	/// </summary>
	private int CheckTapSkillBtn()
	{
		int flag = -1;
		for( int i=0 ;i<m_PlateNum ; i++ ){
			if( m_InfoPlate[i] == null )		continue;
			if( m_InfoPlate[i].CheckTapSkillBtn() ){
				flag = i;
				break;
			}
		}
		return flag;
	}
	public int GetTapMonsterID()
	{
		return m_TapMonsID;
	}
	
	//---------------------------------------------------
	// 選択解除を押したかどうかを返す
	public bool IsPushUnselectButton()
	{
		return m_UnselectButton.HitCheck(false);
	}
	
	//---------------------------------------------------
	// コスト表示設定
	public void SetDispCost(bool isDisp)
	{
		m_DispCost = isDisp;
	}
	
	//---------------------------------------------------
	// リーダー選択
	public void SetLeader(int monsOwnID)
	{
		// Only entries whose own_id matches change status; other entries keep theirs.
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_MonsInfo[i] == null )		continue;
			if( m_MonsInfo[i].own_id == monsOwnID ){
				m_SelectStatus[i] = eMonstarPlateStatus.Leader;
			}
		}
		// Every live plate's isMain is recomputed, so only plates of this id show as leader.
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_InfoPlate[i] == null )	continue;
			m_InfoPlate[i].isMain = ( m_InfoPlate[i].GetMonsterID() == monsOwnID );
		}
	}

	//---------------------------------------------------
	// 選択設定
	public void SetSelect(int monsOwnID)
	{
		// The stored status is what a plate rebuilt after scrolling will show.
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_MonsInfo[i] == null )		continue;
			if( m_MonsInfo[i].own_id == monsOwnID ){
				m_SelectStatus[i] = eMonstarPlateStatus.Select;
			}
		}
		// Only the first live plate with this id is flagged.
		for (int i = 0; i < m_PlateNum; i++) {
			if (m_InfoPlate[i] == null)	continue;
			if (m_InfoPlate[i].GetMonsterID() != monsOwnID)	continue;
			m_InfoPlate[i].isSelected = true;
			break;
		}
	}
	
	//---------------------------------------------------
	// 選択解除
	public void SetSelectOff( int monsOwnID )
	{
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_MonsInfo[i] == null )		continue;
			if( m_MonsInfo[i].own_id == monsOwnID ){
				m_SelectStatus[i] = eMonstarPlateStatus.None;
			}
		}

		for( int i=0; i<m_PlateNum; i++ ){
			if( m_InfoPlate[i] == null )	continue;
			if( m_InfoPlate[i].GetMonsterID() != monsOwnID )	continue;
			m_InfoPlate[i].isMain		= false;
			m_InfoPlate[i].isSelected	= false;
			break;
		}
	}

	//---------------------------------------------------
	// 状態指定
	public void SetState( int monsOwnID, bool isOn, MonsterStateInfoCard.eIconType Icon  )
	{
		// The icon is recorded whether isOn is true or false; isOn only decides between State and
		// None.
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_MonsInfo[i] == null )		continue;
			if( m_MonsInfo[i].own_id == monsOwnID ){
				m_AssistIconType[i] = Icon;
				if( isOn ){
					m_SelectStatus[i] = eMonstarPlateStatus.State;
				}else{
					m_SelectStatus[i] = eMonstarPlateStatus.None;
				}
			}
		}

		for( int i=0; i<m_PlateNum; i++ ){
			if( m_InfoPlate[i] == null )	continue;
			if( m_InfoPlate[i].GetMonsterID() != monsOwnID )	continue;
			m_InfoPlate[i].isMain				= false;
			m_InfoPlate[i].isSelected			= false;
			m_InfoPlate[i].isStateSelected		= true;
			m_InfoPlate[i].assistIconType		= Icon;
			break;
		}
	}
	
	//---------------------------------------------------
	// 選択解除ボタンを使うかどうか
	public void UseUnselectButton( bool flag )
	{
		m_UseUnselectButton = flag;
	}
	
	//---------------------------------------------------
	// コスト表示メッセージ設定
	public void SetCostMessage(string in_Msg)
	{
		m_CostMsg = in_Msg;
	}
	
	//---------------------------------------------------
	// スキル一覧ウィンドウが開いているかどうか
	public bool CheckOpenSkillList()
	{
		// Also true during the frames when Update is waiting for the window's input to close it.
		return m_SkillListWindow != null;
	}


	//============================================================
	// ■基本関数
	//============================================================
	
	void Update()
	{
		if( !m_Initialize )					return;
		if (m_isPause)						return;
		
		// While the window is open only its input is processed; plates, flick and the unselect
		// button stay idle.
		if (m_SkillListWindow != null)
		{
			if (m_SkillListWindow.InputCheck())
			{
				// Destroying the window and clearing the field comes before re-enabling plates, so
				// CheckTap stops returning -1 from the next frame on.
				GameObject.Destroy(m_SkillListWindow.gameObject);
				m_SkillListWindow = null;
				SetPlateValidFlag(true);
			}
			return;
		}
		
		// Flick input runs before Update_Panel so range checks use this frame's scroll position.
		Exec_Flick();
		
		Update_Panel();
		m_UnselectButton.Exec( Time.deltaTime );
		if( m_GuiCam == null )				return;
		
		// モンスター選択
		int PushSkillBtnIdx = CheckTapSkillBtn();
		// A skill button tap takes priority over a plate tap in the same frame, and m_TapMonsID
		// keeps its old value on that path.
		if (PushSkillBtnIdx >= 0)
		{
			m_SkillListWindow = Instantiate(Prefab_SkillWindow) as EquipChangeSkillListWindow;
			if (m_SkillListWindow == null) return;
			m_SkillListWindow.Create(m_MonsInfo[PushSkillBtnIdx], m_GuiCam);
			SetPlateValidFlag(false);
		}
		else
		{
			m_TapMonsID = CheckTap( m_GuiCam );
			if( m_TapMonsID < 0 )		return;
		}
	}
	
	void OnEnable()
	{
		// Rebuilding resets every status to None, so leader and selection marks must be applied
		// again after re-enabling.
		if( !m_Initialize )		return;
		// モンスターのプレート削除
		DeletePlate();
		// モンスターのプレート再作成
		CreatePlate();
		Init_Flick();
	}
	
	void OnDisable()
	{
		if( !m_Initialize )		return;
		// モンスターのプレート削除
		DeletePlate();
		Destroy( m_UI );
	}

	bool Init_Flick()
	{
		// CommonFlickは毎回作成する
		Destroy(m_Flick);
		m_Flick = gameObject.AddComponent<CommonFlick>();
		if( m_Flick == null )		return false;
		
		// 下数で引いたやつ
		float yMax = 0.0f;
		// With the defaults (height 0.62, base 0.5, hide 2), 10 plates give yMax = 0.62 * 8 - 0.5
		// = 4.46; with 2 or fewer plates it stays 0.
		if( m_PlateNum - m_HideNum > 0 ){
			yMax = m_PlateHeight * (m_PlateNum - m_HideNum) - m_PlateBaseY;
		}

		// プレート数分引いてシフトさせてるのを半分(戦闘画面）にする感じで調整してる
		float yMin = 0.0f;
		if (m_UseUnselectButton)
		{
			yMin = -0.15f;
		}
		yMin -= m_OffsetY;
			
		m_Flick.posToOfsY = m_PlateHeight;
        m_Flick.min = new Vector2(0f, yMin);
        // The range is shifted by yMin, so the maximum is yMax plus the same offset.
        m_Flick.max = new Vector2(0f, yMax + yMin);
			
		m_Flick.listOfsY	= 0;
		// The list offset can range over the full plate count.
		m_Flick.listOfsYMax	= m_PlateNum;
	    m_Flick.pos 		= m_Flick.min;

		// スクロールバー初期化
		if( m_ScrollBar == null && m_UI != null )
			m_ScrollBar = CommonFunc.SearchChild( m_UI, "scroll_barB " ).AddComponent<CommonUIScrollBar>();
			
		if( m_ScrollBar != null )
			m_ScrollBar.Create( "scroll_barA2", "scroll_barA ", m_Flick.max.y );
		return true;
	}
	
	void Exec_Flick()
	{
		if( m_Flick == null ) return;
		
		// SetValidFlag(false) stops scrolling here as well as plate input.
		if( !m_FlickValid )		return;
		
		m_Flick.InputCheck();
		
		// スクロールバー更新
		if( m_ScrollBar != null )
			m_ScrollBar.CalcBarPos( m_Flick.pos.y );
			
		//============================================================
		for (int i=0; i<m_PlateNum ;i++ ){
			// Only live plates are positioned; hidden indices have no object.
			if( m_InfoPlate[i] != null )
				TansakuUtil.Calc_FlickPlate(m_InfoPlate[i].gameObject, m_Flick, i, m_PlateBaseY, m_PlateHeight, 5, true );
		}
	}
	
	//============================================================
	// ■UI
	//============================================================
	private bool CreateUI()
	{
		if( Prefab_UI == null )		return false;
		
		// UIPrefab作成
		if( m_UI != null )
			Destroy( m_UI );
		// Any previous UI instance is destroyed first so only one exists.
		m_UI = Instantiate( Prefab_UI ) as GameObject;
		if( m_UI == null )		return false;
		
		// 「あと●人と……
		GameObject Msg = CommonFunc.SearchChild( m_UI, "Btn_02" );
		if( Msg != null )
			CommonFunc.SetActiveRecursively(Msg, false);

		// モンスターを選択してください
		Tk2dUtil.SetText( m_UI, "Text_Guide", AllText.GetString(AllText.MonsterSelect_GuideMes) );
		
		// 配置変え
		m_UI.transform.position	= Prefab_Plate.transform.position;
		m_UI.transform.parent	= transform;
		Vector3 post = m_UI.transform.localPosition;
		post.z = 0f;
		m_UI.transform.localPosition = post;
		
		// 見出し
		Tk2dUtil.SetText( m_UI, "Text_Midashi", AllText.GetString( AllText.QuestMonsterSelectTitle ) );

		//----------------------------------------
		// コスト消費量表示
		GameObject costObj = CommonFunc.SearchChild( m_UI, "Base_Cost" );
		if( costObj != null ){
			// Shown or hidden by m_DispCost as it stands now; later calls to SetDispCost have no
			// effect until the next Initialize.
			CommonFunc.SetActiveRecursively( costObj, m_DispCost );
			// 消費コスト表示
			Tk2dUtil.SetText( costObj, "Text_01", m_CostMsg );
		}
		//----------------------------------------
		// 選択解除ボタン
		m_UnselectButton = new CommonUIButton();
		GameObject objUnselect = CommonFunc.SearchChildAndActive( m_UI, "Btn_01", true );		// 無効化の前のオブジェクトをvalidを立てて検索
		GameObject ButtonObj = CommonFunc.SearchChild( objUnselect, "Btn_Push" );
		m_UnselectButton.Create( m_GuiCam, ButtonObj, null, objUnselect );
		Tk2dUtil.SetText( objUnselect, "Text_01", AllText.GetString( AllText.QuestMonsterSelectDeselect ) );	// 解除ボタン
		
		// When unused, the button is disabled as well as hidden, so HitCheck stays false.
		if( !m_UseUnselectButton ){
			m_UnselectButton.Disable();
			CommonFunc.SetActiveRecursively( objUnselect, false );
		}

		return true;
	}
	
	
	//============================================================
	// ■プレート作成
	//============================================================
	
	private bool CreatePlate()
	{
		if( Prefab_Plate == null )		return false;
		if( Prefab_Card == null )		return false;
		
		// Null data counts as success with an empty list.
		if( m_MonsInfo == null ){
			m_PlateNum = 0;
			m_InfoPlate = null;
			return true;
		}
		
		m_PlateNum		= m_MonsInfo.Length;
		m_InfoPlate		= new MonsterInfoPlate[m_PlateNum];
		m_SelectStatus	= new eMonstarPlateStatus[m_PlateNum];
		m_AssistIconType	= new MonsterStateInfoCard.eIconType[m_PlateNum];
		
		m_PlateCreateIter		= 0;
		m_PlateWaitCount	= 0;
		
		// Statuses and icons start cleared, which drops any marks from before a rebuild.
		for( int i=0; i<m_PlateNum ;i++ ){
			m_InfoPlate[i]		= null;
			m_SelectStatus[i]	= eMonstarPlateStatus.None;
			m_AssistIconType[i]   	= MonsterStateInfoCard.eIconType.None;
		}
		
		// Fresh pools; the old pooled objects were destroyed by DeletePlate. No plate is built
		// here, because Update_Panel builds them lazily.
		m_CardInst = new GameObject[m_InstNum]; //INSTNUM分だけ事前に作っておく
		m_PlateInst = new GameObject[m_InstNum];

		return true;
	}


	//============================================================
	// ソート

	public void SortOwnMonsterInfo()
	{
		if( !m_Initialize )			return;
		// Supporter lists keep the server's order.
		if( m_isFriend != null )	return;
		
		SortOwnMonsterInfoWithMonsterType();
		SortOwnMonsterInfoWithRarity();
		// The passes give ascending type, then descending rarity, then Leader, Select, State,
		// None; each later pass decides the order, and because entries are rotated into place
		// rather than swapped, ties keep the order from the earlier pass.
		SortOwnMonsterInfoWithSelectStatus();
		// 描画Plateの再作成
		m_InfoPlate = new MonsterInfoPlate[m_PlateNum];
	}
	private void SortOwnMonsterInfoWithMonsterType()
	{
		for( int i=0; i<m_MonsInfo.Length-1; i++ ){
			for( int j=i+1; j<m_MonsInfo.Length; j++ ){
				if( m_MonsInfo[j] == null )				continue;
				// Null entries take any non-null one, so nulls end up last.
				if( m_MonsInfo[i] == null || m_MonsInfo[i].type > m_MonsInfo[j].type )
					SwapOwnMonsterInfo(i, j);
			}
		}
	}
	private void SortOwnMonsterInfoWithRarity()
	{
		for( int i=0; i<m_MonsInfo.Length-1; i++ ){
			MonsterData d1 = null;
			if (m_MonsInfo[i] != null)
			{
				d1 = MonsterTbl.Instance.GetData(m_MonsInfo[i].type);
			}
			
			for( int j=i+1; j<m_MonsInfo.Length; j++ ){
				
				MonsterData d2 = null;
				if (m_MonsInfo[j] != null)
				{
					d2 = MonsterTbl.Instance.GetData(m_MonsInfo[j].type);
				}
				if( d2 == null ) continue;
				if( d1 == null || d1.Rarity < d2.Rarity ){
					SwapOwnMonsterInfo(i, j);
					// After the rotation, position i holds d2's entry, so later comparisons use
					// its rarity.
					d1 = d2;
				}
			}
		}
	}
	private void SortOwnMonsterInfoWithSelectStatus()
	{
		// Maps None, Select, Leader and State to ranks 0, 2, 3 and 1; higher ranks move to the
		// front.
		int[] stateTbl = new int[(int)eMonstarPlateStatus.State+1]{ 0,2,3,1 };
		
		for( int i=0; i<m_MonsInfo.Length-1; i++ ){
			for( int j=i+1; j<m_MonsInfo.Length; j++ ){
				if( m_MonsInfo[j] == null )				continue;
				if( m_MonsInfo[i] == null || stateTbl[(int)m_SelectStatus[i]]  < stateTbl[(int)m_SelectStatus[j]] )
					SwapOwnMonsterInfo(i, j);
			}
		}
	}
	// 入れ替え用
	private void SwapOwnMonsterInfo(int i, int j)
	{
		// Rotates element j into position i and shifts i through j-1 down by one, for example
		// [A,B,C] with i=0 and j=2 becomes [C,A,B]; all three parallel arrays move together.
		MonsterInfo work = m_MonsInfo[j];
		System.Array.Copy(m_MonsInfo, i, m_MonsInfo, i+1, j-i);
		m_MonsInfo[i] = work;
		
		eMonstarPlateStatus work2 = m_SelectStatus[j];
		System.Array.Copy(m_SelectStatus, i, m_SelectStatus, i+1, j-i);
		m_SelectStatus[i] = work2;
		
		MonsterStateInfoCard.eIconType work3 = m_AssistIconType[j];
		System.Array.Copy(m_AssistIconType, i, m_AssistIconType, i+1, j-i);
		m_AssistIconType[i]   = work3;
	}

	//============================================================
	// ■プレート関連
	//============================================================
	
	// 更新
	void Update_Panel()
	{
		if( m_InfoPlate == null )	return;
		
		// プレート作成を挟む
		if( 0 < m_PlateWaitCount ){
			m_PlateWaitCount--;
			if( 0 < m_PlateWaitCount )	return;
			
			// カードを挟む
			if( 0 <= m_PlateCreateIter && m_InfoPlate[m_PlateCreateIter] != null )
				m_InfoPlate[m_PlateCreateIter].ApplyPosition();
			m_PlateCreateIter		= -1;
		}
		
		//============================================================
		// 画面外のやつは消す
		for( int i=0; i<m_PlateNum; i++ ){
			if( m_InfoPlate[i] != null && ! CheckRangeIn(i) ){
				CommonFunc.SetActiveRecursively( m_InfoPlate[i].gameObject, false ) ;
				m_InfoPlate[i] = null;
			}
		}
		
		//============================================================
		// 描画を挟む
		for( int i=0; i<m_PlateNum; i++ ){
			// Only the first in-range gap is filled each frame because every path ends in break.
			if( m_InfoPlate[i] == null && CheckRangeIn(i) ){
				
				// 作成開始
				m_PlateCreateIter		= i;
				
				// カード作成
				GameObject mon;
				// Visible indices are consecutive and there are fewer than m_DrawNum of them, so
				// with m_DrawNum no larger than m_InstNum each visible plate gets its own pool
				// slot; defaults 4 and 4 map indices 1 to 4 onto slots 1, 2, 3 and 0.
				if (m_CardInst[i % m_InstNum] == null) //無かったら作成
				{
					m_CardInst[i % m_InstNum] = Instantiate( Prefab_Card ) as GameObject;
					m_CardInst[i % m_InstNum].AddComponent<MonsterInfoCard>();
				}
				mon = m_CardInst[i % m_InstNum];
				mon.transform.parent = transform;
				// The card is parked off-screen until its plate is laid out.
				mon.transform.localPosition = new Vector3( 9999f, 9999f, 0.0f );

				// カード初期化
				MonsterInfoCard Card = mon.GetComponent("MonsterInfoCard") as MonsterInfoCard;
				Card.PortraitPrefab = Prefab_Portrait;
				if( m_MonsInfo[i] == null )		break;
				
				// ステータスに応じてカード表示を変える
				MonsterInfoCard.eType cardType = MonsterInfoCard.eType.Nrml;
				switch( m_SelectStatus[i] ){
				case eMonstarPlateStatus.Leader :	cardType = MonsterInfoCard.eType.Main;	break;
				case eMonstarPlateStatus.Select :	cardType = MonsterInfoCard.eType.Sub;	break;
				case eMonstarPlateStatus.State :	cardType = MonsterInfoCard.eType.RaidAssist;	break;
				}
				
				// プレート作成	
				GameObject info;
				if (m_PlateInst[i % m_InstNum] == null) //無かったら作成
				{
					m_PlateInst[i % m_InstNum] = Instantiate( Prefab_Plate ) as GameObject;
					m_PlateInst[i % m_InstNum].AddComponent<MonsterInfoPlate>();
					info = m_PlateInst[i % m_InstNum];
				}
				else //あったらアクティブにする
				{
					// A reused plate was deactivated when it scrolled out, so it is reactivated
					// and the card is moved under it.
					mon.transform.parent = m_PlateInst[i % m_InstNum].transform;
					CommonFunc.SetActiveRecursively(m_PlateInst[i % m_InstNum], true);
					info = m_PlateInst[i % m_InstNum];
				}
				
				// カード初期化
				if( !Card.Initialize( m_MonsInfo[i], cardType ) )		break;
				Card.Disp_LevelNum	= true;
				Card.Disp_CardType	= true;
				Card.assistIconType	= m_AssistIconType[i];
				
				// 台詞関連
				Tk2dUtil.SetText( info, "Text_10", AllText.GetString( AllText.QuestSelectFriend_CoolTimeMes01 ) );
				Tk2dUtil.SetText( info, "Text_11", AllText.GetString( AllText.QuestSelectFriend_CoolTimeMes02 ) );

				// 配置変え
				info.transform.position		= Prefab_Plate.transform.position;
				info.transform.parent		= transform;
				Vector3 post = info.transform.localPosition;
				post.z = m_PlateLocalZ;
				post.y = 9999f;
				info.transform.localPosition = post;
					
				// プレート初期化
				m_InfoPlate[i] = info.GetComponent("MonsterInfoPlate") as MonsterInfoPlate;
				m_InfoPlate[i].isSelected		= false;
				m_InfoPlate[i].isMain			= false;
				m_InfoPlate[i].isStateSelected	= false;
				// Flags are cleared before the status is applied so a reused plate does not keep
				// marks from its previous monster.
				switch( m_SelectStatus[i] ){
				case eMonstarPlateStatus.Leader :		m_InfoPlate[i].isMain		= true;	break;
				case eMonstarPlateStatus.Select :		m_InfoPlate[i].isSelected	= true; break;
				case eMonstarPlateStatus.State :		m_InfoPlate[i].isStateSelected	= true; break;
				}
				
				// 初期化
				bool ret = true;
				if( m_UserName != null && m_UserRank != null && m_CoolTime != null  ){
					ret = m_InfoPlate[i].Initialize( m_MonsInfo[i], m_UserName[i] , m_UserRank[i], m_CoolTime[i], Card, m_GuiCam );
					// Only a value of exactly 1 marks a friend.
					if ((m_isFriend != null) && (m_isFriend[i] == 1)) {	// サーバーから所属フレンドだと言われたら
						m_InfoPlate[i].isFriend = true;
					}
					else {
						m_InfoPlate[i].isFriend = false;
					}
				}else{
					ret = m_InfoPlate[i].Initialize( m_MonsInfo[i], Card, m_GuiCam );
				}
				if( ! ret )		break;
				
				// チュートリアルの矢印
				if( !IntroSequence.CheckFinish() && i == 0 ){
					m_InfoPlate[i].AttachTutorialArrow();
				}

				// プレートは挟む
				m_PlateWaitCount = 1;
				break;
			}
		}
	}
	
	//---------------------------------------------------
	// 描画可能な範囲にあるかどうかを調べる
	private bool CheckRangeIn( int in_Index )
	{
		// 表示数
		int drawnum = m_DrawNum;
		// 下に来る何個が重なるかな
		float shiftnum = 1;
		
		bool flag = false;
		// Worked example with defaults: at pos.y 0 the shift is 1, so indices 0 to 2 are in range;
		// at pos.y 1.24 the shift is -1, so indices 1 to 4 are in range.
		float fshift = m_Flick.pos.y / m_PlateHeight;
		
		//上っ方にずらす
		float shift = -1.0f * fshift + shiftnum;
		if( 0f <= in_Index + shift && in_Index + shift < drawnum ){
			flag = true;
		}
		return flag;
	}
	
	//---------------------------------------------------
	// 通常と選択でのボタン有効化を切り替える
	private void SetPlateValidFlag(bool flag)
	{
		// Used around the skill window; unlike SetValidFlag it leaves m_FlickValid alone, because
		// Update skips flick input while the window is open.
		for( int i=0; i<m_PlateNum ;i++ ){
			if( m_InfoPlate[i] != null )
				m_InfoPlate[i].Valid = flag;
		}
		
		if( m_UseUnselectButton ){
			// Searches with activation so the button can be found even while it is hidden.
			GameObject objUnselect = CommonFunc.SearchChildAndActive( m_UI, "Btn_01", true );
			if (flag){
				m_UnselectButton.Enable();
			}else{
				m_UnselectButton.Disable();
			}
			CommonFunc.SetActiveRecursively( objUnselect, flag );
		}
	}
		
	//---------------------------------------------------
	// プレートを全部刈ります
	private void DeletePlate()
	{
		// Turns off the tutorial arrow first because it may be attached to a plate being
		// destroyed.
		TutorialArrow.Off();
		for( int i=0; i<m_PlateNum ;i++ ){
			if( m_InfoPlate[i] != null )
				Destroy(m_InfoPlate[i].gameObject);
		}
		if( m_PlateInst != null ){
			for( int i=0; i<m_PlateInst.Length; i++ ){
				if( m_PlateInst[i] != null )	Destroy(m_PlateInst[i]);
			}
		}
		if( m_CardInst != null ){
			for( int i=0; i<m_CardInst.Length; i++ ){
				if( m_CardInst[i] != null )	Destroy(m_CardInst[i]);
			}
		}
		// The pool arrays are left in place because CreatePlate replaces them.
		m_InfoPlate		= null;
		m_PlateNum		= 0;
		m_PlateCreateIter		= 0;
		m_PlateWaitCount	= 0;
	}

}
