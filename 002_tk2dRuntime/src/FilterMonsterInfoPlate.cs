/*
 * Drives one monster plate in a selection list. Initialize fills the name, level and cost text,
 * the equipment icons and a thumbnail request for the given MonsterInfo. Start then finds the base
 * sprite and builds two CommonUIButtons, one on "Btn_Green" and one on "Btn_Green2". Update polls
 * both buttons every frame, and CheckTap and CheckTapSkillBtn report the latest result. The flag
 * properties re-run UpdateFrameSprite to switch the frame and assist icons. Initialize has to
 * supply the camera before Start runs, or no buttons are built.
 */
using UnityEngine;


/// <summary>
/// モンスター詳細ステートウィンドウ共通クラス
/// </summary>
public class FilterMonsterInfoPlate : MonoBehaviour {
 
	enum eTextType
	{
		Name = 0,
		HP,
		EXP,
		Attack,
		Guard,
		Skill_01,
		Skill_02,
		Skill_SP,
		ViewAllSkill,
		Num,
		Skill_Other,
	}

	enum eTextTypeIrregular
	{
		Spd = 0,
		Critical,
		Cost,
		Num,
	}

	enum eUserInfoSprite
	{
		Base = 0,
		Name,
		Rank,
		Num,
	}

	// スキル補助表示タイプ
	private MonsterStateInfoCard.eIconType m_assistIconType;

	/// <summary>
	/// Recomputed by the isSelected, isMain and isFriend setters from the other flags; the
	/// Disp_CardType property can overwrite it directly.
	/// </summary>
	private bool m_Disp_CardType = false;
	private bool m_Disp_Atk = true;
	private bool m_Disp_Dfs = true;
	/// <summary>
	/// When false, the flag setters ignore writes, and Update clears both tap results every frame.
	/// </summary>
	private bool m_Valid = true;

	/// サーバから取得したモンスターデータ
	private int m_MonsterID = -1;
	/// <summary>
	/// Handle returned by MonsterThumnailManager.Request; -1 means no request is pending.
	/// </summary>
	private int m_RequestNo = -1;
	private GameObject m_SpriteBase = null;
	private CommonUIButton m_BtnSkill = null;
	private CommonUIButton m_BtnBase = null;
	// タッチ用
	private Camera m_GuiCam = null;
	private Vector3 m_Size = Vector3.zero;
	private bool m_Selected = false;
	private bool m_StateSelected = false;
	private bool m_Main = false;
	private bool m_Friend = false;
	private bool m_SkillBtnTap = false;
	private bool m_BaseTap = false;
	/// <summary>
	/// Set only by the four-argument Initialize. While it is positive, CheckTap, CheckTapSkillBtn
	/// and GetMonsterID all refuse.
	/// </summary>
	private int m_CoolTime = 0;
	private MonsterThumnailManager m_MonsterThumnailManager = null;

	// ステート選択中か？
	public bool isStateSelected{ get{ return m_StateSelected; } set{ if(!m_Valid){ return; } m_StateSelected = value; UpdateFrameSprite();  }}

	// スキル補助表示タイプ
	public MonsterStateInfoCard.eIconType assistIconType{ get{ return m_assistIconType; } set{ if(!m_Valid){ return; } m_assistIconType = value; UpdateFrameSprite(); }}

	// 選択中か？
	public bool isSelected{ get{ return m_Selected; } set{ if(!m_Valid){ return; } m_Selected = value; 
			UpdateFrameSprite();
			// This setter folds all four flags into the card-type display.
			m_Disp_CardType = m_Main || m_Selected || m_StateSelected || m_Friend;
		}
	}
	// メインワンチャン選択中か？
	public bool isMain{ get{ return m_Main; } set{ if(!m_Valid){ return; } m_Main = value; UpdateFrameSprite(); 
			m_Disp_CardType = m_Main || m_Selected || m_StateSelected;
		}
	}

	// 　フレンドメインワンチャン選択中か？
	public bool isFriend{ get{ return m_Friend; } set{ if(!m_Valid){ return; } m_Friend = value; UpdateFrameSprite(); 
			m_Disp_CardType = m_Friend || m_Selected || m_StateSelected;
		}
	}

	//カードタイプ表示する？
	public bool Disp_CardType{ get{return m_Disp_CardType;} set{ m_Disp_CardType = value; } }
	public bool DispAttack{ get{return m_Disp_Atk;} set{ m_Disp_Atk = value; } }
	public bool DispDefense{ get{return m_Disp_Dfs;} set{ m_Disp_Dfs = value; } }
	// 有効か？
	public bool Valid{ get{ return m_Valid; } set{ m_Valid = value; } }

