/*
 * Pops up a recovery-item window for either HP or stamina and reports the player's choice through
 * a result that the caller polls. Initialize_HP or Initialize_Stamina must run first. It
 * instantiates two layout prefabs under this object, picks the icon and item-list path for the
 * type, starts the item list download, sets up a Use and a Close button, and then hides
 * everything. SetOpen shows the window once the list has downloaded, displays the owned count and
 * switches the button text; Update then turns presses into eResult values. Stamina use completes
 * at once, while HP use posts a server request and blocks input until a callback arrives.
 */
using UnityEngine;

public class Quest_ItemUse : MonoBehaviour
{
	//*********************************************************************************************
	//列挙体・定数
	//*********************************************************************************************
	public enum eType
	{
		HP,
		Stamina,
	}		
	/// <summary>
	/// The caller reads these values through GetResult. None means no decision yet, and both
	/// SetOpen and SetClose restore it.
	/// </summary>
	public enum eResult
	{
		Use,
		Cancell,
		ToShop,
		None,
	}
	/// <summary>
	/// Index into m_Btn and into the button name arrays in Initialize. Num is the button count, and
	/// Use at index 0 is checked for a hit before Close.
	/// </summary>
	private enum eBtn
	{
		Use,
		Close,
		Num,
	}
	/// <summary>
	/// Index into BtnText: Have selects the first string and DontHave the second.
	/// </summary>
	private enum eBtnType
	{
		Have,
		DontHave,
	}
	/// <summary>
	/// Index into m_LayoutInst; Num sizes the array.
	/// </summary>
	private enum eLayout
	{
		Window,
		UI,
		Num,
	}

	//*********************************************************************************************
	//デザイン上設定する変数
	//*********************************************************************************************
	public GameObject PrefabUI_WindowA;
	public GameObject PrefabUI_WindowAplus03;
	
	public tk2dSpriteCollectionData SpriteData_QuestMapUI;
	public tk2dSpriteCollectionData SpriteData_TansakuUI01;

	//*********************************************************************************************
	//スクリプト内で設定する変数
	//*********************************************************************************************
	private GameObject[]	m_LayoutInst;

	private GameObject		m_NoHaveObj;
	private GameObject		m_ItemNumObj;

	private tk2dTextMesh	m_UseBtnText;
	private tk2dTextMesh	m_ExplainText;

	private CommonUIButton[]	m_Btn;

	private UserItemList_Limit	m_ItemList;

	private TansakuGui				m_TansakuGui;
	private QuestSelect_StaminaGage	m_Stamina;

	private AppWeb	m_AppWeb;

	private eType		m_Type;
	private eBtnType	m_BtnType;
	private eResult		m_Result = eResult.None;
	
	private bool	m_Initialize;
	private bool	m_Open;
	/// <summary>
	/// True while an HP use request is outstanding. Update ignores all input until a success or
	/// error callback clears it.
	/// </summary>
	private bool	m_NetworkProcess;

	private int		m_ItemNum;
	
	/// <summary>
	/// Item list endpoint chosen by type in Initialize. UpdateItemList reuses it to refresh the
	/// counts.
	/// </summary>
	private string	m_Path;

	private string[]	BtnText = new string[]
	{
		AllText.GetString( AllText.QuestRecoverButtonText ),
		AllText.GetString( AllText.QuestRecoverButtonTextNoItem ),
	};

	/// <summary>
	/// Indexed by (int)m_Type, so the order must match eType: HP text first, Stamina text second.
	/// </summary>
	private string[]	ExplainText = new string[]
	{
		AllText.GetString( AllText.QuestRecoverHpInfo ),
		AllText.GetString( AllText.QuestRecoverTpInfo ),
	};

	//*********************************************************************************************
	//処理
	//*********************************************************************************************
	public bool Initialize_Stamina( QuestSelect_StaminaGage staminaGage, Camera guiCam )
    {
		m_Stamina = staminaGage;
		return Initialize( eType.Stamina, guiCam );
	}
	public bool Initialize_HP( TansakuGui gui, Camera guiCam )
    {
		m_TansakuGui = gui;
		return Initialize( eType.HP, guiCam );
	}

