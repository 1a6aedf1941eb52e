/*
 * Builds an item-use popup for event battles that offers two battle pots and, when useAll is set,
 * two horns, plus Buy and Cancel buttons. Create picks one of two window prefabs and then wires
 * every button, so it has to run before Update or InputCheck. Each item gets an icon button and a
 * labelled use button, and both are disabled or greyed when none are held, when battle points are
 * already full (pots), or when CheckUseHorn reports the horn blocked. InputCheck, called from
 * outside, records the first button hit, and IsButtonDown reports it.
 */
using System;
using UnityEngine;

public class EventBattleItemUseWindow : MonoBehaviour
{
	public GameObject	Prefab_Daitoubatsu_ItemWin;		// アイテム使用ウィンドウ 全公開用
	public GameObject	Prefab_Daitoubatsu_ItemWin2;	// アイテム使用ウィンドウ 数公開用
	
	public enum eButton{
		BattlePotPetit = 0,
		BattlePot,      // 初級討伐ポット
		Horn,						// 討伐の角笛
		GodHorn,				// ゴッドホーン
		BattlePotPetit2,// プチ討伐ポット（広告表示）
		BattlePot2,     // 初級討伐ポット（広告表示）
		Horn2,					// 討伐の角笛（広告表示）
		GodHorn2,				// ゴッドホーン（広告表示）
		Buy,						// 購入画面へ
		Cancel,					// キャンセル
		Max,
	};

	private GameObject			m_ItemUseWindow;
	
	private bool						m_UseAll;					// 全アイテム表示
	
	private CommonUIButton[]			m_Button;
	private bool[]					m_ButtonDown;			// これが押されたかどうか
	
	/// <summary>
	/// Item table IDs passed to ItemTbl.GetData and CountItemID.
	/// </summary>
	private const int		ITEM_HORN				 = 3000;	// 角笛
	private const int		ITEM_GOD_HORN		 = 3001;	// ゴッドホーン
	private const int		ITEM_BATTLE_POT 	 = 3100;	// 初級討伐ポット
	private const int		ITEM_BATTLE_POT_PETIT = 3101;	// プチ討伐ポット
	
