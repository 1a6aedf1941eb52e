/*
 * Drives the storage top menu, built from child objects found by name under the main and sub UI
 * objects. It holds the category buttons, the subcategory icon buttons, and the select-all,
 * deselect-all and sell buttons. Init stores the UI roots and item list and builds everything, and
 * Update then polls each button every frame while input is enabled. A change of category or
 * subcategory recolours the buttons, rebuilds the ones that depend on it and broadcasts the new
 * selection with BroadcastMessage. The sell buttons broadcast their own messages, so the item list
 * below reacts without a direct reference.
 */
using UnityEngine;

public class StorageTopMenu : MonoBehaviour
{
	private ItemList		m_UserItemList = null;					// プレイヤー所持アイテム情報
	private int				m_SelectCategory = 0;					// 現在選択されているカテゴリー
	private int				m_SelectSubCategory = 0;				// 現在選択されているカテゴリーに属するサブカテゴリー
	private GameObject		m_MainUI = null;						// ストレージのボタンを配置しているのCUIオブジェクト
	private GameObject		m_SubUI = null;							// ストレージのサブカテゴリー選択ボタンを配置しているCUIオブジェクト
	private Camera			m_GuiCamera = null;						// UIカメラ

	/// <summary>
	/// Indexed by category number, so the order must match StorageRoot.eCategory; InitItemNum uses
	/// it for the button labels.
	/// </summary>
	private string[]		LabelName	= new string[]{
		AllText.GetString(AllText.CommonMonster), AllText.GetString(AllText.CommonKit), AllText.GetString(AllText.CommonMaterial),
		AllText.GetString(AllText.CommonFood), AllText.GetString(AllText.CommonItem)
	};	// カテゴリーのラベル名

	private int[]			m_ItemNum					= new int[(int)StorageRoot.eCategory.Max];	// 各カテゴリーに属するアイテムの個数
	private CommonUIButton[]	m_SelectBtn				= new CommonUIButton[(int)StorageRoot.eCategory.Max];		// 各カテゴリーボタン
	private GameObject[]		m_SelectBtnObj			= new GameObject[(int)StorageRoot.eCategory.Max];			// 各カテゴリーボタンのオブジェクト
	private CommonUIButton[]	m_SelectSubBtn			= new CommonUIButton[StorageRoot.subCategoryMax];	// 各サブカテゴリーボタン
	private GameObject[]		m_SelectSubBtnObj		= new GameObject[StorageRoot.subCategoryMax];		// 現在選択されているカテゴリーに属するサブカテゴリーボタンのオブジェクト

	private bool                m_SelectEnable = true;					// デバイスからの入力を反映するかどうか


	// カテゴリー毎のサブカテゴリーの属性値

	// モンスター
	private static string[] s_MonsterSubCategoryIconSpriteName	= new string[]{
		"Sozai_All", "MonsterBtnA", "MonsterBtnB", "MonsterBtnC", "MonsterBtnD", "MonsterBtnE",
		"MonsterBtnF"
	};
	// 装備品	
	private static string[] s_EquipSubCategoryIconSpriteName			= new string[]{
		"Sozai_All", "Gousei_BtnA1_S", "Gousei_BtnA4_S", "Gousei_BtnA5_S", "Gousei_BtnA3_S",
		"Gousei_BtnA2_S"
	};
	// 素材
	private static string[] s_MaterialSubCategoryIconSpriteName		= new string[]{
		"Sozai_All", "Sozai_IconB", "Sozai_IconA", "Sozai_IconC"
	};
	// 料理
	private static string[] s_FoodSubCategoryIconSpriteName			= new string[]{
		"Sozai_All", "Sozai_Food3", "Sozai_Food2", "Sozai_Food1"
		,"Sozai_IconD"
	};
	// アイテム	
	private static string[] s_OtherSubCategoryIconSpriteName			= new string[]{
		"Sozai_All", "Icon_SkillBook_S01", "Sozai_Item","Icon_Tickets"
	};
	
	/// <summary>
	/// Rows are indexed by the selected category and entries by subcategory number, so each row
	/// needs at least as many names as GetSubCategoryNum returns for its category. Entry 0 is the
	/// All icon.
	/// </summary>
	private static string[][]	s_SubCategoryIconSpriteName = new string[][]{
		s_MonsterSubCategoryIconSpriteName,
		s_EquipSubCategoryIconSpriteName,
		s_MaterialSubCategoryIconSpriteName,
		s_FoodSubCategoryIconSpriteName,
		s_OtherSubCategoryIconSpriteName
	};

