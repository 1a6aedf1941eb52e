/*
 * Runs the in-game item shop screen as a state machine driven from Update. It downloads the shop
 * contents list, fetches the user's items, builds category tabs and a grid of item buttons, and
 * then takes a selection through a detail window, an optional event confirmation, a buy request,
 * and a result or error dialog. m_BuyItemID passes the selection between these steps: an item
 * button callback sets it, the selection state reacts to it, and cancelling or leaving Buy resets
 * it to -1. After a completed purchase, the screen either reloads the level (when the detail
 * window asked for a re-download) or refreshes the user items and returns to the list. Home/back
 * buttons, a coin button and a sound manager loaded from an asset bundle run alongside the states.
 */
using System;
using UnityEngine;

// アイテムショップ
public class ItemShop : StateBehaviour
{
  public GUISkin GuiSkin;
  public Camera GuiCamera;
  public GameObject UIPrefab;
  public GameObject ItemButtonPrefab;
  public GameObject[] ButtonUIPrefab;
  public GameObject HomeButtonPrefab;
  public GameObject MsgWindowPrefab;
  public ItemShopInfoWindow ItemInfoWindowPrefab = null;
	
	public MobageCoinButton CoinButtonPrefab = null;

  private AppWebShop m_AppWebShop;
  private AppWeb m_AppWebInfo;
  private AppWebUserItem m_AppWebUserItem;

  /// <summary>
  /// Quantity copied from the detail window when the player decides; sent with the buy request.
  /// </summary>
  private int m_BuyNum = 0; // 購入数

  /// <summary>
  /// Shop item id picked from the list, or -1 when nothing is selected. While it is 0 or more,
  /// CallbackSelectItem ignores further presses, so it also locks the list during the detail and
  /// purchase states.
  /// </summary>
  private int m_BuyItemID = -1;

  // 0:通常, 1:特殊
  public enum Category
  {
    Regular = 0,
    Special,
    Max
  }
  /// <summary>
  /// Current tab. It indexes BG_SPRITE_NAME, CATEGORY_BUTTON_NAME, LabelName and m_CategoryBtn,
  /// which all hold Category.Max (2) entries. It is also compared with each table entry's category
  /// when the list is filled.
  /// </summary>
  private int m_Category = 0;

  /// <summary>
  /// Sprite names indexed by a shop entry's icon_id when ItemShopButton sets a button's icon, so
  /// icon_id must stay within 0..10.
  /// </summary>
  public static string[] IconNameTbl =
    new string[] { 
      "Btn_HP",
      "Btn_Active",
      "Btn_BattleERK",
      "Btn_Tsunobue_Big",
      "Btn_TsunobueSuper_Big",
      "Btn_Tsunobue_Set",
      "Btn_Hukkatsu",
      "Btn_Souko+5",
      "Btn_Friend+5",
      "Btn_Event_Horu",
	    "Btn_daily_ticket",
    };
  
  /// <summary>
  /// Set from the selected table entry in InitState_InfoWindow. When true, the purchase goes
  /// through EventItemConfirm, which shows m_EventPeriod as its yes/no message.
  /// </summary>
  private bool m_IsEventItem;
  private string m_EventPeriod;

  private GameObject m_UIObj;
  private GameObject m_ItemBtnRoot;
  private CommonHomeButton			m_HomeBtn;
	
	private MobageCoinButton m_CoinBtn = null;
	
  private ItemShopInfoWindow m_InfoWindow = null;
  private MobageLegalButton m_LegalBtn;
	
  /// <summary>
  /// m_BuyConfirmMes and m_IsNeedReDownload are copied from the detail window on decide and used by
  /// BuyConfirm. m_Reload makes the level reload request fire only once.
  /// </summary>
  private string m_BuyConfirmMes;
  private bool m_IsNeedReDownload;
  private bool m_Reload;

  private CommonUIButton[] m_CategoryBtn = new CommonUIButton[(int)Category.Max];
  private string[] LabelName = new string[]{
    AllText.GetString( AllText.ShopCategoryRegular ), 
    AllText.GetString( AllText.ShopCategorySpecial ), 
  };

  // 状態ID
  private enum State
  {
    ListDownload = 0,
    UpdateInfo,
    SelectContents,
    InfoWindow,
    EventItemConfirm,
    Buy,
    BuyConfirm,
    Error,
  }