	/// <summary>
	/// Returns false without showing anything while the item list is still downloading or before
	/// Initialize has succeeded, so a caller can retry on a later frame. On success the window is
	/// visible, the count and button text are current, and the result is reset.
	/// </summary>
	public bool SetOpen()
    {
		// ネットワーク処理中はリストを取りに行けないので何もしない
		if( m_ItemList.isExec )
		{
			Util.Log( "item list is down loading" );
			return false;
		}
		// 初期化が完了していないと何もしない
		if( !m_Initialize )
		{
			Util.Log( "it isnt initialize" );
			return false;
		}
		
		SetActive( true );

		// 表示するアイテム数のセット
		m_ItemNum = 0;
		// Each type reads its count under its own fixed item id in the downloaded list. Any other
		// type leaves the count at 0.
		switch( m_Type )
		{
			case eType.Stamina:	m_ItemNum = m_ItemList.GetNum( 3300 );	break;
			case eType.HP:		m_ItemNum = m_ItemList.GetNum( 3200 );	break;
		}
		string text = AllText.GetString( AllText.QuestRecoverItemNum ) + m_ItemNum.ToString();
		if (!TansakuUtil.ChangeTextMeshText( m_ItemNumObj, "Text_01", text ))
        {
			Util.Log( "item num set miss." );
			return false;
		}

		// ボタンの更新
		if( m_ItemNum == 0 )
        {
			// With zero items the button shows its DontHave text, and Update turns a Use press
			// into ToShop instead of spending an item.
			m_BtnType = eBtnType.DontHave;
		}
		else
        {
			m_BtnType = eBtnType.Have;
		}

		// アイテムが足りない場合は表示をON
		if( m_NoHaveObj != null )
        {
			CommonFunc.SetActive( m_NoHaveObj, m_ItemNum == 0 );
		}
		// A failure to change the button text is only logged; the window still opens.
		if( !TansakuUtil.ChangeTextMeshText( m_UseBtnText, BtnText[(int)m_BtnType] ) )
        {
			Util.Log( "cant change button text" );
		}

		// Clearing the result on every open keeps a decision from an earlier opening from being
		// read again.
		m_Result = eResult.None;
		m_Open = true;
		
		return true;
	}
	public void SetClose()
    {
		SetActive( false );

		m_Result = eResult.None;
		m_Open = false;
	}

	public eResult GetResult()
    {
		return m_Result;
	}
	/// <summary>
	/// Restarts the download with the path set by Initialize. While it runs, SetOpen refuses to
	/// open.
	/// </summary>
	public void UpdateItemList()
    {
		m_ItemList.StartDownload( m_Path );
	}