	public void InputCheck()
	{
		// Buttons are tested in eButton order, and the loop returns at the first hit.
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			m_ButtonDown[i] = false;
			if( m_Button[i] == null ) continue;
			
			if (!m_Button[i].HitCheck(true))	continue;
			
			m_ButtonDown[i] = true;
			return;
		}
	}
	
	public void Create( bool useAll )
	{
		// 生成
		m_UseAll = useAll;
		
		// The two prefabs differ in which items they contain; CreateButton must run after the
		// instantiation because it searches the window's children.
		if(m_UseAll)
		{
			m_ItemUseWindow = Instantiate( Prefab_Daitoubatsu_ItemWin ) as GameObject;
		}else{
			m_ItemUseWindow = Instantiate( Prefab_Daitoubatsu_ItemWin2 ) as GameObject;
		}
		
		m_ItemUseWindow.transform.parent = transform ;
		
		// テキストセット
		Tk2dUtil.SetText( m_ItemUseWindow, "Text_00 ", AllText.GetString( AllText.UseHoneWindowTitle ));
		
		// ボタンセット
		CreateButton();
	}
	
	public bool IsButtonDown( eButton Type )
	{
		return m_ButtonDown[ (int)Type ];
	}
 
	private void Update()
	{
		for (int i = 0; i < (int)eButton.Max; i++)
		{
			if( m_Button[i] == null ) continue;
			m_Button[i].Exec( Time.deltaTime );
		}
	}
	/*-------------------------------------------
	 * 
	 * ボタン処理
	 * 
	 *------------------------------------------*/
	private void CreateButton()
	{
		// Horn slots, and icon slots for unusable items, stay null; Update and InputCheck skip
		// null entries.
		m_Button = new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown = new bool[ (int)eButton.Max ];

		// 購入ボタン
		GameObject btnO = CommonFunc.SearchChild( m_ItemUseWindow, "Btn_OK " );
		CreateNormalButton( btnO, (int)eButton.Buy, AllText.GetString(AllText.CommonBuyItem) );
		m_Button[(int)eButton.Buy].PushSE = eCommonSE.Selection;
		// キャンセルボタン
		GameObject btnN = CommonFunc.SearchChild( m_ItemUseWindow, "Btn_NO " );
		CreateNormalButton( btnN,  (int)eButton.Cancel, AllText.GetString(AllText.CommonCancel) );
		m_Button[(int)eButton.Cancel].PushSE = eCommonSE.NoBackEtc;
		
		// Rows are looked up by the exact names "01" to "04", each with an icon button (Btn_ItemA)
		// and a labelled use button.
		GameObject m_item01 = CommonFunc.SearchChildNameStrict( m_ItemUseWindow, "01" );
		GameObject m_itembtn = CommonFunc.SearchChild( m_item01, "Btn_ItemA" );
		CreateItemIconButton( m_itembtn,(int)eButton.BattlePotPetit, ITEM_BATTLE_POT_PETIT );
		CreateItemButton( m_item01, (int)eButton.BattlePotPetit2, ITEM_BATTLE_POT_PETIT );
		
	
		GameObject m_item02 = CommonFunc.SearchChildNameStrict( m_ItemUseWindow, "02" );
		m_itembtn = CommonFunc.SearchChild( m_item02, "Btn_ItemA" );
		CreateItemIconButton( m_itembtn,  (int)eButton.BattlePot, ITEM_BATTLE_POT );
		CreateItemButton( m_item02, (int)eButton.BattlePot2, ITEM_BATTLE_POT );
		
		// ホーン表示チェック
		if(!m_UseAll)
		{
			return;
		}
		
		GameObject m_item03 = CommonFunc.SearchChildNameStrict( m_ItemUseWindow, "03" );
		m_itembtn = CommonFunc.SearchChild( m_item03, "Btn_ItemA" );
		CreateItemIconButton( m_itembtn,  (int)eButton.Horn, ITEM_HORN );
		CreateItemButton( m_item03, (int)eButton.Horn2, ITEM_HORN );
		
		GameObject m_item04 = CommonFunc.SearchChildNameStrict( m_ItemUseWindow, "04" );
		m_itembtn = CommonFunc.SearchChild( m_item04, "Btn_ItemA" );
		CreateItemIconButton( m_itembtn,  	(int)eButton.GodHorn, ITEM_GOD_HORN );
		CreateItemButton( m_item04, (int)eButton.GodHorn2, ITEM_GOD_HORN );
	}
 
	//---- ボタン生成 ----
	private void CreateNormalButton( GameObject Base, int ButtonNo, string Text )
	{
		// テキストセット
		Tk2dUtil.SetText( Base, "Text_Btn ", Text );
		GameObject sen = CommonFunc.SearchChild( Base,  "Btn_Push ");
		
	
		m_Button[ButtonNo] = new CommonUIButton();
		m_Button[ButtonNo].Create( EventBattleMain.guiCamera, sen, null, Base );
	}
	private void CreateItemIconButton( GameObject Base, int ButtonNo, int ItemID )
	{
		
		// The icon is disabled when the count is zero or below, or when the item's check blocks
		// it.
		ItemData	idata = ItemTbl.GetData( ItemID );
		EventBattleItemData item_data = EventBattleMain.eventBattleManager.eventBattleItemList;
		int num = item_data.CountItemID( ItemID );
		bool dissable = false;
		
		if(ItemID == ITEM_BATTLE_POT || ItemID == ITEM_BATTLE_POT_PETIT){
			dissable = CheckBattlePointMax();
		}else if(ItemID == ITEM_HORN || ItemID == ITEM_GOD_HORN){
			dissable = CheckUseHorn();
		}
		
		if(num <= 0 || dissable )
		{
			tk2dSprite tPS = Base.GetComponent<tk2dSprite>();
			// A disabled icon is drawn at half alpha with its Btn_Push hidden, and no button is
			// created, so its slot stays null and never reports a press.
			tPS.color = new Color( 1.0f,1.0f,1.0f, 0.5f );
			CommonFunc.SearchChildAndActive( Base , "Btn_Push" , false );
		}else{
			GameObject m_BtnBase = CommonFunc.SearchChild( Base, "Btn_00 " );
			GameObject sen = CommonFunc.SearchChild( m_BtnBase,  "Btn_Push ");
			m_Button[ButtonNo] = new CommonUIButton();
			m_Button[ButtonNo].Create( EventBattleMain.guiCamera, sen, null, m_BtnBase );
		}

		Tk2dUtil.SetText( Base, "Text_02" , idata.Base.Name );
	}
	private void CreateItemButton( GameObject Base, int ButtonNo, int ItemID )
	{
		
		// Unlike the icon, this button is always created and then disabled where needed, so it
		// still appears among the Exec calls.
		ItemData	idata = ItemTbl.GetData( ItemID );
		
		//所持数
		EventBattleItemData item_data = EventBattleMain.eventBattleManager.eventBattleItemList;
		int num = item_data.CountItemID( ItemID );
		
		Tk2dUtil.SetText( Base, "Text_Btn ", string.Format( AllText.GetString( AllText.UseItemBtn ), idata.Base.Name ));
		GameObject m_BtnBase = CommonFunc.SearchChild( Base, "Btn_00 " );
		GameObject sen = CommonFunc.SearchChild( Base,  "Btn_Push ");
		m_Button[ButtonNo] = new CommonUIButton();
		m_Button[ButtonNo].Create( EventBattleMain.guiCamera, sen, null, m_BtnBase );
		
		string sNum_str = string.Format(AllText.GetString( AllText.BattleContinueItemNum ),num );
		Tk2dUtil.SetText( Base, "Text_01 ",sNum_str);
		
		// With no items held, the "no item" plate is shown and the button disabled.
		if(num <= 0)
		{
			SetTextWithActiveNothingPlate(Base,AllText.GetString( AllText.EventBattleHaveNoItem), true);
			m_Button[ButtonNo].Disable();
		}else{
			SetTextWithActiveNothingPlate(Base,null, false);
		}
		
		// UIチェック
		if(ItemID == ITEM_BATTLE_POT || ItemID == ITEM_BATTLE_POT_PETIT){
			if(!CheckBattlePointMax()){return;}
			SetTextWithActiveNothingPlate(Base,AllText.GetString( AllText.EventBattleBattlePointMax ), true);
			m_Button[ButtonNo].Disable();
		}else if(ItemID == ITEM_HORN || ItemID == ITEM_GOD_HORN){
			if(!CheckUseHorn()){return;}
			SetTextWithActiveNothingPlate(Base,AllText.GetString( AllText.EventBattleAlredyUse ), true);
			m_Button[ButtonNo].Disable();
		}
	}
	
	/// <summary>
	/// Creates a use button under Btn_00, labels it with the item name, and disables it when the
	/// count is zero or below.
	/// </summary>
	private void ButtonSetUp( GameObject baseObj, int idx, int itemId)
	{
		ItemData	idata = ItemTbl.GetData( itemId );
	
		//所持数
		EventBattleItemData item_data = EventBattleMain.eventBattleManager.eventBattleItemList;
		int num = item_data.CountItemID( itemId );

		GameObject m_BtnBase = CommonFunc.SearchChild( baseObj, "Btn_00 " );
		GameObject sen = CommonFunc.SearchChild( m_BtnBase,  "Btn_Push ");
		m_Button[idx] = new CommonUIButton();
		m_Button[idx].Create( EventBattleMain.guiCamera, sen, null, m_BtnBase );
		
		Tk2dUtil.SetText( m_BtnBase, "Text_Btn ", string.Format( AllText.GetString( AllText.UseItemBtn ), idata.Base.Name ));
		
		if(num <= 0)
		{
			m_Button[idx].Disable();
		}
	}
	
	//UI制御
	
	// ホーンチェック
	private bool CheckUseHorn()
	{
		// Without event data, horns are allowed.
		EventBattleData	event_battle_data = EventBattleMain.eventBattleManager.eventBattleData;
		if( event_battle_data == null)
		{
			return false;
		}
		
		bool r = false;
		// Any GuestMax other than 10 blocks horns: with GuestMax 5, both horn buttons show the
		// already-used message.
		if( event_battle_data.Unique.GuestMax != 10 ) 
		{
			// 使用制限
			r = true;
		}
		return r;
	}
	// 討伐力チェック
	private bool CheckBattlePointMax()
	{
		// Pots are blocked only when BattlePoint exactly equals BattlePointMax.
		return UserStatus.gameInfo.BattlePoint == UserStatus.gameInfo.BattlePointMax;
	}
	
	// テキストとUIユーティリティ
	private void SetTextWithActiveNothingPlate(GameObject baseObj,string text,bool active)
	{
		GameObject m_tobject = CommonFunc.SearchChild( baseObj, "Base_Nothave");
		CommonFunc.SetActiveRecursively( m_tobject,active);
		// Hiding with null text leaves the plate's previous text untouched.
		if(string.IsNullOrEmpty(text)){return;}
		Tk2dUtil.SetText( m_tobject, "Text_03", text);
	}


}
