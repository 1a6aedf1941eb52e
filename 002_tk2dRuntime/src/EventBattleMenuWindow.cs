/*
 * Drives the event battle's menu screen: the participant list, the boss life gauge, and the action
 * buttons for the horn item, plan change, calling friends, attack, full-power attack and point
 * recovery. Create builds the window prefabs, the buttons, one scrolling row per entry and the
 * gauge, then sets m_Create so Update starts refreshing. ReCreate rebuilds only the buttons and
 * the rows. InputCheck first scrolls the rows with the flick, then records the first button hit,
 * and passes input to the rows only when no button was hit. The battle-point display and the
 * attack-button setup are refreshed together whenever the user's point count changes.
 */
using System;
using UnityEngine;
//!*********************************************************************************
//!	@file			EventBattleMenuWindow.cs
//!	@brief			イベントバトルメニューウインドウ
//!*********************************************************************************
public class EventBattleMenuWindow : MonoBehaviour
{
	/// <summary>
	/// Max sizes the button arrays. Undef comes after Max and has no slot.
	/// </summary>
	public enum eButton{
		UseItem,			//角笛を使用
		ChangeGuestPlan,	//作戦変更
		CallGuest,		//友達を呼ぶ
		Attack,			//攻撃
		AttackFullPower,	//全力攻撃
		RecvPoint,		//ポイント回復
		Max,
		Undef,
	};
	
	public GameObject MenuWindowPrefab;
	public GameObject BottomMenuPrefab;
	public GameObject GuestViewPrefab;
	public GameObject GaugePrefab;

	CommonFlick			m_Flick;	
	CommonUIButton[] 	m_Button;
	bool[] 				m_ButtonDown;
	/// <summary>
	/// One view per entry in the battle data. Rows are placed 0.09 units apart and scrolled by
	/// m_Flick.
	/// </summary>
	EventBattleGuestView[] 	m_GuestList;
	/// <summary>
	/// Set last in Create, so Update does nothing until every part has been built.
	/// </summary>
	bool  				m_Create;
	
	//ゲージ
	BattleUILifeGauge 	m_Gauge;
	
	EventBattleData		m_OldData			= null;
	/// <summary>
	/// -1 forces the first InfoUpdate to write the point text and set up the attack buttons.
	/// </summary>
	int					m_OldBattlePoint	= -1;
	
	public void Create()
	{
		// CreateBase must run before CreateGuestList, because the guest list writes m_Flick.max
		// and the flick component is added in CreateBase.
		CreateBase();
		CreateButton();
		CreateGuestList();
		CreateGauge();
		InfoUpdate();
		m_Create = true;
	}
	
	public void ReCreate()
	{
		// The window, the flick and the gauge are kept. The button arrays are reallocated, and the
		// existing rows are destroyed and rebuilt from the current entries.
		CreateButton();
		CreateGuestList();
	}
	
	void OnDestroy()
	{
		// The row objects are separate instances, so they are destroyed explicitly along with this
		// component.
		if( m_GuestList != null )
		{
			for( int i = 0; i < m_GuestList.Length; i++ )
			{
				if( m_GuestList[i] == null )
					continue;
				Destroy( m_GuestList[i].gameObject );
				m_GuestList[i] = null;
			}
			m_GuestList = null;
		}
	}
	
