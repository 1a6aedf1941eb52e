/*
 * Builds and refreshes the event battle party screen from EventBattleParty.partyData, and reports
 * taps on its slots and side buttons. Create instantiates the layout, wires the fixed buttons,
 * places one card per party member and fills the status, cost and changed-member texts. ViewUpdate
 * redoes the texts and rebuilds the cards after the party data changes. While cards are rebuilt,
 * m_IsCreate is false, so Update and every input query do nothing. MonsterStateInfoCard draws a
 * support slot's portrait, level, position name and status-up icon.
 */
using UnityEngine;

/// <summary>
/// パーティ部分
/// </summary>
public class EventBattlePartyUI : MonoBehaviour
{
	public GameObject PartyUIPrefab;
	public GameObject MonsterSlotPrefab;
	public GameObject MonsterStateSlotPrefab;
	public MonsterPortrait MonsterPortraitPrefab;

	private GameObject m_Main;
	/// <summary>
	/// Gate for Update and the input queries; set only after the cards and buttons exist.
	/// </summary>
	private bool m_IsCreate = false;

	/// <summary>
	/// Main and sub cards for party positions 0 to 2; support cards for positions 3 and up are
	/// stored at position minus 3.
	/// </summary>
	private MonsterInfoCard[] m_MonsterInfoCard;
	private MonsterStateInfoCard[] m_MonsterStateInfoCard;
	/// <summary>
	/// Slot buttons indexed by party position and sized to the ten slot names in CreateSlot;
	/// support positions with a negative state icon stay null.
	/// </summary>
	private CommonUIButton[] m_Button;

	/// <summary>
	/// Null when the party cannot use an assist monster. The other four side buttons are created
	/// unconditionally in CreateBase.
	/// </summary>
	private CommonUIButton m_AutoCreateParty = null;
	private CommonUIButton m_EquipChange = null;
	private CommonUIButton m_TansakuParty = null;
	private CommonUIButton m_PrevPartySelect = null;
	private CommonUIButton m_NextPartySelect = null;

	/// <summary>
	/// 生成
	/// </summary>
	public void Create()
	{
		m_Main = Instantiate(PartyUIPrefab) as GameObject;
		m_Main.transform.parent = transform;

		// ベース
		CreateBase();

		// スロットの生成
		CreateSlot();

		// 全体への反映
		DispUpdate();

		m_IsCreate = true;
	}

	/// <summary>
	/// ベースの生成
	/// </summary>
	private void CreateBase()
	{
		// パーティデータ
		EventBattlePartyData PartyData = EventBattleParty.partyData;

		GameObject Btn_ListSrc01 = CommonFunc.SearchChild( m_Main, "Btn_01" );
		GameObject Btn_ListSrc02 = CommonFunc.SearchChild( Btn_ListSrc01, "Btn_Push" );

		GameObject mask = CommonFunc.SearchChild( m_Main, "Mask_BG" );

		// テキスト
		Tk2dUtil.SetText( mask, "Text_Midashi", AllText.GetString( AllText.EventBattleParty ) );
		Tk2dUtil.SetText( mask, "Text_Midashi2", AllText.GetString( AllText.HomePartyInfo ) );
		Tk2dUtil.SetText( mask, "Text_Midashi3", AllText.GetString( AllText.HomePartyTotalStatusTitle ) );

		// ボタン
		if( PartyData.canUseAssistMonster )
		{
			// Btn_01 becomes a button only when assist monsters are allowed. Otherwise its objects
			// and labels are hidden and isAutoCreate stays false.
			m_AutoCreateParty = new CommonUIButton();
			m_AutoCreateParty.Create( EventBattleParty.guiCamera, Btn_ListSrc02, null, Btn_ListSrc01 );
			Tk2dUtil.SetText( mask, "Text_Midashi4", AllText.GetString( AllText.EventBattlePartyAssistMonster ) );
		}
		else
		{
			CommonFunc.SetActive( Btn_ListSrc01, false );
			CommonFunc.SetActive( Btn_ListSrc02, false );
			CommonFunc.SearchChildAndActive( Btn_ListSrc01, "Text_01", false );
			CommonFunc.SearchChildAndActive( mask, "Text_Midashi4 ", false );
			CommonFunc.SearchChildAndActive( mask, "Mask_Midashi4 ", false );
		}

		Btn_ListSrc01 = CommonFunc.SearchChild( m_Main, "Btn_Soubi" );
		Btn_ListSrc02 = CommonFunc.SearchChild( CommonFunc.SearchChild( m_Main, "Base_Soubi" ), "Btn_Push" );
		Tk2dUtil.SetText( m_Main, "Text_Soubi", AllText.GetString( AllText.HomeButtonEquip ) );
		m_EquipChange = new CommonUIButton();
		m_EquipChange.Create( EventBattleParty.guiCamera, Btn_ListSrc02, null, Btn_ListSrc01 );

		m_TansakuParty = new CommonUIButton();
		m_TansakuParty.Create( EventBattleParty.guiCamera, CommonFunc.SearchChild( CommonFunc.SearchChild( m_Main, "Btn_Party" ), "Btn_Push" ), null, CommonFunc.SearchChild( m_Main, "Btn_Party" ) );

		m_PrevPartySelect = new CommonUIButton();
		m_PrevPartySelect.Create( EventBattleParty.guiCamera, CommonFunc.SearchChild( CommonFunc.SearchChild( m_Main, "Btn_arrowL" ), "Btn_Push" ), null, CommonFunc.SearchChild( m_Main, "Btn_arrowL" ) );

		m_NextPartySelect = new CommonUIButton();
		m_NextPartySelect.Create( EventBattleParty.guiCamera, CommonFunc.SearchChild( CommonFunc.SearchChild( m_Main, "Btn_arrowR" ), "Btn_Push" ), null, CommonFunc.SearchChild( m_Main, "Btn_arrowR" ) );
	}

