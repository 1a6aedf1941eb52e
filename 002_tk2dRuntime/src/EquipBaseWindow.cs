/*
 * Lays out one equipment window under this GameObject in one of several modes, and reports which
 * of its buttons was pressed. Callers first pass in the item and craft records, the GUI camera and
 * the craft data manager through the setters, then call one public mode method. Each mode method
 * sets m_Mode, calls BasePartsON to reset the button slots and hide the parts, then switches on
 * and fills only the parts that mode shows. The m_Button array, indexed by eButton, is shared by
 * the builders, by Update (which ticks every created button each frame) and by InputCheck (which
 * the caller polls for the first hit). A FlipSwitch hit is handled inside the class by rebuilding
 * the window in the other in-progress mode.
 */
using UnityEngine;

public class EquipBaseWindow : MonoBehaviour
{
	/// <summary>
	/// Values double as slots in m_Button, and the builders write slots 0–3 by literal index in
	/// this order. Max (6) sizes the array, and Undef is what InputCheck returns when nothing was
	/// pressed or the press was handled here.
	/// </summary>
	public enum eButton
	{
		CraftList,
		AddMaterial,
		CraftStop,
		FlipSwitch,
		Equip,
		Remove,

		Max,
		Undef = -1,
	}
	
	/// <summary>
	/// Set by each public builder before it draws. CreateBaseSkill and CreateBaseBar read it to
	/// decide the special-material field, and FlipNowCraft acts only in the two NowCraft modes.
	/// </summary>
	public enum eMode
	{
		Undef,

		EquipSelect_Start,
		EquipSelect_Dev,
		EquipSelect_CraftListSelect,
		EquipSelect_CraftListView,
		EquipSelect_NowCraft,
		EquipSelect_NowCraftSkill,
		
		ChangeEquip,
	};

	eMode m_Mode = eMode.Undef;

	ItemData		m_ItemData;
	CraftEquip		m_CraftData;

	/// <summary>
	/// The three material gauges are found once by BarInit. Their base scale and position are kept
	/// so that CreateBaseBar always scales from the original size instead of compounding earlier
	/// results.
	/// </summary>
	tk2dSprite[]	m_BarSprite;
	Vector3[]		m_BarBaseScale;
	Vector3[]		m_BarBasePos;

	/// <summary>
	/// Also allocated here so Update and InputCheck can run before any mode is built; BasePartsON
	/// replaces it with an empty array on every rebuild.
	/// </summary>
	CommonUIButton[] m_Button = new CommonUIButton[(int)eButton.Max];
	Camera m_GUICamera;


	/// <summary>
	/// Remembered from the last NowCraft build so FlipNowCraft can rebuild the other variant with
	/// the same buttons.
	/// </summary>
	bool			m_AddMaterial;

	CraftDataManager m_CraftDataMgr;

	public ItemData itemData{ get{ return m_ItemData; } }
		public eMode mode{ get{ return m_Mode; } }

	void Update ()
	{
		// Every created button gets the frame time; slots the current mode left null are skipped.
		for( int no = 0; no < ( int )eButton.Max; no++ ) {

			if( m_Button[no] == null ) { continue; }

			m_Button[no].Exec( Time.deltaTime );
		}
	}

	// 装備データセット
	public void SetData ( ItemData Item, CraftEquip Craft )
	{
		// Only stores the references and redraws nothing, so call it before a mode method.
		// CreateItemNum, CreateBasePoint and CreateBaseBar read these fields without a null check.
		m_ItemData = Item;
		m_CraftData = Craft;
	}

	void BarInit()
	{
		// Its lookups run only once per window; later calls keep the first cached sprites and base
		// transforms.
		if( m_BarSprite != null ) { return; }

		string[] BarName = new string[]{ "Icon_1", "Icon_2", "Icon_3" };
		m_BarSprite = new tk2dSprite[3];
		m_BarBaseScale = new Vector3[3];
		m_BarBasePos = new Vector3[3];

		GameObject BaseBar = CommonFunc.SearchChild( gameObject, "Base_Bar" );
		if( BaseBar == null ) { return; }

		for( int i = 0; i < 3; i++ ) {

			// バー検索
			GameObject A = CommonFunc.SearchChild( BaseBar, BarName[i] );
			// Each bar sprite is a child named "Bar " with the trailing space, under Icon_1 to
			// Icon_3.
			m_BarSprite[i] = CommonFunc.SearchChild( A, "Bar " ).GetComponent<tk2dSprite>();

			m_BarBaseScale[i] = m_BarSprite[i].transform.localScale;
			m_BarBasePos[i] = m_BarSprite[i].transform.localPosition;
		}
	}