	void CreateBase()
	{
		//ウインドウ
		GameObject obj				= Instantiate( MenuWindowPrefab ) as GameObject;
		
		obj.transform.parent		= transform;
		
		Tk2dUtil.SetText( obj, "Text_ListTitle01", AllText.GetString( AllText.EventBattlePlayerNum ) );
		Tk2dUtil.SetText( obj, "Text_ListTitle03", AllText.GetString( AllText.EventBattleRestTryNum ) );
		Tk2dUtil.SetText( obj, "Text_ListMidashi01", AllText.GetString( AllText.EventBattleLabelFriend ) );
		Tk2dUtil.SetText( obj, "Text_ListMidashi02", AllText.GetString( AllText.EventBattleLabelDamage ) );
		Tk2dUtil.SetText( obj, "Text_ListMidashi03", AllText.GetString( AllText.EventBattleLabelNum ) );
						
		//下画面
		obj							= Instantiate( BottomMenuPrefab ) as GameObject;
		
		obj.transform.parent		= transform;
		
		//入力
		
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
			
		m_Flick						= gameObject.AddComponent<CommonFlick>();
		
		// Flicks are taken only inside this screen rectangle, where the guest rows are.
		m_Flick.SetRect( 0f, 0.43f, 1f, 0.92f );
		// The scroll range covers the rows beyond the first five, at 0.09 units each. For example,
		// 8 entries give max(0, 3) × 0.09 = 0.27, and 4 entries give 0.
		m_Flick.max					= new Vector2( 0, CommonFunc.ReturnBig( 0f, I.Entry.Length - 5 ) * 0.09f );
	}
	