	/// <summary>
	/// 表示更新
	/// スロット再セット
	/// </summary>
	public void ViewUpdate()
	{
		// パーティデータ
		EventBattlePartyData PartyData = EventBattleParty.partyData;

		// Cleared first so that Update and the input queries skip the slot buttons while they are
		// destroyed and rebuilt.
		m_IsCreate = false;

		// 全体への反映
		DispUpdate();

		// CreateSlot fills all three main and sub cards, so they are destroyed without a null
		// check.
		for( int i = 0; i < 3; i++ )
		{
			Destroy( m_MonsterInfoCard[i].gameObject );
			m_MonsterInfoCard[i] = null;
		}

		for( int i = 3; i < PartyData.Party.Length; i++ )
		{
			int Index = i - 3;

			// Support cards exist only where CreateSlot saw a non-negative state icon, so empty
			// entries are skipped.
			if( m_MonsterStateInfoCard[Index] != null )
			{
				Destroy( m_MonsterStateInfoCard[Index].gameObject );
				m_MonsterStateInfoCard[Index] = null;
			}
		}

		// Dropping the arrays lets CreateSlot allocate fresh ones.
		m_MonsterInfoCard = null;
		m_MonsterStateInfoCard = null;

		CreateSlot();

		m_IsCreate = true;
	}

