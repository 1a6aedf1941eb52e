/*
 * Builds and runs a shop window for buying one set of items in a selectable quantity. Create must
 * run before the first Update: it caches the contents and the user's item list, derives the
 * quantity cap and per-item holding limits, spawns the window prefabs and wires the buttons and
 * texts. Each frame Update drives the buttons. The arrows change m_Num and refresh the price, the
 * slot-expansion text and the arrows. The buy button either sets isDecide or queues an error shown
 * through WindowManage, and while that message window is open this window takes no input. Callers
 * read isCancel, isDecide, Num and buyConfirmMes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemShopInfoWindow : MonoBehaviour
{
	public GameObject	WindowBasePrefab = null;
	public GameObject	WindowPrefab = null;
	public GameObject	MsgWindowPrefab = null;
	GameObject			m_WindowBase = null;
	GameObject			m_Window = null;
	CommonUIButton		m_CloseBtn = null;
	CommonUIButton		m_BuyBtn = null;
	CommonUIButton		m_LeftBtn = null;
	CommonUIButton		m_RightBtn = null;
	/// <summary>
	/// Default cap on how many of one item can be held or bought, used when no shop entry sets a
	/// limit.
	/// </summary>
	static int    ITEM_MAX_NUM = 99;
	
	int					m_Num = 1;
	int					m_MaxNum = 1;
	/// <summary>
	/// -1 means the contents hold more than one item type, so the window shows the non-numeric
	/// holding text.
	/// </summary>
	int					m_HaveNum = -1;
	
	ShopContents		m_Contents = null;
	UserItemData[]		m_ItemList = null;
	
	public bool		isCancel{get{return m_IsCancel;}}
	public bool		isDecide{get{return m_IsDecide;}}
	public int		Num{get{return(m_Num);}}
	public string	buyConfirmMes{get{ return(m_BuyConfirmMes); } }
	public bool    isNeedReDownload{ get{ return(m_IsNeedReDownload);}}
	
	Camera				m_Camera = null;
	/// <summary>
	/// Maps each item ID in the contents to the holding limit found by GetShopContentsItemMaxNum;
	/// filled once in Create.
	/// </summary>
	Hashtable			m_ItemMaxNumTable = null;
	
	/// <summary>
	/// Max means no error is pending; UpdateMessageWindow only reacts to NumOver.
	/// </summary>
	BuyError			m_BuyError = BuyError.Max;
	/// <summary>
	/// Queue of error messages still to show, one per message window.
	/// </summary>
	List<string>		m_BuyErrorMesList = new List<string>();
	
	bool				m_IsCancel = false;
	bool				m_IsDecide = false; //!< 購入確定行程に入るか
	bool				m_IsSlotExpansion = false;
	string				m_BuyConfirmMes;
	bool			    m_IsNeedReDownload = false;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	//! 生成
	public void Create( Camera camera, ShopContents contents, UserItemData[] item_list )
	{
		m_Camera = camera;
		
		m_Contents = contents;
		m_ItemList = item_list;
		
		// 最大購入個数計算
		m_MaxNum = Mathf.Min(ITEM_MAX_NUM, (50000/contents.price));	// 総金額、個数制限チェック
		if(0 < contents.limit_num){	// 所持数制限チェック
			m_MaxNum = contents.limit_num;
		}
		
		// 所持数取得
		m_HaveNum = GetHaveNum( contents, item_list );
		
		// 購入時の最大数取得
		m_ItemMaxNumTable = new Hashtable();
		// Negative IDs mark empty slots in item_tbl and are skipped.
		for( int index=0; index<contents.item_tbl.Length; index++){
			int item_id = contents.item_tbl[index];
			if(0 > item_id){
				continue;
			}
			m_ItemMaxNumTable[item_id] = GetShopContentsItemMaxNum(item_id);
		}
		
		
		// Both windows spawn at z 1.8; after parenting, AddWindowOffset moves each one to world z
		// 0.8.
		Vector3 pos = new Vector3(0,0,1.8f);
		m_WindowBase = GameObject.Instantiate( WindowBasePrefab, pos, Quaternion.identity ) as GameObject;
		m_Window     = GameObject.Instantiate( WindowPrefab, pos, Quaternion.identity ) as GameObject;
		
		m_WindowBase.transform.parent = transform;
		m_Window.transform.parent     = transform;
		
		AddWindowOffset(m_WindowBase.transform);
		AddWindowOffset(m_Window.transform);
		
		m_CloseBtn = CreateButton(camera,"Btn_Close");
		m_LeftBtn = CreateButton(camera,"Main_arrowL01");
		m_RightBtn = CreateButton(camera,"Main_arrowR01");
		m_BuyBtn = CreateButton(camera,"Btn_01");
		
		m_RightBtn.PushSE = eCommonSE.NumUp;
		m_LeftBtn.PushSE = eCommonSE.NumDown;
		
		Tk2dUtil.SetText(m_Window,"Text_ItemName", contents.name_text);
		string haveText = string.Empty;
		// A negative holding count (several item types) gets the fixed text instead of a number.
		if( m_HaveNum < 0 ){
			haveText = AllText.GetString(AllText.ShopItemHaveNumInf);
		} else {
			haveText = string.Format(AllText.GetString(AllText.ShopItemHaveNum), m_HaveNum);
		}
		
		Tk2dUtil.SetText(m_Window,"Text_ItemNumber", haveText);
		Tk2dUtil.SetText(m_Window,"Text_01",Util.MakeInsertedNewLineText(contents.explain_text, 15, true));
		Tk2dUtil.SetText(m_Window,"Text_02", string.Empty);
		Tk2dUtil.SetText(m_Window,"Text_Btn02", AllText.GetString(AllText.CommonClose));
		Tk2dUtil.SetText(m_Window,"Text_Btn", AllText.GetString(AllText.CommonBuy));
		// Menu_Shop-visualize.bmp
		
		SetItemNumSprite(contents);
		
		CreateItemIcon(contents);
		SetupArraw();
		
		// SetExDisp runs last because, for slot expansions, it overrides m_MaxNum and redoes the
		// arrows set just before.
		SetExDisp();
		
	}
	
	//! ハードコーディング用EXボタンの表示設定
	void SetExDisp()
	{
		int baseValue = 0;	// ハードコーディングされている所持数の基礎値
		ItemData itemData = ItemTbl.GetData(m_Contents.item_tbl[0]);	// 先頭にハードコーディング用データが入る
		// Types 7, 8 and 10 are slot expansions, each starting from its stored maximum in
		// ShopContentsTbl. When Other is null, the confirmation text and flags keep their previous
		// values.
		if(null != itemData.Other){
			switch(itemData.Other.Type){
			case 7:
				m_IsSlotExpansion = true;
				baseValue = ShopContentsTbl.storageMax;
				m_BuyConfirmMes = AllText.GetString(AllText.ShopItemExpandStorage)+"\n";
				m_IsNeedReDownload = true;
				break;
			case 8:
				m_IsSlotExpansion = true;
				baseValue = ShopContentsTbl.friendMax;
				m_BuyConfirmMes = AllText.GetString(AllText.ShopItemExpandFriend)+"\n";
				m_IsNeedReDownload = true;
				break;
			case 10:
				m_IsSlotExpansion = true;
				baseValue = ShopContentsTbl.digMax;
				m_BuyConfirmMes = AllText.GetString(AllText.ShopItemExpandDig)+"\n";
				m_IsNeedReDownload = true;
				break;
			default:
				m_IsSlotExpansion = false;
				m_BuyConfirmMes  = AllText.GetString(AllText.ShopItemBuyConfirm);
				m_IsNeedReDownload = false;
				break;
			}
		}
		
		GameObject slotWindow = CommonFunc.SearchChild(m_Window,"Kakucyou ");	// 何のこっちゃと思ったらスペースが1個余計にいた・・・
		CommonFunc.SetActiveRecursively(slotWindow, m_IsSlotExpansion);
		CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_Window,"Base_ItemNumber"), !m_IsSlotExpansion);
		if(!m_IsSlotExpansion){
			return; 
		}
		// For expansions the quantity cap is limit_num alone, replacing the cap computed in
		// Create. A limit of 0 or less therefore hides the right arrow and shows the cannot-expand
		// text.
		m_MaxNum = m_Contents.limit_num;
		SetupArraw();
		
		// The preview grows with the quantity: base 100, Opt1 5 and m_Num 3 give 100, the arrow
		// text, then 115. This runs on every quantity change, and the switch rebuilds the message
		// each time.
		int addValue = itemData.Other.Opt1 * m_Num;
		m_BuyConfirmMes += baseValue.ToString() + AllText.GetString(AllText.CommonRightArrow) + ( baseValue + addValue ).ToString();
		
		Tk2dUtil.SetText(slotWindow, "Text_Kakucyou01", string.Format(AllText.GetString(AllText.ShopItemSlot), baseValue));
		if( 0 < m_MaxNum ){
			Tk2dUtil.SetText(slotWindow, "Text_Kakucyou03", string.Format(AllText.GetString(AllText.ShopItemSlot), baseValue + addValue ));
		} else {
			Tk2dUtil.SetText(slotWindow, "Text_Kakucyou03", AllText.GetString(AllText.ShopItemCannotExpand));
		}
	}
	
	//! 所持数取得
	int GetHaveNum(ShopContents contents, UserItemData[]item_list )
	{
		// Only a single distinct item type has a meaningful count; mixed sets return -1.
		if( 1 < contents.GetIndividualItemTypeNum()){
			return(-1);
		}
		int item_id = contents.item_tbl[0];
		return( UserItemData.GetItemNum(item_list, item_id) );
	}
	
	//! アイテム所持数制限
	int GetShopContentsItemMaxNum( int item_id )
	{
		// Scans the whole shop table for an entry that sells this item alone, meaning one slot or
		// a negative second slot.
		foreach( ShopContents contents in ShopContentsTbl.tbl ){
			if( 1 < contents.item_tbl.Length && 0 <= contents.item_tbl[1]){
				continue;
			}
			
			if( contents.item_tbl[0] == item_id )
			{
				// A negative limit means none, so the default 99 applies; a limit of 0 is returned
				// as 0.
				if( 0 > contents.limit_num ){
					return ITEM_MAX_NUM;
				}
				return( contents.limit_num );
			}
		}
		// The item is not sold alone anywhere, so it falls back to the default cap.
		return ITEM_MAX_NUM;
	}
	
	void AddWindowOffset(Transform trs)
	{
		trs.position += new Vector3(0,0,-1f);
	}
	
	//! アイテムの個数カウントを入れる
	void SetItemNumSprite(ShopContents contents)
	{
		// Refreshes the quantity and its total price; for example, 3 at price 400 shows 1200.
		Tk2dUtil.SetText(m_Window,"Text_ItemBuy",m_Num.ToString());	// Shop_outline02.bmp
		Tk2dUtil.SetText(m_Window,"Text_04",(m_Num*contents.price).ToString());	// Okane_#.bmp
	}
	
	//! 購入したアイテムのアイコンを生成
	void CreateItemIcon(ShopContents contents)
	{
		// The icon comes from ItemShop.IconNameTbl indexed by icon_id. The New badge and the topic
		// banner are hidden when unset, and the Btn_Push child is turned off.
		GameObject itemWindow = CommonFunc.SearchChild(m_Window, "Btn_Shop");
		
		tk2dSprite spr = itemWindow.GetComponent<tk2dSprite>();
		if(null == spr){
			return;
		}
		
		spr.spriteId = spr.GetSpriteIdByName(ItemShop.IconNameTbl[contents.icon_id]);
		
		if(contents.is_new == 0){
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(itemWindow,"Icon_New"),false);
		}
		if(string.IsNullOrEmpty(contents.topic_text)){
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(itemWindow,"Base_Info"),false);
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(itemWindow,"Text_Info"),false);
		} else {
			Tk2dUtil.SetText(itemWindow,"Text_Info", contents.topic_text);
		}
		Tk2dUtil.SetText(itemWindow,"Text_BP02", contents.price.ToString());
		
		CommonFunc.SetActive(CommonFunc.SearchChild(itemWindow, "Btn_Push"),false);
	}
	
	//! 矢印の有効状態更新
	void SetupArraw()
	{
		// The left arrow shows only above 1 and the right only below m_MaxNum, matching the bounds
		// Update checks.
		CommonFunc.SetActive(CommonFunc.SearchChild(m_Window,"Main_arrowL02"),(1<m_Num));
		CommonFunc.SetActive(CommonFunc.SearchChild(m_Window,"Main_arrowR02"),(m_MaxNum>m_Num));
	}
	
	// Update is called once per frame
	void Update ()
	{
		float deltaTime = Time.deltaTime;
		// Buttons are advanced every frame, even while a message window blocks the input handling
		// below.
		m_CloseBtn.Exec(deltaTime);
		m_BuyBtn.Exec(deltaTime);
		m_LeftBtn.Exec(deltaTime);
		m_RightBtn.Exec(deltaTime);
		
		if(WindowManage.CheckOpen()){	// モーダレス入力対策
			UpdateMessageWindow();
			return;
		}
		
		if(m_CloseBtn.HitCheck(true)){
			m_IsCancel = true;
		}
		// Buying is refused when any item would pass its holding limit. Otherwise only the flag is
		// set, and the caller handles the purchase.
		if(m_BuyBtn.HitCheck(true)){
			
			List<int> overItemID = GetNumOverItemID();
			if(0 != overItemID.Count){
				m_BuyError = BuyError.NumOver;
				m_BuyErrorMesList = CreateNumOverErrorMes(overItemID);
				ShowNextBuyErrorMessageWindow();
			} else {
				m_IsDecide = true;
			}
			
			
		}
		
		// The bound is checked before HitCheck, so m_Num stays in 1..m_MaxNum. Each change
		// refreshes the price, the expansion text and the arrows.
		if(1 < m_Num && m_LeftBtn.HitCheck(true)){
			m_Num --;
			
			SetItemNumSprite(m_Contents);
			SetExDisp();
			SetupArraw();
		}
		if(m_MaxNum > m_Num && m_RightBtn.HitCheck(true)){
			m_Num ++;
			
			SetItemNumSprite(m_Contents);
			SetExDisp();
			SetupArraw();
		}
	}
	
	List<string> CreateNumOverErrorMes(List<int>numOverItemID)
	{
		List<string> mes_list = new List<string>();
		// Always returns one message. The expansion text wins; otherwise the single or set wording
		// depends on how many items are over.
		if(m_IsSlotExpansion){
			mes_list.Add(AllText.GetString(AllText.ShopItemErrorExpand));
		} else if(numOverItemID.Count == 1){
			mes_list.Add(AllText.GetString(AllText.ShopItemErrorNumOver));
		} else {
			mes_list.Add(AllText.GetString(AllText.ShopItemErrorNumOverSet));
		}
		
		return(mes_list);
	}
	
	//! 購入エラー表示
	void ShowNextBuyErrorMessageWindow()
	{
		// Shows and removes the head of the queue. On an empty queue nothing opens, which ends the
		// chain of error windows.
		if(0 < m_BuyErrorMesList.Count){
			WindowManage.SetText_OK(m_BuyErrorMesList[0],  m_Camera, false);
			m_BuyErrorMesList.RemoveAt(0);
			WindowManage.ReqOpen();
		}
	}
	
	//! メッセージウインドウの更新
	void UpdateMessageWindow()
	{
		// When the OK window reports a non-negative button result, it closes and the next queued
		// message, if any, opens.
		int ret = WindowManage.CheckBtnOn();
		switch(m_BuyError){
		case BuyError.NumOver:
			if( 0 <= ret ){
				WindowManage.ReqClose();
				ShowNextBuyErrorMessageWindow();
			}
			break;
			
		}
	}
	
	//! アイテム所持数制限に引っかからないかチェック
	bool ItemNumOverCheck()
	{
		// A limit_num of 0 or more is checked against the current count of the first item, and
		// reaching it counts as over.
		if( 0 <= m_Contents.limit_num ){	// 制限設定チェック
			int haveNum = m_HaveNum;		// 所持数
			if(0 > haveNum){	// 単一アイテム種類追加じゃなかったので強制取得
				int item_id = m_Contents.item_tbl[0];
				haveNum = UserItemData.GetItemNum(m_ItemList, item_id);
			}
			if( m_Contents.limit_num <= haveNum ){	// アイテム制限最大値チェック
				return true;
			}
		}
		// Mixed sets are checked per item; a single item is over when the held count plus the
		// bought count exceeds 99.
		if(0 > m_HaveNum){	// 複数アイテムのチェック = 制約を付けることによって制約があるものの制限数を設定できない
			return(ItemNumOverCheck_MultiItem());
		}
		return(ITEM_MAX_NUM < (m_HaveNum + m_Num ));
	}
	
	//! 複数アイテム種類のチェック
	bool ItemNumOverCheck_MultiItem()
	{
		// Counts how often each ID appears. A set holding item 5 twice at m_Num 3 adds 6 of item
		// 5, which is over if the held count plus 6 exceeds 99.
		Hashtable itemTable = new Hashtable();
		for(int index=0; index<m_Contents.item_tbl.Length; index++){
			if(itemTable.Contains(m_Contents.item_tbl[index])){
				itemTable[m_Contents.item_tbl[index]] = (int)(itemTable[m_Contents.item_tbl[index]]) + 1;
			} else {
				itemTable.Add(m_Contents.item_tbl[index], 1);
			}
		}
		
		foreach (DictionaryEntry kvp in itemTable){
			int haveNum = UserItemData.GetItemNum(m_ItemList,(int)kvp.Key);
			if(ITEM_MAX_NUM < haveNum + (int)kvp.Value * m_Num){
				return true;
			}
		}
		return false;
	}
	
	//! 購入上限越えIDを取得
	List<int> GetNumOverItemID()
	{
		List<int>normalItemList = new List<int>();
		// Uses the same per-ID count as above, but skips negative IDs and applies the per-item
		// limits from m_ItemMaxNumTable, defaulting to 99.
		Hashtable itemTable = new Hashtable();
		for(int index=0; index<m_Contents.item_tbl.Length; index++){
			if(0 > m_Contents.item_tbl[index]){
				continue;
			}
			if(itemTable.Contains(m_Contents.item_tbl[index])){
				itemTable[m_Contents.item_tbl[index]] = (int)(itemTable[m_Contents.item_tbl[index]]) + 1;
			} else {
				itemTable.Add(m_Contents.item_tbl[index], 1);
			}
		}
		
		foreach (DictionaryEntry kvp in itemTable){
			int item_id = (int)kvp.Key;
			int haveNum = UserItemData.GetItemNum(m_ItemList, item_id);
			int orderNum = (int)kvp.Value;
			int itemMaxNum = ITEM_MAX_NUM;
			if(m_ItemMaxNumTable.Contains(item_id)){
				itemMaxNum = (int)m_ItemMaxNumTable[item_id];
			}
			
			// For example, two of an item per set, m_Num 4, 95 held and limit 99 give 95 + 8 = 103
			// > 99, so the item is reported.
			if(itemMaxNum < (haveNum + orderNum * m_Num)){
				normalItemList.Add(item_id);
			}
		}
		
		return(normalItemList);
	}
	
	
	CommonUIButton CreateButton(Camera camera,string btn_name)
	{
		CommonUIButton btn = new CommonUIButton();
		if(btn==null){
			return null;
		}
		
		// Each button is a named child of the window; its Btn_Push child is passed to
		// CommonUIButton.Create along with it.
		GameObject gobj = CommonFunc.SearchChild(m_Window,btn_name);
		GameObject sobj = CommonFunc.SearchChild(gobj,"Btn_Push");
		
		btn.Create(camera,sobj,null,gobj);
		return(btn);
	}
	
	/// <summary>
	/// Only NumOver is raised in this class, and Max marks that no error is pending.
	/// </summary>
	enum BuyError
	{
		NumOver = 0,
		LessMoney = 1,
		
		Max			// limit
	}
}