  /// <summary>
  /// Category to show the next time the shop opens; other code sets it through openCategory.
  /// ExecState_ListDownload reads it once and resets it to Regular, so a request applies to a
  /// single opening.
  /// </summary>
  private static int s_OpenCategory = (int)Category.Regular;
  public static Category openCategory {
    get { return (Category)s_OpenCategory; }
    set { s_OpenCategory = (int)value; }
  }

  private static string[] BG_SPRITE_NAME = new string[]{
    "Base_Normal",
    "Base_Special",
  };
	
  private static string[] CATEGORY_BUTTON_NAME = new string[]{
    "Btn_01",
    "Btn_02",
  };

	private SoundManager m_Snd = null;

	private enum Sound : int
	{
		Buy,
	}
	
	/// <summary>
	/// Asset bundle load handle for the sound manager, or -1 when no load is pending; Update polls
	/// it.
	/// </summary>
	private int	m_SoundManagerLoadID = -1;
	
  // 初期化
  void Start()
  {
    // 状態遷移
    SetStateFuncs(new StateFuncs[]{
      // download list
      new StateFuncs((int)State.ListDownload,   InitState_ListDownload,   ExecState_ListDownload, ExitState_ListDownload),
      // update info
      new StateFuncs((int)State.UpdateInfo,     InitState_UpdateInfo,    ExecState_UpdateInfo, ExitState_UpdateInfo),
      // select
      new StateFuncs((int)State.SelectContents, InitState_SelectContents,ExecState_SelectContents, ExitState_SelectContents),
      // detail
      new StateFuncs((int)State.InfoWindow,     InitState_InfoWindow,    ExecState_InfoWindow, ExitState_InfoWindow),
      // event confirm
      new StateFuncs((int)State.EventItemConfirm, InitState_EventItemConfirm, ExecState_EventItemConfirm, ExitState_EventItemConfirm),
      // buy
      new StateFuncs((int)State.Buy,            InitState_Buy,           ExecState_Buy, ExitState_Buy),
      // buy confirm
      new StateFuncs((int)State.BuyConfirm,     InitState_BuyConfirm,    ExecState_BuyConfirm, ExitState_BuyConfirm),
      // error
      new StateFuncs((int)State.Error,          InitState_Error,         ExecState_Error, ExitState_Error),
    }, (int)State.ListDownload);

    {
      // The home button is created with both home and back, and UpdateHomeButton reads its presses
      // every frame.
      GameObject obj = Instantiate(HomeButtonPrefab) as GameObject;
      if(obj)
      {
			  m_HomeBtn = obj.GetComponent<CommonHomeButton>();
			
			  m_HomeBtn.Create( CommonHomeButton.eType.HomeAndBackButton, GuiCamera );
			}
		}
		
		
		
		m_CoinBtn = Instantiate( CoinButtonPrefab ) as MobageCoinButton;
		if( null != m_CoinBtn )
		{
			m_CoinBtn.Show( GuiCamera, Screen.height * 0.003125f, Screen.width * 0.3265625f, 0.0f );
		}
	
		string	sm_path = "Sound/Shop/SoundManagerShop.asb";
		
		// Only queues the sound bundle; Update polls the returned ID rather than waiting here.
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData( sm_path, true );
  }

  // 更新
  void Update()
  {
		// SoundManagerロード待ち
		if( 0 <= m_SoundManagerLoadID )
		{
			// Polled each frame until the bundle's prefab is available. The sound manager is then
			// instantiated, initialised, fully loaded and BGM 0 started.
			GameObject	prefab = AssetBundleManager_Local.instance.GetPrefab( m_SoundManagerLoadID );
			if( prefab != null )
			{				
				GameObject	go_title = (GameObject)Instantiate(prefab);
				if (go_title != null)
				{
					this.m_Snd = (SoundManager)go_title.GetComponent<SoundManager>();
					
					if(m_Snd!=null)
					{
						m_Snd.Init();
						
						m_Snd.LoadAll();
						
						m_Snd.PlayBGM( 0, 0 );
					}
				}
			
				// Cleared even if instantiation or the component lookup failed, so the prefab is
				// instantiated at most once.
				m_SoundManagerLoadID = -1;
			}
		}
			
    // HomeButton
    UpdateHomeButton();

    // 状態遷移
    UpdateState();
  }