	/// <summary>
	/// スロットの生成
	/// </summary>
	private void CreateSlot()
	{
		// パーティデータ
		EventBattlePartyData PartyData = EventBattleParty.partyData;

		// スロット座標名
		string[] SlotListPosName = {
			"MonsterSlot01",
			"MonsterSlot02",
			"MonsterSlot03",
			"MonsterSlotSmall01",
			"MonsterSlotSmall02",
			"MonsterSlotSmall03",
			"MonsterSlotSmall04",
			"MonsterSlotSmall05",
			"MonsterSlotSmall06",
			"MonsterSlotSmall07"
		};

		Camera Camera = EventBattleParty.guiCamera;

		// ボタン
		m_Button = new CommonUIButton[10];

		// モンスターデータ（メイン&サブ）
		m_MonsterInfoCard = new MonsterInfoCard[3];
		m_MonsterStateInfoCard = new MonsterStateInfoCard[7];
		// Position 0 is the main monster and is initialised with Info even when the lookup returns
		// null. Positions 1 and 2 fall back to an empty sub card.
		for( int i = 0; i < 3; i++ )
		{
			MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( PartyData.Party[i] );

			GameObject SlotBG = CommonFunc.SearchChild( m_Main, SlotListPosName[i] );
			GameObject _Slot = Instantiate( MonsterSlotPrefab ) as GameObject;
			// The new slot takes the placeholder's parent, position and scale, so it sits where
			// the layout marks the slot.
			_Slot.transform.parent = SlotBG.transform.parent;
			_Slot.transform.localPosition = SlotBG.transform.localPosition;
			_Slot.transform.localScale = SlotBG.transform.localScale;

			// スロット生成
			m_MonsterInfoCard[i] = _Slot.AddComponent<MonsterInfoCard>();
			m_MonsterInfoCard[i].PortraitPrefab = MonsterPortraitPrefab;
			m_MonsterInfoCard[i].Disp_LevelNum = true;
			m_MonsterInfoCard[i].Disp_CardType = true;

			if( i == 0 )
			{
				m_MonsterInfoCard[i].Initialize( Info, MonsterInfoCard.eType.Main );
			}
			else
			{
				if( Info != null )
				{
					m_MonsterInfoCard[i].Initialize( Info, MonsterInfoCard.eType.Sub );
				}
				else
				{
					m_MonsterInfoCard[i].Initialize_None( MonsterInfoCard.eType.Sub );
				}
			}

			// スロットのボタン
			GameObject _Waku = CommonFunc.SearchChild( _Slot, "Waku" );
			m_Button[i] = new CommonUIButton();
			// The button's hit area is the card's Waku frame.
			m_Button[i].Create( Camera, null, null, _Waku );
		}

		// モンスターデータ（サポート）
		for( int i = 3; i < PartyData.Party.Length; i++ )
		{
			int Index = i - 3;

			// A negative state icon leaves the support position without a card or button.
			// StateIcon and PosName are read at the same index.
			if( 0 <= PartyData.StateIcon[Index] )
			{
				MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( PartyData.Party[i] );

				GameObject SlotBG = CommonFunc.SearchChild( m_Main, SlotListPosName[i] );
				GameObject _Slot = Instantiate( MonsterStateSlotPrefab ) as GameObject;
				_Slot.transform.parent = SlotBG.transform.parent;
				_Slot.transform.localPosition = SlotBG.transform.localPosition;
				_Slot.transform.localScale = SlotBG.transform.localScale;

				// スロット生成
				m_MonsterStateInfoCard[Index] = _Slot.AddComponent<MonsterStateInfoCard>();
				m_MonsterStateInfoCard[Index].Create( MonsterPortraitPrefab, Info, PartyData.StateIcon[Index], PartyData.PosName[Index] );

				// スロットのボタン
				GameObject _Waku = CommonFunc.SearchChild( _Slot, "Waku" );
				m_Button[i] = new CommonUIButton();
				m_Button[i].Create( Camera, null, null, _Waku );
			}
		}
	}