	void BasePartsON()
	{
		// A fresh array on every rebuild, so buttons from the previous mode stop being ticked and
		// hit-tested.
		m_Button = new CommonUIButton[(int)eButton.Max];

		// バー初期化
		BarInit();

		// とりあえず全部オフにする
		CommonFunc.SetActiveRecursively( gameObject, true );
		// After this pass the builders switch their own parts back on, which is why each Create
		// method activates what it touches.
		CommonFunc.SetActiveRecursivelyChild( gameObject, false );

		// 名前表示
		GameObject TextName = CommonFunc.SearchChildAndActive( gameObject, "Text_ItemName", true );
		string name = string.Empty;
		// A missing item and a missing item base both show the shared no-equip label.
		if( m_ItemData == null ) {
			name = AllText.GetString( AllText.ShopCraftNoEquip );
		} else if( m_ItemData.Base == null ) {
			name = AllText.GetString( AllText.ShopCraftNoEquip );
		} else {
			name = m_ItemData.Base.Name;
		}
		Tk2dUtil.SetText( TextName, name );
		CommonFunc.SetActiveRecursively( TextName, true );

		// 下地
		CommonFunc.SearchChildAndActive( gameObject, "WindowA_Part01", true );
		CommonFunc.SearchChildAndActive( gameObject, "WindowA_Part02", true );
	}
	public void SetGUICamera( Camera guiCamera )
	{
		m_GUICamera = guiCamera;
	}
	public void SetCraftDataMgr( CraftDataManager CraftDataMgr )
	{
		m_CraftDataMgr = CraftDataMgr;
	}

	// 一覧ボタン作成
	void CreateListButton()
	{
		GameObject Btn = CommonFunc.SearchChildAndActive( gameObject, "Btn_SkillA01", true );
		GameObject BtnPush = CommonFunc.SearchChild( Btn, "Btn_Push" );

		// Slot 0 is eButton.CraftList.
		m_Button[0] = new CommonUIButton();
		m_Button[0].Create( m_GUICamera, BtnPush, null, Btn );
	}
	// 追加ボタン作成
	void CreateAddMaterialButton()
	{
		GameObject Btn = CommonFunc.SearchChildAndActive( gameObject, "Btn_SkillB01", true );
		GameObject BtnPush = CommonFunc.SearchChild( Btn, "Btn_Push" );
		
		// Slot 1 is eButton.AddMaterial.
		m_Button[1] = new CommonUIButton();
		m_Button[1].Create( m_GUICamera, BtnPush, null, Btn );
	}
	// 停止ボタン追加
	void CreateCraftStopButton()
	{
		GameObject BaseBar = CommonFunc.SearchChild( gameObject, "Base_Bar" );
		
		GameObject BtnGreen = CommonFunc.SearchChild( BaseBar, "Btn_Green" );

		CommonFunc.SetActiveRecursively( BtnGreen, true );

		GameObject BtnPush = CommonFunc.SearchChildAndActive( BtnGreen, "Btn_Push", false );

		m_Button[2] = new CommonUIButton();
		// Slot 2 (CraftStop) is a flip-flop on the green button inside the gauge block.
		// CreateBaseBar deactivates that button, so in NowCraft this must run after it for the
		// button to stay visible.
		m_Button[2].CreateFlipFlop( m_GUICamera, BtnGreen, BtnPush, BtnGreen );

	}
	// アイテム数
	void CreateItemNum()
	{
		GameObject Item = CommonFunc.SearchChildAndActive( gameObject, "Base_Item", true );
		GameObject ItemNum = CommonFunc.SearchChildAndActive( Item, "Text_ITem", true );

		// Shows how many of this item the user holds; a count of 3 gives "X3".
		Tk2dUtil.SetText( ItemNum, "X" + m_CraftDataMgr.userItemList.ItemIDNum( m_ItemData.Base.ItemID ).ToString() );
	}

