/*
 * Builds and shows a vertically scrolled list of storage entries, either owned monsters or user
 * items, with one selection flag per entry. Init must come first, supplying the prefab, item list
 * and camera. SetCategory then rebuilds the sorted m_ContainerDataList and m_Select, and
 * SetSubCategory only rebuilds m_FilteredContainerDataIndexList, whose positions are the row
 * numbers. Rows are created lazily: Update scrolls the CommonFlick, destroys rows outside the
 * visible band, and creates missing visible rows. Each row's Idx is its row number, which is
 * mapped back through the filtered index list to the data index used for m_Select.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>個数を含んだアイテム一覧表示群のコンテナクラス</summary>
public class StorageSelectContainers : MonoBehaviour
{
	/// <summary>
	/// Subtracted from the list size to get listOfsYMax, so 20 rows give 13.
	/// </summary>
	private static int s_ViewNum = 7;

	private GameObject m_ItemWindowPrefab;

	private MonsterThumnailManager m_MonsterThumnailManager;
	private ItemList m_UserItemList;
	private Camera m_GuiCamera;

	private GameObject m_ContainerParent;

	private CommonFlick m_Flick;

	private bool m_SelectEnable = true;

	/// <summary>
	/// Length of the filtered index list, which is the number of rows the current subcategory can
	/// show.
	/// </summary>
	private int m_ListSize;
	/// <summary>
	/// Indexed by data index into m_ContainerDataList, not by row number, so flags for entries
	/// hidden by the subcategory filter stay in the array.
	/// </summary>
	private bool[] m_Select = new bool[0];

	private int m_Category;
	private int m_SubCategory;

	private int m_Cnt;

	/// <summary>
	/// Sorted by the comparer for the category; every index in the filtered list points into this
	/// array.
	/// </summary>
	private StorageItemContainer.Data[] m_ContainerDataList = new StorageItemContainer.Data[0];
	/// <summary>
	/// Element r is the data index shown on row r, so a row's Idx selects an element here.
	/// </summary>
	private int[] m_FilteredContainerDataIndexList = new int[0];

	/// <summary>
	/// Reset to 1 after a monster row is created. The next UpdateMonsterList call decrements it to
	/// 0 and proceeds, and when no row is created the value keeps going down.
	/// </summary>
	private int	m_NextCreateMonsterCountDown;

	/// <summary>
	/// Returns the live array, so writes through it change the selection.
	/// </summary>
	public bool[] SelectFlags { get { return m_Select; } }

	public StorageItemContainer.Data[] ContainerDataList { get { return m_ContainerDataList; } }

	/// <summary>
	/// Builds the entries in filtered row order, skipping any index past the end of
	/// m_ContainerDataList.
	/// </summary>
	public StorageItemContainer.Data[] GetFilteredContainerDataList()
	{
		List<StorageItemContainer.Data> ret = new List<StorageItemContainer.Data>();
		
		// Despite its name, each value is a data index, not an item ID.
		foreach(int itemID in m_FilteredContainerDataIndexList){
			if(m_ContainerDataList.Length <= itemID){
				continue;
			}
			ret.Add(m_ContainerDataList[itemID]);
		}

		return ret.ToArray();
	}

	//
	// Unityインターフェイスここから
	//

	/// <summary>Awake</summary>
	public void Awake()
	{
	}

	/// <summary>外部初期化</summary>
	public void Init(
		GameObject	itemWindowPrefab,
		MonsterThumnailManager	monsterThumnailManager,
		ItemList	itemList,
		Camera		GUICamera,
		float		offset_y)
	{
		m_ItemWindowPrefab = itemWindowPrefab;
		m_MonsterThumnailManager = monsterThumnailManager;
		m_UserItemList = itemList;
		m_GuiCamera = GUICamera;
		// Before the first SetCategory there is no CommonFlick, so this call returns without
		// effect.
		SetOffsetPosy( offset_y );
	}

	/// <summary>カテゴリ設定</summary>
	public void SetCategory( int category, int sub_category=0 )
	{
		//
		// 元のカテゴリと比較
		//
		int old_category = m_Category;
		int old_sub_category = m_SubCategory;
		int old_listSize = m_ListSize;
		// The scroll position is read now because CreateContainerParent replaces the flick and its
		// position.
		float offsety = 0;
		if(m_Flick != null){
			offsety = m_Flick.pos.y;
		}
		// Destroys every existing row. Rows come back through UpdateList, or through
		// SetItemSubCategory for items.
		CreateContainerParent();
		m_ListSize = 0;
		m_Category = category;
		m_SubCategory = sub_category;
		float listMinusSize = 6;

		// Category 0 takes the monster path; every other value is treated as an item category.
		if( 0 == category ) {
			// モンスター
			// Ticks from another category are not monster ticks, so they are dropped here.
			if( 0 != old_category ) { m_Select = null; }
			CreateMonsterList();
			SetMonsterSubCategory( sub_category );
		} else {
			// アイテム
			CreateItemList( category );
			SetItemSubCategory( sub_category );
		}

		// With 20 rows, listOfsYMax is 13 and the max y comes from 20 - 6 = 14 scaled by the 0.2
		// row height. An empty list leaves the new flick's limits unset.
		if( 0 < m_ListSize ) {
			m_Flick.listOfsYMax = m_ListSize - s_ViewNum;
			m_Flick.max = new Vector2( 0, CommonFunc.ReturnBig( 0, m_ListSize - listMinusSize )*0.2f );
		}
		// The old scroll offset is restored only when category, subcategory and row count all
		// match. Otherwise the list starts at the new flick's default position.
		if( m_Category == old_category &&
			m_SubCategory == old_sub_category &&
			m_ListSize == old_listSize ) {
			SetOffsetPosy( offsety );
			UpdateList( true );
		}
	}

	/// <summary>サブカテゴリ設定</summary>
	public void SetSubCategory( int sub_category )
	{
		//
		// 元のカテゴリと比較
		//
		int old_sub_category = m_SubCategory;
		int old_listSize = m_ListSize;
		float offsety = 0;
		if(m_Flick != null){
			offsety = m_Flick.pos.y;
		}
		// Unlike SetCategory, m_ContainerDataList and m_Select are kept, so ticks survive a
		// subcategory change. Only the filter and the rows are rebuilt.
		CreateContainerParent();
		m_ListSize = 0;
		m_SubCategory = sub_category;
		float listMinusSize = 6;

		if( 0 == m_Category ) {
			// モンスター
			SetMonsterSubCategory( sub_category );
		} else {
			// アイテム
			SetItemSubCategory( sub_category );
		}

		if( 0 < m_ListSize ) {
			m_Flick.listOfsYMax = m_ListSize - s_ViewNum;
			m_Flick.max = new Vector2( 0, CommonFunc.ReturnBig( 0, m_ListSize - listMinusSize )*0.2f );
		}
		if( m_SubCategory == old_sub_category &&
			m_ListSize == old_listSize ) {
			SetOffsetPosy( offsety );
			UpdateList( true );
		}
	}

	/// <summary>選択</summary>
	public void Select(int id){
		// Only rows that currently exist are searched, so an entry scrolled out of view cannot be
		// toggled here. Only the first row with a matching DataID is used.
		foreach( Transform t in m_ContainerParent.transform ) {
			StorageItemContainer sic = t.gameObject.GetComponent<StorageItemContainer>();
			if( null == sic ) { continue; }
			if( sic.LocalData.DataID != id ) { continue; }
			if( sic.LocalData.IsBuddy ) { continue; }	// バディ[いない]
			if( sic.LocalData.IsLock ) { continue; }	// ロック中[いない]
			if( sic.LocalData.IsCraft ) { continue; }	// ロック中[いない]
			// Maps the row number to the data index that holds its flag.
			int idx = m_FilteredContainerDataIndexList[ sic.Idx ];
			m_Select[ idx ] = !m_Select[ idx ];
			sic.SetCheckBoxActive( m_Select[ idx ] );
			break;
		}
	}

	public void SelectAll( bool[] SelectFlags=null )
	{
		// Updates only the visible check boxes. When flags are given, they are looked up by data
		// index, and an index out of range shows unchecked.
		foreach( Transform t in m_ContainerParent.transform ) {
			StorageItemContainer sic = t.gameObject.GetComponent<StorageItemContainer>();
			if( null == sic ) { continue; }
			if ( !sic.IsCheckable() ) { continue; }
			bool check = true;
			if( SelectFlags != null) {
				if(0 <= sic.Idx && sic.Idx < m_FilteredContainerDataIndexList.Length && m_FilteredContainerDataIndexList[sic.Idx] < SelectFlags.Length) {
					check = SelectFlags[ m_FilteredContainerDataIndexList[sic.Idx] ];
				} else {
					check = false;
				}
			}
			sic.SetCheckBoxActive( check );
		}

		int SelectNum = 0;
		
		// For monsters, entries that are locked, in the home, friend supporters or in the event
		// battle party are forced to false. SelectNum counts every monster whose info exists,
		// selected or not.
		if(m_Category == 0){ // モンスター
			for(int idx = 0; idx < m_FilteredContainerDataIndexList.Length; idx++){
				int id = m_FilteredContainerDataIndexList[idx];
				MonsterInfo mInfo = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_ContainerDataList[id].DataID);
				if(mInfo == null){
					continue;
				}
				if(mInfo.is_lock != 0 || // モンスターロック中
					mInfo.home_flag != 0 || // の家
					mInfo.friend_supporter != 0 || // フレンズサポーター
						mInfo.ev_battle_party != 0 // ETGバトルロイヤル
				) {
					m_Select[ id ] = false;
				} else {
					bool check = true;
					if( SelectFlags != null) {
						if(id < SelectFlags.Length) {
							check = SelectFlags[ id ];
						} else {
							check = false;
						}
					}
					m_Select[ id ] = check;
				}
				SelectNum++;
			}
		} else {
			// A negative item type returns early, so nothing is logged.
			int itemType = StorageRoot.ConvCategoryItemType((StorageRoot.eCategory)m_Category);
			if(0 > itemType){
				return;
			}
			for(int idx = 0; idx < m_FilteredContainerDataIndexList.Length; idx++){
				int id = m_FilteredContainerDataIndexList[idx];
				ItemData itemData = m_ContainerDataList[id].m_ItemData;
				if(itemData == null){
					continue;
				}
				if(itemData.Base.ItemType != itemType){
					continue;
				}
				// For item type 2, only entries whose Other.Type is 4 are selected.
				if(itemType == 2
					&& itemData.Other.Type != 4
				){
					continue;
				}
				// Locked or crafting items are skipped, so they keep whatever flag they had
				// before.
				bool lock_flag = itemData.UserData.CheckFlag(UserItemData.eFlag.ItemLock);
				bool craft_flag = itemData.UserData.CheckFlag(UserItemData.eFlag.NowCraft);
				if( !lock_flag && !craft_flag ) {
					bool check = true;
					if( SelectFlags != null) {
						if(id < SelectFlags.Length) {
							check = SelectFlags[ id ];
						} else {
							check = false;
						}
					}
					m_Select[ id ] = check;
					if( m_Select[ id ] ) SelectNum++;
				}
			}
		}
		Util.Log("AllSelectStorageItem Num=" + SelectNum);
	}

	/// <summary>全選択解除</summary>
	public void DeselectAll()
	{
		// Visible check boxes are cleared here, and the flags for all filtered entries below,
		// including rows not yet created.
		foreach( Transform t in m_ContainerParent.transform ) {
			StorageItemContainer sic = t.gameObject.GetComponent<StorageItemContainer>();
			if( null == sic ) { continue; }
			sic.SetCheckBoxActive( false );
		}

		// Entries outside the current filter keep their flags.
		for(int idx = 0; idx < m_FilteredContainerDataIndexList.Length; idx++){
			m_Select[ m_FilteredContainerDataIndexList[ idx ] ] = false;
		}
	}

	//位置補正
	private void SetOffsetPosy( float offset )
	{
		// Does nothing until a flick exists. Otherwise it moves the parent at once, so the rows
		// follow without waiting for Update.
		if( null == m_Flick ) { return; }
		m_Flick.pos = new Vector2( m_Flick.pos.x, offset );

		if( null != m_ContainerParent ) {
			m_ContainerParent.transform.position =
				new Vector3( 0, m_Flick.pos.y, 0 );
		}
	}

	//現在位置取得
	public float GetFlickPosy()
	{
		// Throws if called before SetCategory has created the flick.
		return m_Flick.transform.position.y;
	}

	/// <summary>選択可否設定</summary>
	public void SetSelectEnable( bool flag )
	{
		// A false flag also makes Update return early, which stops scrolling and lazy row creation
		// until it is set true again.
		m_SelectEnable = flag;
		foreach( Transform t in m_ContainerParent.transform ) {
			StorageItemContainer sic = t.GetComponent<StorageItemContainer>();
			if( null != sic ) {
				sic.SetSelectEnable( flag );
			}
		}
	}

	/// <summary>
	/// Forwards the request to each existing row; rows not yet created are not affected.
	/// </summary>
	public void DeleteRequestMonsterThumnail()
	{
		foreach( Transform t in m_ContainerParent.transform ) {
			StorageItemContainer sic = t.GetComponent<StorageItemContainer>();
			if( null != sic ) {
				sic.DeleteRequestMonsterThumnail();
			}
		}
	}

	/// <summary>モンスターリスト生成</summary>
	private void CreateMonsterList()
	{
		// Monster ticks are kept when the monster count is unchanged, and the sort order is fixed,
		// so each index should point to the same monster again.
		m_ContainerDataList = CreateMonsterContainerDataList();
		// Reuses m_Select when its length matches the new list. A null m_Select, set when
		// switching from another category, always forces a new array.
		int num = m_ContainerDataList.Length;
		bool first_flag = true;
		if( m_Select != null && m_Select.Length == num) {
			first_flag = false;
		}
		if(first_flag){
			m_Select = new bool[num];
			for( int i=0; i<num; ++i ) {
				m_Select[ i ] = false;
			}
		}
	}

	/// <summary>モンスターのサブカテゴリ設定</summary>
	private void SetMonsterSubCategory(int sub_category)
	{
		// No rows are created here; UpdateMonsterList adds them from Update.
		m_FilteredContainerDataIndexList = CreateFilteredMonsterContainerDataIndexList(m_ContainerDataList, sub_category);
		m_ListSize = m_FilteredContainerDataIndexList.Length;
	}

	private StorageItemContainer.Data[] CreateMonsterContainerDataList()
	{
		List<StorageItemContainer.Data> ret = new List<StorageItemContainer.Data>();

		// Walks owned monsters by position, dropping any without info or table data.
		for(int i = 0, num = UserStatus.gameInfo.GetOwnMonsterNum(); i < num; ++i) {
			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo(i);
			if( info == null) { continue; }

			MonsterData data = MonsterTbl.Instance.GetData(info.type);
			if( data == null ) { continue; }

			StorageItemContainer.eIcon icon = StorageItemContainer.eIcon.Monster_WO;

			// Base types not listed fall to Monster_WV.
			switch( (eMonsterBaseType)data.BaseType ) {
			default:					icon = StorageItemContainer.eIcon.Monster_WV; break;	// ウォーブレイブ
			case eMonsterBaseType.WO:	icon = StorageItemContainer.eIcon.Monster_WO; break;
			case eMonsterBaseType.HR:	icon = StorageItemContainer.eIcon.Monster_HR; break;
			case eMonsterBaseType.BD:	icon = StorageItemContainer.eIcon.Monster_BD; break;
			case eMonsterBaseType.BF:	icon = StorageItemContainer.eIcon.Monster_BF; break;
			case eMonsterBaseType.DR:	icon = StorageItemContainer.eIcon.Monster_DR; break;
			}

			ret.Add(CreateMonsterContainerData(info, data, icon, false));
		}

		StorageItemContainer.Data[] retArray = ret.ToArray();
		IComparer comparer = new MonsterComparer();
		// Buddies end up first, then higher rarity, then lower type.
		System.Array.Sort(retArray, comparer);
		comparer = null;
		return retArray;
	}

	private StorageItemContainer.Data CreateMonsterContainerData(MonsterInfo monster_info, MonsterData monster_data, StorageItemContainer.eIcon icon, bool check_flag)
	{
		string name = monster_info.GetMonsterName();
		StorageItemContainer.Data ret = new StorageItemContainer.Data();
		// Home, friend supporter and event party are merged into one argument, while the lock flag
		// is passed on its own.
		ret.CreateMonsterData(monster_info.id, (monster_info.is_lock != 0), (monster_info.home_flag != 0 || monster_info.friend_supporter != 0 || monster_info.ev_battle_party != 0), name, string.Empty, CommonUIText.Price(monster_data.SalePrice), icon);
		ret.check = check_flag;
		return ret;
	}

	private int[] CreateFilteredMonsterContainerDataIndexList(StorageItemContainer.Data[] containerDataList, int sub_category)
	{
		List<int> filteredContainerDataIndexList = new List<int>();
		for(int containerIndex = 0; containerIndex < containerDataList.Length; containerIndex++){
			StorageItemContainer.Data containerData = containerDataList[containerIndex];
			// Looks the monster up again by DataID, so an entry whose monster is gone is left out
			// of the rows.
			MonsterInfo monsterInfo = UserStatus.gameInfo.GetOwnMonsterInfoByID(containerData.DataID);
			if(monsterInfo == null){
				continue;
			}
			MonsterData monsterData = MonsterTbl.Instance.GetData(monsterInfo.type);
			if(monsterData == null){
				continue;
			}
			if(!StorageRoot.IsCategorizedType(StorageRoot.eCategory.Monster, sub_category, monsterData.BaseType)){
				continue;
			}
			filteredContainerDataIndexList.Add(containerIndex);
		}

		return filteredContainerDataIndexList.ToArray();
	}

	/// <summary>アイテムリスト生成</summary>
	private void CreateItemList(int category)
	{
		m_ContainerDataList = CreateItemContainerDataList(category);
		// Every entry starts unselected.
		m_Select = new bool[m_ContainerDataList.Length];
		for(int i = 0; i < m_ContainerDataList.Length; ++i) {
			m_Select[i] = false;
		}
	}

	/// <summary>アイテムのサブカテゴリ設定</summary>
	private void SetItemSubCategory(int sub_category)
	{
		m_FilteredContainerDataIndexList = CreateFilteredItemContainerDataIndexList(m_ContainerDataList, sub_category);
		m_ListSize = m_FilteredContainerDataIndexList.Length;
		// Visible item rows are created at once, while monster rows wait for Update.
		UpdateItemList();
	}

	/// <summary>
	/// Builds the same data as CreateItemContainerData, then creates the row at position idx.
	/// </summary>
	private StorageItemContainer CreateItemContainer(int idx, StorageItemContainer.eIcon icon, ItemData item_data, bool check_flag)
	{
		StorageItemContainer.Data data = new StorageItemContainer.Data();

		bool lock_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.ItemLock );
		bool nowcraft_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.NowCraft );

		// A KitMaterial icon is narrowed by material type; other material types keep KitMaterial.
		if( icon == StorageItemContainer.eIcon.KitMaterial ) {
			switch( (ItemMaterial.eType)item_data.Material.type ) {
			case ItemMaterial.eType.Leaf:			icon = StorageItemContainer.eIcon.MaterialLeaf;		break;
			case ItemMaterial.eType.Leather:		icon = StorageItemContainer.eIcon.MaterialLeather;	break;
			case ItemMaterial.eType.Stone:			icon = StorageItemContainer.eIcon.MaterialStone;	break;
			case ItemMaterial.eType.SpecialMaterial:icon = StorageItemContainer.eIcon.MaterialSpecial;	break;
			}
		}
		data.CreateItemData(
			item_data.UserData.id,
			lock_flag,
			item_data.Base.Name,
			string.Empty,
			CommonUIText.Price(item_data.Base.SalePrice),
			icon,
			item_data,
			nowcraft_flag,
			false
		);

		data.check = check_flag;

		// Entries with item type 3 get their lock disabled.
		if( item_data.Base.ItemType == 3 ) {

			data.IsLockDisable = true;
		}

		return CreateContainer(idx, data);
	}

	private StorageItemContainer.Data[] CreateItemContainerDataList(int category)
	{
		// A category with no item type gives an empty list, so the filter and rows are empty too.
		int itemType = StorageRoot.ConvCategoryItemType((StorageRoot.eCategory)category);
		if(0 > itemType){
			return new StorageItemContainer.Data[0];
		}
		if( itemType == ItemList.ITEM_TYPE_OTHER ) {
			return CreateOtherItemContainerDataList();
		}
		if( itemType == ItemList.ITEM_TYPE_STACK ) {
			return CreateStackItemContainerDataList(category, itemType);
		}
		StorageItemContainer.eIcon icon = ConvCategoryItemIcon(category);

		List<StorageItemContainer.Data> ret = new List<StorageItemContainer.Data>();

		// One entry per user item, with no grouping, unlike the other and stack builders.
		for(int i = 0, num = m_UserItemList.GetListMax(); i < num; ++i) {
			ItemData item_data = m_UserItemList.GetItemData(i);
			if(item_data == null){
				continue;
			}
			if(item_data.Base.ItemType != itemType){
				continue;
			}

			ret.Add(CreateItemContainerData(icon, item_data, false));
		}

		// Sorted by ItemID, then user id, with entries lacking item data first.
		StorageItemContainer.Data[] retArray = ret.ToArray();
		if(itemType == ItemList.ITEM_TYPE_STACK) {
			IComparer comparer = new FoodComparer();
			System.Array.Sort(retArray, comparer);
			comparer = null;
		}else{
			IComparer comparer = new ItemIDComparer();
			System.Array.Sort(retArray, comparer);
			comparer = null;
		}

		return retArray;
	}

	private StorageItemContainer.Data CreateItemContainerData(StorageItemContainer.eIcon icon, ItemData item_data, bool check_flag)
	{
		StorageItemContainer.Data data = new StorageItemContainer.Data();

		bool lock_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.ItemLock );
		bool nowcraft_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.NowCraft );

		// Same icon narrowing as CreateItemContainer: only the four listed material types change
		// the icon.
		if( icon == StorageItemContainer.eIcon.KitMaterial ) {
			switch((ItemMaterial.eType)item_data.Material.type) {
			case ItemMaterial.eType.Leaf:			icon = StorageItemContainer.eIcon.MaterialLeaf;		break;
			case ItemMaterial.eType.Leather:		icon = StorageItemContainer.eIcon.MaterialLeather;	break;
			case ItemMaterial.eType.Stone:			icon = StorageItemContainer.eIcon.MaterialStone;	break;
			case ItemMaterial.eType.SpecialMaterial:icon = StorageItemContainer.eIcon.MaterialSpecial;	break;
			}
		}
		data.CreateItemData(
			item_data.UserData.id,
			lock_flag,
			item_data.Base.Name,
			string.Empty,
			CommonUIText.Price(item_data.Base.SalePrice),
			icon,
			item_data,
			nowcraft_flag,
			false
		);

		data.check = check_flag;

		// Item type 3 again disables the lock.
		if( item_data.Base.ItemType == 3 ) {

			data.IsLockDisable = true;
		}

		return data;
	}

	//その他アイテム
	public StorageItemContainer.Data[] CreateOtherItemContainerDataList()
	{
		int itemType = ItemList.ITEM_TYPE_OTHER;
		StorageItemContainer.eIcon icon = StorageItemContainer.eIcon.Item;

		int num = m_UserItemList.GetListMax();
		List<StorageItemContainer.Data> ret = new List<StorageItemContainer.Data>();
		// Groups items by UserData.item_id: the first item becomes an entry with Num 1 and each
		// duplicate adds 1. Three items with one item_id give a single entry with Num 3, carrying
		// the first item's UserData.id.
		Hashtable hashItem = new Hashtable();
		
		for(int i = 0; i < num; ++i) {
			ItemData itemData = m_UserItemList.GetItemData(i);
			if(itemData == null){
				continue;
			}
			if(itemData.Base.ItemType != itemType) {
				continue;
			}

			if(hashItem.ContainsKey(itemData.UserData.item_id)){
				StorageItemContainer.Data data = (StorageItemContainer.Data)hashItem[itemData.UserData.item_id];
				data.Num ++;
			}else{
				StorageItemContainer.Data item = new StorageItemContainer.Data();
				// A price is shown only for Other.Type 4.
				string price_text = ( itemData.Other.Type == 4 ) ? CommonUIText.Price( itemData.Base.SalePrice ) : string.Empty;
				item.CreateUseItemData(itemData.UserData.id, itemData.Base.Name, string.Empty, price_text, icon, 1, itemData);
				hashItem.Add(itemData.UserData.item_id, item);

				ret.Add(item);
			}
		}
		StorageItemContainer.Data[] retArray = ret.ToArray();
		IComparer comparer = new OtherItemComparer();
		System.Array.Sort(retArray, comparer);
		comparer = null;

		return retArray;

	}

	public StorageItemContainer.Data[] CreateStackItemContainerDataList(int category, int itemType)
	{
		StorageItemContainer.eIcon icon = ConvCategoryItemIcon( category );

		List<StorageItemContainer.Data> ret = new List<StorageItemContainer.Data>();

		int num = m_UserItemList.GetListMax();
		Hashtable hashItem = new Hashtable();

		for(int i = 0; i < num; ++i) {

			ItemData item_data = m_UserItemList.GetItemData(i);
			if(item_data == null){
				continue;
			}
			if(item_data.Base.ItemType != itemType){
				continue;
			}

			// Locked items are skipped before grouping, so they add nothing to Num.
			if( item_data.UserData.CheckFlag( UserItemData.eFlag.ItemLock ) ) {	// ロック中は除外
				continue;
			}

			// Same grouping by item_id as the other-item list.
			if(hashItem.ContainsKey(item_data.UserData.item_id)){
				StorageItemContainer.Data data = (StorageItemContainer.Data)hashItem[item_data.UserData.item_id];
				data.Num ++;
			}else{
				StorageItemContainer.Data item = new StorageItemContainer.Data();

				string price_text = CommonUIText.Price( item_data.Base.SalePrice );

				// Locked items were skipped above, so lock_flag is false for every entry built
				// here.
				bool lock_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.ItemLock );
				bool nowcraft_flag = item_data.UserData.CheckFlag( UserItemData.eFlag.NowCraft );
				item.CreateItemData(
					item_data.UserData.id,
					lock_flag,
					item_data.Base.Name,
					string.Empty,
					price_text,
					icon,
					item_data,
					nowcraft_flag,
					true
				);
				hashItem.Add(item_data.UserData.item_id, item);

				ret.Add(item);

			}
		}

		StorageItemContainer.Data[] retArray = ret.ToArray();
		// Orders by FoodType, then ItemID.
		if(itemType == ItemList.ITEM_TYPE_STACK) {
			IComparer comparer = new FoodComparer();
			System.Array.Sort(retArray, comparer);
			comparer = null;
		}else{
			IComparer comparer = new ItemIDComparer();
			System.Array.Sort(retArray, comparer);
			comparer = null;
		}
		return retArray;
	}

	private int[] CreateFilteredItemContainerDataIndexList(StorageItemContainer.Data[] containerDataList, int sub_category)
	{
		// The item type comes from m_Category, not from the list passed in, and it decides which
		// field the subcategory tests. That field is EquipArea for kits, material type for
		// materials, FoodType for stack items and Other.Type for other items.
		int itemType = StorageRoot.ConvCategoryItemType((StorageRoot.eCategory)m_Category);

		List<int> filteredContainerDataIndexList = new List<int>();
		for(int containerIndex = 0; containerIndex < containerDataList.Length; containerIndex++){
			StorageItemContainer.Data containerData = containerDataList[containerIndex];
			ItemData item = containerData.m_ItemData;
			// Entries without item data never pass the filter.
			if(item == null){
				continue;
			}
			if(
				(itemType == ItemList.ITEM_TYPE_KIT && StorageRoot.IsCategorizedType(StorageRoot.eCategory.Kit, sub_category, item.Equip.Base.EquipArea))
				|| (itemType == ItemList.ITEM_TYPE_MATERIAL && StorageRoot.IsCategorizedType(StorageRoot.eCategory.MaterialItem, sub_category, item.Material.type))
				|| (itemType == ItemList.ITEM_TYPE_STACK && StorageRoot.IsCategorizedType(StorageRoot.eCategory.Food, sub_category, item.Food.FoodType))
				|| (itemType == ItemList.ITEM_TYPE_OTHER && StorageRoot.IsCategorizedType(StorageRoot.eCategory.Item, sub_category, item.Other.Type))
			){
				filteredContainerDataIndexList.Add(containerIndex);
			}
		}

		return filteredContainerDataIndexList.ToArray();
	}

	/// <summary>Update</summary>
	private void Update()
	{
		// While selection is disabled, scrolling input and row updates both stop.
		if( !m_SelectEnable ) return;

		++m_Cnt;

		bool IsMove = false;
		// Relies on Unity's bool conversion, which is false for a destroyed or missing component.
		if( m_Flick ) {
			float old_pos = m_Flick.pos.y;

			// 入力確認
			m_Flick.InputCheck();

			// 画面上ピッタシに横幅を合わせる
			m_ContainerParent.transform.position =
				new Vector3( 0, m_Flick.pos.y, 0 );

			// Counts as movement only when the y offset changed during this frame's input check.
			if( old_pos != m_Flick.pos.y ) {
				IsMove = true;
			}
		}

		UpdateList(IsMove);
	}

	private void UpdateList(bool in_IsMove) {
		//リストを移動しているときは削除処理を行う
		if( in_IsMove ) {
			// Unity's Destroy takes effect at the end of the frame, so removing children while
			// iterating the transform does not disturb the loop.
			foreach( Transform t in m_ContainerParent.transform ) {
				Vector3 pos = t.position;
				// A row is kept only while its y lies strictly between -1.2 and 0.5.
				if( !CheckContainerDispRangePos( pos.y ) ) {
					Destroy( t.gameObject );
				}
			}
		}

		//カテゴリに依存する条件は分離
		if( m_Category == 0 ) {
			//モンスター
			UpdateMonsterList();
			// Monster rows are created every frame, at most one per call. Item rows are created
			// only after movement, or from the category setters.
			RefreshMonsterListSelectEnable();
		} else {
			if( in_IsMove ) {
				UpdateItemList();
			}
			RefreshItemListSelectEnable();	
		}
	}

	private void UpdateMonsterList()
	{
		m_NextCreateMonsterCountDown--;
		if(0 < m_NextCreateMonsterCountDown){
			return;
		}
		//アイテムの数だけ回しているが...モンスターはそんなにいないから問題ないかと
		// でもアイテムはいっぱいだとすげー重い
		//表示範囲以内なら登録済みかをチェック
		for( int idx = 0, num = m_FilteredContainerDataIndexList.Length; idx < num; idx++ ) {
			// Scans every filtered row and calls GetContainer on each, so the cost grows with rows
			// times existing children.
			if( !CheckContainerDispRange( idx ) ) { continue; }
			if( null == GetContainer( idx ) ) {

				// Converts the row number to the data index for both the entry and its flag.
				int monId = m_FilteredContainerDataIndexList[idx];
				StorageItemContainer.Data monData = m_ContainerDataList[monId];

				//表示範囲以内で登録されていない個数を見つけたら枠を作成
				StorageItemContainer sic = CreateContainer( idx, monData );

				//処理が重いので、、1フレームに1回までしかできないようにする
				MonsterInfo mInfo = UserStatus.gameInfo.GetOwnMonsterInfoByID(monData.DataID);
				sic.CreateMonsterThumnail(mInfo, m_MonsterThumnailManager);
				sic.SetMonsterEquipIcon(mInfo);

				// Creates one monster row at most per call, because of the break that follows.
				m_NextCreateMonsterCountDown = 1;

				// 選択中の物を反映
				sic.SetCheckBoxActive( m_Select[monId] );
				break;
			}
		}
	}

	private void UpdateItemList()
	{
		// Unlike the monster path, every missing visible row is created in one pass.
		for( int idx = 0, num = m_FilteredContainerDataIndexList.Length; idx < num; idx++ ) {
			//表示範囲以内なら登録済みかをチェック
			if( CheckContainerDispRange( idx ) )
			{
				if( null == GetContainer( idx ) ) {
					
					int id = m_FilteredContainerDataIndexList[idx];
					//表示範囲以内で登録されていない個数を見つけたら枠を作成
					StorageItemContainer sic = CreateContainer( idx, m_ContainerDataList[ id ] );

					// 選択中の物を反映
					sic.SetCheckBoxActive( m_Select[ id ] );
				}
			}
		}
	}

	//選択可能かチェック
	private void RefreshItemListSelectEnable() {

		int itemType = StorageRoot.ConvCategoryItemType( (StorageRoot.eCategory)m_Category );
		if(0 > itemType){
			return;
		}
		// The loop runs over the user item count rather than the row count, and size goes up on
		// every pass, so it always equals idx.
		int num = m_UserItemList.GetListMax();
		//表示範囲タッチに必要な個数　初期化のみには使用
		bool IsTouchOk = CheckContainerDispRange_Touch();
		int size = 0;
		for(int idx = 0; idx < num; ++idx) {
			if( !CheckContainerDispRange( size ) ) {
				size++;
				continue;
			}
			StorageItemContainer sic = GetContainer( size );
			if( null != sic ) {
				if( IsTouchOk ) {
					sic.SetSelectEnable( m_SelectEnable );
				} else {
					sic.SetSelectEnable( false );
				}
				size++;
				continue;
			}
			size++;
		}
	}

	//選択可能かチェック
	private void RefreshMonsterListSelectEnable() {
		// Checks row numbers up to the owned monster count, enabling each visible row the same way
		// as the item path.
		int num = UserStatus.gameInfo.GetOwnMonsterNum();
		//表示範囲なら登録済みかをチェック
		bool IsTouchOk = CheckContainerDispRange_Touch();
		for( int idx = 0; idx < num; idx++ ) {
			if( !CheckContainerDispRange( idx ) ) { continue; }
			StorageItemContainer sic = GetContainer( idx );
			if( null != sic ) {
				if( IsTouchOk ) {
					sic.SetSelectEnable( m_SelectEnable );
				} else {
					sic.SetSelectEnable( false );
				}
			}
		}
	}

	/// <summary>カテゴリからアイテムの種類を返す</summary>
	private StorageItemContainer.eIcon ConvCategoryItemIcon( int category )
	{
		// Any category not listed, and Food, gets the Food icon.
		StorageItemContainer.eIcon type = StorageItemContainer.eIcon.Food;
		switch( (StorageRoot.eCategory)category ) {
			case StorageRoot.eCategory.Item:		type = StorageItemContainer.eIcon.Item;			break;
			case StorageRoot.eCategory.Kit:			type = StorageItemContainer.eIcon.Kit;			break;
			case StorageRoot.eCategory.MaterialItem:type = StorageItemContainer.eIcon.KitMaterial;	break;

			default:break;
		}
		return type;
	}

	/// <summary>アイテム格納場所の生成</summary>
	private void CreateContainerParent()
	{
		if( null != m_ContainerParent ) {
			// Destroying the old parent also removes its rows and its flick.
			Destroy( m_ContainerParent );
		}

		m_ContainerParent = new GameObject();

		m_ContainerParent.transform.parent = this.transform;
		m_ContainerParent.name = "ContainerParent";

		// posToOfsY 0.2 matches the 0.2 row spacing used by ConvContainerNoPos.
		m_Flick = m_ContainerParent.AddComponent<CommonFlick>();
		m_Flick.SetRect( 0, 0.27f, 1, 1.0f);
		m_Flick.posToOfsY = 0.2f;
	}

	////////////////アイテム一つたりの処理///////////////////

	//指定された位置にItemWindowを作成
	private StorageItemContainer CreateContainer( int no, StorageItemContainer.Data data )
	{
		// The row is placed at its row position at once.
		GameObject obj =
			UnityEngine.Object.Instantiate(
			m_ItemWindowPrefab,
			ConvContainerNoPos( no ),
			Quaternion.identity
		) as GameObject;

		if( null == obj ) { return null; }

		obj.transform.parent = m_ContainerParent.transform;
		// The name is the row number; GetContainer matches on Idx, not on the name.
		obj.name = no.ToString();
		StorageItemContainer cont = obj.AddComponent<StorageItemContainer>();

		//自分独自の初期化処理
		if( null != cont ) {
			// The row number passed here becomes the row's Idx, which Select and GetContainer map
			// back to entries.
			cont.Init( no, ConvContainerNoPos( no ), m_GuiCamera, data );
		}
		return cont;
	}

	//添え字から登録位置を取得
	private StorageItemContainer GetContainer( int no )
	{
		//子供リストを全部チェック
		foreach( Transform t in m_ContainerParent.transform ) {
			//子供達の種族を確認
			StorageItemContainer sic = t.gameObject.GetComponent<StorageItemContainer>();
			if( null == sic ) { continue; }
			if( sic.Idx == no ) {
				//番号が同じならそいつを返してやる
				return sic;
			}
		}
		return null;
	}

	//指定添え字が表示範囲であるか.<
	private bool CheckContainerDispRange( int no ){
		return CheckContainerDispRangePos( ConvContainerNoPos( no ).y );
	}

	//指定座標で表示をチェック
	private bool CheckContainerDispRangePos( float posy ){
		// If the prefab sits at y 0.4 and the flick at 0, row 0 is at 0.4, and row 8 at -1.2 falls
		// just outside the strict bound. That leaves rows 0 to 7 visible.
		return (0.5f > posy && -1.2f < posy);
	}

	//タッチ可能かチェック
	private bool CheckContainerDispRange_Touch(){
		// The pointer's screen y must lie strictly between 0.3 and 0.9.
		float height = GameInput.GetGameScreenMousePos().y;
		return CheckContainerDispRangePos_Touch(height);
	}

	//タッチ可能かチェック
	private bool CheckContainerDispRangePos_Touch( float posy ){
		return ( 0.3f < posy && posy < 0.9f );
	}

	//指定添え字秩序の座標取得
	private Vector3 ConvContainerNoPos( int no )
	{
		// Row y is flick y plus prefab y minus 0.2 per row. With flick 1.0 and prefab 0.4, row 5
		// sits at 1.0 + 0.4 - 1.0 = 0.4, so a larger flick y moves every row up.
		Vector3 offset = new Vector3( 0, m_Flick.pos.y, 0 );
		offset += m_ItemWindowPrefab.transform.position;
		offset.y -= no * 0.2f;

		return offset;
	}
}