	private enum eSellBtn{
		AllSelect = 0,
		AllDeselect,
		Sell,
		Max,
	}
	/// <summary>
	/// Entries stay null for categories whose sell buttons are hidden, and UpdateSellBtn skips null
	/// entries.
	/// </summary>
	private CommonUIButton[] m_SellBtn					= new CommonUIButton[(int)eSellBtn.Max];


	// 外部インターフェース用メソッド群

    // 初期化呼び出し
	public void Init(GameObject MainSprite, GameObject SubSprite, Camera GUICamera, ItemList itemList, int cate=-1)
	{
		m_UserItemList = itemList;
		m_MainUI = MainSprite;
		m_SubUI = SubSprite;
		m_GuiCamera = GUICamera;
		// Only a positive category is applied; the default of -1, or 0, keeps the current
		// category, which starts at 0.
		if(cate>0)
			m_SelectCategory = cate;

		// The UI roots must be stored before InitMenu, because ActivateSelectButton looks up its
		// highlight object under m_MainUI.
		InitMenu(MainSprite, SubSprite, GUICamera);
	}

	/**
	 * デバイスからの入力をアイテムボックスの表示に反映するかどうかを指定する
	 * 
	 * @param	flag	true :	反映する
	 * 					false :	反映しない
	 */
	public void SetSelectEnable(bool flag)
	{
		m_SelectEnable = flag;
	}



	// UnityAPI関数

	void Start()
	{
	}

	void Update()
	{
		// While input is disabled, no button is updated at all, so no press is registered.
		if (!m_SelectEnable)
		{
			return;
		}

		UpdateSelectCategory();
		UpdateSelectSubCategory();
		UpdateSellBtn();
	}




	private void UpdateSellBtn()
	{
		for(int i=0; i<(int)eSellBtn.Max; i++){
			if(m_SellBtn[i] == null){ continue; }

			// Exec is called before HitCheck on every button, the same pattern each button loop in
			// this class keeps.
			m_SellBtn[i].Exec(Time.deltaTime);
			// ボタンが押された
			if( m_SellBtn[i].HitCheck(true) )
			{
				switch( (eSellBtn)i )
				{
				case eSellBtn.AllSelect:
					BroadcastMessage("AllSelectStorageItem");
					break;
					
				case eSellBtn.AllDeselect:
					BroadcastMessage("AllDeselectStorageItem");
					break;

				case eSellBtn.Sell:
					BroadcastMessage("SellCheckedStorageItem");
					break;
				}
				// Only one press is handled per frame; buttons after the pressed one are not
				// updated until the next frame.
				return;
			}
		}
	}

	private void UpdateSelectCategory()
	{
		int pre_category = m_SelectCategory;

		// カテゴリーボタンが押されているか
		for (int i = 0; i < (int)StorageRoot.eCategory.Max; i++)
		{
			if(m_SelectBtn[i] == null){ continue; }

			m_SelectBtn[i].Exec(Time.deltaTime);
			// ボタンが押された
			if( m_SelectBtn[i].HitCheck(true) )
			{
				// Every button is checked, so if more than one reports a hit, the highest index
				// wins.
				m_SelectCategory = i;
			}
		}

		// ボタンが押されて選択されたカテゴリーが変わっていない場合
		if(m_SelectCategory == pre_category){ return; }

		
		// ボタンの状態変更
		m_SelectSubCategory = 0;
		// The subcategory is reset to 0 before the sub buttons are rebuilt, since
		// InitSelectSubButton highlights the button that matches m_SelectSubCategory.
		ActivateSelectButton(pre_category, false);
		ActivateSelectButton(m_SelectCategory, true);

		// サブカテゴリーボタンを再設定
		InitSelectSubButton(m_SubUI, m_GuiCamera);

		// 売る系ボタンの設定を変更
		InitSellButton(m_MainUI, m_GuiCamera);
		
		//下部一覧の表示を更新
		BroadcastMessage("ChangeStorageSelectCategory", m_SelectCategory);
		// Listeners get the category first and then the reset subcategory, so they see both halves
		// of the new selection.
		BroadcastMessage("ChangeStorageSelectSubCategory", m_SelectSubCategory);
	}

