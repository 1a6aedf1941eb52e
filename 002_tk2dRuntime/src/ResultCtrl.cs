/*
 * Runs the result screen shown after a quest as a state machine: Wait, Result, optional LevelUp,
 * PraiseSelect, then either GoodJob or FoodSelect and Food, then DispPraise, optional SubLevelUp,
 * and back to Wait. Open arms the screen and starts the food item download. While that download
 * runs, Update holds the state machine still. Wait builds the monster model, food factory and
 * render camera before the screen is shown. The praise server request and the info refresh both
 * set m_NetworkProcess, and the Result, GoodJob and Food states wait until it clears. m_FoodItemId
 * carries the chosen food from FoodSelect into Food and DispPraise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ResultCtrl : StateBehaviour
{
	/// <summary>
	/// Does nothing until LayoutCtrl is assigned, so setting it early has no lasting effect.
	/// </summary>
	public bool DispFlag_BtnGoodJob
	{
		set
		{
			if (LayoutCtrl == null) return;
			LayoutCtrl.DispBtnFlag_GoodJob = value;
		}
	}

	public bool DispFlag_BtnPraise
	{
		set
		{
			if (LayoutCtrl == null) return;
			LayoutCtrl.DispBtnFlag_Food = value;
		}
	}

	/// <summary>
	/// m_EnableInput keeps the value so that windows created later (food select, sub level-up) can
	/// start with the current input state.
	/// </summary>
	public bool EnableFlag_Input
	{
		set
		{
			if (LayoutCtrl != null) LayoutCtrl.EnableFlag_Input = value;
			if (m_LevelUp != null) m_LevelUp.EnableFlag_Input = value;
			if (m_Praise != null) m_Praise.EnableFlag_Input = value;
			if (m_SubLevelUp != null) m_SubLevelUp.EnableFlag_Input  = value;
			if (m_FoodSelect != null) m_FoodSelect.EnableFlag_Input  = value;
			m_EnableInput = value;
		}
	}

	/// <summary>
	/// True only between Init_FoodSelect creating the window and Exit_FoodSelect destroying it.
	/// </summary>
	public bool isOpenFoodSelect
	{
		get { return m_FoodSelect != null; }
	}

	public HomeMonster Prefab_HomeMonster = null;
	public HomeFoodFactory Prefab_FoodFactory = null;
	public MonsterPortrait Prefab_MonsterPortrait = null;

	public GameObject PrefabLayout_LevelUp = null;
	public GameObject PrefabLayout_GoodJob = null;
	public GameObject PrefabLayout_SubFriendLankUp = null;
	public GameObject PrefabLayout_MonsterSlot = null;
	public GameObject PrefabLayout_FoodListWindow = null;
	public GameObject PrefabLayout_FoodListText = null;

	public ResultSound PrefabLayout_ResultSound = null;
	public Transform ResultModelTrans = null;
	public ResultLayout LayoutCtrl = null;

	private Camera m_ResultCamera = null;
	private Camera m_GuiCamera = null;

	private ResultWindow_LevelUp		m_LevelUp = null;
	private ResultWindow_Praise			m_Praise = null;
	private ResultWindow_SubLevelUp		m_SubLevelUp = null;
	private ResultWindow_FoodSelect		m_FoodSelect = null;

	private HomeMonster					m_Monster = null;
	private HomeFoodFactory				m_FoodFactory = null;
	private ResultSound					m_Sound = null;
	private UserItemList_Limit			m_ItemList = null;
	
	private PraiseResult				m_PraiseResult = null;
	private AppWeb						m_AppWeb = null;

	private bool						m_OnReq = false;
	private bool						m_FoodOn = false;
	private bool						m_NetworkProcess = false;

	/// <summary>
	/// Countdown in seconds used by the Result state; Init_Result sets it to 2.
	/// </summary>
	private float						m_CntFlt = 0f;

	/// <summary>
	/// Animation list handed to HomeMonster.Create when the result model is built.
	/// </summary>
	private static int[]				AnimList = new int[] { 0, 1, 10, 4, 11, 2, 3, 9 };
	/// <summary>
	/// Stays Max until CreateMonster reads the base type; ExecEat_Dislike_L picks its timings from
	/// it.
	/// </summary>
	private eMonsterBaseType			m_MonsterBaseType = eMonsterBaseType.Max;
	private float						m_EatCntFlt = 0f;
	private int							m_EatAnimStep = 0;
	private int							m_EatStep = 0;

	/// <summary>
	/// -1 means no food was chosen; Init_DispPraise uses this to tell the good-job path from the
	/// food path.
	/// </summary>
	private int							m_FoodItemId = -1;
	private int							m_FoodNum = 0;
	private LevelUpInfo					m_LvUpInfo = null;
	private int							m_ResultHP = 0;

	private bool						m_LoadingMonster = false;
	private bool						m_EnableInput = true;

	private Vector3						m_CamPosBase = Vector3.zero;


	/// <summary>
	/// Sets m_OnReq so Exec_Wait can leave Wait, and asks the server for food items. Update pauses
	/// the state machine while that download runs, so PraiseSelect later reads a finished item
	/// count.
	/// </summary>
	public void Open( bool foodOn, LevelUpInfo levelUpInfo, int resultHP )
	{
		m_FoodOn = foodOn;
		m_LvUpInfo = levelUpInfo;
		m_ResultHP = resultHP;

		m_OnReq = true;

		if( m_ItemList != null ) {
			m_ItemList.StartDownload( "Item/GetUserItemList_Food.php" );
		}
	}

	/// <summary>
	/// m_OnReq is cleared each time the Wait state is entered, so this turns true once the screen
	/// has returned to Wait.
	/// </summary>
	public bool CheckClose()
	{
		return (!m_OnReq);
	}
	
	public bool InitVal( int startHP )
	{
		if( LayoutCtrl == null ) return (false);
		return LayoutCtrl.InitVal( startHP );
	}
	
	public Camera GetGuiCamera()
	{
		return (m_GuiCamera);
	}

	/// <summary>
	/// Uses the food count cached by Init_PraiseSelect rather than reading the item list again.
	/// </summary>
	public void UpdatePraiseButtonDisp()
	{
		if( LayoutCtrl == null ) return;
		LayoutCtrl.SetBtnDisp( m_FoodOn, m_FoodNum );
	}

	public void SetArrowGoodJob() 
	{
		if( LayoutCtrl == null ) return;
		LayoutCtrl.SetArrowGoodJob();
	}

	public void SetArrowFood() 
	{
		if( LayoutCtrl == null ) return;
		LayoutCtrl.SetArrowFood();
	}

	public bool CheckState_PraiseSelect()
	{
		return (m_State == (int)eState.PraiseSelect);
	}

	public bool CheckState_GoodJob()
	{
		return (m_State == (int)eState.GoodJob);
	}

	public GameObject GetLayoutInst()
	{
		if( LayoutCtrl == null ) {
			return(null);
		}
		return(LayoutCtrl.gameObject);
	}

	/// <summary>
	/// The values 0 to 4 match the favorite_rank number the praise request returns, and Exec_Food
	/// casts that number straight to this enum.
	/// </summary>
	enum eLikeRank{
		Dislike_L = 0,
		Dislike,
		Normal,
		Like,
		Like_L
	}

	/// <summary>
	/// AddExp has no entry in the table built in Start.
	/// </summary>
	enum eState
	{
		Wait = 0,
		AddExp,
		Result,
		LevelUp,
		PraiseSelect,
		GoodJob,
		FoodSelect,
		Food,
		DispPraise,
		SubLevelUp
	}

	void Awake()
	{
		m_EnableInput = true;
		// The GUI camera is a child of this object, so it moves and is destroyed together with the
		// screen.
		m_GuiCamera = TansakuUtil.CreateGuiCam( new Rect(0f, 0f, 1f, 1f), 100, 5f );
		if( m_GuiCamera ) {
			m_GuiCamera.transform.parent = transform;
			m_GuiCamera.transform.localPosition = new Vector3( 0f, 0f, 0f );

			m_GuiCamera.gameObject.AddComponent<GuiCameraScreenAdj>();
		}

		// The level-up and praise windows are built once here, while the sub level-up and food
		// select windows are created on demand and destroyed on exit.
		m_LevelUp = (ResultWindow_LevelUp)gameObject.AddComponent<ResultWindow_LevelUp>();
		if( m_LevelUp != null ) {
			m_LevelUp.Initialize( PrefabLayout_LevelUp );

		}

		m_Praise = (ResultWindow_Praise)gameObject.AddComponent<ResultWindow_Praise>();
		if( m_Praise != null ) {
			m_Praise.Initialize( PrefabLayout_GoodJob );

		}

		m_SubLevelUp = null;
		m_FoodSelect = null;

		m_Sound = Instantiate( PrefabLayout_ResultSound ) as ResultSound;
		if( m_Sound == null ) {
			Util.Log( "sound is null" );
		}
		m_Sound.transform.parent = transform;

		m_ItemList = (UserItemList_Limit)gameObject.AddComponent<UserItemList_Limit>();
		if( m_ItemList == null ) {
			return;
		}
	}


	void Start()
	{
		// The table registers Wait as the starting state. States with a null exit function need no
		// cleanup when they are left.
		SetStateFuncs( new StateFuncs[]
					  {
						new StateFuncs( (int)eState.Wait,		new InitFunc(Init_Wait), new ExecFunc(Exec_Wait), new ExitFunc(Exit_Wait)),
						new StateFuncs( (int)eState.Result,		new InitFunc(Init_Result), new ExecFunc(Exec_Result), null),
						new StateFuncs( (int)eState.LevelUp,	new InitFunc(Init_LevelUp), new ExecFunc(Exec_LevelUp), null),
						new StateFuncs( (int)eState.PraiseSelect,	new InitFunc(Init_PraiseSelect), new ExecFunc(Exec_PraiseSelect),	new ExitFunc(Exit_PraiseSelect)),
						new StateFuncs( (int)eState.GoodJob,	new InitFunc(Init_GoodJob), new ExecFunc(Exec_GoodJob), new ExitFunc(Exit_GoodJob)),
						new StateFuncs( (int)eState.FoodSelect,	new InitFunc(Init_FoodSelect), new ExecFunc(Exec_FoodSelect), new ExitFunc(Exit_FoodSelect)),
						new StateFuncs( (int)eState.Food,		new InitFunc(Init_Food), new ExecFunc(Exec_Food), new ExitFunc(Exit_Food)),
						new StateFuncs( (int)eState.DispPraise,	new InitFunc(Init_DispPraise), new ExecFunc(Exec_DispPraise), new ExitFunc(Exit_DispPraise)),
						new StateFuncs( (int)eState.SubLevelUp,	new InitFunc(Init_SubLevelUp), new ExecFunc(Exec_SubLevelUp), new ExitFunc(Exit_SubLevelUp))
					  },
					  (int)eState.Wait);
		
		// Starts hidden, and SetActiveLayout turns it on when Wait is left.
		if( m_GuiCamera != null ) {
			CommonFunc.SetActive( m_GuiCamera.gameObject, false );
		}

	}



	void Update()
	{
		// Blocks every state, not just PraiseSelect, until the item list request has finished.
		if( m_ItemList != null && m_ItemList.isExec == true ) return;

		UpdateState();
	}


	/// <summary>
	/// Tears down the previous result's food factory and model and hides everything. It then starts
	/// rebuilding the model at once, so the next Open has less to wait for.
	/// </summary>
	void Init_Wait()
	{
		ResultSound.SetEnd();
		LayoutCtrl.DeleteRenderTex();

		if( m_FoodFactory != null ) {
			Destroy( m_FoodFactory.gameObject );
			m_FoodFactory = null;
		}

		if( m_Monster != null ) {
			Destroy( m_Monster.gameObject );
			m_Monster = null;
		}
		SetActiveLayout( false );

		m_OnReq = false;
		StartCoroutine( CreateMonster() );
	}

	/// <summary>
	/// Leaves Wait only when Open has been called, the model coroutine has finished, and both the
	/// food factory and the render camera exist. Any failing step is tried again on the next frame.
	/// </summary>
	void Exec_Wait()
	{
		if( m_OnReq == false ) return;
		if( LayoutCtrl == null || m_LevelUp == null ) return;
		if( m_LoadingMonster == true ) return;
		if( CreateFoodFactory() == false ) return;
		if( CreateRenderCam() == false ) return;
		LayoutCtrl.Initialize( m_GuiCamera, m_ResultCamera );

		ChangeState( (int)eState.Result );
	}

	/// <summary>
	/// Turns on the GUI camera, food factory, model and layout. CreateMonster left the model hidden
	/// until this point.
	/// </summary>
	void Exit_Wait()
	{
		SetActiveLayout( true );
		if( m_Monster != null ) {
			m_Monster.BroadcastMessage("SetAnimationSpeed",  1f) ;
		}

		ResultSound.SetStart();
	}

	/// <summary>
	/// Picks a yaw between -45 and 45 degrees and pushes small angles out to plus or minus 20, so
	/// the camera never sits almost straight on. For example, Random.value 0.6 gives 9, which
	/// becomes 20, and 0.1 gives -36, which is kept.
	/// </summary>
	void Init_Result()
	{
		float limit_min = -20f;
		float limit_max = 20f;
		Random.seed = (int)Time.time;
		float RotateVal = Random.value * 90f - 45f;
		if( RotateVal > limit_min && RotateVal <= 0 ) {
			RotateVal = limit_min;
		}
		else
		if( RotateVal > 0 && RotateVal < limit_max ) {
			RotateVal = limit_max;
		}
		// Starting from m_CamPosBase each time keeps rotations from adding up over several
		// results.
		m_ResultCamera.transform.position = m_CamPosBase;
		m_ResultCamera.transform.RotateAround( ResultModelTrans.position, Vector3.up, RotateVal );
		
		m_ResultCamera.transform.LookAt( ResultModelTrans );

		Vector3 pos = m_ResultCamera.transform.localPosition;
		pos.y -= 0.3f;
		m_ResultCamera.transform.localPosition = pos;

		m_Monster.PlayAnim( 0, true );
		m_CntFlt = 2f;
		m_NetworkProcess = true;
		StartCoroutine( Update_Info() );
	}

	/// <summary>
	/// Waits for Update_Info to finish, then lets the 2 second countdown run out. LevelUp is
	/// entered only when LvUpNum_Main is above 0.
	/// </summary>
	void Exec_Result()
	{
		if( m_NetworkProcess == true ) return;
		if( m_CntFlt <= 0f ) {
			bool skipLevelUp = true;
			if( m_LvUpInfo != null ) {
				if( m_LvUpInfo.LvUpNum_Main > 0 ) {
					skipLevelUp = false;
				}
			}
			if( skipLevelUp == true ) {
				ChangeState( (int)eState.PraiseSelect );
			}
			else {
				ChangeState( (int)eState.LevelUp );
			}
		}
		m_CntFlt -= Time.deltaTime;
	}

	void Init_LevelUp()
	{
		m_LevelUp.SetStart( m_LvUpInfo.AddVal_Main );
	}
	
	void Exec_LevelUp()
	{
		if( m_LevelUp.CheckEnd() == true ) {
			ChangeState( (int)eState.PraiseSelect );
		}
	}

	void Init_PraiseSelect()
	{
		m_FoodNum = m_ItemList.itemNum;
		LayoutCtrl.SetBtnDisp( m_FoodOn, m_FoodNum );
	}

	/// <summary>
	/// A press of the food button does nothing while the food count is 0, so the screen stays in
	/// PraiseSelect.
	/// </summary>
	void Exec_PraiseSelect()
	{
		int hit = LayoutCtrl.CheckHitBtn( m_FoodOn );
		switch( hit ) {
		case (int)ResultLayout.eBtnType.GoodJob:
			ResultSound.PlaySE( ResultSound.Se.GoodJob );
			// Sends the praise request with item id -1 before GoodJob is entered, and Exec_GoodJob
			// waits for the reply.
			StartPraise();
			ChangeState( (int)eState.GoodJob );
			break;
		case (int)ResultLayout.eBtnType.Food:
			if( m_FoodNum > 0 ) {
				ResultSound.PlaySE( ResultSound.Se.Food );
				ChangeState( (int)eState.FoodSelect );
			}
			break;
		}
	}

	void Exit_PraiseSelect()
	{
		LayoutCtrl.SetBtnDispOff();
	}

	void Init_GoodJob()
	{
		ResultSound.PlayVo( ResultSound.Vo.Favorite );
		m_Monster.PlayAnim( 4, false );
	}

	/// <summary>
	/// Needs both the server reply and the end of animation 4 before the praise is shown.
	/// </summary>
	void Exec_GoodJob()
	{
		if( m_NetworkProcess == true ) return;
		if( CheckMonsterAnimEnd( 4 ) == false ) return;
		ChangeState( (int)eState.DispPraise );
	}

	void Exit_GoodJob()
	{
		m_Monster.PlayAnim( 0, true );
	}

	/// <summary>
	/// A newly created window copies m_EnableInput because the EnableFlag_Input setter only reaches
	/// windows that already exist. m_FoodItemId is reset so that backing out leaves no stale
	/// choice.
	/// </summary>
	void Init_FoodSelect()
	{
		if( m_FoodSelect == null ) {
			m_FoodSelect = (ResultWindow_FoodSelect)gameObject.AddComponent<ResultWindow_FoodSelect>();
			if( m_FoodSelect != null ) {
				m_FoodSelect.Initialize( PrefabLayout_FoodListWindow, PrefabLayout_FoodListText, m_GuiCamera );
				m_FoodSelect.EnableFlag_Input  = m_EnableInput;
			}
		}
		if( m_FoodSelect != null ) {
			m_FoodSelect.Open( m_ItemList.itemList );
		}
		m_FoodItemId = -1;
	}

	void Exec_FoodSelect()
	{
		// Falls back to PraiseSelect when the window could not be created or no item list was
		// received.
		if( m_FoodSelect == null || m_ItemList.itemList == null ) {
			ChangeState( (int)eState.PraiseSelect );
			return;
		}
		switch( m_FoodSelect.CheckEnd() ) {
		case (int)ResultWindow_FoodSelect.eBtn.Back:
			ChangeState( (int)eState.PraiseSelect );
			break;
		case (int)ResultWindow_FoodSelect.eBtn.Go:
			m_FoodItemId = m_FoodSelect.GetLastSelectFoodItemId();
			ChangeState( (int)eState.Food );
			break;
		}
	}
	
	/// <summary>
	/// The window component is destroyed, so the next FoodSelect builds a fresh one.
	/// </summary>
	void Exit_FoodSelect()
	{
		if( m_FoodSelect != null ) {
			m_FoodSelect.Close();

			Destroy( m_FoodSelect );
			m_FoodSelect = null;
		}
	}

	/// <summary>
	/// Attaches the food model, resets both eating step counters that the ExecEat functions
	/// advance, and sends the praise request with the chosen item.
	/// </summary>
	void Init_Food()
	{
		GameObject Food = m_FoodFactory.CreateFood( m_FoodItemId );
		if( null != Food ) {
			m_Monster.AttachFoodObj( Food );
		}

		m_EatStep = 0;
		m_EatAnimStep = 0;
		StartPraise( m_FoodItemId );

		ActionPointGage gageGp = null;
		ActionPointGage gageHp = null;

		if( LayoutCtrl != null ) {
			gageHp = LayoutCtrl.GetGage( ResultLayout.eGage.HP );
			gageHp.ResetTextSub();

			gageGp = LayoutCtrl.GetGage( ResultLayout.eGage.EXP );
			gageGp.ResetTextSub();
		}
	}

	void Exec_Food()
	{
		// A missing result or a negative rank ends the screen by going back to Wait. After a
		// network error m_PraiseResult keeps whatever value it held before.
		if( m_NetworkProcess == true ) return;

		if( m_PraiseResult == null || m_PraiseResult.favorite_rank < 0 ) {
			Util.Log( "Result data is failed" );
			ChangeState( (int)eState.Wait );
			return;
		}

		bool end = false;

		switch( (eLikeRank)m_PraiseResult.favorite_rank ) {
		case eLikeRank.Dislike_L:	end = ExecEat_Dislike_L();	break;
		case eLikeRank.Dislike:		end = ExecEat_Dislike();	break;
		case eLikeRank.Normal:		end = ExecEat_Normal();		break;
		case eLikeRank.Like:		end = ExecEat_Like();		break;
		case eLikeRank.Like_L:		end = ExecEat_Like_L();		break;
		}

		if( end == false ) return;

		ChangeState( (int)eState.DispPraise );
	}

	void Exit_Food()
	{
		m_Monster.DeleteFoodObj();
	}

	/// <summary>
	/// OpenLayout is true only on the good-job path, where m_FoodItemId is still -1. Clearing the
	/// id afterwards makes the next round start with no food chosen.
	/// </summary>
	void Init_DispPraise()
	{
		bool OpenLayout = ( m_FoodItemId < 0 );
		m_FoodItemId = -1;

		ActionPointGage gageGp = null;
		ActionPointGage gageHp = null;

		if( LayoutCtrl != null ) {
			gageGp = LayoutCtrl.GetGage( ResultLayout.eGage.GP );
			gageHp = LayoutCtrl.GetGage( ResultLayout.eGage.HP );
		}
		m_Praise.SetVal( m_PraiseResult, gageGp, gageHp );

		m_Praise.SetOpen( OpenLayout );

	}

	/// <summary>
	/// The sub level-up is offered only after the praise window has finished.
	/// </summary>
	void Exec_DispPraise()
	{
		if( m_Praise.CheckEnd() == true ) {
			// サブキャラランクアップチェック
			if( m_LvUpInfo != null && m_LvUpInfo.CheckSubLevelUp() == true ) {
				ChangeState( (int)eState.SubLevelUp );
			}
			else {
				ChangeState( (int)eState.Wait );
			}
		}
	}

	/// <summary>
	/// This hides the GUI camera as well, which is why Init_SubLevelUp turns it back on.
	/// </summary>
	void Exit_DispPraise()
	{
		SetActiveLayout( false );
	}

	/// <summary>
	/// The two sub level-up counts are copied into an array in a fixed order (Sub_0, then Sub_1)
	/// for the window.
	/// </summary>
	void Init_SubLevelUp()
	{
		int[] LvUpNum = new int[2];
		LvUpNum[0] = m_LvUpInfo.LvUpNum_Sub_0;
		LvUpNum[1] = m_LvUpInfo.LvUpNum_Sub_1;

		if( m_GuiCamera != null ) {
			CommonFunc.SetActive( m_GuiCamera.gameObject, true );
		}

		if( m_SubLevelUp == null ) {
			m_SubLevelUp = (ResultWindow_SubLevelUp)gameObject.AddComponent<ResultWindow_SubLevelUp>();
			if( m_SubLevelUp != null ) {
				m_SubLevelUp.Initialize( PrefabLayout_SubFriendLankUp, PrefabLayout_MonsterSlot, Prefab_MonsterPortrait );
				m_SubLevelUp.EnableFlag_Input = m_EnableInput;
			}
		}

		m_SubLevelUp.SetStart( LvUpNum );
	}

	void Exec_SubLevelUp()
	{
		if( m_SubLevelUp.CheckEnd() == true ) {
			ChangeState( (int)eState.Wait );
		}
	}

	/// <summary>
	/// The window component is destroyed, so a later sub level-up creates and initializes a new
	/// one.
	/// </summary>
	void Exit_SubLevelUp()
	{
		if( m_SubLevelUp != null ) {
			Destroy( m_SubLevelUp );
			m_SubLevelUp = null;
		}

		if( m_GuiCamera != null ) {
			CommonFunc.SetActive( m_GuiCamera.gameObject, false );
		}
	}



	/// <summary>
	/// Creates the factory only once and keeps it until Init_Wait destroys it. Returns false only
	/// when the instantiation fails.
	/// </summary>
	bool CreateFoodFactory()
	{
		if( m_FoodFactory == null ) {
			m_FoodFactory = Instantiate( Prefab_FoodFactory,
											Vector3.zero,
											Quaternion.identity)
																				as HomeFoodFactory;
			if( m_FoodFactory == null ) return (false);
			m_FoodFactory.transform.parent = transform;
		}
		return ( true );
	}
	
	/// <summary>
	/// m_LoadingMonster keeps Exec_Wait waiting until this coroutine ends. If the model already
	/// exists, it only resets the idle animation and hides the model.
	/// </summary>
	IEnumerator CreateMonster()
	{
		m_LoadingMonster = true;
		if( m_Monster == null ) {
			m_Monster = Instantiate( Prefab_HomeMonster, 
										ResultModelTrans.position, 
										ResultModelTrans.rotation ) as HomeMonster;
			
			if( m_Monster == null ) {
				StartCoroutine( CreateMonster() );
				yield break;
			}
			int id = 0;
			int type = 0;
			
			// Uses the player's main monster when its info is found. Otherwise both the type and
			// the equipment come from battle data entry 0.
			MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
			if( Info != null ) {
				type = Info.type;
			}
			else {
				type = BattleSetting.GetBattleData(id).m_MonsterID;
			}
			
			int[] Equips = null;
			if (Info != null) {
				Equips = Info.equip.GetArray();
			} else {
				Equips = BattleSetting.GetBattleData(id).m_EquipItemID;
			}
			
			m_Monster.Create (id, type, -1, null, AnimList, 1f, Equips);
			
			// Waits frame by frame for the model, then for its equipment, before parenting it and
			// reading its base type.
			while (m_Monster.isCreate == false) {
				yield return 0;
			}
			while (m_Monster.isCreateEquips == false) {
				yield return 0;
			}
			
			m_Monster.transform.parent = transform;
			HomeMonsterMove move = m_Monster.GetComponent("HomeMonsterMove") as HomeMonsterMove;
			if (move != null) {
				// Turns off movement on the model so it stays where it was placed.
				move.SetMoveOK (false);
			}

			// The base type comes from the same type chosen above.
			m_MonsterBaseType = (eMonsterBaseType)MonsterTbl.Instance.GetData( type ).BaseType;
		}
		m_Monster.PlayAnim( 0, true );
		CommonFunc.SetActive( m_Monster.gameObject, false );
		m_LoadingMonster = false;
	}

	/// <summary>
	/// Builds the camera only once and removes three layers from its culling mask. The base
	/// position is worked out again on every call, so it follows ResultModelTrans.
	/// </summary>
	bool CreateRenderCam()
	{
		// 表示用カメラ作成
		if( m_ResultCamera == null ) {
			GameObject CameraObj  = new GameObject( "ResultCamera");
			if( CameraObj == null ) {
				return( false );
			}

			CameraObj.AddComponent<Camera>();
			m_ResultCamera = CameraObj.GetComponent( "Camera" ) as Camera;
			m_ResultCamera.cullingMask &= ~( 1 << LayerMask.NameToLayer( "FADER" ) );
			m_ResultCamera.cullingMask &= ~( 1 << LayerMask.NameToLayer( "BattleMonsterPC" ) );
			m_ResultCamera.cullingMask &= ~( 1 << LayerMask.NameToLayer( "BattleMonsterCom" ) );
		}
		CommonFunc.SetActive( m_ResultCamera.gameObject, false );

		// カメラ位置・向き設定
		Vector3 pos = ResultModelTrans.position + ResultModelTrans.forward * 5f + new Vector3( 0f, 1.5f, 0f );
		// Stored so that Init_Result can reset the camera here before applying its random yaw.
		m_CamPosBase = pos;
		m_ResultCamera.transform.position = pos;
		m_ResultCamera.transform.parent = transform;

		return( true );
	}

	/// <summary>
	/// Also checks that the current animation is the one asked for, so an end flag left over from
	/// an earlier animation is not taken as this one ending.
	/// </summary>
	bool CheckMonsterAnimEnd( int animNo )
	{
		if( m_Monster.GetAnimNo() != animNo ) {
			return( false );
		}
		return( m_Monster.IsAnimEnd() );
	}

	/// <summary>
	/// Shows or hides every part of the screen together: GUI camera, food factory, model and
	/// layout.
	/// </summary>
	void SetActiveLayout( bool flag )
	{
		if( m_GuiCamera != null ) {
			CommonFunc.SetActive( m_GuiCamera.gameObject, flag );
		}
		if( m_FoodFactory != null ) {
			CommonFunc.SetActive( m_FoodFactory.gameObject, flag );
		}
		if( m_Monster != null ) {
			CommonFunc.SetActive( m_Monster.gameObject, flag );
		}
		if( LayoutCtrl != null ) {
			LayoutCtrl.SetDispFlag( flag );
		}
	}

	/// <summary>
	/// Step 0 plays animation 1 and starts a timer of 1 second for WO or 100/120 second (about
	/// 0.83) for other types. Step 1 waits for that timer or for the animation to end, then plays
	/// the hate voice and animation 2. Step 2 waits for animation 2 to end and starts looping
	/// animation 3. Step 3 reports that eating has finished.
	/// </summary>
	bool ExecEat_Dislike_L()
	{
		bool END = false;
		switch( m_EatStep ) {
		case 0:
			m_Monster.PlayAnim( 1, false );
			m_Monster.ResetEatTime();
			if( m_MonsterBaseType == eMonsterBaseType.WO ) {
				m_EatCntFlt = 1.00f;
			}
			else {
				m_EatCntFlt = 100f / 120f;
			}
			m_EatStep ++;
			break;
		case 1:
			if( m_EatCntFlt <= 0f || CheckMonsterAnimEnd( 1 ) ) {
				ResultSound.PlayVo( ResultSound.Vo.Hate );
				m_Monster.PlayAnim( 2, false, false );
				if( m_MonsterBaseType == eMonsterBaseType.BF ||
					m_MonsterBaseType == eMonsterBaseType.WO ) {
					m_EatCntFlt = 4.66f;
				}
				else if(m_MonsterBaseType == eMonsterBaseType.BD ||
						m_MonsterBaseType == eMonsterBaseType.DR ||
						m_MonsterBaseType == eMonsterBaseType.HR ) {
					m_EatCntFlt = 4.33f;
				}
				else {
					m_EatCntFlt = 4f;
				}
				m_EatStep ++;
				break;
			}
			m_EatCntFlt -= Time.deltaTime;
			break;
		case 2:
			if( CheckMonsterAnimEnd( 2 ) == false ) break;
			m_Monster.PlayAnim( 3, true, true );
			m_EatStep ++;
			break;
		case 3:
			END = true;
			break;
		}
		return( END );
	}

	/// <summary>
	/// Each rank passes its own animation sequence to ExecEat_Core, which plays the animations one
	/// after another.
	/// </summary>
	bool ExecEat_Dislike()
	{
		int[] AnimIdArray = new int[]{ 9, 10 };
		return( ExecEat_Core( AnimIdArray, ref m_EatStep, ref m_EatAnimStep)  );
	}

	bool ExecEat_Normal()
	{
		int[] AnimIdArray = new int[]{ 1 };
		return( ExecEat_Core( AnimIdArray, ref m_EatStep, ref m_EatAnimStep)  );
	}

	bool ExecEat_Like()
	{
		int[] AnimIdArray = new int[]{ 1, 4 };
		return( ExecEat_Core( AnimIdArray, ref m_EatStep, ref m_EatAnimStep)  );
	}

	bool ExecEat_Like_L()
	{
		int[] AnimIdArray = new int[]{ 1, 11 };
		return( ExecEat_Core( AnimIdArray, ref m_EatStep, ref m_EatAnimStep)  );
	}

	/// <summary>
	/// Plays each animation in the array in turn and waits for it to end. When animation 1 is
	/// followed by 4 or 11, it plays the favorite voice and removes the food. For example, {1, 4}
	/// plays 1, then on its end plays the voice, removes the food and plays 4, then idles on 0, and
	/// returns true on the call after that.
	/// </summary>
	bool ExecEat_Core( int[] anim_id_array, ref int step, ref int animStep)
	{
		bool END = false;
		switch( step ) {

		case 0:
			// Runs when step is 0. Animation 1 also resets the model's eat time.
			m_Monster.PlayAnim( anim_id_array[animStep], false, true );
			if( anim_id_array[animStep] == 1 ) {
				m_Monster.ResetEatTime();
			}
			step ++;
			break;
		case 1:
			if( CheckMonsterAnimEnd( anim_id_array[animStep]) == false ) break;

			animStep ++;
			if( animStep < anim_id_array.Length ) {
				if( anim_id_array[animStep - 1] == 1 ) {
					if( anim_id_array[animStep] == 4 ||
						anim_id_array[animStep] == 11 ) {
						ResultSound.PlayVo( ResultSound.Vo.Favorite );
						m_Monster.DeleteFoodObj();
					}
				}
				// Going back to step 0 makes the next frame start the next animation in the array.
				step = 0;
			}
			else {
				m_Monster.PlayAnim( 0, true, true );
				step ++;
				break;
			}
			break;
		case 2:
			END = true;
			break;
		}
		return( END );
	}

	#region NetworkProc

	/// <summary>
	/// Adds a fresh AppWeb component for each request, and the callbacks destroy it.
	/// m_NetworkProcess stays true until PraiseSuccess or NetworkError runs.
	/// </summary>
	void StartPraise( int item_id = -1 )
	{
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( m_AppWeb ) {
			m_AppWeb.CodePath	= "Game2/Quest/PraiseMonster.php";
			WWWForm	param	= new WWWForm();
			param.AddField( "user_id",	UserStatus.systemInfo.UserID );
			param.AddField( "item_id",	item_id );		
			m_AppWeb.SetWWWForm( param );
			m_AppWeb.ExecRequest( PraiseSuccess, NetworkError );
		}
		CircleIndicator.SetEnable( true );
		m_NetworkProcess = true;
	}

	/// <summary>
	/// Parses the JSON reply into m_PraiseResult. It applies the returned status only when
	/// level_max is true, recv_per is above 0 and a status is present. The experience values are
	/// applied on every success.
	/// </summary>
	void PraiseSuccess( string text )
	{
		m_NetworkProcess = false;
		CircleIndicator.SetEnable( false );

		/*
		   例)
			 <response data> {"result":"OK","code":"0","return_item": [],"exp_plus":"0","favorite_rank":"0","level_max":false,
			 "exp":"0","exp_new":"23120","next_level_exp":"400000","recv_gp":"0","recv_hp_max":"0","recv_hp_current":false}
		*/
		m_PraiseResult = LitJson.JsonMapper.ToObject<PraiseResult>( text );

		// 結果をUserStatusに反映させる

		UserStatus.BeginEdit();
		{
			if( m_PraiseResult.level_max        == true &&
				m_PraiseResult.recv_per         > 0 &&
				m_PraiseResult.status           != null ) {
				UserStatus.gameInfo.SetStatusNow( m_PraiseResult.status );
			}

			// 経験値反映
			UserStatus.gameInfo.SetBaddyExp( m_PraiseResult.exp_new,
											 m_PraiseResult.next_level_exp );
		}
		UserStatus.EndEdit();

		Destroy(m_AppWeb);
		m_AppWeb = null;
	}

	/// <summary>
	/// Clears the network flag and the indicator so that waiting states can go on, but leaves
	/// m_PraiseResult as it was.
	/// </summary>
	void NetworkError( int err_no )
	{
		Util.Log( err_no );
		m_NetworkProcess = false;
		CircleIndicator.SetEnable( false );
		
		Destroy( m_AppWeb );
		m_AppWeb = null;
	}

	/// <summary>
	/// Refreshes the owned monster list and waits for it to finish. It then applies the gold from
	/// the level-up info and fills the HP and EXP gauges. Exec_Result waits on m_NetworkProcess
	/// until the end.
	/// </summary>
	IEnumerator Update_Info()
	{
		m_NetworkProcess = true;
		CircleIndicator.SetEnable( true );

		// メインモンスター情報更新
		MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main );
		
		AppWebUserOwnMonster own_monster = gameObject.AddComponent<AppWebUserOwnMonster>();
		if (own_monster)
		{
			own_monster.RequestMonsterList( true );
			while( own_monster.IsDone() == false ) {
				yield return null;
			}
			Destroy( own_monster );
		}

		// 所持ゴールド更新
		if( m_LvUpInfo != null ) {
			QuestResumeData.SetGold( m_LvUpInfo.Gold );
		}

		// HP/EXPゲージ更新
		if( LayoutCtrl != null ) {
			// Info was read before the refresh request was sent.
			LayoutCtrl.UpdateGage_HpExp( m_ResultHP, Info );
		}

		CircleIndicator.SetEnable( false );
		m_NetworkProcess = false;
	}
	#endregion
}
