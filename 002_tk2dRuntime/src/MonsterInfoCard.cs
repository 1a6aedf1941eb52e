/*
 * Drives one monster card in the UI. Initialize or Initialize_None stores the monster's type,
 * rarity, level and card kind in fields, and the private Set methods turn those fields into shown,
 * hidden or re-skinned child objects found by name. OnEnable replays the same Set calls from the
 * stored fields, so a card filled while inactive still shows the right state. The portrait is not
 * built in Initialize: Update builds it later, and a static flag shared by every card, held for
 * five frames by a coroutine, lets only one card start a portrait in that window.
 */
using UnityEngine;
using System.Collections;

public class MonsterInfoCard : MonoBehaviour
{
	public enum eType
	{
		Main = 0,//メインシリーズカットの表示
		/// <summary>
		/// SetPlateType hides the plate mark for this value instead of changing its sprite.
		/// </summary>
		Nrml,//なにも表示しない
		Friend,//ともだちシリーズカードの表示
		Sub,//サブシリーズカードの表示
		RaidAssist,//レイドアシストカードの表示
		Guest,//ゲスト表示用
	}

	/////////////////////////////////////////////////////////////////////////
	//	プロパティ
	/////////////////////////////////////////////////////////////////////////
	public bool Disp_LevelNum		//	レベル（Lv）の表示／非表示フラグ
	{ set{ m_DispLevel = value; SetLevel(m_Level, m_MaxLevel); } get{ return m_DispLevel; } }
	
	public bool Disp_CardType	//	カードタイプ（カードの上部のマークの表示／非表示フラグ）
	{ set{ m_DispType = value; SetPlateType(m_Type); } get{ return m_DispType; } }


	public eType PlateType	//	カードタイプ（カードの上部のマーク）
	{
		set{ m_Type = value; SetPlateType(m_Type); }
		get{ return m_Type; }
	}