	private void UpdateSelectSubCategory()
	{
		int pre_sub_category = m_SelectSubCategory;

		// サブカテゴリーボタンが押されているかどうかの判定
		for (int i = 0; i < StorageRoot.subCategoryMax; i++)
		{
			if(m_SelectSubBtn[i] == null){ continue; }

			m_SelectSubBtn[i].Exec(Time.deltaTime);
			// ボタンが押された
			if( m_SelectSubBtn[i].HitCheck(true) )
			{
				m_SelectSubCategory = i;
			}
		}

		// ボタンが押されて選択されたStorageRootで選択されているサブカテゴリーが
		// 変わっていない場合
		if(m_SelectSubCategory == pre_sub_category){ return; }

		// ボタンの状態変更
		ActivateSelectSubButton(pre_sub_category, false);
		// Example: with subcategory 0 selected, pressing button 2 dims 0, highlights 2 and
		// broadcasts 2.
		ActivateSelectSubButton(m_SelectSubCategory, true);

		//下部一覧の表示を更新
		BroadcastMessage("ChangeStorageSelectSubCategory", m_SelectSubCategory);
	}

	private void InitGold(GameObject MainSprite)
	{
		// 所持金の表示を初期化
		tk2dTextMesh text_Gold = CommonFunc.SearchChild(MainSprite, "Text_Money").GetComponent<tk2dTextMesh>();
		// tk2dTextMesh shows new text only after Commit rebuilds its mesh.
		text_Gold.text = UserStatus.gameInfo.Gold.ToString();
		text_Gold.Commit();

		// 総アイテム数の表示を初期化
		tk2dTextMesh text_Num = CommonFunc.SearchChild(MainSprite, "Text_AllItem").GetComponent<tk2dTextMesh>();
		text_Num.text = HomeMenu.Info.item_num.ToString();
		text_Num.Commit();
	}

	private void InitItemNum(GameObject MainSprite)
	{
		// 各カテゴリーのアイテムの個数を初期化する
		for (int i = 0; i < (int)StorageRoot.eCategory.Max; i++)
		{
			if(i == (int)StorageRoot.eCategory.Monster){
				// Monsters are counted from the owned-monster total. Every other category counts
				// the entries of its item-type ID list, and a category with no item type or no
				// list shows 0.
				m_ItemNum[i] = UserStatus.gameInfo.GetOwnMonsterNum();
			}else{
				int itemType = StorageRoot.ConvCategoryItemType((StorageRoot.eCategory)i);
				if(0 > itemType){
					m_ItemNum[i] = 0;
				}else{
                    int[] IDList = m_UserItemList.GetItemTypeIDList(itemType, true);
                    if(IDList == null){
						m_ItemNum[i] = 0;
                    }else{
						m_ItemNum[i] = IDList.Length;
					}
				}
			}
		}

		// 各カテゴリー名と所持数を表示する
		for(int i=0; i<(int)StorageRoot.eCategory.Max; i++){
			// Button objects are numbered from 1: category 0 uses Btn_MonsterFilter01 and category
			// 4 uses Btn_MonsterFilter05. A missing button is skipped.
			GameObject baseCategoryBtnObj = CommonFunc.SearchChild(MainSprite, "Btn_MonsterFilter0" + (i+1).ToString());
			if(null == baseCategoryBtnObj){ continue; }

			tk2dTextMesh text_Num = CommonFunc.SearchChild(baseCategoryBtnObj, "Text_Name").GetComponent<tk2dTextMesh>();
			text_Num.text = LabelName[i] ;
			text_Num.Commit();
			
			tk2dTextMesh text_Number = CommonFunc.SearchChild(baseCategoryBtnObj, "Text_Number").GetComponent<tk2dTextMesh>();
			text_Number.text = "X" + m_ItemNum[i].ToString();
			text_Number.Commit();
		}
	}

	private void InitMenu(GameObject MainSprite, GameObject SubSprite, Camera GUICamera)
	{
		// 所持金総数と各カテゴリー毎のアイテム個数の初期化
		InitGold(MainSprite);
		InitItemNum(MainSprite);

		// ボタンの初期化
		InitSelectButton(MainSprite, GUICamera);
		InitSelectSubButton(SubSprite, GUICamera);
		InitSellButton(MainSprite, GUICamera);

		// レイヤー設定上非アクティブにしておく
		DisableObj(MainSprite, "Mask_Black02");
		// The two mask objects are found by exact name, and a missing one is ignored.
		DisableObj(MainSprite, "Mask_BlackTop03");
	}

