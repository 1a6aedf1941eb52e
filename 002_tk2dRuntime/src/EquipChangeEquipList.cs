/*
 * Builds the equipment list panel: seven slot windows, each showing its equipped item's name,
 * stats and skill counts from EquipChangeMain.equipChangeManager.equipData, each with its own slot
 * button. A tab button toggles the panel between open and closed. Toggling shows or hides the
 * detail panes, mirrors and moves the tab arrow, and removes or creates an "all remove" button.
 * Create must be called first. Update runs the buttons and rebuilds the tab button one frame after
 * each toggle. InputCheck records the first button hit and handles the tab itself. Intro mode and
 * the status-only mode disable buttons.
 */
using UnityEngine;

public class EquipChangeEquipList : MonoBehaviour
{
	public GameObject EquipListPrefab;
	public GameObject YesNoButtonPrefab;

	public enum eButton
	{
		Head=0,
		Hand,
		Leg,
		Shoulder,
		Body,
		Spl_0,
		Spl_1,
		Tab,			// 開閉ボタン
		AllRemove,		// すべて外す
		Max
	};

	private CommonUIButton[] m_Button = null;
	private bool[] m_ButtonDown = null;

	private GameObject m_EquipListBase;
	private GameObject m_AllRemove;

	/// <summary>
	/// Starts false (closed), so the DataWindowOpen call in Create hides the detail panes and may
	/// create the all-remove button.
	/// </summary>
	private bool m_OpenWindow = false;
	public bool isOpenWindow
	{
		get{ return m_OpenWindow; }
	}

	//装備チェンジかステータスか

	private bool m_ChangeEquip = true;

	//タブボタンの作成
	private int m_CreateTabButton = -1;

	//----------------------------------------------------------------------------
	private string GetWindowName( eEquipArea EquipArea )
	{
		// Area 0 maps to "StatusPartsWindow01" and area 6 maps to "StatusPartsWindow07".
		return "StatusPartsWindow0" + ((int)EquipArea+1).ToString();
	}

	//----------------------------------------------------------------------------
	public void Create(bool ChangeEquip = true)
	{
		m_ChangeEquip = ChangeEquip;

		// Sized to eButton.Max (9). Slot buttons are stored at (int)EquipArea, so areas 0–6 share
		// indices with Head..Spl_1, and Tab and AllRemove follow them.
		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];

		m_EquipListBase = Instantiate( EquipListPrefab ) as GameObject;
		m_EquipListBase.transform.parent = transform;

		if( EquipChangeMain.equipChangeManager.type == eEquipChangeType.Intro){
			TutorialArrow.OldOn( m_EquipListBase);
		}

		// The seven areas match the seven slot entries at the start of eButton.
		for(int i=0;i<7;i++){
			CreateWindow( (eEquipArea)i );
		}