	/// <summary>
	/// 全体表示への反映
	/// </summary>
	private void DispUpdate()
	{
		// パーティデータ
		EventBattlePartyData PartyData = EventBattleParty.partyData;

		// パーティデータ(古い方)
		EventBattlePartyData PartyOldData = EventBattleParty.partyOldData;
		// Without old data the party is compared with itself, so every difference is zero and no
		// member counts as changed.
		if( PartyOldData == null ) { PartyOldData = PartyData; }

		// ステータス一覧
		if( true )
		{
			// テキスト
			string[] StatusTexts = {
				"Btn_ListTotal1",
				"Btn_ListTotal2",
				"Btn_ListTotal3",
				"Btn_ListTotal4",
				"Btn_ListTotal5"
			};

			// ステータス
			string[] StatusName = {
				AllText.GetString( AllText.CommonParamHP ),
				AllText.GetString( AllText.CommonParamAttack ),
				AllText.GetString( AllText.CommonParamDefence ),
				AllText.GetString( AllText.CommonParamSpeed ),
				AllText.GetString( AllText.CommonParamCritical )
			};

			// ステータス（現在）
			int[] CurrentValue = {
				PartyData.State.HP,
				PartyData.State.Attack,
				PartyData.State.Guard,
				PartyData.State.Speed,
				PartyData.State.Critical
			};

			// ステータス（変更前との差）
			int[] Diff = {
				PartyData.State.HP - PartyOldData.State.HP,
				PartyData.State.Attack - PartyOldData.State.Attack,
				PartyData.State.Guard - PartyOldData.State.Guard,
				PartyData.State.Speed - PartyOldData.State.Speed,
				PartyData.State.Critical - PartyOldData.State.Critical
			};

			GameObject Base = null;
			for( int i = 0; i < StatusTexts.Length; i++ )
			{
				Base = CommonFunc.SearchChild( m_Main, StatusTexts[i] );
				Tk2dUtil.SetText( Base, "Text_01", StatusName[i] );
				Tk2dUtil.SetText( Base, "Text_02", CurrentValue[i].ToString() );
				// Example: HP going from 1200 to 1350 gives a Diff of 150 and shows +150. A drop
				// shows the negative number in a second colour, and no change shows the none text
				// in the same colour as a gain.
				if( 0 < Diff[i] )
				{
					Tk2dUtil.SetTextAndColor( Base, "Text_03", "+" + Diff[i].ToString(), new Color( 1.0f, 0.349019623f, 0.419607878f, 1.0f ) );
				}
				else if( Diff[i] < 0 )
				{
					Tk2dUtil.SetTextAndColor( Base, "Text_03", Diff[i].ToString(), new Color( 0.3529412f, 1.0f, 0.98039216f, 1.0f ) );
				}
				else
				{
					string None_String = AllText.GetString( AllText.EventBattlePartyNone );
					Tk2dUtil.SetTextAndColor( Base, "Text_03", None_String, new Color( 1.0f, 0.349019623f, 0.419607878f, 1.0f ) );
				}
			}
		}

		// 合計コスト
		if( true )
		{
			// 合計コスト
			int TotalCost = 0;
			// Party IDs with no owned monster add nothing. The sum is shown against PartyData.Cost
			// through the HomePartyCost format.
			for( int i = 0; i < PartyData.Party.Length; i++ )
			{
				MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( PartyData.Party[i] );
				if( Info != null )
				{
					TotalCost += Info.home_cost;
				}
			}

			GameObject Base = CommonFunc.SearchChild( m_Main, "Base_Cost" );
			Tk2dUtil.SetText( Base, "Text_01", string.Format( AllText.GetString( AllText.HomePartyCost ), TotalCost, PartyData.Cost ) );
		}

		// 変更された「仲間」表記
		if( true )
		{
			// 文字列
			string PreviousStr = AllText.GetString( AllText.EventBattlePartyNone );
			int PreviousCounter = 0;

			string CurrentStr = AllText.GetString( AllText.EventBattlePartyNone );
			int CurrentCounter = 0;

			// Only the first changed member's name is kept on each side, and the counters choose
			// singular or plural wording. Example: if positions 2 and 5 both gain new monsters,
			// CurrentStr is position 2's name, CurrentCounter is 2, and the plural in-text is
			// used.
			for( int i = 0; i < PartyData.Party.Length; i++ )
			{
				// 変更された仲間を抽出する場合の処理
				if( PartyData.Party[i] != PartyOldData.Party[i] )
				{
					// 変更後
					if( 0 <= PartyData.Party[i] )
					{
						// A negative ID is an empty position, so a member removed without
						// replacement is counted only on the previous side.
						if( CurrentCounter == 0 )
						{
							MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( PartyData.Party[i] );
							CurrentStr = Info.GetMonsterName();
						}
						CurrentCounter++;
					}

					// 変更前
					if( 0 <= PartyOldData.Party[i] )
					{
						if( PreviousCounter == 0 )
						{
							MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID( PartyOldData.Party[i] );
							PreviousStr = Info.GetMonsterName();
						}
						PreviousCounter++;
					}
				}
			}

			// モンスターが外されるのテキスト
			if( PreviousCounter <= 1 )
			{
				Tk2dUtil.SetText( m_Main, "Text_MonsterChange1", string.Format( AllText.GetString( AllText.EventBattlePartyOut ), PreviousStr ) );
			}
			else
			{
				Tk2dUtil.SetText( m_Main, "Text_MonsterChange1", string.Format( AllText.GetString( AllText.EventBattlePartyOuts ), PreviousStr ) );
			}

			// モンスターが入るのテキスト
			if( CurrentCounter <= 1 )
			{
				Tk2dUtil.SetText( m_Main, "Text_MonsterChange2", string.Format( AllText.GetString( AllText.EventBattlePartyIn ), CurrentStr ) );
			}
			else
			{
				Tk2dUtil.SetText( m_Main, "Text_MonsterChange2", string.Format( AllText.GetString( AllText.EventBattlePartyIns ), CurrentStr ) );
			}
		}

		// パーティ番号
		Tk2dUtil.SetText( m_Main, "Text_Title", string.Format( AllText.GetString( AllText.EventBattlePartyID ), PartyData.SelectPartyID + 1 ) );

		// パーティ切り替えボタンのテキスト
		Tk2dUtil.SetText( CommonFunc.SearchChild( m_Main, "Btn_01" ), "Text_01", AllText.GetString( AllText.EventBattleTeam ) );
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if( !m_IsCreate ) { return; }

		// 各ボタン
		for( int i = 0; i < m_Button.Length; i++ )
		{
			if( m_Button[i] == null ) { continue; }
			m_Button[i].Exec( Time.deltaTime );
		}

		// The assist button exists only when the party allowed it; the other four are created
		// unconditionally in CreateBase.
		if( m_AutoCreateParty != null ) { m_AutoCreateParty.Exec( Time.deltaTime ); }
		m_EquipChange.Exec( Time.deltaTime );
		m_TansakuParty.Exec( Time.deltaTime );
		m_PrevPartySelect.Exec( Time.deltaTime );
		m_NextPartySelect.Exec( Time.deltaTime );
	}