	private void DisableObj(GameObject parent, string child_name)
	{
		GameObject obj = CommonFunc.SearchChildNameStrict(parent, child_name);
		if(null == obj){ return; }
		CommonFunc.SetActiveRecursively(obj, false);
	}

	private void InitSellButton(GameObject MainSprite, Camera GUICamera)
	{
		// The three names follow eSellBtn order: Btn_01 is select all, Btn_02 deselect all and
		// Btn_03 sell.
		string[] btn_name_array = {"Btn_01", "Btn_02", "Btn_03"};
		string[] btn_text_array = {AllText.GetString(AllText.StorageSelectAll), AllText.GetString(AllText.StorageDeselectAll), AllText.GetString(AllText.StorageSellAll)};
		for(int i=0; i<(int)eSellBtn.Max; i++){
			GameObject sell_btn_obj = CommonFunc.SearchChild(MainSprite, btn_name_array[i]);
			GameObject sell_push_btn_obj = CommonFunc.SearchChild(sell_btn_obj, "Btn_Push01");

			// DestroyImmediate removes the collider within the same frame, before CommonUIButton
			// is created on the object.
			BoxCollider box = sell_btn_obj.GetComponent<BoxCollider>();
			if(box != null){Object.DestroyImmediate(box);}	// ヒットチェック兼用のデフォルトコライダー
			Tk2dUtil.SetText(sell_btn_obj, "Text_Btn", btn_text_array[i]);

			switch((StorageRoot.eCategory)m_SelectCategory){
			// Food and Item hide all three sell buttons, and every other category shows them; this
			// runs again on each category change.
			case StorageRoot.eCategory.Food:
			case StorageRoot.eCategory.Item:
				CommonFunc.SetActiveRecursively(sell_btn_obj, false);
				m_SellBtn[i] = null;
				break;
			default:
				CommonFunc.SetActiveRecursively(sell_btn_obj, true);
				m_SellBtn[i] = new CommonUIButton();
				m_SellBtn[i].Create(GUICamera, sell_push_btn_obj, null, sell_btn_obj);
				break;
			}
		}
	}

	// 各カテゴリーのボタンの初期化
	private void InitSelectButton(GameObject MainSprite, Camera GUICamera)
	{
		for (int i = 0; i < (int)StorageRoot.eCategory.Max; i++)
		{
			GameObject baseCategoryBtnObj = CommonFunc.SearchChild(MainSprite, "Btn_MonsterFilter0" + (i+1).ToString());
			if(null == baseCategoryBtnObj){ continue; }

			BoxCollider box = baseCategoryBtnObj.GetComponent<BoxCollider>();
 			if(box != null){Object.DestroyImmediate(box);}	// ヒットチェック兼用のデフォルトコライダー

			m_SelectBtn[i] = new CommonUIButton();
			m_SelectBtn[i].Create(GUICamera, null, null, baseCategoryBtnObj);
			m_SelectBtnObj[i] = baseCategoryBtnObj;
			// Only the button that matches m_SelectCategory starts highlighted; the rest are
			// greyed.
			ActivateSelectButton(i, (i == m_SelectCategory));				// アクティブにするボタンはアクティブに、非アクティブにするボタンは非アクティブに

			// The highlight child is named by number with a leading zero, such as 01 for category
			// 0.
			GameObject kaihatsudayoSelectObj = CommonFunc.SearchChildNameStrict(MainSprite, "0"+(i+1).ToString());
			if(null == kaihatsudayoSelectObj){ continue; }
			CommonFunc.SetActiveRecursively(kaihatsudayoSelectObj, (i == m_SelectCategory));
		}
	}

	// 指定したカテゴリーボタンの出現状態を切り替える
	private void ActivateSelectButton(int btn_no, bool flg)
	{
		// Out-of-range numbers and categories whose button object was not found are ignored.
		if (btn_no < 0 || m_SelectBtn.Length <= btn_no) { return; }
		if (m_SelectBtn[btn_no] == null) { return; }
		
		GameObject obj = m_SelectBtnObj[btn_no];

		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		if(null == sprite){
			return;
		}

		// 色の変更で状態を変更
		if(flg){
			sprite.color = Color.white;
		}else{
			// Selection is shown by colour only: white when active and 110 on each channel
			// otherwise, plus the numbered highlight object.
			sprite.color = Util.ConvColor255ToColor(110, 110, 110);
		}

		GameObject kaihatsudayoSelectObj = CommonFunc.SearchChildNameStrict(m_MainUI, "0"+(btn_no+1).ToString());
		if(null != kaihatsudayoSelectObj){
			CommonFunc.SetActiveRecursively(kaihatsudayoSelectObj, flg);
		}
	}