  // HomeButton更新
  void UpdateHomeButton()
  {
	if(null == m_HomeBtn)
	{
		return;
	}
	
	m_HomeBtn.InputCheck();
	
	// Home and back both start a fading level load and dismiss the coin button; back goes to the
	// level returned by BMApplication.GetPrevLevelName.
	if( m_HomeBtn.isPushHome )	
	{
	    BMApplication.FadeoutLoadLevel("HomeMain", GuiCamera);	
		
		if ( m_CoinBtn )
		{
			m_CoinBtn.Dismiss();
		}
	}
	else if ( m_HomeBtn.isPushBack )
	{
		BMApplication.FadeoutLoadLevel( BMApplication.GetPrevLevelName(), GuiCamera);
		
		if ( m_CoinBtn )
		{
			m_CoinBtn.Dismiss();
		}
	}
  }

  //----------[begin]状態遷移----------//

  // 状態に入った時の初期化
  void InitState_ListDownload()
  {
    // Each request gets its own AppWebShop component, which the state's exit handler destroys
    // again.
    m_AppWebShop = gameObject.AddComponent<AppWebShop>();
    if (null == m_AppWebShop) return;
    // リストを取得
    m_AppWebShop.RequestContentsGetList();
  }
  // すること
  void ExecState_ListDownload()
  {
    // A failed list download sends the player straight back to HomeMain without showing a dialog.
    if (m_AppWebShop.IsError())
    {
      BMApplication.LoadLevel("HomeMain"); // ホームに戻る
      return;
    }

    if (m_AppWebShop.IsDone())
    {
      m_Category = s_OpenCategory;
      s_OpenCategory = (int)Category.Regular;

      {
        // UI配置
        m_UIObj = Instantiate(UIPrefab) as GameObject;
        if (m_UIObj)
        {
          // 親からセットする
          m_UIObj.transform.parent = this.transform;
          
          Tk2dUtil.SetText(m_UIObj, "Text_Midashi", AllText.GetString( AllText.ShopTitle ) );
          
          // The three fixed shop buttons in the UI prefab are hidden; the list is built from
          // ItemShopButton instances instead.
          CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Btn_Shop01"),  false);
          CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Btn_Shop02"),  false);
          CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Btn_Shop03"),  false);
          
          // 背景切り替え
          tk2dSprite _sp = CommonFunc.SearchChild(m_UIObj, "Base_Btn").GetComponent<tk2dSprite>();
          if (null != _sp)
          {
            // The background is set to the special variant here. CreateCategoryMenu replaces it
            // with the sprite for m_Category once SelectContents is entered.
            _sp.spriteId = _sp.GetSpriteIdByName(BG_SPRITE_NAME[1]);
          }
          
          CreateLegalButton(CommonFunc.SearchChild(m_UIObj, "Btn_Tokusyouhou"));
        }
      }
      ChangeState((int)State.UpdateInfo);
    }
  }
  // 状態を出る時の処理
  void ExitState_ListDownload()
  {
    // for GC
    Destroy(m_AppWebShop);
  }

  // 状態に入った時の初期化
  void InitState_UpdateInfo()
  {
    // Entered after the list download and after each purchase that does not reload. The previous
    // user item request and the item button root are destroyed, so the item counts given to the
    // detail window are fetched again.
    if (m_AppWebUserItem)
    {
      // ユーザーアイテムが残っていたら破棄
      Destroy(m_AppWebUserItem);
    }
    m_AppWebUserItem = gameObject.AddComponent<AppWebUserItem>();
    m_AppWebUserItem.GetUserItem();

    // 既にUIボタンがある場合は破棄
    if (m_ItemBtnRoot)
    {
      Destroy(m_ItemBtnRoot);
    }
  }
  // すること
  void ExecState_UpdateInfo()
  {
    // Waits for IsDone only; no error branch is taken here.
    if (m_AppWebUserItem.IsDone())
    {
      ChangeState((int)State.SelectContents);
    }
  }
  // 状態を出る時の処理
  void ExitState_UpdateInfo()
  {
    // for GC
    Destroy(m_AppWebShop);
  }
	
	
  // 状態に入った時の初期化
  void InitState_SelectContents()
  {
    // Rebuilds the tabs and the item grid. The broadcast that follows then unpauses every
    // ItemShopButton under the new root, including on return from the detail window or an error.
    CreateCategoryMenu(m_Category);
    
    //-------- リストボタンのPauseを解除 --------//
    m_ItemBtnRoot.BroadcastMessage("SetPause", false);
  }