	public MonsterStateInfoCard.eIconType assistIconType
	{
		// When the icon child was not found in Awake, only the value is stored. SetPlateType
		// reassigns this property to itself, so the icon is refreshed every time the plate is.
		set
		{
			m_AssistIconType = value;
			if(m_RaidAssistIcon == null)
			{
				return;
			}
			if(m_AssistIconType == MonsterStateInfoCard.eIconType.None)
			{
				CommonFunc.SetActive(m_RaidAssistIcon ,false );
			}
			else
			{
				CommonFunc.SetActive(m_RaidAssistIcon ,true );
				tk2dSprite sprite = m_RaidAssistIcon.GetComponent< tk2dSprite >();
				// Any icon type not matched below keeps this default sprite name.
				string spriteName = "hp";
				switch(m_AssistIconType)
				{
					case MonsterStateInfoCard.eIconType.Atk:
						spriteName = "Icon_Kougeki";
					break;
					case MonsterStateInfoCard.eIconType.Grd:
						spriteName = "Icon_Bougyo";
					break;
					case MonsterStateInfoCard.eIconType.Cri:
						spriteName = "Icon_Critical";
					break;
					case MonsterStateInfoCard.eIconType.Spd:
						spriteName = "Icon_Foot";
					break;
					// All10 and All5 share the same sprite.
					case MonsterStateInfoCard.eIconType.All10:
						spriteName = "All5par";
					break;
					case MonsterStateInfoCard.eIconType.All5:
						spriteName = "All5par";
					break;

				}
				// The sprite is looked up by name in the sprite's own collection.
				sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, spriteName);
				
			}
			
		}
		get{ return m_AssistIconType; }
	}					//	レイドのアシストモンスターのステータスアイコン
	/////////////////////////////////////////////////////////////////////////
	//	パブリック関数
	/////////////////////////////////////////////////////////////////////////

	//	初期化
	public bool Initialize(MonsterInfo info, eType plateType)
	{
		// infoがnullの時は空のカードを表示
		if(info == null) {
			// The plus markers and the portrait are hidden, but the other parts keep what they
			// last showed.
			SetPlusPlus(null);
			if(m_Portrait != null) {
				CommonFunc.SetActiveRecursively(m_Portrait.gameObject, false);
			}
			return false;
		}

		// 初期化開始
		m_Type = plateType;
		// Base type and rarity come from the monster table entry for info.type, not from info
		// itself.
		m_BaseType = MonsterTbl.Instance.GetData(info.type).BaseType;		
		m_Rarity = MonsterTbl.Instance.GetData(info.type).Rarity;
		m_Level = info.level;
		m_MaxLevel = info.MaxLV;
		m_MonsterInfo = info;
		
		SetMonsterType(m_BaseType);
		SetPlateType(m_Type);
		SetRarity(m_Rarity);
		SetLevel(m_Level,m_MaxLevel);
		SetPlusPlus(info);

		// ポートレイトを生成
		if(m_OwnID != info.own_id) {
			m_OwnID = info.own_id;
			if(m_Portrait != null) {
				DestroyImmediate(m_Portrait.gameObject);
				m_Portrait = null;
			}
		}
		// Same monster as before: the existing portrait is reused and no new build is queued.
		if(m_Portrait != null) {
			CommonFunc.SetActiveRecursively(m_Portrait.gameObject, true);
			return true;
		}

		GameObject waku = CommonFunc.SearchChild(gameObject, "Waku");
		GameObject baseback = CommonFunc.SearchChild(gameObject, "MonsterBase01");
		CommonFunc.SetActive(waku, true);
		// Until Update builds the portrait, the frame and background are shown empty.
		MonsterPortrait.SetEmpty(waku, baseback);

		// ポートレイト生成待ち開始
		m_CreatingPortraitWaitCount = 0;
		CommonFunc.SetActive(gameObject, true);
		return true;
	}

	//	無データをセットする
	public bool Initialize_None(eType plateType)
	{
		m_Type = plateType;
		// Each -1 makes its Set method hide that part. m_Portrait is only hidden, so a later
		// Initialize with the same own_id shows it again.
		m_BaseType = -1;
		m_Rarity = -1;
		m_Level = -1;
		m_MaxLevel = -1;
		if(m_Portrait != null) {
			CommonFunc.SetActiveRecursively(m_Portrait.gameObject, false);
		}
		
		SetMonsterType(m_BaseType);
		SetPlateType(m_Type);
		SetRarity(m_Rarity);
		SetLevel(m_Level,m_MaxLevel);
		SetPlusPlus(null);

		return true;
	}

	public bool CheckTap(Camera guiCam)
	{
		// m_CheckHitCollider stays null until Start has run and found MonsterBase01.
		return TansakuUtil.CheckTap(m_CheckHitCollider ,guiCam);	
	}
	
	/////////////////////////////////////////////////////////////////////////
	//	プライベート関数
	/////////////////////////////////////////////////////////////////////////

	// 起動イベント
	void Awake()
	{
		// The "new" icon is hidden here and again on every OnEnable.
		m_New = CommonFunc.SearchChild(this.gameObject ,"Icon_New");
		if(m_New != null)
		{
			CommonFunc.SetActive(m_New ,false );
		}
		
		m_RaidAssistIcon = CommonFunc.SearchChild(this.gameObject ,"Icon_Status" );
		if(m_RaidAssistIcon != null)
		{
			CommonFunc.SetActive(m_RaidAssistIcon ,false );
		}

	}
	
	// 開始イベント
	void Start()
	{
		GameObject monsterBase = CommonFunc.SearchChild(this.gameObject ,"MonsterBase01" );
		if(monsterBase == null)
		{
			return; 
		}
		// x and y keep the collider's size, and z becomes 0.2. For example, size (2, 3, 0) halves
		// to (1, 1.5, 0), z is set to 0.1, and doubling gives (2, 3, 0.2).
		m_CheckHitCollider = monsterBase.AddComponent<BoxCollider>();
		if(m_CheckHitCollider != null)
		{
			Vector3 harf = ( m_CheckHitCollider.size / 2.0f );
			harf.z = 0.1f;
			m_CheckHitCollider.size = harf * 2.0f;
		}
		
	}
	
	// アクティブになった時のイベント
	void OnEnable()
	{
		// Reapplies the stored state, which may have been set while the object was inactive.
		SetMonsterType(m_BaseType);
		SetPlateType(m_Type);
		SetRarity(m_Rarity);
		SetLevel(m_Level,m_MaxLevel);
		
		if(m_New != null)
		{
			CommonFunc.SetActive(m_New ,false );
		}
	}

	// 非アクティブになった時のイベント
	void OnDisable()
	{
		// A count above zero means this card holds the shared flag. Unity stops a GameObject's
		// coroutines when it is deactivated, so without this the flag would stay true and block
		// every card's portrait build.
		if(0 < m_CreatingPortraitWaitCount) {
			m_CreatingPortraitWaitCount = 0;
			s_CreatingPortraitFlag = false;
		}
	}
	
	//	Update。
	void Update()
	{
		// ポートレイト作成を行う
		if( (m_MonsterInfo != null) && m_Portrait == null && PortraitPrefab != null && !s_CreatingPortraitFlag)
		{
			m_Portrait = Instantiate(PortraitPrefab) as MonsterPortrait;
			m_Portrait.transform.parent = transform;
			if(m_Portrait) {
				GameObject waku = CommonFunc.SearchChild(gameObject, "Waku");
				GameObject baseback = CommonFunc.SearchChild(gameObject, "MonsterBase01");
				m_Portrait.Init(waku, baseback, m_MonsterInfo, MonsterPortrait.eType.Normal);
			}

			// 生成待ち
			StartCoroutine(PortraitWaitCountDown());
		}
	}

	/// <summary>
	/// Holds the shared flag for five frames after a portrait is started, then clears it so the
	/// next card may build.
	/// </summary>
	IEnumerator PortraitWaitCountDown()
	{
		// カウントダウン
		s_CreatingPortraitFlag = true;
		m_CreatingPortraitWaitCount = 5;
		while(0 < m_CreatingPortraitWaitCount) {
			yield return null;
			m_CreatingPortraitWaitCount--;
		}

		// 終了
		s_CreatingPortraitFlag = false;
	}

	// モンスタータイプを表示する
	bool SetMonsterType( int monsterType )
	{
		bool result = false;
		
		GameObject parts = CommonFunc.SearchChild(this.gameObject, "Monster01");
		if( parts == null ) { return false; }
		
		// A negative type, as set by Initialize_None, hides the type icon.
		if( monsterType < 0 ) {
			CommonFunc.SetActiveRecursively(parts ,false );
			result = true;
		} else {
			result = TansakuUtil.ChangeSprite( parts, MonsterPortraitBG.GetSpriteNameTypeIcon( monsterType ) );
		}
		return result;
	}

	// プレートの種類を変更する
	bool SetPlateType(eType type)
	{
		this.assistIconType = assistIconType;
		
		bool	result = false;
		GameObject parts = CommonFunc.SearchChild(this.gameObject, "MainMonsterIcon");
		// With the card type display turned off, the plate is hidden whatever the type.
		if(m_DispType == false) {
			if(parts != null) {
				CommonFunc.SetActiveRecursively(parts, false);
				result = true;
			}
			return result;
		}
		CommonFunc.SetActiveRecursively(parts,true );
		switch(type) {
		case eType.Main:	result = TansakuUtil.ChangeSprite( parts, m_SpriteName_Plate_Main); break;
		case eType.Nrml:
			if(parts != null) {
				CommonFunc.SetActiveRecursively(parts, false);
				result = true;
			}
			break;
		case eType.Friend:	result = TansakuUtil.ChangeSprite( parts, m_SpriteName_Plate_Friend); break;
		case eType.Sub:		result = TansakuUtil.ChangeSprite( parts, m_SpriteName_Plate_Sub); break;
		case eType.RaidAssist:	result = TansakuUtil.ChangeSprite( parts, m_SpriteName_Plate_Assist); break;
		case eType.Guest:	result = TansakuUtil.ChangeSprite( parts, m_SpriteName_Plate_Guest); break;
		}
		return result;
	}	
	
	//	レアリティを表示する。
	bool SetRarity( int rarity)
	{
		GameObject parts = CommonFunc.SearchChild(this.gameObject, "Icon_MonsterL" );
		if(parts == null) { return false; }
		
		// A negative rarity hides the rarity icon and swaps the background to the empty-card
		// sprite.
		if(rarity < 0) {
			CommonFunc.SetActiveRecursively(parts ,false );
		} else {
			TansakuUtil.ChangeSprite(parts, MonsterPortraitBG.GetSpriteNameRarityIcon(rarity));
		}
		
		parts = CommonFunc.SearchChild(this.gameObject, "MonsterBase01");
		// Returns false if either child is missing. When the icon child is missing, the background
		// is not updated.
		if(parts == null) { return false; }
		
		if(rarity < 0) {
			TansakuUtil.ChangeSprite(parts, m_SpriteName_BG_None);
		} else {
			TansakuUtil.ChangeSprite( parts, MonsterPortraitBG.GetSpriteNameRarity( rarity ) );
		}
		return true;
	}
	
	
	//	レベルを表示する。
	bool SetLevel( int level, int max_level)
	{
		// Every level part is shown only when the level is zero or more and level display is on.
		// For example, Initialize_None's -1 hides them all.
		bool flag = (0 <= level) && m_DispLevel;
		GameObject parts = CommonFunc.SearchChild(this.gameObject, "MonsterLevel01");
		// Each missing child returns false at once, so the parts after it are left unchanged.
		if(parts == null) { return false; }
		
		CommonFunc.SetActiveRecursively(parts ,flag);

		parts = CommonFunc.SearchChild(gameObject, "Text_Midashi_Level");
		if(parts == null) return false;
		CommonFunc.SetActiveRecursively(parts, flag);
		Tk2dUtil.SetText(parts, AllText.GetString(AllText.QuestMonsterLevel));

		parts = CommonFunc.SearchChild(this.gameObject, "Text_PC_Level01");
		if(parts == null) { return false; }

		CommonFunc.SetActiveRecursively(parts ,flag);
		if(0 <= level && m_DispLevel) {
			TansakuUtil.ChangeTextMeshText( parts, level.ToString() );
		}

		parts = CommonFunc.SearchChild(this.gameObject, "MonsterLevel02");
		if(parts == null) { return false; }
		
		// The max-level line needs a positive max level as well. For example, level 30 with max 50
		// shows "30" and the EquipMaxLV text followed by 50, while max 0 hides this line.
		if(flag && 0 < max_level) {
			CommonFunc.SetActiveRecursively(parts, flag);
			Tk2dUtil.SetText(parts, "Text_MaxLV", AllText.GetString(AllText.EquipMaxLV) + max_level);
		} else {
			CommonFunc.SetActiveRecursively(parts, false);
		}

		return true;
	}
	
	//	プラプラの表示
	void SetPlusPlus( MonsterInfo info )
	{
		// Counts the two name parts that are zero or more. For example, head 3 and tail -1 give 1,
		// which shows Plus01 and Puls01 and hides the 02 pair. A null info gives 0 and hides all
		// four.
		int alive = 0;
		if(info != null) {
			if(0 <= info.op_name_head) ++alive;
			if(0 <= info.op_name_tail) ++alive;
		}
		CommonFunc.SearchChildAndActive( this.gameObject, "Plus01", ( 0 < alive ) );
		CommonFunc.SearchChildAndActive( this.gameObject, "Puls01", ( 0 < alive ) );
		CommonFunc.SearchChildAndActive( this.gameObject, "Plus02", ( 1 < alive ) );
		CommonFunc.SearchChildAndActive( this.gameObject, "Puls02", ( 1 < alive ) );
	}


	/// <summary>
	/// Without this prefab, Update never builds a portrait.
	/// </summary>
	public MonsterPortrait	PortraitPrefab = null;		// ポートレイトのプレハブ
	BoxCollider	m_CheckHitCollider;	//	タップかどうかのチェック用に、大きめに総当たり

	private GameObject		m_New;						//	「new」
	private GameObject		m_RaidAssistIcon;			//		レイドのアシストモンスターのステータスアイコン
	/// <summary>
	/// Compared with info.own_id in Initialize to decide whether the portrait can be reused.
	/// </summary>
	private int				m_OwnID = -1;				// オウンID
	private int				m_BaseType = -1;			//		Monster[モンスタータイプ] の表示設定
	private int				m_Rarity = -1;				//		　　　[モンスターサイズ] の表示設定
	private int				m_Level = -1;				//		　　　[レベル表示] の表示設定
	private int				m_MaxLevel = -1;			// 		上限LV
	private eType			m_Type = eType.Nrml;		//		カードタイプの表示設定
	private bool			m_DispLevel = true;			//	レベル（Lv）の表示／非表示フラグ
	private bool			m_DispType = true;			//	カードタイプ（カードの上部のマークの表示／非表示フラグ）
	private MonsterStateInfoCard.eIconType m_AssistIconType = MonsterStateInfoCard.eIconType.None;

	private MonsterPortrait	m_Portrait;					// ポートレイト
	private MonsterInfo		m_MonsterInfo;

	/// <summary>
	/// Above zero only while this card's countdown coroutine runs.
	/// </summary>
	private int m_CreatingPortraitWaitCount = 0;		// ポートレイト生成待ちカウンタ
	/// <summary>
	/// Static, so it is shared by every card. It is true while some card's five-frame countdown
	/// runs.
	/// </summary>
	private static bool s_CreatingPortraitFlag = false;

	// スプライト
	private string	m_SpriteName_Plate_Main	= "MainMonsterIcon";	//		メインシリーズカードプレートマークのフレーム
	private string	m_SpriteName_Plate_Friend	= "FriendMonsterIcon";	//		ともだちシリーズカードプレートマークのフレーム
	private string	m_SpriteName_BG_None = "WindowMonster02";			//		誰も表示されていない時のBG
	private string	m_SpriteName_Plate_Sub = "SupportMonsterIcon";		//		サポートカードプレート
	private string  m_SpriteName_Plate_Assist = "RaidMonsterIcon";		//		レイドアシストカードプレート
	private string  m_SpriteName_Plate_Guest = "GuestMonsterIcon";		//		ゲストカードプレート
};