	/// <summary>
	/// The integer values are what UpdateFrameSprite switches on. The state-selected case uses the
	/// literal 3, which casts to Raid and selects "RaidMonsterIcon".
	/// </summary>
	enum PlateSprite
	{
		Main = 0,
		Support,
		Friend,
		Raid,
		Guest,
	}
	
	/// <summary>
	/// Does nothing when the named child is missing, so prefabs without some of these parts still
	/// initialize.
	/// </summary>
	void SetActive( GameObject obj, string child_name, bool flag )
	{
		GameObject child_obj;
		child_obj = CommonFunc.SearchChild( obj, child_name );
		
		if( null == child_obj )
		{
			return;
		}
		
		CommonFunc.SetActiveRecursively( child_obj, flag );
	}

	/// <summary> 
	/// 初期化
	/// </summary>
    public bool Initialize(MonsterInfo info, MonsterThumnailManager monsterThumnailManager, int coolTime, Camera guiCam) {

		// This overload passes true for isSupporter and then stores the cool time; the
		// three-argument overload leaves m_CoolTime at zero.
		if ( !InitializeCore( info, monsterThumnailManager, guiCam, true )) {
			return false;
		}
		m_CoolTime = coolTime;
		return true;
    }
  /// <summary> 
    /// 初期化
    /// </summary>
    public bool Initialize(MonsterInfo info, MonsterThumnailManager monsterThumnailManager, Camera guiCam) {
    
		if ( !InitializeCore( info, monsterThumnailManager, guiCam, false )) {
			return false;
		}
		return true;
    }

    public void ApplyPosition() {
    }

    public bool CheckTap() {
        
        if (m_CoolTime > 0) {
            return false;
        }
        // When both buttons register a hit in the same frame, only the skill button counts, so one
        // touch is never reported as both taps.
        return (m_BaseTap && !m_SkillBtnTap);
    }

    public bool CheckTapSkillBtn() {
        
        // クールタイム中は触れない
        if (m_CoolTime > 0) {
            return false;
        }

        // イントロ中も触れない
        if( !IntroSequence.CheckFinish() ){
            return false;
        }

        return m_SkillBtnTap;
    }

	/// <summary> 
    /// モンスターマスタID
    /// </summary>
    public int GetMonsterID() {
        
        // クールタイム中（お気に入りにチェック時）もクエストに行けないようにする
        if (m_CoolTime > 0) {
            // Returns the same -1 as an uninitialized plate, so callers cannot start a quest with
            // this monster during the cool time.
            return -1;
        }
        
        return m_MonsterID;
    }

    public void AttachTutorialArrow() {
    }
    
    // Use this for initialization
    void Start () {
		// m_SpriteBase is used only as a precondition in InitButton.
		m_SpriteBase = CommonFunc.SearchChild( gameObject, "WindowB_Base01");
        InitButton();
    }
    
    // Update is called once per frame
    void Update () {
        
        // ボタン進行
        if (m_BtnSkill != null) {
            // Exec runs before the validity check, so the buttons keep advancing even while the
            // plate is invalid.
            m_BtnSkill.Exec(Time.deltaTime);
        }
        if (m_BtnBase != null) {
            m_BtnBase.Exec(Time.deltaTime);
        }

        if( !m_Valid ){
            m_SkillBtnTap = false;
            m_BaseTap = false;
            return;
        }

        // ボタン領域に指が触れたかの判定
        if (m_BtnSkill != null) {
            // HitCheck is sampled once per frame; the Check methods read the latest sample rather
            // than querying input themselves.
            m_SkillBtnTap = m_BtnSkill.HitCheck(true);
        }
        if (m_BtnBase != null) {
            m_BaseTap = m_BtnBase.HitCheck(true);
        }
    }
    
    void OnEnable() {
        UpdateFrameSprite();
    }

    void OnDisable()
    {
        // Disabling the plate cancels its pending thumbnail request.
        DeleteRequestMonsterThumnail();
    }

    public void DeleteRequestMonsterThumnail()
    {
        // Resetting the handle to -1 ensures each request is deleted only once, even if OnDisable
        // and DeleteMonsterThumnail both run.
        if (0 <= m_RequestNo)
        {
            m_MonsterThumnailManager.DeleteRequest(m_RequestNo);
            m_RequestNo = -1;
        }
    }