  // すること
  void ExecState_SelectContents()
  {
    // Set by CallbackSelectItem from a pressed item button; entering InfoWindow pauses the list.
    if (0 <= m_BuyItemID)
    {
      ChangeState((int)State.InfoWindow);
    }
    
    // カテゴリ切り替え
    for (int i = 0; i < (int)Category.Max; ++i)
    {
      // Each tab is updated every frame. Pressing any tab, even the current one, rebuilds the
      // whole menu for that category.
      m_CategoryBtn[i].Exec(Time.deltaTime);
      if (m_CategoryBtn[i].HitCheck(true))
      {
        m_Category = i;
        CreateCategoryMenu(m_Category);
      }
    }
  }
  // 状態を出る時の処理
  void ExitState_SelectContents()
  {
  }
	
	
  // 状態に入った時の初期化
  void InitState_InfoWindow()
  {
    m_IsEventItem = false;
    m_EventPeriod = string.Empty;
    
    //-------- リストボタンのPauseをセット --------//
    m_ItemBtnRoot.BroadcastMessage("SetPause", true);
    
    m_InfoWindow = Instantiate(ItemInfoWindowPrefab) as ItemShopInfoWindow;
    m_InfoWindow.transform.parent = this.transform;
    // Linear search for the selected id; the first matching entry fills the window and sets the
    // event flag and period.
    for (int i = 0; i < ShopContentsTbl.tbl.Length; ++i)
    {
      if (ShopContentsTbl.tbl[i].id == m_BuyItemID)
      {
        m_IsEventItem = (0 != ShopContentsTbl.tbl[i].event_item);
        m_EventPeriod = ShopContentsTbl.tbl[i].event_period;
        m_InfoWindow.Create(GuiCamera,
                            ShopContentsTbl.tbl[i],
                            m_AppWebUserItem.itemList);
        break;
      }
    }
  }
  // すること
  void ExecState_InfoWindow()
  {
    // Cancel clears the selection so the list accepts presses again.
    if (m_InfoWindow.isCancel)
    {
      m_BuyItemID = -1;
      ChangeState((int)State.SelectContents);
    }
    else if (m_InfoWindow.isDecide)
    {
      m_BuyNum = m_InfoWindow.Num;
      m_BuyConfirmMes = m_InfoWindow.buyConfirmMes;
      m_IsNeedReDownload = m_InfoWindow.isNeedReDownload;
      if (m_IsEventItem)
      {
        ChangeState((int)State.EventItemConfirm);
      }
      else
      {
        ChangeState((int)State.Buy);
      }
    }
  }
  // 状態を出る時の処理
  void ExitState_InfoWindow()
  {
    Destroy(m_InfoWindow.gameObject);
  }
	

  // 状態に入った時の初期化
  void InitState_EventItemConfirm()
  {
    string mes = m_EventPeriod;
    WindowManage.SetText_YesNo( mes, GuiCamera, false );
    WindowManage.ReqOpen();
		
	}
  // すること
  void ExecState_EventItemConfirm()
  {
    // 0 continues to the purchase; 1 returns to a freshly created detail window with the same
    // selection. Any other value keeps waiting.
    int ret = WindowManage.CheckBtnOn();

    switch (ret)
    {
      case 0:
        ChangeState((int)State.Buy);
        break;
      case 1:
        ChangeState((int)State.InfoWindow);
        break;
    }
  }
  // 状態を出る時の処理
  void ExitState_EventItemConfirm()
  {
    WindowManage.ReqClose();
  }
	
	
  // 状態に入った時の初期化
  void InitState_Buy()
  {
    // Sends the id and quantity; the spinner stays on until ExitState_Buy.
    m_AppWebShop = gameObject.AddComponent<AppWebShop>();
    if (null == m_AppWebShop) return;
    // 購入
    m_AppWebShop.RequestBuy(m_BuyItemID, m_BuyNum);

    CircleIndicator.SetEnable(true);
  }
  // すること
  void ExecState_Buy()
  {
    if (m_AppWebShop.IsDone())
    {
      // A purchase error code goes to the Error dialog, any other error returns to the list
      // without a message, and success shows the confirmation.
      if (MobagePurchase.IsPurchaseError(m_AppWebShop.errorCode))
      {
        // エラー
        ChangeState((int)State.Error);
      }
      else if (m_AppWebShop.IsError())
      {
        // アイテムリストに戻る
        ChangeState((int)State.SelectContents);
      }
      else
      {
        ChangeState((int)State.BuyConfirm);
      }
    }
  }
  // 状態を出る時の処理
  void ExitState_Buy()
  {
    CircleIndicator.SetEnable(false);
    // The selection is cleared on every exit from Buy, success or failure, which unlocks the list
    // buttons.
    m_BuyItemID = -1;
    // for GC
    Destroy(m_AppWebShop);
  }
	

