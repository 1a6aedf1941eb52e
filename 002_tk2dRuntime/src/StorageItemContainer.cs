/*
 * Drives one row of the storage (inventory) list for an item or an owned monster. A Data record is
 * filled by one of its three Create methods and handed to Init, which binds child objects by name
 * and builds the buttons. Each frame, Update shows or hides the row's contents depending on its
 * world y position. While the row is in range, it polls the main, secondary, checkbox and lock
 * buttons and reports presses by SendMessage to the grandparent transform, keyed by Data.DataID. A
 * monster row may also hold a thumbnail request, which is released when the row is disabled or on
 * demand.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 所持品画面で表示するアイテム情報コンテナ
/// </summary>
public class StorageItemContainer : MonoBehaviour
{

	/// <summary>
	/// アイコンのスプライト
	/// ソートしてあることが重要
	/// </summary>
	static private string[] s_IconSpriteName = {
		"MonsterBtnB",		// 0
		"MonsterBtnF",		// 1
		"MonsterBtnE",		// 2
		"MonsterBtnC",		// 3
		"MonsterBtnD",		// 4
		"MonsterBtnA",		// 5
		"Sozai_Kit",		// 6
		"Sozai_IconAll",	// 7
		"Sozai_Food",		// 8
		"Sozai_Item",		// 9
		"Sozai_IconB",		// 10
		"Sozai_IconA",		// 11
		"Sozai_IconC",		// 12
		"Sozai_IconD",		// 13
	};

	/// <summary>
	/// ボタンの種類
	/// </summary>
	public enum eButtonType
	{
		/// <summary>
		/// The value stored in Data.ButtonType and Data.ButtonType2 picks the label in SetupText
		/// and the handler in UpdateButtonMain; None deactivates that button and skips its input
		/// handling.
		/// </summary>
		Sell,
		Use,
		Select,
		None,
	}

	/// <summary>
	/// アイコンの種類
	/// ソートしてあることが重要
	/// </summary>
	public enum eIcon
	{
		/// <summary>
		/// GetIconSpriteName indexes s_IconSpriteName by the integer value of this enum, so members
		/// and array entries must stay in the same order; for example Kit is 6 and maps to the
		/// seventh array entry.
		/// </summary>
		Monster_WV,
		Monster_WO,
		Monster_HR,
		Monster_BD,
		Monster_BF,
		Monster_DR,
		Kit,		// キット
		KitMaterial,// キットの素材
		Food,       // 食材
		Item,       // 飲食物以外のアイテム
		MaterialLeaf,    // 種素材
		MaterialLeather, // 革素材
		MaterialStone,   // 石素材
		MaterialSpecial, // 特殊素材
	}

	/// <summary>
	/// アイテム情報のデータ
	/// </summary>
	public class Data
	{
		/// <summary>
		/// DataID is the value sent back in every SendMessage from this row, and for monster rows
		/// it is also the key passed to GetOwnMonsterInfoByID.
		/// </summary>
		public int DataID = -1;                  // データID
		public bool IsLock = false;              // ロックされているか
		/// <summary>
		/// When true, CreateLockButton hides Btn_Key and clears m_EnableLockBtn, so the row never
		/// gets a lock button.
		/// </summary>
		public bool IsLockDisable = false;       // ロックボタンが無効か
		public bool IsBuddy = false;             // 育成中か
		public string NameText = string.Empty;   // 名前
		public string StatusText = string.Empty; // ステータス
		public string PriceText = string.Empty;  // 値段
		public eIcon Icon;                       // アイコン
		public eButtonType ButtonType;           // 下ボタンの種類
		public eButtonType ButtonType2 = eButtonType.None; // 上ボタンの種類
		public ItemData m_ItemData = null;       // アイテムのデータ
		/// <summary>
		/// SetupText appends " x N" only when Num is above 1, and a stack sale sends Num as the
		/// count, so the default -1 shows the plain name.
		/// </summary>
		public int Num = -1;	//個数
		public bool IsCraft = false;	//工房アイテムかどうか
		public int MonsType = -1;	//モンスタータイプ
		public int MonsRarity = -1;	//モンスターレア度
		public bool check = false;	//チェックボックス
		/// <summary>
		/// Decides whether the sell press sends SellStorageSelectItem with the ID or
		/// SellStorageItemStack with item ID and count.
		/// </summary>
		public bool Stack = false;	//スタック可能アイテムかどうか

		/// <summary>
		/// アイテム用データ作成
		/// </summary>
		public void CreateItemData(int _DataID, bool _IsLock, string _NameText, string _StatusText, string _PriceText, eIcon _Icon, ItemData item_data, bool _IsCraft, bool stack = false)
		{
			// Item rows always get Sell on the lower button and no upper button.
			DataID = _DataID;
			IsLock = _IsLock;
			IsBuddy = false;
			NameText = _NameText;
			StatusText = _StatusText;
			PriceText = _PriceText;
			Icon = _Icon;
			ButtonType = eButtonType.Sell;
			ButtonType2 = eButtonType.None;
			m_ItemData = item_data;
			IsCraft = _IsCraft;
			Stack = stack;
			// A stackable item is forced unlocked with its lock button disabled and a count of 1,
			// whatever _IsLock was.
			if ( stack ) {
				IsLockDisable = true;
				IsLock = false;
				Num = 1;
			}
		}

		/// <summary>
		/// 使用アイテム用データ作成
		/// </summary>
		public void CreateUseItemData( int _DataID, string _NameText, string _StatusText, string _PriceText, eIcon _Icon, int num, ItemData item_data )
		{
			DataID = _DataID;
			IsLock = false;
			IsBuddy = false;
			NameText = _NameText;
			StatusText = _StatusText;
			PriceText = _PriceText;
			Icon = _Icon;
			// With an empty price text both buttons are None and get hidden; otherwise the lower
			// button is Use and the upper one is Sell.
			if ( _PriceText == string.Empty ) {
				ButtonType = eButtonType.None;
				ButtonType2 = eButtonType.None;
			} else {
				ButtonType = eButtonType.Use;
				ButtonType2 = eButtonType.Sell;
			}
			// Use items are always stackable and never lockable, so the lock button is disabled
			// and IsLock is cleared.
			IsLockDisable = true;
			Num = num;
			m_ItemData = item_data;
			Stack = true;
		}

		/// <summary>
		/// モンスターデータ作成
		/// </summary>
		public void CreateMonsterData(int _DataID, bool _IsLock, bool _IsBuddy, string _NameText, string _StatusText, string _PriceText, eIcon _Icon)
		{
			// Monster rows use Select on the lower button and carry no item data, which is what
			// IsMonsterData tests for.
			DataID = _DataID;
			IsLock = _IsLock;
			IsBuddy = _IsBuddy;
			NameText = _NameText;
			StatusText = _StatusText;
			PriceText = _PriceText;
			Icon = _Icon;
			ButtonType = eButtonType.Select;
			ButtonType2 = eButtonType.None;
			m_ItemData = null;
			IsCraft = false;
			//モンスタータイプの取得
			MonsterInfo monster_info = UserStatus.gameInfo.GetOwnMonsterInfoByID(DataID);
			MonsType = monster_info.type;
			MonsterData monster_data = MonsterTbl.Instance.GetData(MonsType);
			MonsRarity = monster_data.Rarity;
		}
	}

	// ユーザ操作関連=============================================================
	/// <summary>
	/// ボタン
	/// </summary>
	private CommonUIButton m_ButtonMain = null;

	/// <summary>
	/// ボタン:派生
	/// </summary>
	private CommonUIButton m_ButtonMain2 = null;

	/// <summary>
	/// ボタン:ロック
	/// </summary>
	private CommonUIButton m_ButtonLock = null;

	/// <summary>
	/// ボタン:チェックボックス
	/// </summary>
	private CommonUIButton m_ButtonCheckBox = null;

	/// <summary>
	/// オブジェクト:チェックマーク
	/// </summary>
	private GameObject m_Obj_Check = null;

	/// <summary>
	/// 選択可能か
	/// </summary>
	private bool m_SelectEnable = true;

	/// <summary>
	/// ロックボタン有効か
	/// </summary>
	private bool m_EnableLockBtn = true;

	/// <summary>
	/// データ
	/// </summary>
	private Data m_Data = null;

	/// <summary>
	/// テキストを設定済フラグ
	/// </summary>
	private bool m_SetupText = false;

	/// <summary>
	/// アクティブ
	/// </summary>
	private bool m_Active = false;

	/// <summary>
	/// インデックス
	/// </summary>
	private int m_Idx = -1;

	/// <summary>
	/// Read-only index given to Init.
	/// </summary>
	public int Idx {
		get {
			return m_Idx;
		}
	}

	/// <summary>
	/// スワップ待ち中か
	/// </summary>
	private int m_SwapParentCount = 0;

	/// <summary>
	/// 入れ替え先
	/// </summary>
	private Transform m_Parent = null;

	/// <summary>
	/// 親に相対座標
	/// </summary>
	private Vector3 m_RelPos = Vector3.zero;

	/// <summary>
	/// 入れ替えダミーオブジェクト
	/// </summary>
	private GameObject m_DummyObj = null;

	/// <summary>
	/// モンスターの描画のリクエストNO
	/// </summary>
	private int m_RequestNo = -1;

	/// <summary>
	/// モンスターサムネイルマネージャー
	/// </summary>
	private MonsterThumnailManager m_MonsterThumnailManager = null;

	/// <summary>
	/// データの取得
	/// </summary>
	public Data LocalData {
		get {
			return m_Data;
		}
	}

	/// <summary>
	/// チェックボックスの有効無効セット
	/// </summary>
	public void SetCheckBoxActive( bool flag )
	{
		// Locked and craft rows keep their check mark unchanged; no row data means nothing
		// happens.
		if ( m_Data == null ) {
			return;
		}
		if ( m_Data.IsLock ) {
			return;
		}
		if ( m_Data.IsCraft ) {
			return;
		}
		
		CommonFunc.SetActive( m_Obj_Check, flag );
	}
	/// <summary>
	/// チェックできるかどうか
	/// </summary>
	public bool IsCheckable()
	{
		// Buddy, locked and craft rows cannot be checked, nor can items with an Other or Food
		// part; monsters and items without those parts can.
		if ( m_Data == null || m_Data.IsBuddy || m_Data.IsLock || m_Data.IsCraft ) {
			return false;
		}

		if ( m_Data.m_ItemData != null ) {
			if ( m_Data.m_ItemData.Other != null || m_Data.m_ItemData.Food != null ) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// モンスターデータかどうか
	/// </summary>
	public bool IsMonsterData()
	{
		// A row counts as a monster purely because it has data but no item data.
		return ( m_Data != null && null == m_Data.m_ItemData );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int idx, Vector3 pos, Camera guiCamera, Data data)
	{
		// m_Data must be set before CreateLockButton and SetActiveDispRange, since both read it.
		// Texts are written now only if the row starts in range; otherwise UpdateButton writes
		// them when the row first comes into range.
		m_Idx = idx;
		m_Data = data;
		CreateLockButton( guiCamera, data.IsLockDisable );
		if ( CheckDispRange() ) {
			SetupText( data );
			m_Active = true;
		}
		SetActiveDispRange( m_Active );
		SetIcon( this.gameObject, data.Icon );
		SetBigIcon( this.gameObject, data );
		m_ButtonMain = new CommonUIButton();
		if ( m_ButtonMain != null ) {
			// Each button is built from a named child container and its Btn_Push child.
			GameObject obj = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green" );
			GameObject btn = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_ButtonMain.Create( guiCamera, btn, null, obj );
		}
		m_ButtonMain2 = new CommonUIButton();
		if ( m_ButtonMain2 != null ) {
			GameObject obj = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green2" );
			GameObject btn = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_ButtonMain2.Create( guiCamera, btn, null, obj );
		}
		m_ButtonCheckBox = new CommonUIButton();
		if ( m_ButtonCheckBox != null ) {
			GameObject obj = CommonFunc.SearchChild( this.gameObject, "Check_Box" );
			GameObject btn = CommonFunc.SearchChild( obj, "Btn_Push" );
			m_ButtonCheckBox.Create( guiCamera, btn, null, obj );
		}
		m_Obj_Check = CommonFunc.SearchChild( this.gameObject, "Check_Mark" );
		// The check mark starts from Data.check, so a row rebuilt from the same Data keeps its
		// checked state.
		CommonFunc.SetActive( m_Obj_Check, m_Data.check );

		//チェックボックス非表示
		if ( !IsCheckable() ) {
			// Rows that IsCheckable rejects lose the checkbox for good; SetCheckBoxActive only
			// toggles the mark, not the box.
			SetActive( this.gameObject, "Check_Box", false );
		}
		//モンスター以外はアイコンを消す
		if ( !IsMonsterData() ) {
			SetActive( this.gameObject, "Soubi_Icon", false );
		}

		//これらのアイコンは非表示
		SetActive( this.gameObject, "MainMonsterIcon", false );
		SetActive( this.gameObject, "Icon_Status", false );

	}

	/// <summary>
	/// モンスターサムネイル作成
	/// </summary>
	public void CreateMonsterThumnail( MonsterInfo info, MonsterThumnailManager monsterThumnailManager )
	{
		// The manager and request number are kept so OnDisable or DeleteRequestMonsterThumnail can
		// release this request later.
		m_MonsterThumnailManager = monsterThumnailManager;
		GameObject basePtl = CommonFunc.SearchChild( this.gameObject, "MonsterBG" );

		m_RequestNo = m_MonsterThumnailManager.Request( basePtl, info.type, info.equip.GetArray() );

		//モンスターBGの描画
		MonsterData monsData = MonsterTbl.Instance.GetData( info.type );
		tk2dSprite bgSp = basePtl.GetComponent<tk2dSprite>();
		// A negative rarity has no background sprite, so the MonsterBG object is hidden instead.
		if ( 0 <= monsData.Rarity ) {	//レア度が-1以下の場合は無視
			bgSp.spriteId = bgSp.GetSpriteIdByName( MonsterPortraitBG.GetSpriteNameRarityGousei( monsData.Rarity ) );
		} else {
			CommonFunc.SetActive( basePtl, false );
		}
	}

	public void SetMonsterEquipIcon( MonsterInfo info )
	{
		// One Icon_0 child per equip slot is shown when that slot's value is above 0; for example
		// {4, 0} shows Icon_00 and hides Icon_01.
		GameObject obj = CommonFunc.SearchChild( this.gameObject, "Soubi_Icon" );
		int[] array = info.equip.GetArray();
		for ( int i = 0 ; i < array.Length ; ++i ) {
			SetActive( obj, "Icon_0" + i, 0 < array[i] );
		}
	}

	/// <summary>
	/// データにあわせてテキストをセットする
	/// </summary>
	private void SetupText(Data data)
	{
		// Runs only once per row because of m_SetupText, so later changes to Data texts or button
		// types are not shown.
		if ( m_SetupText ) {
			return;	// 一度でいい
		}
		// テキストの基本情報をセットする
		if ( 1 < data.Num ) {
			Tk2dUtil.SetText( this.gameObject, "Text_ItemName", data.NameText + " x " + data.Num.ToString() );
		} else {
			Tk2dUtil.SetText( this.gameObject, "Text_ItemName", data.NameText );
		}
		Tk2dUtil.SetText( this.gameObject, "Text_Status01", data.StatusText );
		Tk2dUtil.SetText( this.gameObject, "Text_Status02", data.PriceText );

		// 下のボタンテキストをセットする
		GameObject btn = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green" );
		// None hides the whole Btn_Green object; the switch below does the same for Btn_Green2.
		switch ( data.ButtonType ) {
		case eButtonType.Use:
			Tk2dUtil.SetText( btn, "Text_Btn", CommonUIText.Use() );
			break;
		case eButtonType.Sell:
			Tk2dUtil.SetText( btn, "Text_Btn", CommonUIText.Sell() );
			break;
		case eButtonType.Select:
			Tk2dUtil.SetText( btn, "Text_Btn", CommonUIText.Select() );
			break;
		case eButtonType.None:
			CommonFunc.SetActive( btn, false );
			break;
		}

		// 上のボタンテキストをセットする
		GameObject btn2 = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green2" );
		switch ( data.ButtonType2 ) {
		case eButtonType.Use:
			Tk2dUtil.SetText( btn2, "Text_Btn", CommonUIText.Use() );
			break;
		case eButtonType.Sell:
			Tk2dUtil.SetText( btn2, "Text_Btn", CommonUIText.Sell() );
			break;
		case eButtonType.Select:
			Tk2dUtil.SetText( btn2, "Text_Btn", CommonUIText.Select() );
			break;
		case eButtonType.None:
			CommonFunc.SetActive( btn2, false );
			break;
		}

		m_SetupText = true;
	}

	/// <summary>
	/// 表示範囲に合わせて表示を切り替える
	/// </summary>
	private void SetActiveDispRange( bool flag )
	{
		// 工事中の表記を非表示
		SetActive( this.gameObject, "Base_Kaihatsu", false );
		// NEWアイコンを非表示
		SetActive( this.gameObject, "Icon_New", false );
		// 育成中表示
		SetActive( this.gameObject, "Base_MonsterBuddy", m_Data.IsBuddy && flag );
		// The buddy label text is written on every call, whether or not the label is shown.
		Tk2dUtil.SetText( this.gameObject, "Base_MonsterBuddy", AllText.GetString( AllText.ShopCraftAssigned ) );
		// 各テキスト
		SetActive( this.gameObject, "Text_ItemName", flag );
		SetActive( this.gameObject, "Text_Status01", flag );
		SetActive( this.gameObject, "Text_Status02", flag );

		SetActive( this.gameObject, "GouseiWindow04_02", flag );

		// アイコン
		SetActive( this.gameObject, "Icon_MonsterSozai01", flag );

		// 下地
		SetActive( this.gameObject, "WindowB_Base01", flag );

		// ロック作成
		GameObject btn_lock = CommonFunc.SearchChildAndActive( this.gameObject, "Btn_Key", flag && m_EnableLockBtn );

		// Btn_Green
		if ( m_ButtonLock == null || m_ButtonLock.IsEnable() ) {
			// Btn_Green is only touched while there is no lock button or it is enabled, so the
			// button hidden after a lock press stays hidden until Refresh re-enables the lock
			// button. Select rows always follow flag; other rows are shown only if IsUseEnableItem
			// allows it.
			GameObject btn = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green" );
			SetActive( btn, "Text_Btn", flag );
			if ( m_Data.ButtonType == eButtonType.Select ) {
				SetActive( btn, "Btn_Green", flag );
			} else {
				bool button_enable = IsUseEnableItem();
				SetActive( btn, "Btn_Green", button_enable && flag );
			}
		}
		// 工事中表示
		SetActive( this.gameObject, "Base_Kaihatsu", flag && m_Data.IsCraft );

		// The lock push part is shown only for unlocked rows that are in range and allowed a lock
		// button.
		CommonFunc.SearchChildAndActive( btn_lock, "Btn_Push", !m_Data.IsLock && flag && m_EnableLockBtn );
	}

	/// <summary>
	/// ボタンを有効にできるアイテムか
	/// </summary>
	private bool IsUseEnableItem()
	{
		// Locked and craft rows are never usable and monsters always are. Items whose ItemType is
		// not 2 are usable; for ItemType 2 the listed Other types are not. For example, a Horn
		// item with ItemType 2 returns false.
		if ( m_Data.IsLock ) {
			return false;
		}
		if ( m_Data.IsCraft ) {
			return false;
		}
		if ( m_Data.m_ItemData == null ) {
			return true;
		}
		bool enable = true;
		ItemData item_data = m_Data.m_ItemData;
		if ( item_data.Base.ItemType != 2 ) {
			return true;
		}
		switch ( (ItemOther.eType)item_data.Other.Type ) {
		case ItemOther.eType.Horn:
		case ItemOther.eType.RecoverSortiePoint:
		case ItemOther.eType.RecoverMonsterHP:
		case ItemOther.eType.RecoverActPoint:
		case ItemOther.eType.SummonTicket:
		case ItemOther.eType.ContinueStone:
			enable = false;
			break;
		}
		return enable;
	}
	
	/// <summary>
	/// Disableの時にテクスチャdllCountを減らすための処理
	/// </summary>
	private void OnDisable()
	{
		// Releases the thumbnail request when the row is disabled and resets m_RequestNo to -1, so
		// the same request is not released a second time by DeleteRequestMonsterThumnail.
		if ( 0 <= m_RequestNo ) {
			m_MonsterThumnailManager.DeleteRequest( m_RequestNo );
			m_RequestNo = -1;
		}
	}

	/// <summary>
	/// モンスターサムネイルのリクエストを破棄する
	/// </summary>
	public void DeleteRequestMonsterThumnail()
	{
		if ( 0 <= m_RequestNo ) {
			m_MonsterThumnailManager.DeleteRequest( m_RequestNo );
			m_RequestNo = -1;
		}
	}

	/// <summary>
	/// 選択可能かをセットする
	/// </summary>
	public void SetSelectEnable(bool flag)
	{
		// While false, every button still runs Exec, but no press is reported.
		m_SelectEnable = flag;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Button handling runs first each frame. After that, a pending m_SwapParentCount counts
		// down by one per frame; at zero the row either goes back under m_Parent at m_RelPos and
		// destroys the dummy, or destroys itself when there is no dummy.
		UpdateButton();
		// 親を変更する
		if ( 0 < m_SwapParentCount ) {
			--m_SwapParentCount;
			if ( m_SwapParentCount == 0 ) {
				if ( m_DummyObj != null ) {
					// 現地に戻して消しましょう
					this.transform.parent = m_Parent;
					this.transform.localPosition = m_RelPos;
					Destroy( m_DummyObj );
					m_DummyObj = null;
				} else {
					// もとからない場合は、こっちが移動して終了
					Destroy( this.gameObject );
				}
			}
		}
	}

	/// <summary>
	/// Updateボタンの動作
	/// </summary>
	private void UpdateButton() {
		// Visibility is switched only when the in-range state changes, and an out-of-range row
		// returns before any button handling, so off-screen rows take no input.
		if ( CheckDispRange() ) {
			if ( !m_Active ) {
				SetupText( m_Data );
				SetActiveDispRange( true );
			}
			m_Active = true;
		} else {
			if ( m_Active ) {
				SetActiveDispRange( false );
				m_Active = false;
			}
			return;
		}

		// ボタン処理
		UpdateButtonMain();

		// ロックボタン
		UpdateButtonLock();
	}

	private void UpdateButtonMain()
	{
		// メインボタン
		if ( m_ButtonMain != null && m_Data.ButtonType != eButtonType.None ) {
			switch ( m_Data.ButtonType ) {
			case eButtonType.Sell:
				UpdateButtonSell( ref m_ButtonMain );
				break;
			case eButtonType.Use:
				UpdateButtonUse( ref m_ButtonMain );
				break;
			case eButtonType.Select:
				UpdateButtonSelect( ref m_ButtonMain );
				break;
			}
		}

		// ボタン2
		if ( m_ButtonMain2 != null && m_Data.ButtonType2 != eButtonType.None ) {
			switch ( m_Data.ButtonType2 ) {
			case eButtonType.Sell:
				UpdateButtonSell( ref m_ButtonMain2 );
				break;
			case eButtonType.Use:
				UpdateButtonUse( ref m_ButtonMain2 );
				break;
			case eButtonType.Select:
				UpdateButtonSelect( ref m_ButtonMain2 );
				break;
			}
		}

		m_ButtonCheckBox.Exec( Time.deltaTime );
		// The checkbox is polled on every in-range frame; a hit sends SelectStorageItem_ID to the
		// grandparent, which must have a method by that name.
		if ( m_SelectEnable ) {
			if ( m_ButtonCheckBox.HitCheck( false ) ) {
				(transform.parent.parent).SendMessage( "SelectStorageItem_ID", m_Data.DataID );
			}
		}
	}

	/// <summary>
	/// 売却ボタンの更新
	/// </summary>
	private void UpdateButtonSell( ref CommonUIButton btn )
	{
		// Locked and craft rows skip Exec as well as the hit check, so their sell button does not
		// react at all.
		if ( m_Data.IsLock ) {
			return;
		}
		if ( m_Data.IsCraft ) {
			return;
		}
		btn.Exec( Time.deltaTime );
		if ( m_SelectEnable ) {
			if ( btn.HitCheck( false ) ) {
				if ( !m_Data.Stack ) {
					(transform.parent.parent).SendMessage( "SellStorageSelectItem", m_Data.DataID );
				} else {
					// The stack message carries the item ID and Num; for example {ItemID, 5} asks
					// to sell five. This reads m_ItemData.Base, so stack rows need item data.
					int[] info = new int[] { m_Data.m_ItemData.Base.ItemID, m_Data.Num };
					(transform.parent.parent).SendMessage( "SellStorageItemStack", info );
				}
			}
		}
	}

	/// <summary>
	/// 使用ボタンの更新
	/// </summary>
	private void UpdateButtonUse( ref CommonUIButton btn )
	{
		// Use presses are not blocked by lock or craft state, unlike Sell.
		btn.Exec( Time.deltaTime );
		if ( m_SelectEnable ) {
			if ( btn.HitCheck( false ) ) {
				(transform.parent.parent).SendMessage( "UseStorageSelectItem", m_Data.DataID );
			}
		}
	}

	/// <summary>
	/// 選択ボタンの更新
	/// </summary>
	private void UpdateButtonSelect( ref CommonUIButton btn )
	{
		// Sends the monster's DataID as SelectMonster.
		btn.Exec( Time.deltaTime );
		if ( m_SelectEnable ) {
			if ( btn.HitCheck( false ) ) {
				(transform.parent.parent).SendMessage( "SelectMonster", m_Data.DataID );
			}
		}
	}

	/// <summary>
	/// ロックボタンの更新処理
	/// </summary>
	private void UpdateButtonLock()
	{
		// A lock press disables the lock button, hides Sell and the checkbox, and makes the lock
		// sprites transparent before asking the grandparent to invert the lock. Refresh is what
		// makes the lock button usable and visible again.
		if ( m_ButtonLock == null ) {
			return;
		}
		m_ButtonLock.Exec( Time.deltaTime );
		if ( m_SelectEnable ) {
			if ( m_ButtonLock.HitCheck( false ) ) {
				m_ButtonLock.Disable();
				if ( m_Data.ButtonType == eButtonType.Sell ) {
					SetActive( this.gameObject, "Btn_Green", false );
				}
				SetActive( this.gameObject, "Check_Box", false );
				SetLockButtonVisible( false );
				(transform.parent.parent).SendMessage( "InvertLockStorageSelectItem", m_Data.DataID );
			}
		}
	}

	/// <summary>
	/// リフレッシュ
	/// </summary>
	public void Refresh( Camera guiCamera )
	{
		// Rebuilds the lock button from the current Data, which is the same object given to Init,
		// so a caller's change to IsLock takes effect here.
		CreateLockButton( guiCamera, m_Data.IsLockDisable );
	}
	

	private void SetActive( GameObject obj, string child_name, bool flag )
	{
		// A missing child is ignored; a found child is switched together with all of its children.
		GameObject child = CommonFunc.SearchChildNameStrict( obj, child_name );
		if ( null == child ) {
			return;
		}
		CommonFunc.SetActiveRecursively( child, flag );
	}

	private void SetIcon( GameObject obj, eIcon icon )
	{
		GameObject child = CommonFunc.SearchChild( obj, "Icon_MonsterSozai01" );
		if ( null == child ) {
			return;
		}
		tk2dSprite sp = child.GetComponent<tk2dSprite>();
		if ( null == sp ) {
			return;
		}
		// The small category icon comes from s_IconSpriteName through the eIcon value.
		sp.spriteId = sp.GetSpriteIdByName( GetIconSpriteName( icon ) );
	}

	private void SetBigIcon( GameObject obj , Data data )
	{
		// Rows without item data (monsters) hide Icon_Item and keep MonsterBG for the thumbnail.
		if ( data.m_ItemData != null ) {
			SetBigIconItem( obj, data.m_ItemData );
		} else {
			GameObject child = CommonFunc.SearchChild( obj, "Icon_Item" );
			if ( null != child ) {
				CommonFunc.SetActiveRecursively( child, false );
			}
		}
	}

	private void SetBigIconItem(GameObject obj , ItemData item_data)
	{
		// 画像差し込め
		GameObject child = CommonFunc.SearchChild( obj, "Icon_Item" );
		if ( null == child ) {
			return;
		}
		tk2dSprite sp = child.GetComponent<tk2dSprite>();
		if ( null == sp ) {
			return;
		}
		// モンスター非表示
		GameObject child2 = CommonFunc.SearchChild( obj, "MonsterBG" );
		if ( null != child2 ) {
			CommonFunc.SetActiveRecursively( child2, false );
		}

		// The first part present wins, in the order Material, Equip, Other, Food; an item with
		// none of them hides Icon_Item.
		if ( item_data.Material != null ) {	//素材アイテムの場合
			SetBigIconItemMaterial( sp, item_data );
		} else if ( item_data.Equip != null ) {	//装備アイテムの場合
			SetBigIconItemKit( obj, sp, item_data );
		} else if ( item_data.Other != null ) {	//その他アイテムの場合
			SetBigIconItemUseItem( obj, sp, item_data );
		} else if ( item_data.Food != null ) {	//食材アイテムの場合
			SetBigIconItemFood( obj, sp, item_data );
		} else {	//ハズレ
			CommonFunc.SetActiveRecursively( child, false );   // 非表示
		}
	}

	/// <summary>
	/// アイテム表示：素材アイテム
	/// </summary>
	private void SetBigIconItemMaterial( tk2dSprite sprite, ItemData item_data )
	{
		//アイコンのスプライト名の取得
		string sprite_name = TansakuUtil.CreateItemIconName_s( item_data );
		sprite.spriteId = sprite.GetSpriteIdByName( sprite_name );
	}

	/// <summary>
	/// アイテム表示：その他アイテム
	/// </summary>
	private void SetBigIconItemUseItem( GameObject obj, tk2dSprite sprite, ItemData item_data )
	{
		GameObject child = CommonFunc.SearchChild( obj, "GouseiWindow04_02" );
		if ( null == child ) {
			return;
		}
		tk2dSprite item_sprite = null;
		// GrowthMaterial looks up its sprite ID in Icon_Item's own collection; every other type
		// uses the GouseiWindow04_02 sprite's collection, which is then applied to Icon_Item.
		switch ( (ItemOther.eType)item_data.Other.Type ) {
		case ItemOther.eType.GrowthMaterial:
			item_sprite = sprite;
			break;
		default:
			item_sprite = child.GetComponent<tk2dSprite>();
			break;
		}

		if ( null == item_sprite ) {
			return;
		}
		//settingSpritIDを取得
		int itemSpriteid = StorageUtil.GetOtherItemSpriteId( item_sprite, item_data.Other );
		//IDをセットする
		sprite.SetSprite( item_sprite.Collection, itemSpriteid );
	}

	/// <summary>
	/// アイテム表示：キットアイテム
	/// </summary>
	private void SetBigIconItemKit( GameObject obj, tk2dSprite sprite, ItemData item_data )
	{
		GameObject child = CommonFunc.SearchChild( obj, "GouseiWindow04_02" );
		if ( null == child ) {
			return;
		}
		// The equip sprite ID is resolved against the GouseiWindow04_02 collection and then set on
		// Icon_Item.
		tk2dSprite item_sprite = child.GetComponent<tk2dSprite>();
		if ( null == item_sprite ) {
			return;
		}
		//settingSpritIDを取得
		int itemSpriteid = StorageUtil.GetEquipItemSpriteId( item_sprite, item_data.Equip );
		//IDをセットする
		sprite.SetSprite( item_sprite.Collection, itemSpriteid );
	}

	/// <summary>
	/// アイテム表示：食材アイテム
	/// </summary>
	private void SetBigIconItemFood( GameObject obj, tk2dSprite sprite, ItemData item_data )
	{
		GameObject child = CommonFunc.SearchChild( obj, "GouseiWindow04_02" );
		if ( null == child ) {
			return;
		}
		// Same pattern as kits, using the Food part for the lookup.
		tk2dSprite item_sprite = child.GetComponent<tk2dSprite>();
		if ( null == item_sprite ) {
			return;
		}
		//settingSpritIDを取得
		int itemSpriteid = StorageUtil.GetFoodItemSpriteId( item_sprite, item_data.Food );
		//IDをセットする
		sprite.SetSprite( item_sprite.Collection, itemSpriteid );
	}


	private string GetIconSpriteName( eIcon icon )
	{
		// The cast is used directly as an array index, so icon must be between 0 and 13.
		return s_IconSpriteName[(int)icon];
	}

	/// <summary>
	/// ロックボタンの作成
	/// </summary>
	private void CreateLockButton(Camera guiCamera, bool disable)
	{
		// A disabled lock hides Btn_Key and clears m_EnableLockBtn, which SetActiveDispRange then
		// uses to keep the key hidden.
		if (disable) {
			m_EnableLockBtn = false;
			SetActive(this.gameObject, "Btn_Key", false);
			return;
		}
		GameObject btn = CommonFunc.SearchChild( this.gameObject, "Btn_Key" );
		GameObject push = CommonFunc.SearchChild( btn, "Btn_Push" );
		// On the first call, Btn_Push is moved up beside Btn_Key and renamed Btn_KeyPush, so later
		// calls from Refresh no longer find it under Btn_Key and fall back to the new name.
		if ( push == null ) {
			push = CommonFunc.SearchChild( this.gameObject, "Btn_KeyPush" );
		} else {
			// 名前を修正
			push.transform.parent = btn.transform.parent;
			push.name = "Btn_KeyPush";
		}
		// The first call creates the button; later calls restore the sprites' alpha and re-enable
		// it after a lock press.
		if ( m_ButtonLock == null ) {
			m_ButtonLock = new CommonUIButton();
		} else {
			SetLockButtonVisible(true);
			m_ButtonLock.Enable();
		}
		if ( m_ButtonLock == null ) {
			return;
		}

		// 一枚上に上げる
		Vector3 pos = push.transform.position;
		// Each call moves the push sprite 0.01 lower in world z, which the code uses to place it
		// one layer above Btn_Key.
		pos.z -= 0.01f;
		push.transform.position = pos;

		// ボタンの作成
		if ( m_Data.IsLock ) {
			// The order of the two objects given to Create is swapped between locked and unlocked
			// rows.
			m_ButtonLock.Create( guiCamera, btn, null, push );
		} else {
			m_ButtonLock.Create( guiCamera, push, null, btn );
		}
		m_ButtonLock.PushSE = eCommonSE.Max;	// 専用
	}

	private bool CheckDispRange()
	{
		// Only a world y strictly between -1.5 and 1.0 is in range; for example y 0.2 is shown,
		// while y 1.0 or -1.5 is hidden.
		float posy = transform.position.y;
		// y座標1.0f ～ -1.5fの範囲を描画する
		return ((1.0f > posy) && (-1.5f < posy));
	}

	private void SetLockButtonVisible( bool visible )
	{
		// Only the sprites' alpha changes; Btn_Key and its Btn_Push stay active while hidden.
		int alpha = (visible) ? 255 : 0;

		GameObject push = CommonFunc.SearchChild( this.gameObject, "Btn_Key" );
		GameObject btn = CommonFunc.SearchChild( push, "Btn_Push" );
		if ( push != null ) {
			tk2dSprite push_sprite = push.GetComponent<tk2dSprite>();
			Color col = push_sprite.color;
			col.a = alpha;
			push_sprite.color = col;
		}

		if ( btn != null ) {
			tk2dSprite btn_sprite = btn.GetComponent<tk2dSprite>();
			Color col = btn_sprite.color;
			col.a = alpha;
			btn_sprite.color = col;
		}
	}
}