	void CreateButton()
	{
		Camera cam		= EventBattleMain.guiCamera;
		m_Button 		= new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown	= new bool[ (int)eButton.Max ];
				
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		bool bCreateButton = true;
		// True when the battle owner's user ID differs from the local user's ID. That case gets
		// the plan-change balloon, while the horn and call-friend buttons need it to be false.
		bool bHost	= (I.Unique.UserID != UserStatus.systemInfo.UserID);
		
		if( I.Unique.State != EventBattleData.eState.Battle )
			bCreateButton = false;
		
		GameObject obj	= CommonFunc.SearchChild( gameObject, "Btn_Tsunobue " );
		GameObject objBtn	= CommonFunc.SearchChild( obj, "Btn_Push01 " );
		GameObject objBtn2	= CommonFunc.SearchChild( obj, "Btn_Push02 " );
		
		// The horn group is shown only when a button is actually built for it, so a hidden group
		// never has a live button.
		CommonFunc.SetActiveRecursively( obj, ( bCreateButton && !bHost ) );

		if( bCreateButton && !bHost )
		{
			m_Button[(int)eButton.UseItem] = new CommonUIButton();
			m_Button[(int)eButton.UseItem].Create( cam, objBtn, objBtn2, obj );
		}
		
		
		Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.EventBattleUseItem ) );
		
		
		
		obj	= CommonFunc.SearchChild( gameObject, "Btn_Fukidashi " );
		objBtn	= CommonFunc.SearchChild( obj, "Btn_Push02 " );
		CommonFunc.SetActiveRecursively( obj, ( bCreateButton && bHost ) );

		if( bCreateButton && bHost )
		{
			m_Button[(int)eButton.ChangeGuestPlan] = new CommonUIButton();
			m_Button[(int)eButton.ChangeGuestPlan].Create( cam, objBtn, null, obj );
		}

		//友達を呼ぶボタン
		GameObject objFriend = CommonFunc.SearchChild( gameObject, "DaitoubatsuUI03" );
		obj	= CommonFunc.SearchChild( objFriend, "Btn_Green " );
		objBtn	= CommonFunc.SearchChild( objFriend, "Btn_Push " );

		// The call-friend button also disappears once GuestNow equals GuestMax.
		CommonFunc.SetActiveRecursively( obj, ( bCreateButton && !bHost && I.Unique.GuestNow != I.Unique.GuestMax ) );

		if( bCreateButton && !bHost && I.Unique.GuestNow != I.Unique.GuestMax )
		{
			m_Button[(int)eButton.CallGuest] = new CommonUIButton();
			m_Button[(int)eButton.CallGuest].Create( cam, objBtn, null, obj );
		}

		Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString( AllText.EventBattleHelpMe ) );

		//作戦ボタン
		GameObject objPlan = CommonFunc.SearchChild( gameObject, "DaitoubatsuMaskUI02" );
		// All three attack slots are shown and built, or hidden and left null, depending only on
		// the Battle-state flag.
		SetupAttackButton(objPlan, "Btn_01 ", (int)eButton.Attack, bCreateButton);
		SetupAttackButton(objPlan, "Btn_02 ", (int)eButton.AttackFullPower, bCreateButton);
		SetupAttackButton(objPlan, "Btn_03 ", (int)eButton.RecvPoint, bCreateButton);

		// Fills in the button labels and enables the buttons straight away, without waiting for
		// InfoUpdate to see a point change.
		AttackButtonUpdate();
	}
	
	void CreateGuestList()
	{
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		// The scroll range is recomputed here because ReCreate may run after the entry count has
		// changed.
		m_Flick.max						= new Vector2( 0, CommonFunc.ReturnBig( 0f, I.Entry.Length - 5 ) * 0.09f );

		if( m_GuestList != null )
		{
			for( int i = 0; i < m_GuestList.Length; i++ )
			{
				if( m_GuestList[i] == null )
					continue;
				Destroy( m_GuestList[i].gameObject );
				m_GuestList[i] = null;
			}
			m_GuestList = null;
		}
		
		// Each row starts at the prefab's own position and moves 0.09 lower per entry. FlickUpdate
		// later repositions the rows using the same spacing.
		m_GuestList	= new EventBattleGuestView[ I.Entry.Length ];
		Vector3 pos	= GuestViewPrefab.transform.position;
		for( int i = 0; i < I.Entry.Length; i++ )
		{
			GameObject obj				= Instantiate( GuestViewPrefab, pos, GuestViewPrefab.transform.rotation ) as GameObject;
			
			obj.transform.parent		= transform;
			
			m_GuestList[i]				= obj.AddComponent<EventBattleGuestView>();
			
			m_GuestList[i].Create( I.Entry[i] );
			
			pos.y					-= 0.09f;
		}

	}
	
	void CreateGauge()
	{
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		MonsterBaseState MBSData = MonsterTbl.Instance.GetBaseStateData( I.Base.BossID, I.Unique.BossLevel );

		GameObject obj				= Instantiate( GaugePrefab ) as GameObject;

		//ボス名前テキスト
		Tk2dUtil.SetText( obj, "Text_EnemyName", MonsterTbl.Instance.GetMonsterName( I.Base.BossID, I.Base.BossOpHead, I.Base.BossOpTail ) );
		
		m_Gauge						= new BattleUILifeGauge();
		// The gauge is built from the boss's current HP and the maximum HP in the level's
		// base-state table.
		m_Gauge.CreateEventBattle( obj, I.Unique.BossHP, MBSData.HP );
		m_Gauge.Exec();
		m_Gauge.Exec();

		Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( obj, "Text_EnemyLevel" ),  I.Unique.BossLevel.ToString()   );
		Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( obj, "Text_EnemyLevel2" ), I.Unique.BossLevel.ToString()  );

		obj.transform.parent		= gameObject.transform;
		
		// Keeps the gauge's x and z but puts it 0.695 units above this window's origin.
		Vector3 pos					= new Vector3( obj.transform.position.x, gameObject.transform.position.y + 0.695f, obj.transform.position.z );

		obj.transform.position		= pos;
	}
	
	void InfoUpdate()
	{
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		GameObject obj;

		// A reference comparison, so the guest count and the result banner refresh only when a new
		// data object arrives.
		if( I != m_OldData )
		{
			Tk2dUtil.SetText( gameObject, "Text_ListTitle02 ", I.Unique.GuestNow + "/" + I.Unique.GuestMax );
			
			obj = CommonFunc.SearchChild( gameObject, "Base_Sakusen " );
			
			// The disappearance message appears only in the Result state. In every other state the
			// plan banner node is hidden.
			if( I.Unique.State == EventBattleData.eState.Result )
			{
				string strBossName	= MonsterTbl.Instance.GetMonsterName( I.Base.BossID, I.Base.BossOpHead, I.Base.BossOpTail );
				string strTitle2	= string.Format( AllText.GetString( AllText.EventBattleDisappear ), strBossName );
				Tk2dUtil.SetText( obj, "Text_01 ", strTitle2 );
			}
			else
			{
				CommonFunc.SetActiveRecursively( obj, false );
			}
			
			m_OldData = I;
		}
		
		// The point counter, and with it the attack-button states, are refreshed only when the
		// point value changes.
		if( m_OldBattlePoint != UserStatus.gameInfo.BattlePoint ){
			
			Tk2dUtil.SetText( gameObject, "Text_ListTitle04 ", UserStatus.gameInfo.BattlePoint + "/" 
						+ UserStatus.gameInfo.BattlePointMax );
			AttackButtonUpdate();
													
			m_OldBattlePoint = UserStatus.gameInfo.BattlePoint;
		}
	}

	private void AttackButtonUpdate()
	{
		EventBattleData eventBattleData = EventBattleMain.eventBattleManager.eventBattleData;
		if( eventBattleData == null )
			return;

		GameObject objPlan = CommonFunc.SearchChild( gameObject, "DaitoubatsuMaskUI02" );
		GameObject objAttack = CommonFunc.SearchChild(objPlan, "Btn_01 ");
		GameObject objAttackFull = CommonFunc.SearchChild(objPlan, "Btn_02 ");
		GameObject objRecvPoint = CommonFunc.SearchChild(objPlan, "Btn_03 ");
		//リトライ　
		if (eventBattleData.isRetryOK == 1)
		{
			string costStr = string.Format(AllText.GetString(AllText.EventBattleCost), 0);
			Tk2dUtil.SetText(objAttack, "Text_Btn", AllText.GetString(AllText.EventBattleRetry));
			Tk2dUtil.SetText(objAttack, "Text_Btn2", costStr);
			if (m_Button[(int)eButton.Attack] != null)
			{
				// SetButtonActive does nothing for an unbuilt slot, so outside the Battle state
				// these calls leave the hidden buttons as they are.
				SetButtonActive(objAttack, eButton.Attack, (eventBattleData.dmgUpRate == 100));
			}

			Tk2dUtil.SetText(objAttackFull, "Text_Btn", AllText.GetString(AllText.EventBattleRetry));
			Tk2dUtil.SetText(objAttackFull, "Text_Btn2", costStr);
			if (m_Button[(int)eButton.AttackFullPower] != null)
			{
				SetButtonActive(objAttackFull, eButton.AttackFullPower,
						  (eventBattleData.dmgUpRate > 100));
			}
			SetButtonActive(objRecvPoint, eButton.RecvPoint, false);
		}
		//戦闘中にポイントが0ならポイント回復を促す
		else if (UserStatus.gameInfo.BattlePoint == 0)
		{
			SetButtonActive(objAttack, eButton.Attack, false);
			SetButtonActive(objAttackFull, eButton.AttackFullPower, false);
			SetButtonActive(objRecvPoint, eButton.RecvPoint, true);
			}
		//ポイントが残っているとき
		else
		{
			SetButtonActive(objAttack, eButton.Attack, true);
			SetButtonTextHeightSet_Upper(objAttack, "Text_Btn");
			string costStr = string.Format(AllText.GetString(AllText.EventBattleCost), 1);
			Tk2dUtil.SetText(objAttack, "Text_Btn2", costStr);
			Tk2dUtil.SetText(objAttack, "Text_Btn", AllText.GetString(AllText.EventBattleStart));

			SetButtonActive(objAttackFull, eButton.AttackFullPower, true);
			//余裕あり
			if (UserStatus.gameInfo.BattlePoint < UserStatus.gameInfo.BattlePointMax)
			{
				SetButtonTextHeightSet_Center(objAttackFull, "Text_Btn");
				CommonFunc.SearchChildAndActive(objAttackFull, "Text_Btn2", false);
				Tk2dUtil.SetText(objAttackFull, "Text_Btn", AllText.GetString(AllText.EventBattleRecover));
			}
			//全快
			else
			{
				SetButtonTextHeightSet_Upper(objAttackFull, "Text_Btn");
				costStr = string.Format(AllText.GetString(AllText.EventBattleCost), 5);
				Tk2dUtil.SetText(objAttackFull, "Text_Btn2", costStr);
				Tk2dUtil.SetText(objAttackFull, "Text_Btn",AllText.GetString(AllText.EventBattleStartFullPower));
			}
			SetButtonActive(objRecvPoint, eButton.RecvPoint, false);
		}//ポイントが残っているとき

	}

	void FlickUpdate()
	{
		if( m_Flick == null )
			return;
		m_Flick.InputCheck();
		
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		Vector3 pos	= GuestViewPrefab.transform.position;
		// The flick offset moves every row together from the prefab's base position.
		pos.y				+= m_Flick.pos.y;
		for( int i = 0; i < m_GuestList.Length; i++ )
		{
			// Only rows whose y is below 0.1 are shown, so rows scrolled above that line are
			// hidden.
			m_GuestList[i].SetActive( ( 0.1f > pos.y ) );
			
			m_GuestList[i].gameObject.transform.position	= pos;
			
			pos.y					-= 0.09f;
		}
	}

	void Update () {
		
		if( m_Create == false )
			return;

		InfoUpdate();
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			if( m_Button[i] == null )
				continue;

			m_Button[i].Exec( Time.deltaTime );
		}		
	}
	
	public void InputCheck()
	{
		// Scrolling runs before the button test, so the row positions are current when the rows
		// check input.
		FlickUpdate();
		
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			m_ButtonDown[i] = false;
			if( m_Button[i] == null )
				continue;
			
			if( m_Button[i].HitCheck( true ) == false )
				continue;
			
			m_ButtonDown[i] = true;
			return;
		}
		
		// This point is reached only when no button was hit, so a button press is never also
		// passed to a row.
		if( m_GuestList != null )
		{
			for( int i = 0, j = m_GuestList.Length; i < j; i++ )
			{				
				m_GuestList[i].InputCheck();
			}
		}

	}
	
	public bool IsButtonDown( eButton Type )
	{
		return m_ButtonDown[(int)Type];
	}
	
	private void SetButtonTextHeightSet_Center(GameObject btnObj, string btnTextName)
	{
		// Moves the label's local y to 0.037, used when there is no second line of text.
		SetButtonTextHeightSetCore(btnObj, btnTextName, 0.037f);
	}
	private void SetButtonTextHeightSet_Upper(GameObject btnObj, string btnTextName)
	{
		// Moves the label's local y to 0.055, which leaves room for the cost line underneath.
		SetButtonTextHeightSetCore(btnObj, btnTextName, 0.055f);
	}
	
	private void SetButtonTextHeightSetCore(GameObject btnObj, string btnTextName, float height)
	{
		GameObject target = CommonFunc.SearchChild(btnObj, btnTextName);
		// If no such child is found, nothing is moved.
		if (target == null)
		{
			return;
		}
		Vector3 localPos = target.gameObject.transform.localPosition;
		localPos.y = height;
		target.gameObject.transform.localPosition = localPos;
	}
	
	private void SetupAttackButton(GameObject baseObj, string btnBaseName, int btnIdx, bool createFlag)
	{
		Camera cam = EventBattleMain.guiCamera;

		GameObject obj = CommonFunc.SearchChild(baseObj, btnBaseName);
		GameObject objBtn = CommonFunc.SearchChild(obj, "Btn_Push ");

		CommonFunc.SetActiveRecursively(obj, createFlag);
		if (!createFlag)
		{
			return;
		}
		
		m_Button[btnIdx] = new CommonUIButton();
		m_Button[btnIdx].Create(cam, objBtn, null, obj);
		// Attack buttons use the selection sound effect when pressed.
		m_Button[btnIdx].PushSE = eCommonSE.Selection;
	}

	private void SetButtonActive(GameObject btnObj, eButton btnIdx, bool flag)
	{
		if (m_Button == null)
		{
			return;
		}
		// An unbuilt slot is skipped entirely, so its object's visibility is not changed here
		// either.
		if (m_Button[(int)btnIdx] == null)
		{
			return;
		}
		if (flag)
		{
			m_Button[(int)btnIdx].Enable();
		}
		else
		{
			m_Button[(int)btnIdx].Disable();
		}
		// The object's visibility follows the same flag as the button, so a disabled button is
		// also hidden.
		CommonFunc.SetActiveRecursively(btnObj, flag);
	}
	
}