  // 状態に入った時の初期化
  void InitState_BuyConfirm()
  {
    m_Reload = false;
    WindowManage.SetText_OK(m_BuyConfirmMes, GuiCamera, false);
    WindowManage.ReqOpen();
		
		if( m_Snd )
		{
			// Sound effect index 1 is played when the purchase succeeds.
			m_Snd.PlaySE(1, 0);
		}
		
		m_CoinBtn.Reflesh();
	}
  // すること
  void ExecState_BuyConfirm()
  {
    // Any button index closes the confirmation. With m_IsNeedReDownload set, the level reload is
    // requested only once: this state keeps running each frame during the fade, and m_Reload
    // guards against repeats. Otherwise the user items are fetched again.
    if (0 <= WindowManage.CheckBtnOn())
    {
      if (m_IsNeedReDownload)
      {
        if (!m_Reload)
        {
	          // 再起動
	          BMApplication.FadeoutReloadLevel( GuiCamera );
	          m_Reload = true;
        }
      }
      else
      {
        ChangeState((int)State.UpdateInfo);
      }
    }
  }
  // 状態を出る時の処理
  void ExitState_BuyConfirm()
  {
    WindowManage.ReqClose();
  }
	

  // 状態に入った時の初期化
  void InitState_Error()
  {
    // The message is chosen from the error code of the buy request.
    string mes = MobagePurchase.GetPurchaseErrorMsg(m_AppWebShop.errorCode);
    WindowManage.SetText_OK(mes, GuiCamera, true);
    WindowManage.ReqOpen();
  }
  // すること
  void ExecState_Error()
  {
    // アイテムリストに戻る
    if (0 <= WindowManage.CheckBtnOn()) ChangeState((int)State.SelectContents);
  }
  // 状態を出る時の処理
  void ExitState_Error()
  {
    WindowManage.ReqClose();
  }


  //----------[end]状態遷移----------//

  // コンテンツを画面に出力
  void DispContents(ShopContents c)
  {
    // Immediate-mode GUI row showing the name, the price and a buy button, sized as fractions of
    // the screen width (0.4, 0.2 and 0.15 inside a 0.8-wide row). Pressing buy sets m_BuyItemID
    // just as an item button callback does.
    float height_s = Screen.height * 0.05f;

    GUILayout.BeginHorizontal(GUILayout.Width(Screen.width * 0.8f));
    GUILayout.Label(c.name_text, GUILayout.Height(height_s), GUILayout.Width(Screen.width * 0.4f));
    GUILayout.Label(c.price.ToString(), GUILayout.Width(Screen.width * 0.2f));
    if (GUILayout.Button("buy", GUILayout.Width(Screen.width * 0.15f), GUILayout.Height(height_s)))
    {
      m_BuyItemID = c.id;
    }
    GUILayout.EndHorizontal();
  }