	/// <summary>
	/// Does nothing while a request is pending, before Initialize, or while the window is closed.
	/// Otherwise it ticks both buttons, takes the first hit in eBtn order and writes the matching
	/// result: Use with no items gives ToShop, and Close gives Cancell.
	/// </summary>
	void Update()
    {
		// ネットワーク処理をしているときは操作できないようにする
		if( m_NetworkProcess )
		{
			return;
		}

		// 初期化完了していないと何もしない
		if( !m_Initialize || !m_Open )
		{
			return;
		}
		
		// ボタンの更新
		for( int i = 0 ; i < (int)eBtn.Num ; i++ )
		{
			if( m_Btn[i] != null )
			{
				m_Btn[i].Exec( Time.deltaTime );
			}
		}
		
		// ボタンヒットチェック
		int hitBtn = -1;
		for( int i = 0 ; i < (int)eBtn.Num ; i++ )
		{
			// This loop has no null check. Initialize fails if any button could not be set up, and
			// m_Initialize stays false in that case, so both buttons exist here.
			if( m_Btn[i].HitCheck( true ) )
			{
				hitBtn = i;
				break;
			}
		}

		// ヒットしたボタンの処理を実行
		switch( hitBtn )
		{
			case (int)eBtn.Use:
			{
				if( m_ItemNum == 0 )
				{
					m_Result = eResult.ToShop;
					return;
				}

				// The result stays None while the use is processed; RequestUseItem or its
				// callbacks set Use.
				m_Result = eResult.None;
				switch( m_Type )
				{
					case eType.HP:
					case eType.Stamina:
					{
						RequestUseItem();
					}break;
				}
			}break;

			case (int)eBtn.Close:
			{
				m_Result = eResult.Cancell;
			}break;
		}
	}
	//---------------------------------------------------------------------------------------------
	//初期化処理
	//---------------------------------------------------------------------------------------------
	private bool Initialize( eType type, Camera guiCam )
    {
		// Parallel arrays indexed by eBtn: entry 0 is the Use button and entry 1 the Close button,
		// both using the same push animation.
		string[] btnName =
		{
			"Btn_01",
			"Btn_Close"
		};		
		string[] btnAnim =
		{
			"Btn_Push",
			"Btn_Push",
		};

		// 種別設定
		m_Type = type;

		// 生成物チェック
		if( PrefabUI_WindowA == null || PrefabUI_WindowAplus03 == null )
        {
			Util.Log( "layout prefab isnt set." );
			return false;
		}
		if( SpriteData_QuestMapUI == null || SpriteData_TansakuUI01 == null )
        {
			Util.Log( "sprite collectiondata  isnt set." );
			return false;
		}
		m_LayoutInst = new GameObject[(int)eLayout.Num];

		// レイアウトの生成
		m_LayoutInst[ (int)eLayout.Window ] = Instantiate( PrefabUI_WindowA ) as GameObject;
		if( m_LayoutInst[ (int)eLayout.Window ] == null )
        {
			Util.Log( "window instance cant create" );
			return false;
		}
		// Local position is copied from the prefab after parenting, so the layout keeps its
		// designed offset under this object.
		m_LayoutInst[ (int)eLayout.Window ].transform.parent = transform;
		m_LayoutInst[ (int)eLayout.Window ].transform.localPosition = PrefabUI_WindowA.transform.localPosition;

		m_LayoutInst[ (int)eLayout.UI ] = Instantiate( PrefabUI_WindowAplus03 ) as GameObject;
		if( m_LayoutInst[ (int)eLayout.UI ] == null )
        {
			Util.Log( "ui instance cant create" );
			return false;
		}
		// The cancel and no-item labels are written on the UI instance from AllText before it is
		// parented.
		Tk2dUtil.SetText( m_LayoutInst[ (int)eLayout.UI ], "Text_Btn02", AllText.GetString( AllText.CommonCancel ) );
		Tk2dUtil.SetText( m_LayoutInst[ (int)eLayout.UI ], "Text_03", AllText.GetString( AllText.EventBattleHaveNoItem ) );
		
		m_LayoutInst[ (int)eLayout.UI ].transform.parent = transform;
		m_LayoutInst[ (int)eLayout.UI ].transform.localPosition = PrefabUI_WindowAplus03.transform.localPosition;

		// Each type swaps the Btn_ItemC sprite from its own collection and picks the item list
		// path that UpdateItemList later reuses.
		switch( type )
		{
			case eType.Stamina:
			{
				if( !TansakuUtil.ChangeSprite( m_LayoutInst[ (int)eLayout.UI ], "Btn_ItemC", SpriteData_QuestMapUI, "Btn_Active" ) )
                {
					Util.Log( "cant create stamina icon" );
					return false;
				}
				m_Path = "Item/GetUserItemList_Act.php";
			}break;
			case eType.HP:
			{
				m_Type = eType.HP;
				if( !TansakuUtil.ChangeSprite( m_LayoutInst[ (int)eLayout.UI ], "Btn_ItemC", SpriteData_TansakuUI01, "Btn_HP" ) )
                {
					Util.Log( "cant create hp icon" );
					return false;
				}
				m_Path = "Item/GetUserItemList_HP.php";
			}break;

			default:
			{
				return false;
			}
		}

		// アイテムリストを生成・設定
		m_ItemList = gameObject.AddComponent<UserItemList_Limit>();
		if( m_ItemList == null )
        {
			Util.Log( "cant add user item list limit" );
			return false;
		}
		// The download starts immediately so the counts can be ready by the time SetOpen is
		// called; until it finishes, SetOpen returns false.
		m_ItemList.StartDownload( m_Path );

		// ボタンの生成・設定
		m_Btn = new CommonUIButton[(int)eBtn.Num];
		if( m_Btn == null )
        {
			Util.Log( "cant create btns" );
			return false;
		}
		for( int i = 0 ; i < (int)eBtn.Num ; i++ )
		{
			m_Btn[i] = TansakuUtil.SetUpCommonUIButton( m_LayoutInst[ (int)eLayout.UI ], guiCam, btnName[i], btnAnim[i] );
			if( m_Btn[i] == null )
			{
				Util.Log( "btn setup is false" );
				return false;
			}
		}

		// オブジェクトの取得
		m_NoHaveObj = CommonFunc.SearchChild( m_LayoutInst[ (int)eLayout.UI ], "Base_Nothave" );
		if( m_NoHaveObj == null )
        {
			Util.Log( "No have Layout is none." );
			return false;
		}
		m_ItemNumObj = CommonFunc.SearchChild( m_LayoutInst[ (int)eLayout.UI ], "Base_ItemKosu" );
		if( m_ItemNumObj == null )
        {
			Util.Log( "item num Layout is none." );
			return false;
		}

		// テキストメッシュの取得
		m_UseBtnText = TansakuUtil.SearchChildTextMesh( m_LayoutInst[ (int)eLayout.UI ], "Text_Btn" );
		if( m_UseBtnText == null )
        {
			Util.Log( "use btn text is none." );
			return false;
		}
		m_ExplainText = TansakuUtil.SearchChildTextMesh( m_LayoutInst[ (int)eLayout.UI ], "Text_00" );
		if( m_ExplainText == null )
        {
			Util.Log( "explain text is none." );
			return false;
		}

		// A failure to set the explanation text is only logged and does not stop initialization.
		if( !TansakuUtil.ChangeTextMeshText( m_ExplainText, ExplainText[ (int)m_Type ] ) )
        {
			Util.Log( "cant change explain text" );
		}
		
		// アクティブ状態を初期化と同時にセットする
		SetActive( false );
		
		// 初期化完了
		m_Initialize = true;

		return true;
	}
	//---------------------------------------------------------------------------------------------
	//アクティブの設定
	//---------------------------------------------------------------------------------------------
    private void SetActive(bool flag)
    {
		// Null slots are skipped, since a layout may not have been created if Initialize stopped
		// early.
		for( int i = 0 ; i < m_LayoutInst.Length ; i++ )
		{
			if( m_LayoutInst[i] == null )
			{
				continue;
			}
			CommonFunc.SetActive( m_LayoutInst[i], flag );
		}
	}
	//---------------------------------------------------------------------------------------------
	//アイテム使用をリクエスト
	//---------------------------------------------------------------------------------------------
	private void RequestUseItem()
	{
		// Stamina makes no server call here and reports Use at once. HP posts the current user id
		// and leaves the result to the callbacks.
		switch( m_Type )
		{
			//スタミナは直接処理を行う（通信を行わない)
			case eType.Stamina:
			{
				m_Result = eResult.Use;
				m_NetworkProcess = false;
			}break;
			//ＨＰ回復はサーバー通信要求を行う
			case eType.HP:
			{
				// A new AppWeb component is added to this object for each HP request.
				m_AppWeb = gameObject.AddComponent<AppWeb>();	//通信空間

				if( m_AppWeb == null )
				{
					Util.Log("app web create failed");
					return;
				}
		
				WWWForm form = new WWWForm();  //通信するときのデータ空間を作る
				form.AddField("user_id", UserStatus.systemInfo.UserID );	//データをどういう名前で送るかを設定する

				m_AppWeb.CodePath = "Game2/Quest/UseQuestItemHP.php";
				m_AppWeb.SetWWWForm( form );
				// The two callbacks passed here are the paths that report the outcome of this
				// request.
				m_AppWeb.ExecRequest( UseItemHP_Success, UseItemError, true );

				// Blocks Update until a success or error callback clears it.
				m_NetworkProcess = true;
			}break;
		}
	}
	//---------------------------------------------------------------------------------------------
	//アクトポイントの回復に成功した場合
	//---------------------------------------------------------------------------------------------
	void UseItemActPoint_Success( string text )
    {
		// テキストをクラスに格納
		AppWebActPoint.ActPointData mydata = LitJson.JsonMapper.ToObject<AppWebActPoint.ActPointData>( text );

		// Copies the parsed current and maximum act points into UserStatus inside a
		// BeginEdit/EndEdit pair, then refreshes the stamina gauge if one was given, plays the
		// recovery sound and reports Use.
		UserStatus.BeginEdit();
		UserStatus.gameInfo.ActPoint	= mydata.ActPoint;
		UserStatus.gameInfo.ActPointMax	= mydata.ActPointMax;
		UserStatus.EndEdit();
		
		if( m_Stamina != null )
        {
			m_Stamina.ValUpdate( 0.4f );
		}
		
		QuestSelectSound.PlaySE( QuestSelectSound.SE.RecoverStanima );
		
		m_Result = eResult.Use;
		m_NetworkProcess = false;
	}
	//---------------------------------------------------------------------------------------------
	//HPの回復に成功した場合
	//---------------------------------------------------------------------------------------------
	void UseItemHP_Success( string text )
    {
		// テキストをクラスに格納
		QuestUserStatus qus = LitJson.JsonMapper.ToObject<QuestUserStatus>( text );
		// A response that does not parse into a status object leaves UserStatus and the result
		// untouched.
		if( qus == null )
        {
			return;
		}

		UserStatus.BeginEdit();
		// The new status is applied inside an edit block before the HP display is refreshed, so
		// the GUI reads the updated values.
		UserStatus.gameInfo.SetStatusNow( qus );
		UserStatus.EndEdit();
		if( m_TansakuGui != null )
        {
			m_TansakuGui.UpdateMonsterHP();	
		}

		TansakuSound.PlaySE_Common( TansakuSound.Common.UseItem );
		
		m_Result = eResult.Use;
		m_NetworkProcess = false;
	}
	//---------------------------------------------------------------------------------------------
	//アイテム使用に失敗した場合
	//---------------------------------------------------------------------------------------------
    void UseItemError( int error_no )
    {
        // On error the result stays None. The request component is destroyed, so the next request
        // adds a fresh one, and input is unblocked so the player can retry or close.
        Util.Log( error_no );
		// 通信空間を破棄
		Destroy( m_AppWeb );
		m_NetworkProcess = false;
    }
}