	private void InitSelectSubButton(GameObject SubSprite, Camera GUICamera)
	{
		// Button 0 is always the child named All, and buttons from 1 up to one less than the
		// subcategory count use children named by their number. Example: a count of 4 sets up All,
		// 1, 2 and 3. The loop below then hides children 4 up to subCategoryMax-1 and clears their
		// slots, so UpdateSelectSubCategory skips them.
		int subCategoryNum = StorageRoot.GetSubCategoryNum((StorageRoot.eCategory)m_SelectCategory);

		InitSelectSubButton(0, CommonFunc.SearchChildNameStrict(SubSprite, "All"), GUICamera);
		for(int i=1; i<subCategoryNum; i++){
			GameObject baseSubCategoryBtnObj = CommonFunc.SearchChildNameStrict(SubSprite, i.ToString());
			if(null == baseSubCategoryBtnObj){ continue; }
			InitSelectSubButton(i, baseSubCategoryBtnObj, GUICamera);
		}

		for(int i=subCategoryNum; i<StorageRoot.subCategoryMax; i++){
			GameObject baseSubCateBtnObj = CommonFunc.SearchChildNameStrict(SubSprite, i.ToString());
			if(null == baseSubCateBtnObj){ continue; }
			CommonFunc.SetActiveRecursively(baseSubCateBtnObj, false);

			m_SelectSubBtn[i] = null;
			m_SelectSubBtnObj[i] = null;
		}
	}

	private void InitSelectSubButton(int btn_no, GameObject obj, Camera GUICamera)
	{
		// Only the button matching the current subcategory starts highlighted.
		bool active = btn_no == m_SelectSubCategory;

		CommonFunc.SetActiveRecursively(obj, true);
		GameObject iconObj = CommonFunc.SearchChildNameStrict(obj, "Icon");
		tk2dSprite sprite = iconObj.GetComponent<tk2dSprite>();
		// The icon sprite comes from the selected category's row, so the same child object shows a
		// different icon for each category.
		sprite.spriteId = sprite.GetSpriteIdByName(s_SubCategoryIconSpriteName[m_SelectCategory][btn_no]);

		BoxCollider box = iconObj.GetComponent<BoxCollider>();
		if(box != null){Object.DestroyImmediate(box);}	// ヒットチェック兼用のデフォルトコライダー

		m_SelectSubBtn[btn_no] = new CommonUIButton();
		// The button is created on the Icon child, while the parent object is kept for the later
		// colour and highlight changes.
		m_SelectSubBtn[btn_no].Create(GUICamera, null, null, iconObj);
		m_SelectSubBtnObj[btn_no] = obj;
		ActivateSelectSubButton(btn_no, active);

		GameObject selectObj = CommonFunc.SearchChildNameStrict(obj, "01");
		CommonFunc.SetActiveRecursively(selectObj, active);
	}

	// 指定したサブカテゴリーボタンの出現状態を切り替える
	private void ActivateSelectSubButton(int btn_no, bool flg)
	{
		if (btn_no < 0 || m_SelectSubBtn.Length <= btn_no) { return; }
		if (m_SelectSubBtn[btn_no] == null) { return; }
		
		GameObject obj = m_SelectSubBtnObj[btn_no];

		GameObject iconObj = CommonFunc.SearchChildNameStrict(obj, "Icon");
		tk2dSprite sprite = iconObj.GetComponent<tk2dSprite>();
		if(null == sprite){
			return;
		}

		// 色の変更で状態を変更
		if(flg){
			sprite.color = Color.white;
		}else{
			sprite.color = Util.ConvColor255ToColor(110, 110, 110);
		}

		GameObject selectObj = CommonFunc.SearchChildNameStrict(obj, "01");
		if(null != selectObj){
			CommonFunc.SetActiveRecursively(selectObj, flg);
		}
	}
}