	// ポイント
	void CreateBasePoint()
	{
		GameObject Point = CommonFunc.SearchChildAndActive( gameObject, "Base_P", true );
		GameObject PointNum = CommonFunc.SearchChildAndActive( Point, "Text_P", true );

		// The cost from the equip base, followed by the localized currency text.
		// EquipSelect_CraftListSelect compares this same amount with the user's gold.
		Tk2dUtil.SetText( PointNum, m_ItemData.Equip.Base.Gold.ToString() + AllText.GetString( AllText.CommonMoney ) );
	}

	// ステート
	void CreateBaseState()
	{
		string[] StateName = new string[]{ "Text_Status01", "Text_Status02", "Text_Status03", "Text_Status04", "Text_Status05"}; 

		GameObject State = CommonFunc.SearchChildAndActive( gameObject, "Base_Status", true );
		CommonFunc.SetActiveRecursively( State, true );		// こいつの下にステート部分がいるのでここだけ回す
		// The five labels map in order to HP, Attack, Guard, Speed and Critical through
		// GetStatusText.
		for( int i = 0; i < 5; i++ ) {
			GameObject clone = CommonFunc.SearchChild( State, StateName[i] );
			Tk2dUtil.SetText( clone, GetStatusText( i ) );
		}
	}
	/// <summary>
	/// With no item, every index 0–4 gives dashes. With an item, indices 0–4 give the formatted
	/// stat and any other index gives an empty string.
	/// </summary>
	string GetStatusText( int Type )
	{
		string temp = string.Empty;
		if( m_ItemData == null ) {

			switch( Type ) {
			case 0: return "----";
			case 1: return "----";
			case 2: return "----";
			case 3: return "----";
			case 4: return "----";
			}
		}

		// WEBの現時点の仕様
		switch( Type ) {
		case 0: temp = CommonFunc.GetCodeStr( m_ItemData.Equip.Base.HP ); break;
		case 1: temp = CommonFunc.GetCodeStr( m_ItemData.Equip.Base.Attack ); break;
		case 2: temp = CommonFunc.GetCodeStr( m_ItemData.Equip.Base.Guard ); break;
		case 3: temp = CommonFunc.GetCodeStr( m_ItemData.Equip.Base.Speed ); break;
		case 4: temp = CommonFunc.GetCodeStr( m_ItemData.Equip.Base.Critical ); break;
		}

		return temp;
	}

	// スキル
	void CreateBaseSkill()
	{

		GameObject SkillBase = CommonFunc.SearchChild( gameObject, "Base_SkillName" );
		CommonFunc.SetActiveRecursively( SkillBase, true );		// こいつの下にスキル部分がいるのでここだけ回す

		string[] SkillName = new string[]{ "Base_Skill01", "Base_Skill02", "Base_Skill03", "Base_Skill05" }; 

		// 通常スキル
		for( int i = 0; i < ( SkillName.Length - 1 ); i++ ) {
			GameObject BaseSkill = CommonFunc.SearchChild( SkillBase, SkillName[i] );

			GameObject TextName = CommonFunc.SearchChild( BaseSkill, "Text_SkillName" );

			Tk2dUtil.SetText( TextName, GetSkillName( i ) );
		}

		// 特殊スキル
		GameObject SplBaseSkill = CommonFunc.SearchChild( SkillBase, SkillName[3] );
		GameObject SplTextName = CommonFunc.SearchChild( SplBaseSkill, "Text_SkillName" );

		// 改造選択時には特殊素材名を設定しない
		if( m_Mode != eMode.ChangeEquip ) {

			string splName = GetSplMaterialName( 0 );
			// Black by default; only NowCraftSkill turns it red for an unmet requirement.
			Color SplColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );

			// 素材達成していなければ赤文字に
			if( m_Mode == eMode.EquipSelect_NowCraftSkill ) {
				if( !CheckSplMaterialDone( 0 ) ) {
					SplColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
				}
			}

			Tk2dUtil.SetTextAndColor( SplTextName, splName, SplColor );
		}