    // 要求フレーム状態に合わせて自動でスプライトを切り替える
    bool UpdateFrameSprite() {

        // Priority runs Main, then Selected, then StateSelected. For example, Main plus Selected
        // gives Main. Any other combination, including only m_Friend, leaves -1 and hides both
        // icons.
        int frameIndex = -1;
        if (m_Main) {
            frameIndex = (int) PlateSprite.Main;
        }
        else if (m_Selected) {
            frameIndex = (int) PlateSprite.Support;
        }
        else if (m_StateSelected) {
            frameIndex = 3;
        }
        
        // タッチ時のスプライト変更
        GameObject objLevelIcon = CommonFunc.SearchChild( gameObject, "MainMonsterIcon" );

        GameObject objAssistIcon = CommonFunc.SearchChild( gameObject, "Icon_Status" );
		
        if (frameIndex == -1) {
			CommonFunc.SetActive( objLevelIcon, false );
           
            // スキルアシスト状態を更新
			CommonFunc.SetActive( objAssistIcon, false);
        } else {
			CommonFunc.SetActive( objLevelIcon, true );
            
            // スキルアシスト状態を更新
			CommonFunc.SetActive( objAssistIcon, m_StateSelected );

			tk2dSprite spObjLevelIcon = objLevelIcon.GetComponent<tk2dSprite>();
            string spriteObjName;
            switch ((PlateSprite)frameIndex) {
            // Unknown indices fall through to the main icon.
            default:
            case PlateSprite.Main: spriteObjName = "MainMonsterIcon"; break;
            case PlateSprite.Support: spriteObjName = "SupportMonsterIcon"; break;
            case PlateSprite.Friend: spriteObjName = "FriendMonsterIcon"; break;
            case PlateSprite.Raid: spriteObjName = "RaidMonsterIcon"; break;
            case PlateSprite.Guest: spriteObjName = "GuestMonsterIcon"; break;
            }
			spObjLevelIcon.spriteId = CommonFunc.SearchSpriteID( spObjLevelIcon.Collection.spriteDefinitions, spriteObjName );
            
            // 状態値
            if (m_StateSelected) {
			

				tk2dSprite spObjAssistIcon = objAssistIcon.GetComponent<tk2dSprite>();
                // アイコンをセット
                switch (assistIconType) {
                // Unmatched types fall back to "hp"; All10 and All5 share "AllUp".
                default:
                case MonsterStateInfoCard.eIconType.HP:
					spriteObjName = "hp";
                    break;
                    
                case MonsterStateInfoCard.eIconType.Atk:
					spriteObjName = "Icon_Kougeki";
                    break;
                    
                case MonsterStateInfoCard.eIconType.Grd:
					spriteObjName = "Icon_Bougyo";
                    break;
                    
                case MonsterStateInfoCard.eIconType.Cri:
					spriteObjName = "Icon_Critical";
                    break;
                    
                case MonsterStateInfoCard.eIconType.Spd:
					spriteObjName = "Icon_Foot";
                    break;
                    
                case MonsterStateInfoCard.eIconType.All10:
                case MonsterStateInfoCard.eIconType.All5:
					spriteObjName = "AllUp";
                    break;
                }
				spObjAssistIcon.spriteId = CommonFunc.SearchSpriteID( spObjAssistIcon.Collection.spriteDefinitions, spriteObjName );
            }
        }

        return true;
    }

	/// <summary> 
	/// ウィンドウ内テキストの初期化
	/// </summary>
	bool InitPlateText( MonsterInfo info, bool isSupporter ) {

		// These are the labels for the two buttons that InitButton later wires up.
		Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( gameObject, "Btn_Green" ), "Text_Btn", AllText.GetString( AllText.CommonSelect ) );
		Tk2dUtil.SetText( CommonFunc.SearchChildNameStrict( gameObject, "Btn_Green2" ), "Text_Btn", AllText.GetString( AllText.CommonDetail ) );
		
		// 名前
		Tk2dUtil.SetText( gameObject, "Text_ItemName", info.GetMonsterName() );
		