	/// <summary>
	/// 入力チェック
	/// </summary>
	public int InputCheck()
	{
		if( !m_IsCreate ) { return -1; }

		int i = 0;

		// 「スロット」の入力チェック
		for( i = 0; i < m_Button.Length; i++ )
		{
			if( m_Button[i] == null ) { continue; }
			// Returns the first tapped slot in party-position order, or -1 when nothing was tapped
			// or the cards are being rebuilt.
			if( m_Button[i].HitCheck( true ) ) { return i; }
		}

		return -1;
	}

	/// <summary>
	/// Each of these queries reports a tap on one side button this frame, and returns false until
	/// Create has finished.
	/// </summary>
	public bool isAutoCreate()
	{
		if( m_IsCreate )
		{
			if( m_AutoCreateParty != null )
			{
				if( m_AutoCreateParty.HitCheck( true ) ) {
					return true;
				}
			}
		}

		return false;
	}

	public bool isEquipChange()
	{
		if( m_IsCreate )
		{
			if( m_EquipChange.HitCheck( true ) ) {
				return true;
			}
		}

		return false;
	}

	public bool isTansakuParty()
	{
		if( m_IsCreate )
		{
			if( m_TansakuParty.HitCheck( true ) ) {
				return true;
			}
		}

		return false;
	}

	public bool isPrevPartySelect()
	{
		if( m_IsCreate )
		{
			if( m_PrevPartySelect.HitCheck( true ) ) {
				return true;
			}
		}

		return false;
	}

	public bool isNextPartySelect()
	{
		if( m_IsCreate )
		{
			if( m_NextPartySelect.HitCheck( true ) ) {
				return true;
			}
		}

		return false;
	}
}


/// <summary>
/// モンスターカード　ステータス表示
/// </summary>
public class MonsterStateInfoCard : MonoBehaviour
{
	/// <summary>
	/// Values match the int IconType passed to Create. None is -1, which CreateSlot never passes
	/// because it skips negative icons.
	/// </summary>
	public enum eIconType
	{
		HP,
		Atk,
		Grd,
		Cri,
		Spd,

		All10,
		All5,

		None = -1,
	}