		// シート説明関連の物無効化
		GameObject Btn = CommonFunc.SearchChild( SkillBase, "Btn_Shousai" );
		// The detail button is hidden here. CreateFlipSwitch switches it back on, which is why it
		// runs after CreateBaseSkill in EquipSelect_NowCraftSkill.
		if( Btn != null ) {
			CommonFunc.SearchChildAndActive( SkillBase, "Btn_Push", false );
			CommonFunc.SetActiveRecursively( Btn, false );
		}
	}
	// アイコン
	void CreateEquipIcon()
	{
		// With no item, the icon part is never activated.
		if( m_ItemData == null ) { return; }

		tk2dSprite Icon = CommonFunc.SearchChildAndActive( gameObject, "Icon_Part01", true ).GetComponent<tk2dSprite>();
		
		string[] EquipName = new string[]{ 
			"Gousei_BtnA1",
			"Gousei_BtnA4",
			"Gousei_BtnA5",
			"Gousei_BtnA3",
			"Gousei_BtnA2",
		};

		// EquipArea indexes the five sprite names, so it must be 0–4.
		Icon.spriteId = CommonFunc.SearchSpriteID( Icon.Collection.spriteDefinitions, EquipName[m_ItemData.Equip.Base.EquipArea] );
	}

	// スキル名取得
	string GetSkillName( int No )
	{
		if( m_ItemData == null ) { return "------"; }

		// Counts only filled slots (SkillID above 0), advanced skills first and then battle
		// skills. For example, with AdvSkill IDs [0, 12] and BtlSkill [7]: No 0 gives skill 12's
		// name, No 1 gives skill 7's name plus " Lv." and its level, and No 2 gives the no-skill
		// text.
		int LineNo = 0;
		for( int i = 0; i < m_ItemData.Equip.AdvSkill.Length; i++ ) {
			if( m_ItemData.Equip.AdvSkill[i].SkillID <= 0 ) {
				continue;
			}
			
			if( LineNo == No ) {
				return PassiveAdvTbl.GetData( m_ItemData.Equip.AdvSkill[i].SkillID ).Name;
			}

			LineNo++;
		}

		for( int i = 0; i < m_ItemData.Equip.BtlSkill.Length; i++ ) {
			if( m_ItemData.Equip.BtlSkill[i].SkillID <= 0 ) {
				continue;
			}

			if( LineNo == No ) {
				return PassiveBtlTbl.GetData( m_ItemData.Equip.BtlSkill[i].SkillID ).Name + " Lv." + m_ItemData.Equip.BtlSkill[i].LV;
			}

			LineNo++;
		}

		return AllText.GetString( AllText.ShopCraftNoSkill );

	}

	string GetSplMaterialName( int No )
	{
		// Uses the same filled-slot counting as GetSkillName, over item materials and then monster
		// materials; m_ItemData must be non-null here.
		int LineNo = 0;
		for( int i = 0; i < m_ItemData.Equip.MatItem.Length; i++ ) {
			if( m_ItemData.Equip.MatItem[i].ItemID <= 0 ) {
				continue;
			}

			if( LineNo == No ) {
				return ItemTbl.GetData( m_ItemData.Equip.MatItem[i].ItemID ).Base.Name;
			}

			LineNo++;
		}

		for( int i = 0; i < m_ItemData.Equip.MatMonster.Length; i++ ) {
			if( m_ItemData.Equip.MatMonster[i].MonsterID <= 0 ) {
				continue;
			}

			if( LineNo == No ) {
				return MonsterTbl.Instance.GetMonsterName( m_ItemData.Equip.MatMonster[i].MonsterID, -1, -1 );
			}

			LineNo++;
		}

		return AllText.GetString( AllText.ShopCraftNoSplMaterial );

	}

	bool CheckSplMaterialDone( int No )
	{
		int LineNo = 0;
		// The craft-side collected counts for up to five special item slots and five monster
		// slots.
		int[] itemarray = new int[]{ 
			m_CraftData.SplItemNum1,
			m_CraftData.SplItemNum2,
			m_CraftData.SplItemNum3,
			m_CraftData.SplItemNum4,
			m_CraftData.SplItemNum5
		};
		int[] monstarray = new int[]{ 
			m_CraftData.SplMonsterNum1,
			m_CraftData.SplMonsterNum2,
			m_CraftData.SplMonsterNum3,
			m_CraftData.SplMonsterNum4,
			m_CraftData.SplMonsterNum5
		};

		for( int i = 0; i < m_ItemData.Equip.MatItem.Length; i++ ) {
			if( m_ItemData.Equip.MatItem[i].ItemID <= 0 ) {
				continue;
			}
			
			if( LineNo != No ) {
				LineNo++;
				continue;

			} else {

				// Compared by raw slot i, not by LineNo, so MatItem[i] pairs with SplItemNum(i+1);
				// a required Num of 0 or less counts as met. For example, with MatItem [{ID 0},
				// {ID 5, Num 3}] and SplItemNum2 = 2, No 0 lands on i = 1, 3 <= 2 fails, and the
				// result is false.
				if( m_ItemData.Equip.MatItem[i].Num <= itemarray[i] ||
				   m_ItemData.Equip.MatItem[i].Num <= 0 ) {
					return true;
				}
				return false;
			}
		}
		
		// LineNo carries over, so monster slots are numbered after all filled item slots.
		for( int i = 0; i < m_ItemData.Equip.MatMonster.Length; i++ ) {
			if( m_ItemData.Equip.MatMonster[i].MonsterID <= 0 ) {
				continue;
			}
			
			if( LineNo != No ) {
				LineNo++;
				continue;
				
			} else {
				
				if( m_ItemData.Equip.MatMonster[i].Num <= monstarray[i] ||
				   m_ItemData.Equip.MatMonster[i].Num <= 0 ) {
					return true;
				}
				return false;
			}
		}

		// If there is no No-th filled slot, nothing is required, so it counts as done.
		return true;
	}

	// 改造戻る用の押下スイッチ
	void CreateFlipSwitch()
	{
		GameObject SkillBase = CommonFunc.SearchChild( gameObject, "Base_SkillName" );
		GameObject Btn = CommonFunc.SearchChildAndActive( SkillBase, "Btn_Shousai", true );
		GameObject BtnPush = CommonFunc.SearchChildAndActive( Btn, "Btn_Push", true );
		
		// Slot 3 is FlipSwitch, which InputCheck handles itself.
		m_Button[3] = new CommonUIButton();
		m_Button[3].Create( m_GUICamera, BtnPush, null, Btn );
	}

	// ゲージ関連
	void CreateBaseBar()
	{
		GameObject BaseBar = CommonFunc.SearchChild( gameObject, "Base_Bar" );
		CommonFunc.SetActiveRecursively( BaseBar, true );

		// 押下ボタンは終わりオフ
		GameObject BtnGreen = CommonFunc.SearchChild( BaseBar, "Btn_Green" );
		CommonFunc.SetActiveRecursively( BtnGreen, false );

		float[] matValue = new float[3];
		matValue[0] = m_ItemData.Equip.Base.Mat1;
		matValue[1] = m_ItemData.Equip.Base.Mat2;
		matValue[2] = m_ItemData.Equip.Base.Mat3;

		float[] MatCraftValue = new float[3];
		MatCraftValue[0] = m_CraftData.Mat1;
		MatCraftValue[1] = m_CraftData.Mat2;
		MatCraftValue[2] = m_CraftData.Mat3;

		for( int i = 0; i < 3; i++ ) {

			// バーのサイズ設定
			float Wait = CommonFunc.ReturnSmall( 1.0f, ( MatCraftValue[i] / matValue[i] ) );

			// Scale
			Vector3 scale = m_BarBaseScale[i];
			scale.x = m_BarBaseScale[i].x * Wait;
			m_BarSprite[i].transform.localScale = scale;

			// Pos
			Vector3 pos = m_BarBasePos[i];
			// Moves the bar's x toward the fixed 0.1007508 as the bar shrinks. A ratio of 0.25
			// gives scale.x = 0.25 × base and pos.x = 0.1007508 × 0.75 + 0.25 × base x; at 1.0,
			// both equal the cached base values.
			pos.x = 0.1007508f * ( 1.0f - Wait ) + m_BarBasePos[i].x * Wait;
			m_BarSprite[i].transform.localPosition = pos;
		}

		// 特殊素材名表示
		GameObject Icon4 = CommonFunc.SearchChild( BaseBar, "Icon_4" );
		GameObject Icon4Text = CommonFunc.SearchChild( Icon4, "Text_SkillName" );

		if( m_Mode == eMode.ChangeEquip ) {
			CommonFunc.SetActive( Icon4, false );
			CommonFunc.SetActive( Icon4Text, false );
		} else {
			
			// 特殊素材設定
			Color SplColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );	// デフォ赤
			// Turns black only when the first special material is met, which includes having no
			// special material at all.
			if( CheckSplMaterialDone( 0 ) ) {
				SplColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			}
			Tk2dUtil.SetTextAndColor( Icon4Text, GetSplMaterialName( 0 ), SplColor );
		}
	}

	// 改造一覧開発中ver
	void CreateEquipDevNow()
	{
		GameObject BtnEquip = CommonFunc.SearchChild( gameObject, "Btn_Kaihatsu03" );
		CommonFunc.SetActiveRecursively( BtnEquip, true );
	}
	void CreateEquipCantEquip()
	{
		GameObject BtnEquip = CommonFunc.SearchChild( gameObject, "Btn_Kaihatsu03" );
		CommonFunc.SetActiveRecursively( BtnEquip, true );

		// The same button as CreateEquipDevNow, with its label replaced by the cannot-equip text.
		Tk2dUtil.SetText( BtnEquip, "Text_Btn", AllText.GetString( AllText.ShopCraftCannotEquip ) );
	}

	public void EquipSelect_StartON( int EquipArea )
	{
		// EquipArea picks both the icon sprite and the area name, without reading m_ItemData; only
		// the list button is live in this mode.
		m_Mode = eMode.EquipSelect_Start;

		BasePartsON();

		// 開始時必要な物を表示
		GameObject BaseStart = CommonFunc.SearchChild( gameObject, "Base_Start" );
		CommonFunc.SetActiveRecursively( BaseStart, true );

		// 開始時は押下表示せず
		CommonFunc.SearchChildAndActive( BaseStart, "Btn_Push", false );

		// 装備名
		GameObject BtnName = CommonFunc.SearchChild( BaseStart, "Btn_Kaihatsu01" );
		
		// アイコン
		tk2dSprite Icon = BtnName.GetComponent<tk2dSprite>();
		
		string[] EquipName = new string[]{ 
			"Gousei_BtnA1",
			"Gousei_BtnA4",
			"Gousei_BtnA5",
			"Gousei_BtnA3",
			"Gousei_BtnA2",
		}; 
		Icon.spriteId = CommonFunc.SearchSpriteID( Icon.Collection.spriteDefinitions, EquipName[EquipArea] );
		
		Tk2dUtil.SetText( BtnName, "Text_Btn", MonsterEquipData.GetEquipAreaName( EquipArea ) );

		CreateListButton();
	}
	
	// 装備開発中
	public void EquipSelect_DevON()
	{
		m_Mode = eMode.EquipSelect_Dev;

		BasePartsON();

		CreateEquipDevNow();
		// CreateBaseBar reads m_ItemData and m_CraftData, so SetData must have supplied both.
		CreateBaseBar();
	
		CreateListButton();
		CreateAddMaterialButton();
	}
	// 改造一覧開発中ver
	public void EquipSelect_CraftListSelect()
	{
		// Builds the CraftListView layout first, then overrides the mode that call set.
		EquipSelect_CraftListView();
		
		m_Mode = eMode.EquipSelect_CraftListSelect;

		// The add-material button appears only if the cost fits the user's gold; a cost of 500
		// with 499 gold leaves it out.
		if( m_ItemData.Equip.Base.Gold <= UserStatus.gameInfo.Gold ) {
			CreateAddMaterialButton();
		}

	}

	// 改造一覧開発中ver
	public void EquipSelect_CraftListView()
	{
		m_Mode = eMode.EquipSelect_CraftListView;

		BasePartsON();
		CreateItemNum();
		CreateBasePoint();
		CreateBaseState();
		CreateBaseSkill();
	}

	// 改造中監視
	public void EquipSelect_NowCraft( bool AddMaterial )
	{
		// Stored before building so a later FlipSwitch press can rebuild with the same choice.
		m_AddMaterial = AddMaterial;
		m_Mode = eMode.EquipSelect_NowCraft;

		BasePartsON();
		CreateEquipDevNow();
		CreateBaseBar();
		CreateItemNum();
		CreateBasePoint();
		CreateBaseState();
		CreateFlipSwitch();

		// The add-material and stop buttons appear only when the caller allows adding materials.
		if( m_AddMaterial ) {
			CreateAddMaterialButton();
			CreateCraftStopButton();
		}
	}

	// 改造中監視(スキル説明ver)
	public void EquipSelect_NowCraftSkill( bool AddMaterial )
	{
		m_AddMaterial = AddMaterial;
		m_Mode = eMode.EquipSelect_NowCraftSkill;
		
		BasePartsON();
		CreateEquipDevNow();
		// Runs before CreateFlipSwitch because CreateBaseSkill hides the detail button that the
		// switch uses.
		CreateBaseSkill();
		CreateItemNum();
		CreateBasePoint();
		CreateBaseState();
		CreateFlipSwitch();

		if( m_AddMaterial ) {
			CreateAddMaterialButton();
			CreateCraftStopButton();
		}
	}

	// 付け替え
	public void ChangeEquip( bool isDev, bool isNow, bool cantEquip )
	{
		m_Mode = eMode.ChangeEquip;
		BasePartsON();
		CreateBaseState();
		CreateBaseSkill();
		CreateEquipIcon();

		// Checked in this order: in development, cannot equip, currently equipped, and otherwise
		// an equip button. With isNow but no item, none of these parts is shown.
		if( isDev ) {
			CreateEquipDevNow();
		} else
		if( cantEquip ) {
			CreateEquipCantEquip();

		} else
		if( isNow ) {
			if( m_ItemData != null ) {
				CreateEquipNow();
			}

		} else {
			CreateEquipButton();
		}
	}

	// 特殊スキル欄切り替え
	void FlipNowCraft()
	{
		// Only the two NowCraft modes flip; any other mode leaves the window as it is.
		switch( m_Mode ) {
		case eMode.EquipSelect_NowCraftSkill:
			EquipSelect_NowCraft( m_AddMaterial ); break;
		case eMode.EquipSelect_NowCraft:
			EquipSelect_NowCraftSkill( m_AddMaterial ); break;
		}
	}
	
	// インプット
	public eButton InputCheck()
	{
		// Buttons are checked in eButton order, and the first hit wins.
		for( int btn = 0; btn < ( int )eButton.Max; btn++ ) {
			
			if( m_Button[btn] == null ) { continue; }
			
			if( m_Button[btn].HitCheck( true ) ) {

				if( btn == ( int )eButton.FlipSwitch ) {
					// The rebuild replaces m_Button, so the loop must return right after it.
					FlipNowCraft();
					return eButton.Undef;

				} else {

					return ( eButton ) btn;
				}
			}
		}

		return eButton.Undef;
	}

	void CreateEquipNow()
	{
		// 状態は現在装備中
		GameObject BtnEquip = CommonFunc.SearchChild( gameObject, "Btn_Kaihatsu03" );
		CommonFunc.SetActiveRecursively( BtnEquip, true );
		Tk2dUtil.SetText( BtnEquip, "Text_Btn", AllText.GetString( AllText.ShopCraftEquipNow ) );

		GameObject BtnGreen = CommonFunc.SearchChild( gameObject, "Btn_Green" );
		CommonFunc.SetActiveRecursively( BtnGreen, true );
		GameObject BtnPush = CommonFunc.SearchChildAndActive( BtnGreen, "Btn_Push", false );
		Tk2dUtil.SetText( BtnGreen, "Text_Btn", AllText.GetString( AllText.ShopCraftEquipRemove ) );
		// BasePartsON emptied the slots just before, so within ChangeEquip the Remove button is
		// created on each call.
		if( m_Button[(int)eButton.Remove] == null ) {
			m_Button[(int)eButton.Remove] = new CommonUIButton();
			m_Button[(int)eButton.Remove].CreateFlipFlop( m_GUICamera, BtnGreen, BtnPush, BtnGreen );
			m_Button[(int)eButton.Remove].PushSE = eCommonSE.Equip;
		}
	}

	void CreateEquipButton()
	{
		GameObject BtnGreen = CommonFunc.SearchChild( gameObject, "Btn_Green" );

		// A locked item hides the equip button and clears its slot, so InputCheck can never report
		// Equip for it.
		if( m_ItemData.UserData.CheckFlag( UserItemData.eFlag.ItemLock ) ) {
			CommonFunc.SetActiveRecursively( BtnGreen, false );
			m_Button[(int)eButton.Equip] = null;
			return;

		} else {

			CommonFunc.SetActiveRecursively( BtnGreen, true );
			GameObject BtnPush = CommonFunc.SearchChildAndActive( BtnGreen, "Btn_Push", false );
			Tk2dUtil.SetText( BtnGreen, "Text_Btn", AllText.GetString( AllText.ShopCraftEquipButton ) );
			if( m_Button[(int)eButton.Equip] == null ) {
				m_Button[(int)eButton.Equip] = new CommonUIButton();
				m_Button[(int)eButton.Equip].CreateFlipFlop( m_GUICamera, BtnGreen, BtnPush, BtnGreen );
				m_Button[(int)eButton.Equip].PushSE = eCommonSE.Equip;
			}
		}
	}
}