  // ボタン作成
  private void CreateCategoryMenu(int category)
  {
    // 背景切り替え
    tk2dSprite _sp = CommonFunc.SearchChild(m_UIObj, "Base_Btn").GetComponent<tk2dSprite>();
    // The category value indexes the two-entry background table, so it must be 0 or 1.
    if (null != _sp)
    {
      _sp.spriteId = _sp.GetSpriteIdByName(BG_SPRITE_NAME[category]);
    }
    
    //-------- カテゴリボタンを生成 --------//
    for (int i = 0; i < (int)Category.Max; ++i)
    {
      // Tab buttons are recreated on every call, and only the tab matching the category shows its
      // pressed sprite.
      m_CategoryBtn[i] = new CommonUIButton();
      if (m_CategoryBtn[i] != null)
      {
        GameObject obj         = CommonFunc.SearchChild(m_UIObj, CATEGORY_BUTTON_NAME[i]);
        GameObject push_sprite = CommonFunc.SearchChild(obj, "Btn_Push");
        GameObject text_sprite = CommonFunc.SearchChild(obj, "Text_Shop");
        // The pressed sprite is moved to half the text sprite's local z, keeping its own x and y.
        Vector3    tmp_vec     = text_sprite.transform.localPosition / 2.0f;
        
        push_sprite.transform.localPosition = new Vector3(push_sprite.transform.localPosition.x,
                                                          push_sprite.transform.localPosition.y,
                                                          tmp_vec.z);
        CommonFunc.SetActive(push_sprite, category == i);
        m_CategoryBtn[i].CreateSimple(GuiCamera, obj);
        
        Tk2dUtil.SetText(obj, "Text_Shop", LabelName[i]);
      }
    }
    
    // リスト格納用オブジェクト再生成。
    if (m_ItemBtnRoot)
    {
      // The list root is destroyed and recreated, so switching category drops all previous item
      // buttons.
      Destroy(m_ItemBtnRoot);
    }
    m_ItemBtnRoot      = new GameObject();
    m_ItemBtnRoot.name = "ItemBtnRoot";
    m_ItemBtnRoot.transform.parent = this.transform;

    int index = 0;
    for (int i = 0; i < ShopContentsTbl.tbl.Length; ++i)
    {
      if (ShopContentsTbl.tbl[i].category != category)
      {
        continue;
      }
      
      // Entries of this category are numbered in order and laid out three per row. The index picks
      // ButtonUIPrefab[index % 3] as the look, and ItemShopButton moves row index / 3 downward;
      // for example, index 4 uses prefab 1 in the second row. ButtonUIPrefab therefore needs at
      // least three elements.
      int _no = (index % 3);
      
      CreateItemButton(ButtonUIPrefab[_no], index, ShopContentsTbl.tbl[i]);
      index++;
    }
  }

  // リストボタン作成
  void CreateItemButton(GameObject prefab, int index, ShopContents contents)
  {
    // The wrapper object carries ItemShopButton; Create instantiates the chosen look prefab as its
    // child.
    GameObject btnObj = Instantiate(ItemButtonPrefab) as GameObject;
    if (null == btnObj) return;

    // 親からセットする
    btnObj.transform.parent = m_ItemBtnRoot.transform;

    ItemShopButton posBtn = btnObj.GetComponent<ItemShopButton>();
    posBtn.Create(GuiCamera, prefab, index, contents, CallbackSelectItem);
  }

  // ボタンが押された時のコールバック
  void CallbackSelectItem(int shop_item_id)
  {
	//-------- アイテム購入している途中なら押せなくする --------//
    if (0 <= m_BuyItemID)
    {
      return;
    }
	
	// A press is ignored while a selection is pending, and also whenever
	// MobageBucketTestLoginAny.RequestAny returns true.
	if( MobageBucketTestLoginAny.RequestAny() )
	{
		return;
	}
	
    m_BuyItemID = shop_item_id;
  }
	

  // 特定商取引に関する法律建ボタン生成
  private void CreateLegalButton(GameObject obj)
  {
    // The legal button is added to this object and bound to the Btn_Tokusyouhou child found in the
    // UI.
    if (null == obj) return; // 親オブジェクトが存在しない

    m_LegalBtn = gameObject.AddComponent<MobageLegalButton>();
    if (null == m_LegalBtn) return;

    m_LegalBtn.Create(obj, GuiCamera, true);
  }

  // メッセージウインドウ作成
  private MsgWindowCtrl CreateMessageWindow()
  {
    // The window is placed at the origin, 2 units below the UI root's world z; its BG child is
    // then moved to local z 0.02.
    Vector3 pos = new Vector3(0.0f, 0.0f, m_UIObj.transform.position.z - 2.0f);
    GameObject _msg = Instantiate(MsgWindowPrefab, pos, Quaternion.identity) as GameObject;
    
    _msg.transform.parent = this.transform;
    
    GameObject _bg = CommonFunc.SearchChild( _msg, "BG");
    
    _bg.transform.localPosition = new Vector3( _bg.transform.localPosition.x, _bg.transform.localPosition.y, 0.02f);
    
    return _msg.GetComponent<MsgWindowCtrl>();
  }
}