		// LVとHP
		Tk2dUtil.SetText( gameObject, "Text_Status01", string.Empty );
		// Status01 is cleared, and Status02 reads, for example, "Lv.5/30 Cost:12".
		Tk2dUtil.SetText( gameObject, "Text_Status02", "Lv." + info.level + "/" + info.MaxLV + " Cost:" + info.home_cost );
		return true;
	}

    /// <summary> 
    /// 装備アイコン初期化
    /// </summary>
    public void SetMonsterEquipIcon( MonsterInfo info )
    {
        GameObject IconBase = CommonFunc.SearchChild(gameObject, "Soubi_Icon");
        // Array index i controls child "Icon_0"+i; for example, index 2 drives "Icon_02". A
        // positive value shows the icon, and zero or below hides it.
        int[] equip_array = info.equip.GetArray();
        
        for (int i = 0; i < equip_array.Length; i++)
        {
            SetActive(IconBase, "Icon_0" + i.ToString(), (equip_array[i] > 0));
        }
    }

    /// <summary> 
    /// モンスターサムネイル初期化
    /// </summary>
    void InitMonsterThumnail( MonsterInfo info )
    {
        GameObject objBG = CommonFunc.SearchChild(gameObject, "MonsterBG");
        // Cancels any earlier request and destroys old children of "MonsterBG" first, so
        // re-initializing does not stack thumbnails.
        DeleteMonsterThumnail();
        m_RequestNo = m_MonsterThumnailManager.Request(objBG, info.type, info.equip.GetArray());        
        MonsterData md = MonsterTbl.Instance.GetData(info.type);
		tk2dSprite sprite = objBG.GetComponent<tk2dSprite>();
        // A negative rarity hides the whole background, thumbnail included.
        if (0 <= md.Rarity)
        {
			sprite.spriteId = sprite.GetSpriteIdByName( MonsterPortraitBG.GetSpriteNameRarityGousei(md.Rarity));
        }
        else
        {
			CommonFunc.SetActive( objBG, false );
        }
    }
    void DeleteMonsterThumnail()
    {
        DeleteRequestMonsterThumnail();
        GameObject objMonster = CommonFunc.SearchChild(gameObject, "MonsterBG");
        foreach (Transform child in objMonster.transform)
        {
            Destroy(child.gameObject);
        }
    }
    
    /// <summary> 
    /// 初期化
    /// ※音はカードごとに鳴らせるので鳴らさない
    /// </summary>
	bool InitializeCore(MonsterInfo info, MonsterThumnailManager monsterThumnailManager, Camera guiCam, bool isSupporter) {
        // These are stored before the null check, so the camera is available to InitButton at
        // Start even if info was null.
        m_MonsterThumnailManager = monsterThumnailManager;
		m_GuiCam = guiCam;
		
        // 引数チェック
        if (info == null) {
            return false;
        }
        m_MonsterID = info.id;
		
		// Hides prefab elements this plate never uses.
		SetActive( gameObject, "Base_Kaihatsu", false );
		SetActive( gameObject, "Base_MonsterBuddy", false );
		SetActive( gameObject, "Icon_New", false );
		SetActive( gameObject, "Icon_MonsterSozai01", false );
		SetActive( gameObject, "Icon_Item", false );
		SetActive( gameObject, "Check_Box", false );
		SetActive( gameObject, "Btn_Key", false );
		
        // 　テキスト情報を登録
        if ( !InitPlateText(info, isSupporter) ) {
            return false;
        }

        // 装備アイコンを登録
        SetMonsterEquipIcon(info);

        // 　モンスターのサムネイルを作る
        InitMonsterThumnail(info);

        return true;
    }
    
    /// <summary> 
    /// ボタンを生成
    /// </summary>
    bool InitButton() {
		// If Start runs before a camera is supplied, both buttons stay null; Update then skips
		// them and both taps stay false.
		if( null == m_GuiCam || null == m_SpriteBase )
		{
			return false;
		}
		
		// 基本ボタン
		m_BtnBase = new CommonUIButton ();
		if( null == m_BtnBase )
		{
			Util.Log( "Can't setup commonUiButton" );
			return false;
		}
		
		// タッチ判定とボタン表示用オブジェクトが異なります
		GameObject btnBase = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green" );
		// Touches are tested on the "Btn_Push" child, while the button object itself is the
		// display.
		GameObject evtBase = CommonFunc.SearchChild( btnBase, "Btn_Push" );
		m_BtnBase.Create( m_GuiCam, evtBase, null, btnBase );
		
		// スキルボタン
		m_BtnSkill = new CommonUIButton ();
		if( null == m_BtnSkill )
		{
			Util.Log( "Can't setup commonUiButton" );
			return false;
		}
		
		GameObject btnSkill = CommonFunc.SearchChildNameStrict( this.gameObject, "Btn_Green2" );
		GameObject evtSkill = CommonFunc.SearchChild( btnSkill, "Btn_Push" );
		m_BtnSkill.Create( m_GuiCam, evtSkill, null, btnSkill );
		
        return true;
    }
}
