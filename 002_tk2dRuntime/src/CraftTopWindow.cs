/*
 * Builds the top panel of the craft screen for one item ID, in one of five layouts chosen by
 * Create. One layout is a message window with a list button. The others are an item detail view
 * showing stats, skills, equip part, usable monster types, material rates, cost and progress, plus
 * a mode-specific set of buttons. Buttons sit in an array indexed by eButton; Update advances each
 * existing one every frame, and InputCheck records at most one press, which callers read through
 * IsButtonDown. Create must run first, since it allocates the button arrays and stores the item ID
 * the builders look up.
 */
using UnityEngine;

public class CraftTopWindow : MonoBehaviour
{
	//表示金額が999999999を超えないよう
	private const int MaxDisplayGold = 999999999;
	//魔石などの必要数が999を超えないよう
	private const int MaxDisplayItemNum = 999;

	public GameObject WindowBasePrefab;
	public GameObject DwarfWindowPrefab;
	public GameObject DataViewPrefab;
	public GameObject ListOpenBtnPrefab;
	public GameObject ListOpenBtnPrefabIsNowCraft;
	public GameObject MaterialAddBtnPrefab;
	public GameObject CloseBtnPrefab;

	private GameObject m_Base;
	private GameObject m_DataView;
	private GameObject m_DwarfWindow;
	private GameObject m_ListOpenBtn;
	private GameObject m_ListOpenBtnIsNowCraft;
	private GameObject m_MaterialAddBtn;
	private GameObject m_CloseBtn;

	private CommonUIButton[] m_Button;
	private bool[] m_ButtonDown;
	/// <summary>
	/// Set by Create and read by CreateItemView and CreateItemViewButton to fetch the item from
	/// ItemTbl.
	/// </summary>
	private int m_ItemID;

 	/// <summary>
 	/// NonCraft and Craft show the message window; the three ViewData modes show the item detail
 	/// view with differing buttons.
 	/// </summary>
 	public enum eMode{
		NonCraft,
		Craft,
		ViewDataNonCraft,
		ViewDataCraft,
		ViewOtherData,
	};

	/// <summary>
	/// Values index m_Button and m_ButtonDown, and Max is the array length, so new buttons must be
	/// added before Max.
	/// </summary>
	public enum eButton
	{
		ViewList = 0,
		ViewCraftItem,
		AddMaterial,
		CraftCancel,
		Start,
		Close,
		ViewOtherList,
		ShowSkill,

		Max,
	};

	public void Create(eMode Mode,int ItemID)
	{
		m_ItemID = ItemID;

		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];
		for( int i=0; i<(int)eButton.Max; i++ ){
			m_Button[i] = null;
			m_ButtonDown[i] = false;
		}
		
		m_Base = Instantiate( WindowBasePrefab ) as GameObject;
		m_Base.transform.parent = transform;