	private MonsterPortrait m_PortraitPrefab;
	private MonsterPortrait m_Portrait;
	private MonsterInfo m_Info;
	private eIconType m_IconType;
	/// <summary>
	/// Set once the background has been hidden after the portrait finished generating.
	/// </summary>
	private bool m_PosChangeDone = false;
	/// <summary>
	/// True when opened from the battle menu; this hides the rank and guide and skips the position
	/// label.
	/// </summary>
	private bool m_BattleMenuMode;

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="PortraitPrefab">パーティ画面で利用するパーティの背景プレハブ</param>
	/// <param name="Info">モンスター情報</param>
	/// <param name="IconType">ステータス表示種類(eIconType)</param>
	/// <param name="PosName">ポジション名</param>
	public void Create( MonsterPortrait PortraitPrefab, MonsterInfo Info, int IconType, string PosName )
	{
		// Party-screen entry point, the same as the full overload with BattleMenuMode false.
		Create( PortraitPrefab, Info, IconType, false, PosName );
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="PortraitPrefab">パーティ画面で利用するパーティの背景プレハブ</param>
	/// <param name="Info">モンスター情報</param>
	/// <param name="IconType">ステータス表示種類(eIconType)</param>
	/// <param name="BattleMenuMode">バトルメニューからの起動ならtrue</param>
	/// <param name="PosName">ポジション名</param>
	public void Create( MonsterPortrait PortraitPrefab, MonsterInfo Info, int IconType, bool BattleMenuMode, string PosName )
	{
		m_BattleMenuMode = BattleMenuMode;
		m_Info = Info;
		m_PortraitPrefab = PortraitPrefab;
		// Any int outside the named members still casts and ends up with the hp sprite below.
		m_IconType = (eIconType)IconType;

		// 画像
		if( m_Info != null )
		{
			// The portrait is made only once, so a repeat Create with new Info does not replace an
			// existing portrait.
			if( m_Portrait == null )
			{
				if( m_PortraitPrefab != null )
				{
					m_Portrait = Instantiate( m_PortraitPrefab ) as MonsterPortrait;
					m_Portrait.transform.parent = transform;
					if( m_Portrait )
					{
						GameObject Bg = CommonFunc.SearchChild( gameObject, "BG" );
						m_Portrait.Init( Bg, Bg, m_Info, MonsterPortrait.eType.Small );
						m_PosChangeDone = false;
					}
				}
			}
		}

		// In battle-menu mode the rank and guide are hidden regardless of Info. Otherwise the
		// guide is hidden and the rank shows the level, or the rank is hidden when there is no
		// monster.
		if( m_BattleMenuMode )
		{
			GameObject MonsterRankBase = CommonFunc.SearchChild( gameObject, "Base_Monster_Rank" );
			CommonFunc.SetActiveRecursively( MonsterRankBase, false );

			GameObject ActionGuide = CommonFunc.SearchChild( gameObject, "Set_GuideIcon" );
			CommonFunc.SetActiveRecursively( ActionGuide, false );
		}
		else
		{
			// バトル用のガイドは使いませんので必ず消す
			if( m_Info != null )
			{
				GameObject ActionGuide = CommonFunc.SearchChild( gameObject, "Set_GuideIcon" );
				CommonFunc.SetActiveRecursively( ActionGuide, false );

				// ランク
				GameObject MonsterRankBase = CommonFunc.SearchChild( gameObject, "Base_Monster_Rank" );
				// A level-25 monster shows Lv.25.
				Tk2dUtil.SetText( MonsterRankBase, "Text_Monster_Rank", "Lv." + m_Info.level.ToString() );
			}
			else
			{
				GameObject MonsterRankBase = CommonFunc.SearchChild( gameObject, "Base_Monster_Rank" );
				CommonFunc.SetActiveRecursively( MonsterRankBase, false );
			}
		}

		if( !m_BattleMenuMode )
		{
			// ポジション（リーダーなどの表記）
			GameObject LeaderSet = CommonFunc.SearchChild( gameObject, "Text_Jin" );
			CommonFunc.SetActive( LeaderSet, true );
			Tk2dUtil.SetText( gameObject, "Text_Jin", PosName );
		}

		// アイコン
		string IconName = "hp";
		// HP and any unlisted value, including None, keep the hp sprite; All10 and All5 share the
		// AllUp sprite.
		switch( m_IconType )
		{
		case eIconType.Atk: IconName = "Icon_Kougeki"; break;
		case eIconType.Grd: IconName = "Icon_Bougyo"; break;
		case eIconType.Cri: IconName = "Icon_Critical"; break;
		case eIconType.Spd: IconName = "Icon_Foot"; break;

		case eIconType.All10: IconName = "AllUp"; break;
		case eIconType.All5: IconName = "AllUp"; break;
		}
		tk2dSprite Icon = CommonFunc.SearchChild( gameObject, "Icon_01" ).GetComponent<tk2dSprite>();
		Icon.spriteId = CommonFunc.SearchSpriteID( Icon.Collection.spriteDefinitions, IconName );
	}

	/// <summary>
	/// 画像の準備ができたら背景を消す
	/// </summary>
	public void Update()
	{
		if( m_Portrait == null ) { return; }

		// The BG renderer is disabled only once, on the first frame the portrait reports it is
		// generated, so the placeholder stays visible until then.
		if( m_Portrait.isGenOK )
		{
			if( m_PosChangeDone ) { return; } 

			GameObject Bg_2 = CommonFunc.SearchChild( gameObject, "BG" );
			Bg_2.GetComponent<Renderer>().enabled = false;
			m_PosChangeDone = true;
		}
	}
}
