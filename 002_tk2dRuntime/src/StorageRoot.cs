/*
 * Runs the storage screen as a state machine. Start hides the children, registers an
 * Init/Exec/Exit triple for each State value, queues the sound and light bundles, and starts a
 * coroutine that downloads the user item list before it builds the top menu and the container
 * list. Menu and container callbacks only record a request in fields such as m_SellDataID,
 * m_SellDataIdList, m_SellStackItemID, m_UseDataID or m_MonsterStatusID, and ExecState_SelectMenu
 * turns whichever one is pending into the matching state. Sell, use, lock and equip flows talk to
 * the server through temporary components or coroutines, then refresh the data (usually a new
 * CraftDataManager) and call ReloadMenu at the saved scroll offset. Update stops driving the
 * states while m_ExecSell, m_ExecLock or m_ExecUpdate is set.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The public fields are assigned in the inspector and instantiated by the states that need them.
/// GUICamera is passed to every window and to each scene fade.
/// </summary>
public class StorageRoot : StateBehaviour {
	// インスペクタで指定する変数
	public GameObject MainSprite = null;
	public GameObject SubSprite = null;
	public GameObject ItemWindowPrefab = null;
	public GameObject TopMenuButtonPrefab = null;
	public GameObject MonsterSelectPrefab = null;
	public StorageMonsterStatus MonsterStatusPrefab = null;
	public MonsterThumnailManager MonsterThumnailManagerPrefab = null;
	public Camera GUICamera = null;
	public GameObject SkillListWindowPrefab = null;
	public GameObject BattleCutInLayoutPrefab = null;
	public GameObject CraftAddCheckWindowPrefab = null;
	public GameObject Prefab_StackItemSellWindow = null;
	
	/// <summary>
	/// The order of these values is the row order of s_ItemTypeTbl and s_SubCategoryTbl. Max equals
	/// the number of real categories, which is 5.
	/// </summary>
	public enum eCategory : int {
		Monster = 0,
		Kit,
		MaterialItem,
		Food,
		Item,
		
		Max,
	}
	/// <summary>
	/// Indexed by eCategory, this gives the Base.ItemType an item must have to appear under that
	/// category. The Monster row is -1 because monsters are not looked up as items, and
	/// SellCheckedStorageItem handles them on a separate path.
	/// </summary>
	static int[] s_ItemTypeTbl = {
		/* StorageRoot.eCategory.Monster      */ (-1),       /* マスターの Type フィールドは使用しない。 */
		/* StorageRoot.eCategory.Kit          */ (int)eItemType.Equip,
		/* StorageRoot.eCategory.MaterialItem */ (int)eItemType.Material,
		/* StorageRoot.eCategory.Food         */ (int)eItemType.Food,
		/* StorageRoot.eCategory.Item         */ (int)eItemType.Other,
	};
	
	public enum eMonsterSubCategory : int {
		All = 0,
		DR,
		WV,
		BD,
		BF,
		HR,
		WO,
		
		Max,
	}
	/// <summary>
	/// Each row lists the eMonsterBaseType values shown under that sub-category tab. A -1 entry is
	/// a wildcard in IsCategorizedType.
	/// </summary>
	static int[][] s_MonsterSubCategoryTbl = {
		/* StorageRoot.eMonsterSubCategory.All */ new int[] { (-1) },      /* 常に全てが一致と判定する */
		/* StorageRoot.eMonsterSubCategory.DR  */ new int[] { (int)eMonsterBaseType.DR },
		/* StorageRoot.eMonsterSubCategory.WV  */ new int[] { (int)eMonsterBaseType.WV },
		/* StorageRoot.eMonsterSubCategory.BD  */ new int[] { (int)eMonsterBaseType.BD },
		/* StorageRoot.eMonsterSubCategory.BF  */ new int[] { (int)eMonsterBaseType.BF },
		/* StorageRoot.eMonsterSubCategory.HR  */ new int[] { (int)eMonsterBaseType.HR },
		/* StorageRoot.eMonsterSubCategory.WO  */ new int[] { (int)eMonsterBaseType.WO },
	};
	
	public enum eKitSubCategory : int {
		All = 0,
		Head,
		Hand,
		Leg,
		Shoulder,
		Body,
		
		Max,
	}
	static int[][] s_EquipSubCategoryTbl = {
		/* StorageRoot.eKitSubCategory.All      */ new int[] { (-1) },      /* 常に全てが一致と判定する */
		/* StorageRoot.eKitSubCategory.Head     */ new int[] { (int)eEquipArea.Head },
		/* StorageRoot.eKitSubCategory.Hand     */ new int[] { (int)eEquipArea.Hand },
		/* StorageRoot.eKitSubCategory.Leg      */ new int[] { (int)eEquipArea.Leg },
		/* StorageRoot.eKitSubCategory.Shoulder */ new int[] { (int)eEquipArea.Shoulder },
		/* StorageRoot.eKitSubCategory.Body     */ new int[] { (int)eEquipArea.Body },
	};
	
	public enum eMaterialItemSubCategory : int {
		All = 0,
		Leaf,
		Leather,
		Stone,
		
		Max,
	}
	/// <summary>
	/// Filtered by the material kind that ItemMaterial.type gives.
	/// </summary>
	static int[][] s_MaterialSubCategoryTbl = {
		/* StorageRoot.eMaterialItemSubCategory.All     */ new int[] { (-1) },      /* 常に全てが一致と判定する */
		/* StorageRoot.eMaterialItemSubCategory.Leaf    */ new int[] { (int)ItemMaterial.eType.Leaf },
		/* StorageRoot.eMaterialItemSubCategory.Leather */ new int[] { (int)ItemMaterial.eType.Leather },
		/* StorageRoot.eMaterialItemSubCategory.Stone   */ new int[] { (int)ItemMaterial.eType.Stone },
	};
	
	public enum eFoodSubCategory : int {
		All = 0,
		Vegetable,
		Fruit,
		Meat,
		Spl,
		
		Max,
	}
	static int[][] s_FoodSubCategoryTbl = {
		/* StorageRoot.eFoodSubCategory.All       */ new int[] { (-1) },      /* 常に全てが一致と判定する */
		/* StorageRoot.eFoodSubCategory.Vegetable */ new int[] { (int)ItemFood.eType.Vegetable },
		/* StorageRoot.eFoodSubCategory.Fruit     */ new int[] { (int)ItemFood.eType.Fruit },
		/* StorageRoot.eFoodSubCategory.Meat      */ new int[] { (int)ItemFood.eType.Meat },
		/* StorageRoot.eFoodSubCategory.Spl       */ new int[] { (int)ItemFood.eType.Spl },
	};
	
	public enum eItemSubCategory : int {
		All = 0,
		SkillBook,
		Other,
		SummonTicket,
		
		Max,
	}
	/// <summary>
	/// The Other tab groups ten ItemOther types into one row. A type matches the tab if it equals
	/// any one of them.
	/// </summary>
	static int[][] s_OtherSubCategoryTbl = {
		/* StorageRoot.eItemSubCategory.All          */ new int[] { (-1) },      /* 常に全てが一致と判定する */
		/* StorageRoot.eItemSubCategory.SkillBook    */ new int[] { (int)ItemOther.eType.SkillBook },
		/* StorageRoot.eItemSubCategory.Other        */ new int[] { (int)ItemOther.eType.Horn, (int)ItemOther.eType.RecoverSortiePoint,(int)ItemOther.eType.RecoverMonsterHP,(int)ItemOther.eType.RecoverActPoint,(int)ItemOther.eType.ContinueStone,(int)ItemOther.eType.ExStorage,(int)ItemOther.eType.ExFriend,(int)ItemOther.eType.ExCost,(int)ItemOther.eType.ExDig, (int)ItemOther.eType.DigEventItem },
		/* StorageRoot.eItemSubCategory.SummonTicket */ new int[] { (int)ItemOther.eType.SummonTicket },
	};
	
	/// <summary>
	/// This is a jagged table indexed as [category][sub-category][k]. Its rows must stay in
	/// eCategory order, and each inner table must stay in the order of its sub-category enum.
	/// </summary>
	static int[][][] s_SubCategoryTbl = {
		/* StorageRoot.eCategory.Monster      */ s_MonsterSubCategoryTbl,
		/* StorageRoot.eCategory.Kit          */ s_EquipSubCategoryTbl,
		/* StorageRoot.eCategory.MaterialItem */ s_MaterialSubCategoryTbl,
		/* StorageRoot.eCategory.Food         */ s_FoodSubCategoryTbl,
		/* StorageRoot.eCategory.Item         */ s_OtherSubCategoryTbl,
	};
	
	/// <summary>
	/// This is compared against ItemData.Other.Type, not against an ItemID, so it selects every
	/// item whose Other type equals 4.
	/// </summary>
	static int SKILL_BOOK_ITEM_ID = 4;

	/// <summary>
	/// Because these are public static fields, code outside this component can set them before it
	/// starts. UpdateNetworkProcess reads each one once and resets it to -1, and -1 means no
	/// request.
	/// </summary>
	static int s_ForceSelectMonsterOwnID = -1;
	static int s_ForceSelectItemID       = -1;
	
	/// <summary>
	/// Returns the length of the longest sub-category row. With the current tables the lengths are
	/// 7, 6, 4, 5 and 4, so the result is 7.
	/// </summary>
	public static int subCategoryMax {
		get {
			int max = s_SubCategoryTbl[0].Length;
			for (int i = 1; i < s_SubCategoryTbl.Length; ++i) {
				if (max < s_SubCategoryTbl[i].Length) {
					max = s_SubCategoryTbl[i].Length;
				}
			}
			return max;
		}
	}
	
	public static int forceSelectMonsterOwnID
	{
		get { return s_ForceSelectMonsterOwnID; }
		set { s_ForceSelectMonsterOwnID = value; }
	}
	
	public static int forceSelectItemID
	{
		get { return s_ForceSelectItemID; }
		set { s_ForceSelectItemID = value; }
	}

	/// <summary>
	/// An out-of-range category and eCategory.Monster both give -1, so a caller cannot tell them
	/// apart and must treat any negative result as "no item type".
	/// </summary>
	public static int ConvCategoryItemType(eCategory category) {
		int i = (int)category;
		if (0 > i || s_ItemTypeTbl.Length <= i) {
			return (-1);
		}
		return s_ItemTypeTbl[i];
	}

	public static int GetSubCategoryNum(eCategory category) {
		int i = (int)category;
		if (0 > i || s_SubCategoryTbl.Length <= i) {
			return (-1);
		}
		return s_SubCategoryTbl[i].Length;
	}
	
	/// <summary>
	/// Returns true if the type equals any entry in the chosen row, or if that row contains a
	/// negative entry. For example, with Item and sub index 2, a Horn type matches, and any type
	/// matches in sub index 0 because that row is { -1 }. An out-of-range category or a too-large
	/// sub index returns false.
	/// </summary>
	public static bool IsCategorizedType(eCategory category, int sub_category_index, int type) {
		int i = (int)category;
		if (0 > i || s_SubCategoryTbl.Length <= i || s_SubCategoryTbl[i].Length <= sub_category_index) {
			return false;
		}
		for (int j = 0; j < s_SubCategoryTbl[i][sub_category_index].Length; ++j) {
			if (0 > s_SubCategoryTbl[i][sub_category_index][j] || type == s_SubCategoryTbl[i][sub_category_index][j]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets up the state table, queues the asset loads and starts the data download. No menu exists
	/// until UpdateNetworkProcess finishes.
	/// </summary>
	void Start() {
		// 表示をoffにする
		foreach( Transform child in this.transform )
		{
			// The children stay hidden until UpdateNetworkProcess has the item list and
			// reactivates the whole hierarchy.
			CommonFunc.SetActiveRecursively(child.gameObject, false);
		}
		
		// 初期化時のステートを設定する
		SetStateFuncs(new StateBehaviour.StateFuncs[]{
			new StateBehaviour.StateFuncs((int)State.SelectMenu, null, ExecState_SelectMenu, null),
			new StateBehaviour.StateFuncs((int)State.Sell,       InitState_Sell,       ExecState_Sell,       ExitState_Sell),
			new StateBehaviour.StateFuncs((int)State.UseItemConfirm, InitState_UseItemConfirm, ExecState_UseItemConfirm, ExitState_UseItemConfirm),
			new StateBehaviour.StateFuncs((int)State.WaitItemUse,    InitState_WaitItemUse,    ExecState_WaitItemUse,    ExitState_WaitItemUse),
			new StateBehaviour.StateFuncs((int)State.ItemMessageBox, InitState_ItemMessageBox, ExecState_ItemMessageBox, ExitState_ItemMessageBox),
			new StateBehaviour.StateFuncs((int)State.SelectMonster,  InitState_SelectMonster,  ExecState_SelectMonster,  ExitState_SelectMonster),
			new StateBehaviour.StateFuncs((int)State.MonsterStatus,  InitState_MonsterStatus,  ExecState_MonsterStatus,  ExitState_MonsterStatus),
			new StateBehaviour.StateFuncs((int)State.WaitEquipChange,InitState_WaitEquipChange,ExecState_WaitEquipChange,ExitState_WaitEquipChange),
			new StateBehaviour.StateFuncs((int)State.CheckMonsterSell,  InitState_CheckMonsterSell,  ExecState_CheckMonsterSell,  ExitState_CheckMonsterSell),
			new StateBehaviour.StateFuncs((int)State.CheckSkillBookSell,InitState_CheckSkillBookSell,ExecState_CheckSkillBookSell,ExitState_CheckSkillBookSell),
			new StateBehaviour.StateFuncs((int)State.SellStack, InitState_SellStack, ExecState_SellStack, ExitState_SellStack),
			new StateBehaviour.StateFuncs((int)State.CheckStackItemSell,InitState_CheckStackItemSell,ExecState_CheckStackItemSell,ExitState_CheckStackItemSell),
		}, (int)State.SelectMenu);
		
		// ローカルマップのバンドルのロード/インスタンス化
		string path;
		// AddLoadData returns an id that Update polls with GetPrefab each frame. The id is reset
		// to -1 once the prefab has been used.
		path = "Sound/Storage/SoundManagerStorage.asb";
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(path);
		
		path = "mp00/hm00_01_Dlight";
		path = AssetBundleManager_Local.ConvertMapPath(path);
		m_LightPrefabID = AssetBundleManager_Local.instance.AddLoadData(path);
		
		// One thumbnail manager is shared by the container list, the monster selector and the
		// monster status screens, all of which receive it in their Init calls.
		m_MonsterThumnailManager = GameObject.Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
		m_MonsterThumnailManager.transform.parent = transform;

		// ネットワーク接続
		StartCoroutine("UpdateNetworkProcess");
	}

	/// <summary>
	/// Every frame, this instantiates the sound manager once its bundle arrives (even during server
	/// work), then updates the light bundle and the state machine.
	/// </summary>
	void Update() {
		// サウンドマネージャ
		if (0 <= m_SoundManagerLoadID) {
			GameObject SoundManager_Prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if (SoundManager_Prefab != null) {
				GameObject obj = GameObject.Instantiate(SoundManager_Prefab) as GameObject;
				if (obj != null) {
					m_Snd = obj.GetComponent<SoundManager>();
					if(m_Snd){
						m_Snd.Init();
						m_Snd.LoadAll();
						m_Snd.PlayBGM(0,0);
					}
				}
				// Clearing the id whenever the prefab was found makes this a single attempt, even
				// if the SoundManager component is missing.
				m_SoundManagerLoadID = -1;
			}
		}
		// 売却中であればここで通信待ち
		if (m_ExecSell || m_ExecLock || m_ExecUpdate) return;

		// ローカルマップのバンドルのロード/インスタンス化
		if (0 <= m_LightPrefabID) {
			// This point is reached only when no sell, lock or equip refresh is running, because
			// the early return above also skips UpdateState. As a result, exec functions such as
			// ExecState_WaitEquipChange only run again after the coroutine clears its flag.
			GameObject Light_Prefab = AssetBundleManager_Local.instance.GetPrefab(m_LightPrefabID);
			if (Light_Prefab != null) {
				GameObject.Instantiate(Light_Prefab);
				m_LightPrefabID = -1;
			}
		}

		// ステートを更新する
		UpdateState();
	}
	
	/*** 以下、初期化時のステート定義 ***/
	
	void ExecState_SelectMenu() {
		// Pending requests are checked in a fixed priority: single sell, stack sell, multi-select
		// sell, monster status, item use, and finally the top-menu back button. Each branch that
		// enters a state relies on that state or its exit to clear the request, or it would fire
		// again.
		if (0 <= m_SellDataID) {
			// ひとつだけ売却
			ChangeState((int)State.Sell);
		} else if (0 < m_SellStackItemID && 0 < m_SellStackItemHasNum) {
			// 同じアイテムを複数売却
			ChangeState((int)State.SellStack);
		} else if (null != m_SellDataIdList) {
			// 複数選択
			if (IsContainRareMonster(m_SellDataIdList)) {
				// A multi-select sale that contains a rare monster or a rare skill book first goes
				// through a confirmation window. Otherwise it goes straight to Sell.
				ChangeState((int)State.CheckMonsterSell);
			} else if (IsContainRareSkillBook(m_SellDataIdList)) {
				ChangeState((int)State.CheckSkillBookSell);
			} else {
				ChangeState((int)State.Sell);
			}
		} else if (0 <= m_MonsterStatusID) {
			ChangeState((int)State.MonsterStatus);
		} else if (0 <= m_UseDataID) {
			// Skill books need a target monster, so they go to SelectMonster. They are refused
			// with a message box while QuestResumeData.CheckValid is true, and
			// ExitState_ItemMessageBox then clears m_UseDataID. Other items go directly to the
			// Yes/No confirm.
			ItemData base_data = GetItemData(m_UseDataID);
			if (SKILL_BOOK_ITEM_ID == base_data.Other.Type) {
				if (QuestResumeData.CheckValid()) {
					m_UseItemMessage = AllText.GetString(AllText.StorageCannotUseSkillBook);
					ChangeState((int)State.ItemMessageBox);
				} else {
					ChangeState((int)State.SelectMonster);
				}
			} else {
				ChangeState((int)State.UseItemConfirm);
			}
		} else {
			// With nothing pending, only the back button is handled here, and it fades to the
			// HomeMain scene.
			if (null != m_TopMenuButton) {
				m_TopMenuButton.UpdateButton();
				if (m_TopMenuButton.InputCheck()) {
					if (m_TopMenuButton.isBack) {
						BMApplication.FadeoutLoadLevel( "HomeMain", GUICamera );
					}

				}
			}
		}
	}
	

	/*** 以下、売却処理ステートの定義 ***/
	
	void InitState_Sell() {
		// 売却確認ウィンドウを開く
		m_StorageSell = this.gameObject.AddComponent<StorageSell>();
		// Without the StorageSell component the state stays empty, and ExecState_Sell sends
		// control back to SelectMenu.
		if (null == m_StorageSell) {
			return;
		}
		
		// 売却確認ウィンドウ表示
		if (m_PrevState == (int)State.CheckStackItemSell) {
			// After CheckStackItemSell the player has already answered a Yes/No window for the
			// count, so DispConfirm is turned off on the sell component.
			m_StorageSell.DispConfirm = false;
		}

		StorageSell.Data param = new StorageSell.Data();
		
		// 複数選択リストが1つだけしか選択されていない場合、直接売却する
		if (null != m_SellDataIdList  &&  1 == m_SellDataIdList.Length) {
			// A one-element list is turned into a single sale, so the window shows that item's own
			// name and price instead of the multi-sell label.
			m_SellDataID = m_SellDataIdList[0];
			m_SellDataIdList = null;
		}
		
		// Resetting m_SellDataID to -1 at the end of this branch is what keeps
		// ExecState_SelectMenu from entering Sell again.
		if (0 <= m_SellDataID) { // 個別売却
			if (m_SellCategory == (int)eCategory.Monster) {
				param.type = StorageSell.eType.Monster;
				param.item_name = GetMonsterName(m_SellDataID);
				param.price = GetSelectMonsterPrice();
			} else {
				param.type = StorageSell.eType.Item;
				ItemData base_data = GetSelectItemData();
				param.item_name = base_data.Base.Name;
				param.price = (int)base_data.Base.SalePrice;
			}
			param.sell_data_id = new int[] { m_SellDataID };
			
			m_SellDataID = -1;
		} else { // 複数売却
			if (m_SellCategory == (int)eCategory.Monster) {
				param.type = StorageSell.eType.Monster;
				param.item_name = AllText.GetString(AllText.StorageAllSelectSell_Monster);
				
				// The monster total skips ids whose owned monster or master data cannot be found.
				// For example, sale prices of 100 and 250 with one missing id give 350.
				param.price = 0;
				for (int i = 0; i < m_SellDataIdList.Length; ++i) {
					int idx = m_SellDataIdList[i];
					MonsterData monster_data = GetMonsterData(idx);
					if (monster_data == null) {
						continue;
					}
					param.price += monster_data.SalePrice;
				}
			} else {
				param.type = StorageSell.eType.Item;
				param.item_name = AllText.GetString(AllText.StorageAllSelectSell);
				
				param.price = 0;
				for (int i = 0; i < m_SellDataIdList.Length; ++i) {
					int id = m_SellDataIdList[i];
					// Each selected user item id is found by a linear scan of userItemList. An id
					// with no match adds nothing, and the inner break stops the scan at the first
					// match.
					for (int j = 0; j < m_CraftDataMgr.userItemList.GetListMax(); ++j) {
						ItemData item_data = m_CraftDataMgr.userItemList.GetItemData(j);
						if (id == item_data.UserData.id) {
							param.price += (int)item_data.Base.SalePrice;
							break;
						}
					}
				}
			}
			
			// The list array itself is handed to StorageSell, and the field is cleared so the menu
			// does not route this request again.
			param.sell_data_id = m_SellDataIdList;
			
			m_SellDataIdList = null;
		}
		
		m_StorageSell.GUICamera = GUICamera;
		m_StorageSell.ReqStart(param);
		
		SetSelectEnable(false);	// コンテナの選択を無効にしておく

		// 売却すると、売却したアイテムがリストからスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
	}
	
	/// <summary>
	/// Waits for the sell component to finish. On success, it plays the sell sound, adopts the sell
	/// component's refreshed CraftDataManager and rebuilds the lists. Success or not, control
	/// returns to SelectMenu.
	/// </summary>
	void ExecState_Sell() {
		if (null == m_StorageSell) {
			ChangeState((int)State.SelectMenu);
			return;
		}
		
		if (m_StorageSell.IsEnd()) {
			if (m_StorageSell.result == StorageSell.Result.Success) {
				if(m_Snd){
					m_Snd.PlaySE(1,(int)Sound.Sell);
				}
				if (null != m_CraftDataMgr) {
					// The old manager component is destroyed before the reference is replaced, so
					// the GameObject does not keep two CraftDataManager components.
					UnityEngine.Object.Destroy(m_CraftDataMgr);
				}
				
				m_CraftDataMgr = m_StorageSell.craftDataMgr;
				ReloadMenu();
			}
			ChangeState((int)State.SelectMenu);
		}
	}
	
	/// <summary>
	/// This tears down what InitState_Sell created and re-enables selection, whichever way the sale
	/// ended.
	/// </summary>
	void ExitState_Sell() {
		SetSelectEnable(true);	// コンテナの選択有効
		
		UnityEngine.Object.Destroy(m_StorageSell);
		m_StorageSell = null;
	}
	

	/*** 以下、アイテム使用処理ステートの定義 ***/

	void InitState_UseItemConfirm() {
		// m_ExecUse is the flag that ExecState_WaitItemUse polls. It is cleared here so that a
		// stale true value from earlier cannot hold up the wait.
		m_ExecUse = false;
		SetSelectEnable(false);
		string message;
		ItemData base_data = GetItemData(m_UseDataID);
		// The skill book message names the target monster chosen in SelectMonster. If a skill was
		// picked for replacement (m_ForgetSkill), it also names that skill, taken from the battle
		// or adventure passive table as m_IsBattle indicates.
		if (SKILL_BOOK_ITEM_ID == base_data.Other.Type) {
			MonsterInfo own_mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_UseOwnID);
			string own_mon_name = own_mon.GetMonsterName ();
			if(m_ForgetSkill == null)
			{
				message = string.Format(AllText.GetString(AllText.StorageUseConfirmSkillBook), base_data.Base.Name, base_data.Base.Summary, own_mon_name);
			}
			else
			{
				string forget_skill_name = string.Empty;
				string forget_skill_info = string.Empty;
				if(m_ForgetSkill.m_IsBattle)
				{
					PassiveBtlSkillData data = PassiveBtlTbl.GetData(m_ForgetSkill.m_SkillID);
					forget_skill_name = data.Name;
					forget_skill_info = data.Info;
				}
				else
				{
					PassiveAdvSkillData data = PassiveAdvTbl.GetData(m_ForgetSkill.m_SkillID);
					forget_skill_name = data.Name;
					forget_skill_info = data.Info;
				}
				// CR and LF are removed first, then each '$' becomes a line break. For example,
				// "A\r\nB$C" becomes "AB\nC".
				forget_skill_info = forget_skill_info.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("$","\n");

				message = string.Format(AllText.GetString(AllText.StorageUseConfirmForgetSkill), forget_skill_name, forget_skill_info, own_mon_name);
			}
			WindowManage.SetText_YesNoC(message, GUICamera);
			WindowManage.ReqOpen();
		} else {
			message = string.Format(AllText.GetString(AllText.StorageUseConfirmItem), base_data.Base.Name);
			WindowManage.SetText_YesNo(message, GUICamera);
			WindowManage.ReqOpen();
		}
	}
	
	void ExecState_UseItemConfirm() {
		// A result of 0 means Yes, and 1 or more means No. A negative result changes nothing, so
		// the state keeps polling each frame.
		int idx = WindowManage.CheckBtnOn();
		if (0 == idx) {
			ItemData base_data = GetItemData(m_UseDataID);
			if (SKILL_BOOK_ITEM_ID == base_data.Other.Type) {
				if(m_ForgetSkill == null)
				{
					StartCoroutine(UpdateUseSkillbook(m_UseDataID, m_UseOwnID));
				}
				else
				{
					// The forget-skill overload sends 1 for a battle skill and 0 for an adventure
					// skill, along with its id. The plain call leaves both defaults at -1.
					StartCoroutine(UpdateUseSkillbook(m_UseDataID, m_UseOwnID, m_ForgetSkill.m_IsBattle ? 1 : 0, m_ForgetSkill.m_SkillID));
					m_ForgetSkill = null;
				}
			} else {
				StartCoroutine("UpdateUseItem", m_UseDataID);
			}
			ChangeState((int)State.WaitItemUse);
		} else if (1 <= idx) {
			// Cancelling clears the item, the target and the skill to forget, so
			// ExecState_SelectMenu does not reopen this flow.
			m_UseDataID = -1;
			m_UseOwnID = -1;
			m_ForgetSkill = null;
			ChangeState((int)State.SelectMenu);
		}
	}
	
	void ExitState_UseItemConfirm() {
		WindowManage.ReqClose();
		SetSelectEnable(true);
	}

	void InitState_WaitItemUse() {
		// The indicator stays on from here until ExitState_WaitItemUse.
		CircleIndicator.SetEnable(true);
	}
	
	void ExecState_WaitItemUse() {
		// The use coroutine sets m_ExecUse to true at its start and false at its end, after the
		// item list has been reloaded. The message box then shows the m_UseItemMessage it stored.
		if (!m_ExecUse) {
			ChangeState((int)State.ItemMessageBox);
		}
	}
	
	void ExitState_WaitItemUse() {
		CircleIndicator.SetEnable(false);
	}

	void InitState_ItemMessageBox() {
		m_ExecUse = false;
		
		SetSelectEnable(false);
		// m_UseItemMessage comes either from the server result of a use, or from the quest-resume
		// refusal set in ExecState_SelectMenu.
		WindowManage.SetText_OK(m_UseItemMessage, GUICamera);
		WindowManage.ReqOpen();
	}
	
	void ExecState_ItemMessageBox() {
		int idx = WindowManage.CheckBtnOn();
		if (0 <= idx) {
			ChangeState((int)State.SelectMenu);
		}
	}
	
	void ExitState_ItemMessageBox() {
		// Clearing these here ends every use flow, successful or refused, so SelectMenu returns to
		// idle.
		m_UseDataID = -1;
		m_UseOwnID = -1;

		WindowManage.ReqClose();
		SetSelectEnable(true);
	}
	
	/*** 以下、アイテム/スキル使用時のモンスター選択処理ステートの定義 ***/
	
	Hashtable m_HideObjOriginalPosition = new Hashtable();

	/// <summary>
	/// Opens a monster picker for a skill book or item use. It marks the quest's main monster as
	/// leader and the two sub monsters as selected, and moves the storage UI out of view.
	/// </summary>
	void InitState_SelectMonster() {
		SetSelectEnable( false );	// ボタンのタッチ操作を無効化
		m_MonsterSelect = GameObject.Instantiate(MonsterSelectPrefab) as GameObject;
		m_MonsterSelect.transform.parent = transform;
		FilterMonsterSelect select = m_MonsterSelect.GetComponent<FilterMonsterSelect>();
		
		select.SetGuideMessage(AllText.GetString(AllText.StorageUseSkillBookGuide));
		select.InitializeOwnMonster(GUICamera, m_MonsterThumnailManager, 1.731207f);
		
		select.SetLeader(QuestMonsterOwnID.Data.Main);
		select.SetSelect(QuestMonsterOwnID.Data.Sub_A);
		select.SetSelect(QuestMonsterOwnID.Data.Sub_B);
		
		select.SortOwnMonsterInfo();

		// The paths and original local positions are stored so that ExitState_SelectMonster can
		// put each object back. GameObject.Find only returns active objects, so a path that is not
		// found is simply skipped.
		m_HideObjOriginalPosition.Clear();

		GameObject obj;
		string[] obj_path = {
			"Souko_Sort01",
			"Souko_MonsterSort",
			"ContainerParent",
			"Base_Cost",
			"Mask_BlackTop",
			"Mask_Black",
		};
		for (int i = 0; i < obj_path.Length; ++i) {
			obj = GameObject.Find(obj_path[i]);
			if (obj) {
				m_HideObjOriginalPosition[obj_path[i]] = obj.transform.localPosition;
				// Moving the objects to y = -100 takes them off screen without deactivating them.
				obj.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
			}
		}
	}
	
	void ExecState_SelectMonster() {
		// While the skill list window is open, only that window is served this frame. It either
		// closes with nothing chosen or with a skill chosen to replace.
		FilterMonsterSelect select = m_MonsterSelect.GetComponent<FilterMonsterSelect>();
		if (null == select) {
			return;
		}
		
		if (null != m_SkillListWindow) {
			// モンスターのスキル一覧ウィンドウを表示している時
			m_SkillListWindow.InputCheck();
			if (m_SkillListWindow.IsButtonDown()) {
				GameObject.Destroy(m_SkillListWindow.gameObject);
				m_SkillListWindow = null;
				
				// The 10 is a countdown: select.isPause stays true after the window closes and is
				// only cleared once the branch below has counted it down over later frames.
				m_SkillListWait = 10;
				
				m_ForgetSkill = null;
				return;
			} else {
				SkillDispData select_skill = m_SkillListWindow.Select;
				if (null != select_skill) {
					// "置き換える"選択
					GameObject.Destroy(m_SkillListWindow.gameObject);
					m_SkillListWindow = null;
					m_SkillListWait = 10;
					// The chosen skill becomes m_ForgetSkill, so the confirm window and the use
					// request name the skill that will be replaced.
					m_ForgetSkill = select_skill;
					ChangeState((int)State.UseItemConfirm);
				}
				return;
			}
		} else if (select.isPause) {
			// This runs while the picker is paused and no window is open. It decrements the wait
			// and resumes the picker on the frame the counter reaches zero or below.
			m_SkillListWait--;
			if (0 < m_SkillListWait) {
				return;
			}
			select.isPause = false;
			return;
		}
		
		if (null != m_TopMenuButton) {
			// Back abandons the use request and returns to the storage menu, while Home fades
			// straight to HomeMain without clearing anything.
			m_TopMenuButton.UpdateButton();
			if (m_TopMenuButton.InputCheck()) {
				if (m_TopMenuButton.isBack) {
					m_UseDataID = -1;
					m_UseOwnID = -1;

					ChangeState((int)State.SelectMenu);
					return;
				} else if (m_TopMenuButton.isHome) {
					BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
					return;
				}
			}
		}

		//まず、つけているスキルチップのタップから処理したい
		int skill_btn_idx = select.CheckTapSkillBtn();
		// Taps on a monster's equipped skill chips are checked before taps on the panel. This
		// opens the equip change window with the top menu hidden and thumbnails released, and
		// OnEquipWindowEnd restores the menu.
		if (0 <= skill_btn_idx) {
			if (null != m_TopMenuButton) {
				CommonFunc.SetActive(m_TopMenuButton.gameObject, false);
			}
			if (null != m_Containers) {
				m_Containers.DeleteRequestMonsterThumnail();
			}
			select.OpenEquipChange(skill_btn_idx, GUICamera, OnEquipWindowEnd);
			return;
		}
		
		//次にパネルのタップ処理
		int owner_id = select.CheckTap(GUICamera);
		// CheckTap returns an owned monster id, and only values above 0 count as a pick.
		if (0 < owner_id) {
			m_UseOwnID = owner_id;
			//使用アイテムがポイントリセット薬なら確認ウィンドウを開く
			ItemData base_data = GetItemData(m_UseDataID);
			// The item with ItemID 3700 first asks which skill to replace, through
			// SkillListWindow, and pauses the picker. Every other item goes straight to the Yes/No
			// confirm.
			if (3700 == base_data.Base.ItemID)
			{
				select.isPause = true;
				m_ForgetSkill = null;
				
				// モンスターを取得
				MonsterInfo own_mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_UseOwnID);

				GameObject obj = GameObject.Instantiate(SkillListWindowPrefab) as GameObject;
				m_SkillListWindow = obj.GetComponent<SkillListWindow>();

				m_SkillListWindow.showSkillList(GUICamera, own_mon, null, true);
			}
			else
			{
				ChangeState((int)State.UseItemConfirm);
			}
		}
		
		if(null != select && null != m_TopMenuButton)
		{
			if(select.CheckOpenSkillList())
			{
				m_TopMenuButton.Disable();
			}
			else
			{
				m_TopMenuButton.Enable();
			}
		}
	}
	
	/// <summary>
	/// This callback is passed to OpenEquipChange. It shows the top menu again and leaves the scene
	/// if the equip window ended with Home.
	/// </summary>
	void OnEquipWindowEnd(bool isHome) {
		if (null != m_TopMenuButton) {
			CommonFunc.SetActive(m_TopMenuButton.gameObject, true);
		}
		
		if (isHome) {
			BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
		}
	}
	
	void ExitState_SelectMonster() {
		GameObject obj;

		UnityEngine.Object.Destroy(m_MonsterSelect);
		SetSelectEnable( true );	// ボタンのタッチ操作を有効化
		
		// Restores each object hidden by InitState_SelectMonster to the local position recorded
		// for its path.
		foreach (string path in m_HideObjOriginalPosition.Keys) {
			obj = GameObject.Find(path);
			if (obj) {
				obj.transform.localPosition = (Vector3)m_HideObjOriginalPosition[path];
			}
		};

		// A skill list window still open when the state changes is destroyed here, so it does not
		// outlive the picker.
		if(null != m_SkillListWindow)
		{
			GameObject.Destroy(m_SkillListWindow.gameObject);
			m_SkillListWindow = null;
		}
	}
	
	/*** 以下、装備管理処理ステートの定義 ***/
	void InitState_MonsterStatus() {
		SetSelectEnable(false);
		
		// The status screen is created at this object's position and parented to it.
		m_MonsterStatus = GameObject.Instantiate(MonsterStatusPrefab) as StorageMonsterStatus;
		if (m_MonsterStatus) {
			m_MonsterStatus.transform.position = this.transform.position;
			m_MonsterStatus.transform.parent = transform;
			
			// The status screen receives the owned monsters in the current filtered container
			// order, so it can move through the same list the player sees.
			StorageItemContainer.Data[] data_list = m_Containers.GetFilteredContainerDataList();
			MonsterInfo[] own_mon_list = new MonsterInfo[data_list.Length];
			for (int i = 0; i < data_list.Length; ++i) {
				own_mon_list[i] = UserStatus.gameInfo.GetOwnMonsterInfoByID(data_list[i].DataID);
			}
			
			m_MonsterStatus.Create(GUICamera, m_MonsterStatusID, own_mon_list, new StorageMonsterStatus.SellCallback(MonsterStatusSellCallback));
		}
		
		if (null != m_TopMenuButton) {
			CommonFunc.SetActiveRecursively(m_TopMenuButton.gameObject, false);
		}
		if (null != m_Containers) {
			m_Containers.DeleteRequestMonsterThumnail();
		}
	}
	
	void ExecState_MonsterStatus() {
		// When the status screen ends, Home leaves the scene and every other exit goes on to
		// WaitEquipChange, which refreshes the data.
		if (m_MonsterStatus && m_MonsterStatus.IsEnd()) {
			if (m_MonsterStatus.IsHome()) {
				BMApplication.FadeoutLoadLevel("HomeMain", GUICamera);
			} else {
				ChangeState((int)State.WaitEquipChange);
			}
		}
		
		// MonsterStatusSellCallback sets m_MonsterStatusID to -1 after a sale from the status
		// screen, and that value also leads into WaitEquipChange.
		if (0 > m_MonsterStatusID) {
			ChangeState((int)State.WaitEquipChange);
		}
	}
	
	void ExitState_MonsterStatus() {
	}


	/*** 以下、装備変更通信待機ステートの定義 ***/
	void InitState_WaitEquipChange() {
		// Starting the coroutine sets m_ExecUpdate, and Update then skips UpdateState until the
		// refresh is done.
		StartCoroutine("UpdateEquipChange");
	}
	
	void ExecState_WaitEquipChange() {
		if (!m_ExecUpdate) {
			// This branch can only be reached once the refresh has finished, since Update does not
			// call exec functions while m_ExecUpdate is true.
			ChangeState((int)State.SelectMenu);
		}
	}
	
	void ExitState_WaitEquipChange() {
		// OnEnd is called before the status object is destroyed. The id reset and ReloadMenu then
		// show the refreshed data.
		if (m_MonsterStatus) {
			m_MonsterStatus.OnEnd();
			GameObject.Destroy(m_MonsterStatus.gameObject);
		}
		
		m_MonsterStatusID = -1;
		
		SetSelectEnable(true);
		ReloadMenu();

		if (m_IsForceSelect) {
			m_IsForceSelect = false;
		}


		if (null != m_TopMenuButton) {
			CommonFunc.SetActiveRecursively(m_TopMenuButton.gameObject, true);
		}
	}

	/*** 以下、レアモンスター売却確認ステートの定義 ***/
	void InitState_CheckMonsterSell() {
		// リストに含まれるレアモンスターを実際に売却するか確認する
		
		// モンスターから取得
		ItemContainerDataList item_list = new ItemContainerDataList();
		// The selected owned ids are turned into MonsterInfo, skipping unknown ids, and wrapped as
		// container data. The rare entries picked from that are what the window shows.
		item_list.CreateList(null, GetSelectMonsterInfo(m_SellDataIdList));
		
		// レアモンスター抽出
		ItemContainerData[] rare_item_list = CraftAddItemWindow.GetRareMonsterList(item_list.listData);

		// ウィンドウ表示
		GameObject obj = GameObject.Instantiate(CraftAddCheckWindowPrefab) as GameObject;
		m_CraftAddCheckWindow = obj.GetComponent<CraftAddCheckWindow>();
		m_CraftAddCheckWindow.ShowWindow(rare_item_list, CraftAddCheckWindow.TitleTextType.StorageMonsterSellCheck, GUICamera);
		
		SetSelectEnable(false);	// ボタンのタッチ操作を無効化
	}
	
	void ExecState_CheckMonsterSell() {
		// Yes keeps m_SellDataIdList and goes on to Sell. No clears the list and returns to the
		// previous state, which is normally SelectMenu.
		if (m_CraftAddCheckWindow.HitCheckBtnYes()) {
			ChangeState((int)State.Sell);
		} else if (m_CraftAddCheckWindow.HitCheckBtnNo()) {
			m_SellDataIdList = null;
			ChangeState(m_PrevState);
		}
	}
	
	void ExitState_CheckMonsterSell() {
		SetSelectEnable(true);	// ボタンのタッチ操作を有効化
		GameObject.Destroy(m_CraftAddCheckWindow.gameObject);
	}

	/*** 以下、レアスキルブック売却確認ステートの定義 ***/
	void InitState_CheckSkillBookSell() {
		// リストに含まれるレアスキルブックを実際に売却するか確認する
		
		// スキルブック抽出
		ItemContainerData[] rare_item_list = GetSelectRareSkillBookContainerDataList(m_SellDataIdList);

		// ウィンドウ表示
		GameObject obj = GameObject.Instantiate(CraftAddCheckWindowPrefab) as GameObject;
		// The window lists only rare skill books. Other items in the selection are still sold if
		// the player confirms.
		m_CraftAddCheckWindow = obj.GetComponent<CraftAddCheckWindow>();
		m_CraftAddCheckWindow.ShowWindow(rare_item_list, CraftAddCheckWindow.TitleTextType.StorageSkillBookSellCheck, GUICamera);
		
		SetSelectEnable(false);	// ボタンのタッチ操作を無効化
	}
	
	void ExecState_CheckSkillBookSell() {
		if (m_CraftAddCheckWindow.HitCheckBtnYes()) {
			ChangeState((int)State.Sell);
		} else if (m_CraftAddCheckWindow.HitCheckBtnNo()) {
			m_SellDataIdList = null;
			ChangeState(m_PrevState);
		}
	}
	
	void ExitState_CheckSkillBookSell() {
		SetSelectEnable(true);	// ボタンのタッチ操作を有効化
		
		GameObject.Destroy(m_CraftAddCheckWindow.gameObject);
	}

	/*** 以下、同アイテム大量売却処理ステートの定義 ***/
	void InitState_SellStack() {
		// 個数選択プレハブ表示
		GameObject obj = (GameObject)GameObject.Instantiate(Prefab_StackItemSellWindow);
		// The count picker is parented here and set up with the item id and the number owned,
		// which caps how many can be chosen.
		obj.transform.parent = this.transform;
		m_StackItemSellWindow = obj.GetComponent<StackItemSellWindow>();
		m_StackItemSellWindow.Initialize(GUICamera, m_SellStackItemID, m_SellStackItemHasNum);
		SetSelectEnable (false);
	}
	
	void ExecState_SellStack() {
		// GetSellNum is negative while the player is still choosing. 0 cancels and clears the
		// stack request, and a positive count goes on to the confirm window.
		m_SellStackItemNum = m_StackItemSellWindow.GetSellNum();
		if (m_SellStackItemNum < 0) {
			// 個数選択中
			return;
		}
		if (m_SellStackItemNum == 0) {
			// なし
			m_SellStackItemID = -1;
			m_SellStackItemHasNum = -1;
			ChangeState((int)State.SelectMenu);
			return;
		}
		ChangeState((int)State.CheckStackItemSell);
	}
	
	void ExitState_SellStack() {
		SetSelectEnable (true);
		GameObject.Destroy (m_StackItemSellWindow.gameObject);
		m_StackItemSellWindow = null;
	}
	
	/*** 以下、同アイテム大量売却確認処理ステートの定義 ***/
	void InitState_CheckStackItemSell() {
		// 選択した個数を実際に売却するか確認する
		ItemData item_data = ItemTbl.GetData(m_SellStackItemID);
		// The name comes from the master ItemTbl entry. Items of Rank 3 or above get the rare
		// prefix.
		string item_name = item_data.Base.Name;
		if (3 <= item_data.Base.Rank) {
			item_name = "(レア)" + item_name;
		}
		// The total shown is SalePrice times the count. For example, a price of 50 for 3 items
		// gives 150.
		string message = string.Format(AllText.GetString(AllText.StorageStackItemSell_Confirm), item_name, m_SellStackItemNum, item_data.Base.SalePrice * m_SellStackItemNum);
		WindowManage.SetText_YesNo(message, GUICamera);
		WindowManage.ReqOpen();
		SetSelectEnable(false);
	}
	
	void ExecState_CheckStackItemSell() {
		int idx = WindowManage.CheckBtnOn();
		
		if (0 == idx) {
			// YES＝売却実行
			ItemList item_list = m_CraftDataMgr.userItemList;
			// Yes turns the item id and count into that many user item ids and sells them as a
			// multi-sell list. InitState_Sell turns a one-id list into a single sale.
			m_SellDataIdList = item_list.GetUserItemIDListFromItemID(m_SellStackItemID, m_SellStackItemNum);
			ChangeState((int)State.Sell);
		} else if (1 == idx) {
			// NO＝処理無し
			ChangeState((int)State.SelectMenu);
		}
	}
	
	/// <summary>
	/// Clearing the stack fields keeps ExecState_SelectMenu from routing back into SellStack,
	/// whichever button was pressed.
	/// </summary>
	void ExitState_CheckStackItemSell() {
		SetSelectEnable(true);
		WindowManage.ReqClose();
		m_SellStackItemID = -1;
		m_SellStackItemHasNum = -1;
	}
	
	/*****************************************/
	//選択の有効/無効を切り替える
	private void SetSelectEnable(bool flag) {
		//ストレージコンテナ部分
		m_Containers.SetSelectEnable(flag);
		
		//メニュー部分
		StorageTopMenu top_menu = this.gameObject.GetComponent<StorageTopMenu>();
		// The container list is always switched, but the top menu component is optional.
		if (null != top_menu) {
			top_menu.SetSelectEnable(flag);
		}
	}
	
	/*****************************************/
	private string GetMonsterName(int id) {
		// An id that is not an owned monster gives an empty name instead of throwing.
		MonsterInfo own = UserStatus.gameInfo.GetOwnMonsterInfoByID(id);
		if(own == null) { return string.Empty; }
		return own.GetMonsterName();
	}
	
	private int GetSelectMonsterPrice() {
		MonsterData data = GetSelectMonsterData();
		if (data == null) { return 0; }
		
		return data.SalePrice;
	}
	
	private MonsterData GetSelectMonsterData() {
		return GetMonsterData(this.m_SellDataID);
	}
	
	/// <summary>
	/// Maps an owned monster id to its master MonsterData through its type. It returns null if the
	/// player does not own that id.
	/// </summary>
	private MonsterData GetMonsterData(int idx) {
		MonsterInfo own = UserStatus.gameInfo.GetOwnMonsterInfoByID(idx);
		if(own == null) { return null; }
		return MonsterTbl.Instance.GetData(own.type);
	}
	
	private MonsterInfo GetMonsterInfo(int idx) {
		return UserStatus.gameInfo.GetOwnMonsterInfoByID(idx);
	}

	private ItemData GetSelectItemData() {
		return GetItemData(this.m_SellDataID);
	}
	
	/// <summary>
	/// A linear search of userItemList by user item id, not by master ItemID. It returns null when
	/// no entry matches.
	/// </summary>
	private ItemData GetItemData(int id) {
		for (int i = 0; i < m_CraftDataMgr.userItemList.GetListMax(); ++i) {
			ItemData item_data = m_CraftDataMgr.userItemList.GetItemData(i);
			if (id == item_data.UserData.id) {
				return item_data;
			}
		}
		return null;
	}
	
	/*****************************************/
	
	private void InitMenu() {
		//メニュー部分の初期化
		GameObject obj = GameObject.Instantiate(TopMenuButtonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// The top bar, StorageTopMenu and StorageSelectContainers are added once, here. Afterwards
		// ReloadMenu re-initialises them in place.
		obj.transform.parent = this.transform;
		m_TopMenuButton = obj.GetComponent<TopMenuButton>();
		if(null != m_TopMenuButton)
		{
			m_TopMenuButton.Init(GUICamera, AllText.GetString(AllText.CommonStorage));
		}
		
		StorageTopMenu menu = this.gameObject.AddComponent<StorageTopMenu>();
		if (null != menu) {
			// The menu opens on m_SelectCategory, which UpdateNetworkProcess sets to Item (4) when
			// an item was force-selected.
			menu.Init(MainSprite, SubSprite, GUICamera, m_CraftDataMgr.userItemList, m_SelectCategory);
		}
		
		//コンテナ部分
		m_Containers = this.gameObject.AddComponent<StorageSelectContainers>();
		if (null != m_Containers) {
			// The first build starts at scroll offset 0, whereas reloads use the saved
			// m_ListOffsetY.
			m_Containers.Init(ItemWindowPrefab, m_MonsterThumnailManager, m_CraftDataMgr.userItemList, GUICamera, 0.0f );
			m_Containers.SetCategory(this.m_SelectCategory, this.m_SelectSubCategory);
		}
	}
	
	/// <summary>
	/// Re-initialises the menu and containers with the current m_CraftDataMgr after any change on
	/// the server. It keeps the category, the sub-category and the saved scroll position.
	/// </summary>
	private void ReloadMenu( bool KeepCheckBoxStatus = false ) {
		// 売却操作後の表示リロード
		
		//メニュー部分の初期化
		StorageTopMenu menu = this.gameObject.GetComponent<StorageTopMenu>();
		if (null != menu) {
			// Passes -1 instead of m_SelectCategory as the menu's category argument.
			menu.Init(MainSprite, SubSprite, GUICamera, m_CraftDataMgr.userItemList, -1);
		}
		
		//コンテナ部分
		m_Containers = this.gameObject.GetComponent<StorageSelectContainers>();
		if (null != m_Containers) {
			bool[] flags = null;
			// For lock toggles, the checkbox flags are read before Init and reapplied afterwards,
			// so checked entries stay checked.
			if (KeepCheckBoxStatus) flags = m_Containers.SelectFlags;
			m_Containers.Init(ItemWindowPrefab, m_MonsterThumnailManager, m_CraftDataMgr.userItemList, GUICamera, this.m_ListOffsetY);	// 売却操作によりリストの表示位置が変わってしまうので位置を合わせて表示し直す
			m_Containers.SetCategory(this.m_SelectCategory, this.m_SelectSubCategory);
			if (KeepCheckBoxStatus) {
				m_Containers.SelectAll(flags);
			}
		}
	}
	
	/*****************************************/
	// メニューから呼ばれる用コールバック関数
	private void ChangeStorageSelectCategory(int category) {
		// Changing the category always resets the sub-category to 0, which is the All row that
		// matches every type.
		this.m_SelectCategory = category;
		this.m_SelectSubCategory = 0;
		if (null != m_Containers) {
			m_Containers.SetCategory(this.m_SelectCategory, this.m_SelectSubCategory);
		}
	}
	
	private void ChangeStorageSelectSubCategory(int sub_category_index) {
		this.m_SelectSubCategory = sub_category_index;
		if (null != m_Containers) {
			m_Containers.SetSubCategory(this.m_SelectSubCategory);
		}
	}
	
	private void SelectStorageItem_ID(int id) {
		m_Containers.Select(id);
	}
	
	private void AllSelectStorageItem() {
		m_Containers.SelectAll();
	}
	
	private void AllDeselectStorageItem() {
		m_Containers.DeselectAll();
	}
	
	/// <summary>
	/// Builds m_SellDataIdList from the checked container entries. A non-null list then takes
	/// ExecState_SelectMenu down the multi-sell path.
	/// </summary>
	private void SellCheckedStorageItem() {
		// アイテムからリストを生成
		bool[] selected_flags = m_Containers.SelectFlags;
		
		// For example, flags { true, false, true } give select_num = 2 and a two-slot list. With
		// nothing checked, the method does nothing.
		int select_num = 0;
		for (int i = 0; i < selected_flags.Length; ++i) {
			if (selected_flags[i]) {
				++select_num;
			}
		}
		
		if (select_num <= 0) {
			return;
		}
		
		// 表にチェックマークをつけてるので、ここから複数売却処理を呼ぶ
		m_SellDataIdList = new int[select_num];

		if (m_SelectCategory == (int)eCategory.Monster) {
			int i = 0;
			int j = 0;
			StorageItemContainer.Data[] list = m_Containers.ContainerDataList;
			foreach (StorageItemContainer.Data data in list) {
				MonsterInfo own = UserStatus.gameInfo.GetOwnMonsterInfoByID(data.DataID);
				if (own == null) {
					continue;
				}
				
				// The flag index i only advances for entries that are kept, so flags are matched
				// to entries in list order after unknown monsters are skipped.
				if (selected_flags[i++]) {
					m_SellDataIdList[j] = own.own_id;
					Util.Log("SellCheckedStorageItem: " + own.GetMonsterName());
					++j;
				}
			}
		} else {
			// For items, only entries whose ItemType matches the current category advance the flag
			// index. Their user item ids are collected in order.
			int item_type = ConvCategoryItemType((eCategory)m_SelectCategory);
			if (0 > item_type) {
				return;
			}
			int i = 0;
			int j = 0;
			StorageItemContainer.Data[] list = m_Containers.ContainerDataList;
			foreach (StorageItemContainer.Data data in list) {
				ItemData base_data = data.m_ItemData;
				if (base_data.Base.ItemType != item_type) {
					continue;
				}
				
				if (selected_flags[i++]) {
					m_SellDataIdList[j] = base_data.UserData.id;
					Util.Log("SellCheckedStorageItem: " + base_data.Base.Name);
					++j;
				}
			}
		}
		
		// m_SellCategory records whether the ids are monster or item ids. InitState_Sell and the
		// rare checks read it.
		m_SellCategory = m_SelectCategory;
	}
	
	/// <summary>
	/// Requests a single sale of one id, and clears any stack sale so that the SelectMenu priority
	/// picks this request.
	/// </summary>
	private void SellStorageSelectItem(int index) {
		// 選択しているタインプ
		m_SellCategory = m_SelectCategory;
		
		// リストから選択したものを取得する
		m_SellDataID = index;
		m_SellStackItemID = -1;
		m_SellStackItemHasNum = -1;
		m_SellStackItemNum = -1;
	}

	/// <summary>
	/// val[0] is the item id and val[1] is the number owned. m_SellStackItemNum is filled in later
	/// by the count picker.
	/// </summary>
	private void SellStorageItemStack(int[] val) {
		// 売却実行先へ飛ばすべく変数へ突っ込むよ
		m_SellCategory = m_SelectCategory;
		m_SellDataID = -1;
		m_SellStackItemID = val[0];
		m_SellStackItemHasNum = val[1];
		m_SellStackItemNum = -1;
	}
	
	/// <summary>
	/// Sets m_UseDataID, which is a user item id because GetItemData searches by it.
	/// ExecState_SelectMenu picks it up on a later frame.
	/// </summary>
	private void UseStorageSelectItem(int index) {
		// リストから選択したものを取得する
		m_UseDataID = index;
	}
	
	private void InvertLockStorageSelectItem(int index) {
		// Monsters and items are locked through different endpoints. The index is an owned monster
		// id or a user item id, depending on the current category.
		if (m_SelectCategory == (int)eCategory.Monster) {
			StartCoroutine("UpdateLockMonster", index);
		} else {
			StartCoroutine("UpdateLockItem", index);
		}
	}
	
	//選択したモンスターのステータスを表示する
	private void SelectMonster(int index) {
		
		// リストから選択したものを取得する
		m_MonsterStatusID = index;
	}
	
	/// <summary>
	/// Called by the status screen after a sale. It clears m_MonsterStatusID, adopts the sell
	/// component's CraftDataManager, rebuilds the lists and returns to SelectMenu.
	/// </summary>
	private void MonsterStatusSellCallback(StorageSell storage_sell) {
		//売却成功したら
		m_MonsterStatusID = -1;
		
		if (storage_sell.result == StorageSell.Result.Success) {
			if(m_Snd){
				m_Snd.PlaySE(1,(int)Sound.Sell);
			}
		}
		
		if (null != m_CraftDataMgr) {
			UnityEngine.Object.Destroy(m_CraftDataMgr);
		}
		
		m_CraftDataMgr = storage_sell.craftDataMgr;
		ReloadMenu();
		this.ChangeState((int)StorageRoot.State.SelectMenu);
	}
	
	/*****************************************/
	// ネットワーク処理
	private IEnumerator UpdateNetworkProcess() {
		// The first download runs before any menu exists. The loop yields until isExec turns
		// false.
		m_CraftDataMgr = this.gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
		while (m_CraftDataMgr.isExec) {
			yield return 0;
		}
		
		// This reverses the deactivation done in Start, now that the data is ready.
		CommonFunc.SetActiveRecursively(this.gameObject, true);

		// A forced item opens the menu on eCategory.Item (4) before InitMenu runs.
		if (0 <= forceSelectItemID) {
			m_SelectCategory = 4;
		}
		
		// 初期化処理
		InitMenu();
		
		// メニュー側で選択されたモンスターのステータスを表示する
		if (0 <= forceSelectMonsterOwnID) {
			// A forced monster sets m_MonsterStatusID, so the next SelectMenu update opens its
			// status screen. The request is consumed by resetting the static value.
			m_IsForceSelect = true;
			m_MonsterStatusID = forceSelectMonsterOwnID;
			forceSelectMonsterOwnID = -1;
			SetSelectEnable(false);	// ボタンのタッチ操作を無効化
		} else if (0 <= forceSelectItemID) {
			// A forced item is resolved to a list index through GetIndex, and that entry's user
			// item id becomes the use request. Control then jumps straight to the monster picker.
			m_UseDataID = m_CraftDataMgr.userItemList.GetItemData(m_CraftDataMgr.userItemList.GetIndex(forceSelectItemID)).UserData.id;
			forceSelectItemID = -1;
			SetSelectEnable(false);	// ボタンのタッチ操作を無効化
			ChangeState((int)State.SelectMonster);
		}
	}
	
	
	
	/// <summary>
	/// Refreshes the game status from the server and reloads the user item list. m_ExecUpdate is
	/// held true throughout, which keeps Update from running the states.
	/// </summary>
	private IEnumerator UpdateEquipChange() {
		m_ExecUpdate = true;
		CircleIndicator.SetEnable(true);
		
		// 売却すると、売却したアイテムがリストからスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
		
		// 通信してパネル作り直し
		AppWebGameStatus gamestatus = this.gameObject.AddComponent<AppWebGameStatus>();
		if (gamestatus) {
			// Each temporary web component is polled with IsDone every frame and destroyed after
			// its response.
			gamestatus.RequestGameStatus(UserStatus.systemInfo.UserID);
			while (!gamestatus.IsDone()) {
				yield return null;
			}
			GameObject.Destroy(gamestatus);
		}
		
		
		//一度消さないと二重に適応されちゃう
		if (null != m_CraftDataMgr) {
			UnityEngine.Object.Destroy(m_CraftDataMgr);
		}
		
		//ユーザーアイテムリストを取る
		m_CraftDataMgr = this.gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
		while (m_CraftDataMgr.isExec) {
			yield return 0;
		}
		
		CircleIndicator.SetEnable(false);
		m_ExecUpdate = false;
	}
	
	/// <summary>
	/// Uses one item on the server and stores the server's message for the message box. It then
	/// refreshes the game status and item list and rebuilds the lists at the saved scroll position.
	/// </summary>
	private IEnumerator UpdateUseItem(int item_id) {
		m_ExecUse = true;
		
		// 売却すると、売却したアイテムがリストからスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
		
		AppWebStorageItem item_use = this.gameObject.AddComponent<AppWebStorageItem>();
		if (item_use) {
			item_use.RequestUseItem(item_id);
			while (!item_use.IsDone()) {
				yield return null;
			}
			// UseMessage is copied before the component is destroyed, so the later message box
			// still has the text.
			m_UseItemMessage = item_use.UseMessage;
			GameObject.Destroy(item_use);
		}
		
		AppWebGameStatus gamestatus = this.gameObject.AddComponent<AppWebGameStatus>();
		if (gamestatus) {
			gamestatus.RequestGameStatus(UserStatus.systemInfo.UserID);
			while (!gamestatus.IsDone()) {
				yield return null;
			}
			GameObject.Destroy(gamestatus);
		}
		
		//一度消さないと二重に適応されちゃう
		if (null != m_CraftDataMgr) {
			UnityEngine.Object.Destroy(m_CraftDataMgr);
		}
			
		//ユーザーアイテムリストを取る
		m_CraftDataMgr = this.gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
		while (m_CraftDataMgr.isExec) {
			yield return 0;
		}
		// ReloadMenu runs before m_ExecUse is cleared, so the lists are rebuilt before the message
		// box appears.
		ReloadMenu();
		
		m_ExecUse = false;
	}
	
	/// <summary>
	/// Follows the same order as UpdateUseItem, but sends the target monster and, optionally, the
	/// skill to forget. The defaults of -1 mean no skill is replaced.
	/// </summary>
	private IEnumerator UpdateUseSkillbook(int item_id, int own_id, int forget_skill_is_btl = -1, int forget_skill_id = -1) {
		m_ExecUse = true;
		
		// 売却すると、売却したアイテムがリストからスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
		
		AppWebStorageItem item_use = this.gameObject.AddComponent<AppWebStorageItem>();
		if (item_use) {
			item_use.RequestUseSkillbook(item_id, own_id, forget_skill_is_btl, forget_skill_id);
			while (!item_use.IsDone()) {
				yield return null;
			}
			m_UseItemMessage = item_use.UseMessage;
			GameObject.Destroy(item_use);
		}
		
		AppWebGameStatus gamestatus = this.gameObject.AddComponent<AppWebGameStatus>();
		if (gamestatus) {
			gamestatus.RequestGameStatus(UserStatus.systemInfo.UserID);
			while (!gamestatus.IsDone()) {
				yield return null;
			}
			GameObject.Destroy(gamestatus);
		}
		
		//一度消さないと二重に適応されちゃう
		if (null != m_CraftDataMgr) {
			UnityEngine.Object.Destroy(m_CraftDataMgr);
		}
		
		//ユーザーアイテムリストを取る
		m_CraftDataMgr = this.gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
		while (m_CraftDataMgr.isExec) {
			yield return 0;
		}
		ReloadMenu();
		
		m_ExecUse = false;
	}
	
	/// <summary>
	/// Toggles an item's lock. The new value is the opposite of the current ItemLock flag, and the
	/// on/off sound matches the new value.
	/// </summary>
	private IEnumerator UpdateLockItem(int item_id) {
		CircleIndicator.SetEnable(true);
		m_ExecLock = true;
		
		// ロックすると、選択したアイテムがリストからフェードでスクロールする演出でスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
		
		ItemData data = GetItemData(item_id);
		PlayLockSnd(!data.UserData.CheckFlag(UserItemData.eFlag.ItemLock));
		// サーバーにロックの更新をリクエスト
		AppWebUserItem item = this.gameObject.AddComponent<AppWebUserItem>();
		item.RequestItemLock(item_id, !data.UserData.CheckFlag(UserItemData.eFlag.ItemLock));
		while (!item.IsDone()) {
			yield return null;
		}
		GameObject.Destroy(item);
		
		//一度消さないと二重に適応されちゃう
		if (null != m_CraftDataMgr) {
			UnityEngine.Object.Destroy(m_CraftDataMgr);
		}
		
		//ユーザーアイテムリストを取る
		m_CraftDataMgr = this.gameObject.AddComponent<CraftDataManager>();
		m_CraftDataMgr.StartUserItemDL();
		while (m_CraftDataMgr.isExec) {
			yield return 0;
		}
		
		// 通信が終わったからコンテナ表示更新
		ReloadMenu(true);
		
		// The lock flag is cleared only after the reload, so Update keeps the state machine paused
		// during the whole round trip.
		m_ExecLock = false;
		CircleIndicator.SetEnable(false);
	}
	
	/// <summary>
	/// Toggles a monster's lock. is_lock == 0 means the monster is currently unlocked, so true is
	/// sent to lock it. The owned monster list is then refetched before the containers are rebuilt.
	/// </summary>
	private IEnumerator UpdateLockMonster(int own_id) {
		CircleIndicator.SetEnable(true);
		m_ExecLock = true;
		
		// ロックすると、選択したアイテムがリストからフェードでスクロールする演出でスクロールしてしまうので表示を更新する前に現在位置を記憶しておく
		m_ListOffsetY = m_Containers.GetFlickPosy();
		
		MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID(own_id);
		PlayLockSnd(Info.is_lock == 0);
		// サーバーにロックの更新をリクエスト
		AppWebUserOwnMonster AppWebOwnMonster = this.gameObject.AddComponent<AppWebUserOwnMonster>();
		AppWebOwnMonster.RequestMonsterLock(own_id, Info.is_lock == 0);
		while (!AppWebOwnMonster.IsDone()) {
			yield return null;
		}
		
		// The same web component is reused for the list request after the lock request is done.
		AppWebOwnMonster.RequestMonsterList(true);
		while (!AppWebOwnMonster.IsDone()) {
			yield return null;
		}
		GameObject.Destroy(AppWebOwnMonster);
		
		// 通信が終わったからコンテナ表示更新
		ReloadMenu(true);
		
		m_ExecLock = false;
		CircleIndicator.SetEnable(false);
	}
	
	/*****************************************/
	// サウンド鳴らす
	private void PlayLockSnd(bool lock_on) {
		// No sound is played before the sound manager bundle has been instantiated.
		if (null == m_Snd) {
			return;
		}
		
		if (lock_on) {
			m_Snd.PlaySE(1,(int)Sound.LockOn);
		} else {
			m_Snd.PlaySE(1,(int)Sound.LockOff);
		}
	}

	/*****************************************/
	// レア売却確認
	
	private bool IsContainRareMonster(int[] id_list) {
		// Only monster sales are checked. A monster with Rarity 2 or above triggers the
		// confirmation, and unknown ids are skipped.
		if (m_SellCategory != (int)eCategory.Monster) {
			return false;
		}
		foreach (int id in id_list) {
			MonsterData data = GetMonsterData(id);
			if (data == null) {
				continue;
			}
			if (2 <= data.Rarity) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Keeps only the ids the player still owns, in the original order.
	/// </summary>
	private MonsterInfo[] GetSelectMonsterInfo(int[] id_list) {
		List<MonsterInfo> list = new List<MonsterInfo>();
		foreach (int id in id_list) {
			MonsterInfo own = UserStatus.gameInfo.GetOwnMonsterInfoByID(id);
			if (own == null) {
				continue;
			}
			list.Add(own);
		}
		return list.ToArray();
	}
	
	/// <summary>
	/// Only item sales are checked. An entry counts only if it is an Other item with Other.Type
	/// equal to SKILL_BOOK_ITEM_ID and Rank 3 or above.
	/// </summary>
	private bool IsContainRareSkillBook(int[] id_list) {
		if (m_SellCategory != (int)eCategory.Item) {
			return false;
		}
		foreach (int id in id_list) {
			ItemData data = GetItemData(id);
			if (data == null) {
				continue;
			}
			if (data.Base.ItemType != ConvCategoryItemType(eCategory.Item) || SKILL_BOOK_ITEM_ID != data.Other.Type) {
				continue;
			}
			if (3 <= data.Base.Rank) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same rule as IsContainRareSkillBook but collects every match for the window. Each
	/// entry carries its user item id.
	/// </summary>
	private ItemContainerData[] GetSelectRareSkillBookContainerDataList(int[] id_list) {
		List<ItemContainerData> list = new List<ItemContainerData>();
		foreach (int id in id_list) {
			ItemData data = GetItemData(id);
			if (data == null) {
				continue;
			}
			if (data.Base.ItemType != ConvCategoryItemType(eCategory.Item) || SKILL_BOOK_ITEM_ID != data.Other.Type) {
				continue;
			}
			if (3 <= data.Base.Rank) {
				list.Add(new ItemContainerData(data, (MonsterInfo)null, false, id));
			}
		}
		return list.ToArray();
	}

	/*****************************************/
	// 売却処理
	
	private int m_SellDataID = -1;				// 売却データ

	/*** 以下、ステート定義 ***/
	enum Sound {
		LockOn = 0,
		LockOff,
		Sell,
	}
	
	/// <summary>
	/// The values must match the StateFuncs registered in Start. SelectMenu (0) is both the initial
	/// state and the idle hub.
	/// </summary>
	enum State {
		SelectMenu = 0,
		Sell,
		UseItemConfirm,
		WaitItemUse,
		ItemMessageBox,
		SelectMonster,
		MonsterStatus,
		WaitEquipChange,
		CheckMonsterSell,
		CheckSkillBookSell,
		SellStack,
		CheckStackItemSell,
	}
	
	/// <summary>
	/// This is replaced after every server change. The old component is destroyed first, and the
	/// lookups then read from the new userItemList.
	/// </summary>
	private CraftDataManager m_CraftDataMgr = null;
	
	private TopMenuButton         m_TopMenuButton = null;
	private StorageSelectContainers m_Containers = null;
	private GameObject m_MonsterSelect = null;
	
	/// <summary>
	/// This is an eCategory value stored as int. m_SelectSubCategory indexes that category's row in
	/// s_SubCategoryTbl.
	/// </summary>
	private int m_SelectCategory;			//選択カテゴリ
	private int m_SelectSubCategory;		//選択サブカテゴリ
	
	// 各種売却処理
	
	private bool m_ExecSell = false;			// 売却処理中フラグ
	
	/// <summary>
	/// This records the category at the moment a sale is requested, so the later states do not
	/// depend on the tab that is open at that time.
	/// </summary>
	private int m_SellCategory;			// 売却するカテゴリ
	/// <summary>
	/// A non-null value means a multi-sell is pending. Init and confirm states set it back to null
	/// once it has been handed on or cancelled.
	/// </summary>
	private int[] m_SellDataIdList = null;		// 売却データリスト
	
	/// <summary>
	/// This is true while UpdateEquipChange runs. Update reads it to pause the states.
	/// </summary>
	private bool m_ExecUpdate = false;			// アイテム使用した結果更新かかるなら
	
	// 個別売却
	
	private StorageMonsterStatus m_MonsterStatus = null;
	/// <summary>
	/// An owned monster id. 0 or above makes SelectMenu open the status screen, and -1 means none.
	/// </summary>
	private int m_MonsterStatusID = -1;			// 表示するモンスタのID
	
	private MonsterThumnailManager m_MonsterThumnailManager = null;

	// 数量選択可能売却
	
	private StackItemSellWindow m_StackItemSellWindow = null;
	/// <summary>
	/// These are the item id of a stack sale, the number owned and the chosen count. -1 or less
	/// means unset, and SelectMenu only routes a stack sale when the first two are positive.
	/// </summary>
	private int m_SellStackItemID;
	private int m_SellStackItemHasNum;
	private int m_SellStackItemNum;
	
	// レアリティによる売却確認ウィンドウ
	private CraftAddCheckWindow m_CraftAddCheckWindow = null;
	
	// アイテム/スキル使用
	
	private int m_UseDataID = -1;				// 使用データ
	private int m_UseOwnID = -1;				// 使用所持モンスターID
	private string m_UseItemMessage = string.Empty;	// 使用結果のメッセージ
	
	/// <summary>
	/// The asset load id of the light prefab. It is -1 once the prefab is instantiated or when no
	/// load is pending.
	/// </summary>
	private int m_LightPrefabID = -1;
	
	// サウンドマネージャ
	private SoundManager m_Snd = null;
	private int m_SoundManagerLoadID = -1;
	
	/// <summary>
	/// The container scroll position, saved before a server change and passed to
	/// StorageSelectContainers.Init on reload.
	/// </summary>
	private float m_ListOffsetY = 0.0f;
	
	
	/// <summary>
	/// This is true while a lock coroutine runs. Update reads it to pause the states.
	/// </summary>
	private bool m_ExecLock = false;
	private bool m_ExecUse = false;				// アイテム使用通信中フラグ
	
	private SkillListWindow m_SkillListWindow = null;
	/// <summary>
	/// The number of updates left before the paused monster picker resumes after the skill list
	/// window closes.
	/// </summary>
	private int m_SkillListWait = 0;
	
	private SkillDispData m_ForgetSkill = null;	// 忘れられるスキル情報
	
	private StorageSell m_StorageSell = null;
	
	/// <summary>
	/// Set when a monster was force-selected on entry, and cleared when the equip refresh state
	/// exits.
	/// </summary>
	private bool m_IsForceSelect = false;		// 外部から強制的に選択した時
}