		// NonCraft passes true, which makes the list button the ViewList slot; Craft passes false,
		// which makes it the ViewCraftItem slot.
		if( Mode == eMode.NonCraft ){
			CreateDwarfView(true);
		}
		else if( Mode == eMode.Craft ){
			CreateDwarfView(false);
		}
		else if( Mode == eMode.ViewDataNonCraft ){
			CreateItemView(false);
			CreateItemViewButton(Mode);
		}
		else if( Mode == eMode.ViewDataCraft ){
			CreateItemView(true);
			CreateItemViewButton(Mode);
		}
		else if( Mode == eMode.ViewOtherData ){
			CreateItemView(false);
			CreateItemViewButton(Mode);
		}
	}
	void CreateDwarfView(bool Crafting)
	{
		//黒テキストウインドウ
		m_DwarfWindow = Instantiate( DwarfWindowPrefab ) as GameObject;
		m_DwarfWindow.transform.parent = transform;

		// The message text comes from the craft manager, not from the item.
		Tk2dUtil.SetText( m_DwarfWindow, "Text_01", NewCraftMain.manager.GetDwarfMessage() );

		m_ListOpenBtn = Instantiate( ListOpenBtnPrefab ) as GameObject;
		m_ListOpenBtn.transform.parent = transform;

		GameObject bg = CommonFunc.SearchChildNameStrict( m_ListOpenBtn, "Btn_04" );
		GameObject base_go = CommonFunc.SearchChild( m_ListOpenBtn, "Btn_Push" );

		if( Crafting == true ){
			m_Button[(int)eButton.ViewList] = new CommonUIButton();
			m_Button[(int)eButton.ViewList].Create(NewCraftMain.guiCamera, base_go, null, bg);
			m_Button[(int)eButton.ViewList].PushSE = eCommonSE.Selection;
			Tk2dUtil.SetText( m_ListOpenBtn, "Text_Btn", AllText.GetString(AllText.ShopCraftInfoViewKitList) );
		}
		else{
			m_Button[(int)eButton.ViewCraftItem] = new CommonUIButton();
			m_Button[(int)eButton.ViewCraftItem].Create(NewCraftMain.guiCamera, base_go, null, bg);
			m_Button[(int)eButton.ViewCraftItem].PushSE = eCommonSE.Selection;
			Tk2dUtil.SetText( m_ListOpenBtn, "Text_Btn", AllText.GetString(AllText.ShopCraftViewKit) );
		}
	}
	void CreateItemView(bool Crafting)
	{
		ItemData ItemBuf = ItemTbl.GetData(m_ItemID);
		CraftEquip NowCraftData = NewCraftMain.manager.GetNowCraftData();

		m_DataView = Instantiate( DataViewPrefab ) as GameObject;
		m_DataView.transform.parent = transform;

		GameObject obj = CommonFunc.SearchChild( m_DataView, "Btn_Midashi" );
		Tk2dUtil.SetText( obj, "Text_01", AllText.GetString(AllText.ShopCraftInfoTitle) );
		Tk2dUtil.SetText( m_DataView, "Text_ItemName", ItemBuf.Base.Name );
		Tk2dUtil.SetText( m_DataView, "Text_Status01", CommonFunc.GetCodeStr(ItemBuf.Equip.Base.HP) );
		Tk2dUtil.SetText( m_DataView, "Text_Status02", CommonFunc.GetCodeStr(ItemBuf.Equip.Base.Attack) );
		Tk2dUtil.SetText( m_DataView, "Text_Status03", CommonFunc.GetCodeStr(ItemBuf.Equip.Base.Guard) );
		Tk2dUtil.SetText( m_DataView, "Text_Status04", CommonFunc.GetCodeStr(ItemBuf.Equip.Base.Speed) );
		Tk2dUtil.SetText( m_DataView, "Text_Status05", CommonFunc.GetCodeStr(ItemBuf.Equip.Base.Critical) );

		obj = CommonFunc.SearchChild( m_DataView, "Base_Skill01" );
		Tk2dUtil.SetText( obj, "Text_SkillName", ItemBuf.Equip.GetSkillName(0) );
		Tk2dUtil.SetText( obj, "Text_Skill ", string.Format(AllText.GetString(AllText.ShopCraftInfoSkill),1) );

		obj = CommonFunc.SearchChild( m_DataView, "Base_Skill02" );
		Tk2dUtil.SetText( obj, "Text_SkillName", ItemBuf.Equip.GetSkillName(1) );
		Tk2dUtil.SetText( obj, "Text_Skill ", string.Format(AllText.GetString(AllText.ShopCraftInfoSkill),2) );

		obj = CommonFunc.SearchChild( m_DataView, "Base_Skill03" );
		Tk2dUtil.SetText( obj, "Text_SkillName", ItemBuf.Equip.GetSkillName(2) );
		Tk2dUtil.SetText( obj, "Text_Skill ", string.Format(AllText.GetString(AllText.ShopCraftInfoSkill),3) );

		//使用可能武器設定
		string[] Parts = {
			"Gousei_BtnA1",
			"Gousei_BtnA4",
			"Gousei_BtnA5",
			"Gousei_BtnA3",
			"Gousei_BtnA2",
		};
		// Parallel to Parts: EquipArea picks both the sprite name and the label from the same
		// index, so the two arrays must keep the same order.
		string[] PartsName = {
			AllText.GetString(AllText.ShopCraftPartHead),
			AllText.GetString(AllText.ShopCraftPartArm),
			AllText.GetString(AllText.ShopCraftPartLeg),
			AllText.GetString(AllText.ShopCraftPartShoulder),
			AllText.GetString(AllText.ShopCraftPartChest),
		};
		obj = CommonFunc.SearchChild( m_DataView, "Base_Parts" );
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, Parts[ItemBuf.Equip.Base.EquipArea] );
		Tk2dUtil.SetText( obj, "Text_Parts", PartsName[ItemBuf.Equip.Base.EquipArea] );

		bool[] Flags = ItemBuf.Equip.Base.CanEquipArray;
		// Each entry is shown or hidden by CanEquipArray at the same index, so that array needs at
		// least six flags.
		string[] FilterName = {
			"Btn_MonsterFilter02",
			"Btn_MonsterFilter06",
			"Btn_MonsterFilter05",
			"Btn_MonsterFilter03",
			"Btn_MonsterFilter04",
			"Btn_MonsterFilter01",
		};
		for( int i=0; i<FilterName.Length; i++ ){
			CommonFunc.SearchChildAndActive( m_DataView, FilterName[i], Flags[i] );
		}

		CraftMaterialCalcData MatCalc = NewCraftMain.manager.craftInfo.MaterialCalcData;
		// Each material's effective value is the item's base rate times the manager's rate; with a
		// base rate of 20 and a manager rate of 1.5, leaf is 30.0. SetMatText receives both
		// numbers.
		double leaf = ItemBuf.Equip.Base.MaterialRateLeaf * MatCalc.RateLeaf;
		double leather = ItemBuf.Equip.Base.MaterialRateLeather * MatCalc.RateLeather;
		double stone = ItemBuf.Equip.Base.MaterialRateStone * MatCalc.RateStone;
		double monster = ItemBuf.Equip.Base.MaterialRateMonster * MatCalc.RateMonster;

		obj = CommonFunc.SearchChild( m_DataView, "Icon_1 " );
		CraftAddItemWindow.SetMatText( obj, "Text_Par01", ItemBuf.Equip.Base.MaterialRateLeaf, leaf );

		obj = CommonFunc.SearchChild( m_DataView, "Icon_2 " );
		CraftAddItemWindow.SetMatText( obj, "Text_Par01", ItemBuf.Equip.Base.MaterialRateLeather, leather );

		obj = CommonFunc.SearchChild( m_DataView, "Icon_3 " );
		CraftAddItemWindow.SetMatText( obj, "Text_Par01", ItemBuf.Equip.Base.MaterialRateStone, stone );

		obj = CommonFunc.SearchChild( m_DataView, "Icon_4 " );
		CraftAddItemWindow.SetMatText( obj, "Text_Par01", ItemBuf.Equip.Base.MaterialRateMonster, monster );

		if( Crafting == true ){

			// Owned counts for the first three materials are capped at 999 for display only.
			int[] OwnNumArray = NewCraftMain.manager.userItemList.CountMaterialNum_CheckLock();
			for( int i=0; i<OwnNumArray.Length; i++ ){
				//*仕様でカンストは999
				if( MaxDisplayItemNum < OwnNumArray[i] ){
					OwnNumArray[i] = MaxDisplayItemNum;
				}
			}

			int MonMatNum = 0;
			MonsterInfo monInfo = null;
			int index = 0;
			// Walks owned monsters by index until GetOwnMonsterInfo returns null, counting only
			// those neither locked nor buddy; this count fills the fourth material slot.
			while( ( monInfo = UserStatus.gameInfo.GetOwnMonsterInfo(index) ) != null ){
				ItemContainerData data = new ItemContainerData( null, monInfo );
				if( data.isLock == false && data.isBuddy == false ){
					MonMatNum++;
				}
				++index;
			}

			//*仕様でカンストは999
			if( MaxDisplayItemNum < MonMatNum ){
				MonMatNum = MaxDisplayItemNum;
			}

			string String = AllText.GetString(AllText.ShopCraftMaterialNum);

			obj = CommonFunc.SearchChild( m_DataView, "Icon_1" );
			Tk2dUtil.SetText( obj, "Text_Par02", string.Format( String, OwnNumArray[0]) );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_2" );
			Tk2dUtil.SetText( obj, "Text_Par02", string.Format( String, OwnNumArray[1]) );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_3" );
			Tk2dUtil.SetText( obj, "Text_Par02", string.Format( String, OwnNumArray[2]) );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_4" );
			Tk2dUtil.SetText( obj, "Text_Par02", string.Format( String, MonMatNum) );
		}
		else{
			// Outside crafting no owned counts are shown, so each icon's count text is hidden.
			obj = CommonFunc.SearchChild( m_DataView, "Icon_1" );
			CommonFunc.SetActive( CommonFunc.SearchChild( obj, "Text_Par02" ), false );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_2" );
			CommonFunc.SetActive( CommonFunc.SearchChild( obj, "Text_Par02" ), false );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_3" );
			CommonFunc.SetActive( CommonFunc.SearchChild( obj, "Text_Par02" ), false );

			obj = CommonFunc.SearchChild( m_DataView, "Icon_4" );
			CommonFunc.SetActive( CommonFunc.SearchChild( obj, "Text_Par02" ), false );
		}

		obj = CommonFunc.SearchChild( m_DataView, "Base_Make " );
		if( Crafting == true ){
			CommonFunc.SetActiveRecursively( obj, false );
		}
		else{
			CommonFunc.SetActiveRecursively( obj, true );

			//ボタンの状態を調べる
			bool GoldFlag = true;
			if( UserStatus.gameInfo.Gold < ItemBuf.Equip.Base.Gold ){
				GoldFlag = false;
			}
			bool ItemFlag = true;
			EquipMaterialItem NotEnoughMatItem = null;
			int NotEnoughMatRequireNum = 0;
			int NotEnoughMatOwnNum = 0;
			// Entries with a negative ItemID are skipped. The first valid material is recorded as
			// the shown one, and each short material overwrites it, so the last short one wins.
			// Example: A needs 3 with 5 owned, B needs 2 with 0 owned; the text shows B as 2/0.
			for( int i=0; i<ItemBuf.Equip.MatItem.Length; i++ ){
				if( 0 <= ItemBuf.Equip.MatItem[i].ItemID ){
					int OwnNum = NewCraftMain.manager.userItemList.CountItemID_CheckLock( ItemBuf.Equip.MatItem[i].ItemID );
					if(NotEnoughMatItem == null){
						NotEnoughMatItem = ItemBuf.Equip.MatItem[i];
						NotEnoughMatRequireNum = ItemBuf.Equip.MatItem[i].Num;
						NotEnoughMatOwnNum = OwnNum;
					}
					if( OwnNum < ItemBuf.Equip.MatItem[i].Num ){
						ItemFlag = false;
						NotEnoughMatItem = ItemBuf.Equip.MatItem[i];
						NotEnoughMatRequireNum = ItemBuf.Equip.MatItem[i].Num;
						NotEnoughMatOwnNum = OwnNum;
					}
				}
			}
			int OwngGold = UserStatus.gameInfo.Gold;
			//所持金額を、表示用に値を制限する
			if( MaxDisplayGold < OwngGold ){
				OwngGold = MaxDisplayGold;
			}
			//所持数を、表示用に値を制限する
			if( MaxDisplayItemNum < NotEnoughMatOwnNum ){
				NotEnoughMatOwnNum = MaxDisplayItemNum;
			}
			Tk2dUtil.SetText( obj, "Text_01", AllText.GetString(AllText.ShopCraftInfoInitialCost) );
			// Shows required gold over owned gold, the owned side capped at 999999999.
			Tk2dUtil.SetText( obj, "Text_02", ItemBuf.Equip.Base.Gold.ToString() + "/" + OwngGold.ToString() );
			Tk2dUtil.SetText( obj, "Text_03", AllText.GetString(AllText.ShopCraftErrorMoney) );
			Tk2dUtil.SetText( obj, "Text_04", AllText.GetString(AllText.ShopCraftKeyMaterial) );
			
			// With no valid material entry at all, a "no special material" label replaces the name
			// and the count is blanked.
			if( NotEnoughMatItem != null){
				Tk2dUtil.SetText( obj, "Text_05", ItemTbl.GetData( NotEnoughMatItem.ItemID ).Base.Name );	
				Tk2dUtil.SetText( obj, "Text_07", NotEnoughMatRequireNum + "/" + NotEnoughMatOwnNum );
			}else{
				Tk2dUtil.SetText( obj, "Text_05", AllText.GetString(AllText.ShopCraftNoSplMaterial) );
				Tk2dUtil.SetText( obj, "Text_07", string.Empty);
			}
			Tk2dUtil.SetText( obj, "Text_06", AllText.GetString(AllText.ShopCraftErrorItem) );

			// The shortage texts are hidden when the matching requirement is met, found from
			// m_DataView rather than from the cost area.
			if( GoldFlag == true ){
				CommonFunc.SetActive( CommonFunc.SearchChild( m_DataView, "Text_03" ), false );
			}
			if( ItemFlag == true ){
				CommonFunc.SetActive( CommonFunc.SearchChild( m_DataView, "Text_06" ), false );
			}
		}

		if( Crafting == true ){
			//HPバー表示
			float HpPar = CommonFunc.ReturnSmall( 1.0f, (float)NowCraftData.Mat1/(float)ItemBuf.Equip.Base.Mat1 );
			GameObject bar = CommonFunc.SearchChild( m_DataView, "Bar " );
			Vector3 BarScale = bar.transform.localScale;
			BarScale.x = bar.transform.localScale.x*HpPar;
			bar.transform.localScale = BarScale;
			Vector3 BarPos = bar.transform.localPosition;
			// The bar's x position blends toward the fixed value as HpPar falls: at HpPar 1 it
			// keeps its position, at 0 it sits at the constant, at 0.5 it lands halfway.
			BarPos.x = -0.007693885f*(1.0f-HpPar)+(bar.transform.localPosition.x*HpPar);
			bar.transform.localPosition = BarPos;

			//HPバー表示数字
			obj = CommonFunc.SearchChild( m_DataView, "BarBase " );
			Tk2dUtil.SetText( obj, "Text_01", AllText.GetString(AllText.ShopCraftInfoConversionRate) );
			Tk2dUtil.SetText( obj, "Text_02", NowCraftData.Mat1 + "/" + ItemBuf.Equip.Base.Mat1 );

			//時間非表示
			GameObject time = CommonFunc.SearchChild( m_DataView, "Time " );
			CommonFunc.SetActiveRecursively( time, false );
		}
		else{
			obj = CommonFunc.SearchChild( m_DataView, "Btn_Midashi" );
			Tk2dUtil.SetText( obj, "Text_01", AllText.GetString(AllText.ShopCraftEquipData) );

			//HPバー非表示
			CommonFunc.SearchChildAndActive( m_DataView, "Bar ", false );

			//HPバー表示数字
			obj = CommonFunc.SearchChild( m_DataView, "BarBase " );
			Tk2dUtil.SetText( obj, "Text_01", AllText.GetString(AllText.ShopCraftInfoConversionRate) );
			// Before crafting, progress reads 0 over the required amount, and the required time is
			// shown instead of being hidden.
			Tk2dUtil.SetText( obj, "Text_02", "0" + "/" + ItemBuf.Equip.Base.Mat1 );

			GameObject time = CommonFunc.SearchChild( m_DataView, "Time " );
			Tk2dUtil.SetText( time, "Text_03", CommonFunc.SecondCountToString(ItemBuf.Equip.Base.RequiredTime) );
			Tk2dUtil.SetText( time, "Text_02", AllText.GetString(AllText.ShopCraftInfoTime) );
		}

	}

	void CreateItemViewButton(eMode mode)
	{
		ItemData ItemBuf = ItemTbl.GetData(m_ItemID);

		// While crafting, the panel offers the item list, adding material and cancelling.
		if( mode == eMode.ViewDataCraft ){
			m_ListOpenBtnIsNowCraft = Instantiate( ListOpenBtnPrefabIsNowCraft ) as GameObject;
			m_ListOpenBtnIsNowCraft.transform.parent = transform;

			m_MaterialAddBtn = Instantiate( MaterialAddBtnPrefab ) as GameObject;
			m_MaterialAddBtn.transform.parent = transform;

			GameObject bg = CommonFunc.SearchChildNameStrict( m_ListOpenBtnIsNowCraft, "Btn_03" );
			GameObject base_go = CommonFunc.SearchChild( m_ListOpenBtnIsNowCraft, "Btn_Push" );
			m_Button[(int)eButton.ViewOtherList] = new CommonUIButton();
			m_Button[(int)eButton.ViewOtherList].Create(NewCraftMain.guiCamera, base_go, null, bg);
			m_Button[(int)eButton.ViewOtherList].PushSE = eCommonSE.Selection;
			Tk2dUtil.SetText( m_ListOpenBtnIsNowCraft, "Text_Btn", AllText.GetString(AllText.ShopCraftInfoViewKitList) );

			GameObject obj = CommonFunc.SearchChild( m_MaterialAddBtn, "Btn_01 " );
			base_go = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_Button[(int)eButton.AddMaterial] = new CommonUIButton();
			m_Button[(int)eButton.AddMaterial].Create(NewCraftMain.guiCamera, base_go, null, obj);
			m_Button[(int)eButton.AddMaterial].PushSE = eCommonSE.Selection;
			Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString(AllText.ShopCraftInfoAddMaterial) );

			obj = CommonFunc.SearchChild( m_MaterialAddBtn, "Btn_02 " );
			base_go = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_Button[(int)eButton.CraftCancel] = new CommonUIButton();
			m_Button[(int)eButton.CraftCancel].Create(NewCraftMain.guiCamera, base_go, null, obj);
			m_Button[(int)eButton.CraftCancel].PushSE = eCommonSE.DevStop;
			Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString(AllText.ShopCraftInfoDiscontinue) );

			//チュートリアル用表示
			if( NewCraftMain.manager.craftType == CraftDataManagerProperties.eCraftType.Intro_1 ){
				TutorialArrow.OldOn( m_ListOpenBtnIsNowCraft );
				Tk2dUtil.SetText( m_ListOpenBtnIsNowCraft, "Text_Btn", AllText.GetString(AllText.ReturnToHome) );
				m_Button[(int)eButton.AddMaterial].Disable();
				m_Button[(int)eButton.CraftCancel].Disable();
			}
			else if( NewCraftMain.manager.craftType == CraftDataManagerProperties.eCraftType.Intro_2 ){
				TutorialArrow.OldOn( m_MaterialAddBtn );
				m_Button[(int)eButton.ViewOtherList].Disable();
				m_Button[(int)eButton.CraftCancel].Disable();
			}
		}
		else if( mode == eMode.ViewDataNonCraft ){
			m_MaterialAddBtn = Instantiate( MaterialAddBtnPrefab ) as GameObject;
			m_MaterialAddBtn.transform.parent = transform;

			//必要なアイテムが足りてるかどうかを見る
			bool Flag = true;
			if( UserStatus.gameInfo.Gold < ItemBuf.Equip.Base.Gold ){
				Flag = false;
			}
			for( int i=0; i<ItemBuf.Equip.MatItem.Length; i++ ){
				if( 0 <= ItemBuf.Equip.MatItem[i].ItemID ){
					if( NewCraftMain.manager.userItemList.CountItemID_CheckLock(ItemBuf.Equip.MatItem[i].ItemID) < ItemBuf.Equip.MatItem[i].Num ){
						Flag = false;
					}
				}
			}

			// When anything is lacking, the part icon is dimmed to alpha 0x82/0xff and no Start
			// button is created, so IsButtonDown(Start) stays false.
			if( Flag == false ){
				GameObject obj = CommonFunc.SearchChild( m_DataView, "Base_Parts" );
				tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
				sprite.color = new Color( 1,1,1,(float)0x82/(float)0xff);
			}
			else{
				GameObject obj = CommonFunc.SearchChild( m_MaterialAddBtn, "Btn_01 " );
				GameObject base_go = CommonFunc.SearchChildAndActive( obj, "Btn_Push", false );
				m_Button[(int)eButton.Start] = new CommonUIButton();
				m_Button[(int)eButton.Start].Create(NewCraftMain.guiCamera, base_go, null, obj);
				m_Button[(int)eButton.Start].PushSE = eCommonSE.Selection;
			}

			GameObject obj2 = CommonFunc.SearchChild( m_MaterialAddBtn, "Btn_01 " );
			Tk2dUtil.SetText( obj2, "Text_Btn", AllText.GetString(AllText.ShopCraftStartProject) );

			obj2 = CommonFunc.SearchChild( m_MaterialAddBtn, "Btn_02 " );
			GameObject base_go2 = CommonFunc.SearchChild( obj2, "Btn_Push" );
			m_Button[(int)eButton.Close] = new CommonUIButton();
			m_Button[(int)eButton.Close].Create(NewCraftMain.guiCamera, base_go2, null, obj2);
			m_Button[(int)eButton.Close].PushSE = eCommonSE.NoBackEtc;
			Tk2dUtil.SetText( obj2, "Text_Btn", AllText.GetString(AllText.CommonClose) );

			// During the intro the close button is disabled, leaving Start as the way forward.
			if( NewCraftMain.manager.isIntro == true ){
				TutorialArrow.OldOn( m_MaterialAddBtn );
				m_Button[(int)eButton.Close].Disable();
			}

		}
		else if( mode == eMode.ViewOtherData ){
			// The created instance replaces the prefab reference in CloseBtnPrefab, so later reads
			// of that field see the instance.
			CloseBtnPrefab = Instantiate( CloseBtnPrefab ) as GameObject;
			CloseBtnPrefab.transform.parent = transform;

			GameObject obj = CommonFunc.SearchChild( CloseBtnPrefab, "Btn_01 " );
			GameObject base_go = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_Button[(int)eButton.Close] = new CommonUIButton();
			m_Button[(int)eButton.Close].Create(NewCraftMain.guiCamera, base_go, null, obj);
			m_Button[(int)eButton.Close].PushSE = eCommonSE.NoBackEtc;
			Tk2dUtil.SetText( obj, "Text_Btn", AllText.GetString(AllText.CommonClose) );
		}

		// Every detail-view mode gets the skill-list button, disabled during the intro.
		GameObject btn_parts = CommonFunc.SearchChild( m_DataView, "Base_BG4" );
		GameObject push_base = CommonFunc.SearchChild( CommonFunc.SearchChild( m_DataView, "Btn_Arrow" ), "Btn_Push" );
		m_Button[(int)eButton.ShowSkill] = new CommonUIButton();
		m_Button[(int)eButton.ShowSkill].Create( NewCraftMain.guiCamera, push_base,null,btn_parts);
		m_Button[(int)eButton.ShowSkill].PushSE = eCommonSE.NoBackEtc;
		
		if( NewCraftMain.manager.isIntro == true ){
			m_Button[(int)eButton.ShowSkill].Disable();
		}
	}

	void Update()
	{
		// Slots never created for the current mode stay null and are skipped.
		for( int i=0; i<(int)eButton.Max; i++ ){
			if( m_Button[i] == null ){
				continue;
			}
			m_Button[i].Exec(Time.deltaTime);
		}
	}
	public void InputCheck()
	{
		// Flags are cleared each call, and the loop returns on the first hit, so only one button
		// is flagged and the lower eButton value wins.
		System.Array.Clear( m_ButtonDown, 0, m_ButtonDown.Length );
		for( int i=0; i<(int)eButton.Max; i++ ){
			if( m_Button[i] == null ){
				continue;
			}
			if( m_Button[i].HitCheck() == true ){
				m_ButtonDown[i] = true;
				return;
			}
		}
	}
	public bool IsButtonDown( eButton Type )
	{
		// Reports the result of the latest InputCheck only.
		return m_ButtonDown[(int)Type];
	}
}