		DataWindowOpen();
	}

	//----------------------------------------------------------------------------	
	public void CreateWindow(eEquipArea EquipArea)
	{
		EquipChangeData Data = EquipChangeMain.equipChangeManager.equipData[ (int)EquipArea ];

		GameObject aWindow = CommonFunc.SearchChild( m_EquipListBase, GetWindowName( EquipArea ) );
		GameObject aButton = CommonFunc.SearchChild( aWindow, "Btn_Parts" );

		// Activates the whole button tree and then hides its children, so that only parts switched
		// on below, such as the marker, are visible.
		CommonFunc.SetActiveRecursively( aButton, true );
		CommonFunc.SetActiveRecursivelyChild( aButton, false );
		// アイテムがある場合
		if( 0 <= Data.ItemID ){
			// 変更されていないアイテムの場合
			if( Data.IsChange == false ){
				// まるを表示
				GameObject aMaru = CommonFunc.SearchChild( aButton, "Base_Maru" );
				// The marker appears only when the slot holds an item (ItemID >= 0) that is not
				// flagged as changed.
				CommonFunc.SetActive( aMaru, true );
			}
		}

		GameObject aPush = CommonFunc.SearchChild( aButton, "Btn_PartsPush" );
		m_Button[ (int)EquipArea ] = new CommonUIButton();
		m_Button[ (int)EquipArea ].Create( EquipChangeMain.guiCamera, aPush, null, aButton );

		//イントロ中は最初の部位以外を無効
		if( EquipChangeMain.equipChangeManager.isIntro ){
			// During the intro, only the Head slot stays enabled, and it too is disabled once the
			// type is IntroDone. Outside the intro, status-only mode disables every slot.
			if( EquipArea != eEquipArea.Head || EquipChangeMain.equipChangeManager.type == eEquipChangeType.IntroDone ){
				m_Button[ (int)EquipArea ].Disable();
			}
		}
		//装備出来ないステータス確認での処理
		else if( m_ChangeEquip == false){
			m_Button[ (int)EquipArea ].Disable();
		}

			
		// 表示情報設定
		string name = AllText.GetString(AllText.EquipNoEquip);
		// These placeholders remain when ItemTbl.GetData returns null, for example for an empty
		// slot.
		string hp = "---";
		string atk = "---";
		string def = "---";
		string spd = "---";
		string cri = "---";
		string skill = string.Format( AllText.GetString(AllText.EquipSkillFormat), "-", "-");
		ItemData iData = ItemTbl.GetData( Data.ItemID );
		if( iData != null){
			name = iData.Base.Name;
			hp = iData.Equip.Base.HP.ToString();
			atk = iData.Equip.Base.Attack.ToString();
			def = iData.Equip.Base.Guard.ToString();
			spd = iData.Equip.Base.Speed.ToString();
			cri = iData.Equip.Base.Critical.ToString();
			// The skill line fills the format with the item's battle and adv skill counts.
			skill = string.Format( AllText.GetString(AllText.EquipSkillFormat), iData.Equip.GetBtlSkillNum(), iData.Equip.GetAdvSkillNum());
		}
		GameObject aInfo = CommonFunc.SearchChild( aWindow, "GouseiWindow04_02" );

		//抽出された情報をセットし直す
		Tk2dUtil.SetText(aInfo, "Text_ItemName", name);
		Tk2dUtil.SetText(aInfo, "Text_Status03", skill);

		GameObject aStatusInfo = CommonFunc.SearchChild( aWindow, "StatusSmallIcon01" );
		Tk2dUtil.SetText(aStatusInfo, "Text_Status01", hp);

		aStatusInfo = CommonFunc.SearchChild( aWindow, "StatusSmallIcon02" );
		Tk2dUtil.SetText(aStatusInfo, "Text_Status01", atk);

		aStatusInfo = CommonFunc.SearchChild( aWindow, "StatusSmallIcon03" );
		Tk2dUtil.SetText(aStatusInfo, "Text_Status01", def);

		aStatusInfo = CommonFunc.SearchChild( aWindow, "StatusSmallIcon04" );
		Tk2dUtil.SetText(aStatusInfo, "Text_Status01", spd);

		aStatusInfo = CommonFunc.SearchChild( aWindow, "StatusSmallIcon05" );
		Tk2dUtil.SetText(aStatusInfo, "Text_Status01", cri);
	}

	//----------------------------------------------------------------------------
	private void DataWindowOpen(){
		// 装備ボタンの子を表示/非表示
		for(int i=0;i<7;i++){
			GameObject aWindow = CommonFunc.SearchChild( m_EquipListBase, GetWindowName( (eEquipArea)i ) );
			GameObject aInfo = CommonFunc.SearchChild( aWindow, "GouseiWindow04_02" );
			// Every detail pane's active state follows m_OpenWindow.
			CommonFunc.SetActiveRecursively( aInfo, m_OpenWindow );
		}
		// 装備リストの黒をいれる
		GameObject aBlack = CommonFunc.SearchChild( m_EquipListBase, "Base_White03" );
		CommonFunc.SetActive( aBlack, m_OpenWindow );
		// 矢印操作

		GameObject aYajirusi = CommonFunc.SearchChild( m_EquipListBase, "Btn_Tsumami01" );
		Vector3 Pos = aYajirusi.transform.position;


		tk2dSprite spr = aYajirusi.GetComponent<tk2dSprite>();

		if( aYajirusi.GetComponent<BoxCollider>() != null)
			Destroy( aYajirusi.GetComponent<BoxCollider>());

		// When open, the arrow has normal scale at x 0.5627782, and the all-remove button is
		// destroyed and its slot cleared so it is no longer run or hit-checked. When closed, the
		// arrow is mirrored with an x scale of -1, moved to x -0.42, and the all-remove button is
		// created.
		if(m_OpenWindow)
{			
			spr.scale = new Vector3( 1.0f,1.0f,1.0f);
			Pos.x = 0.5627782f;		
			// すべて外すボタンの削除
			if( m_AllRemove != null) 
			{
				Destroy( m_AllRemove);
				m_AllRemove = null;
				m_Button[(int)eButton.AllRemove] = null;
			}
		}
		else
		{
			spr.scale = new Vector3( -1.0f,1.0f,1.0f);
			Pos.x = -0.42f;

			// すべて外すボタン
			CreateAllRemoveButton();
		}
		aYajirusi.transform.position = Pos;

		// ボタン設定
		m_CreateTabButton = 0;
		// The tab button is dropped and the counter set to 0, so Update recreates it after one
		// skipped frame.
		m_Button[(int)eButton.Tab] = null;
	}

	//----------------------------------------------------------------------------
	private void CreateAllRemoveButton()
	{
		// Status-only mode never gets an all-remove button.
		if( m_ChangeEquip == false){
			return;
		}
		bool flag = false;
		// すでになにか装備している場合のみ、全て外すボタンを表示
		EquipChangeData[] DataArray = EquipChangeMain.equipChangeManager.equipData;
		foreach( EquipChangeData Data in DataArray ){
			// Only a positive ItemID counts here, so an ID of 0 does not make the button appear,
			// even though CreateWindow treats 0 as holding an item.
			if( 0 < Data.ItemID ){ flag = true; }
		}
		if( flag == false){ return; }

		m_AllRemove = Instantiate( YesNoButtonPrefab ) as GameObject;
		m_AllRemove.transform.parent = transform;
		GameObject anObj = CommonFunc.SearchChild( m_AllRemove, "Btn02 " );
		GameObject aBtn = CommonFunc.SearchChild( anObj, "Btn_Push" );
		Tk2dUtil.SetText( m_AllRemove, "Text_Btn", AllText.GetString(AllText.EquipAllRemoveBtn));
		m_Button[(int)eButton.AllRemove] = new CommonUIButton();
		m_Button[(int)eButton.AllRemove].Create( EquipChangeMain.guiCamera, aBtn, null, anObj );
		// Pressing this button plays the Equip sound effect.
		m_Button[(int)eButton.AllRemove].PushSE = eCommonSE.Equip;

		//イントロ中はボタンは無効
		if(EquipChangeMain.equipChangeManager.isIntro){
			// During the intro the button exists but is disabled.
			m_Button[(int)eButton.AllRemove].Disable();
		}
	}

	//----------------------------------------------------------------------------
	void Update(){
		for(int i=0; i<(int)eButton.Max; i++){
			if( m_Button[i] == null)
				continue;
			
			m_Button[i].Exec( Time.deltaTime );
		}
		// The counter delays creation by one frame. 0 becomes 1 and the method returns; on the
		// next Update, 1 is not less than 1, so the tab button is built and the counter reset to
		// -1.
		if( 0 <= m_CreateTabButton ){
			if( m_CreateTabButton < 1 ){
				m_CreateTabButton++;
				return;
			}
			GameObject aButton = CommonFunc.SearchChild( m_EquipListBase, "Btn_Tsumami01" );
			GameObject aPush = CommonFunc.SearchChild( aButton, "Btn_TsumamiLight" );
			m_Button[(int)eButton.Tab] = new CommonUIButton();
			m_Button[(int)eButton.Tab].Create( EquipChangeMain.guiCamera, aPush, null, aButton );
			m_CreateTabButton = -1;
		
			//イントロ中にタブを動かせなくする
			if(EquipChangeMain.equipChangeManager.isIntro){
				m_Button[(int)eButton.Tab].Disable();
			}
		}
	}
	//----------------------------------------------------------------------------
	public void InputCheck()
	{
		// All flags are cleared up front, so only the button found in this pass can read true.
		System.Array.Clear( m_ButtonDown, 0, m_ButtonDown.Length );
		for(int i=0; i<(int)eButton.Max; i++){
			if( m_Button[i] == null)
				continue;
			
			if( m_Button[i].HitCheck( true ) == false){
				// A button that is not hit this pass but is still held ends the scan, so later
				// buttons are not checked.
				if( m_Button[i].isPush ){
					break;
				}
				continue;
			}
			
			switch( i ){
				case (int)eButton.Tab:
					// The tab is handled here. It flips the open state and rebuilds the panel,
					// which nulls m_Button[Tab], but its flag below is still set for this pass.
					m_OpenWindow = !m_OpenWindow;
					DataWindowOpen();
					break;
				default:
					break;
			}
			
			m_ButtonDown[i] = true;
			break;
		}
	}

	public bool IsButtonDown( EquipChangeEquipList.eButton Type)
	{
		// Returns the flag set by the last InputCheck.
		return m_ButtonDown[(int)Type];
	}
}
