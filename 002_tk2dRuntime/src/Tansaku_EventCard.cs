/*
 * Fills and animates one event card on the search map: an item card (food, material or other item)
 * or a trap/spring card, with window text that can be prefixed by a dig-event result.
 * Initialize_Item or Initialize_Trap looks up child objects by name, sets colours, icons and
 * texts, records a type in m_Type and sets m_Appear. Update then runs a four-state machine. It
 * plays the appear animation, plays a sound chosen by m_Type once that animation stops, and waits
 * until SetDisappear clears m_Appear. Finally it plays the disappear animation and deactivates the
 * object. Start lifts the card by 200 units, and the Appear state puts it back.
 */
using UnityEngine;
using System;
using LitJson;

public class Tansaku_EventCard : MonoBehaviour 
{    
    /// <summary>
    /// アイテムイベント情報要素
    /// </summary>
    public enum eItemEventOption
    {
        /// <summary>
        /// Indexes into the opt array passed to Initialize_Item. Num is the minimum array length.
        /// </summary>
        ItemID = 0,
        ItemNum,
        SkillAddNum,
        
        Num,
    }

    /// <summary>
    /// トラップイベント情報要素
    /// </summary>
    public enum eTrapEventOption
    {
        /// <summary>
        /// Indexes into the opt array passed to Initialize_Trap. Num is the minimum array length.
        /// </summary>
        TrapID = 0,
        Damage,
        ReduceRate,
        Avoid,

        Num,
    }

    /// <summary>
    /// 掘るイベント情報要素
    /// </summary>
    public enum eDigOpt 
    {
        /// <summary>
        /// Indexes into the optDig array. Unlike the other option enums, it has no Num entry and no
        /// length check.
        /// </summary>
        Depth = 0, // 掘る深さ
        Scale, // 掘る大きさ
        Treasure,  // 宝物かどうか
        TreasureRank, // 宝物ランク
        TreasureNum, // 宝物エフェクト数量
        Rank,   // Depthランク
        Score,   // 得られるスコア
    }
    
    /// <summary>
    /// 深さランク
    /// </summary>
    public enum eDepthRank
    {
        /// <summary>
        /// Read from optDig at eDigOpt.Rank. CreateWindowText_DigEvent treats E, and any value
        /// outside A–D, as rank E.
        /// </summary>
        E,
        D,
        C,
        B,
        A,
    }

   

    /// <summary>
    /// Set true by each successful initialiser and false by SetDisappear. Update uses it to start
    /// the appear sequence and to hold the card in On.
    /// </summary>
    private bool m_Appear;
    /// <summary>
    /// Starts as Off, the enum's zero value, so a new card waits for m_Appear.
    /// </summary>
    private eState m_State;

    // sprite名
    private string m_SpriteName_BG = "Window_Base";

    // Icon名
    private string m_IconName_MaterialType = "Icon_Sozai01";
    private string m_IconName_EffectType = "Icon_Sozai02";
    /// <summary>
    /// Rank icon; InitializeCore_Material sets its sprite and Initialize_Trap and
    /// InitializeCore_EtcItem hide it.
    /// </summary>
    private string m_Icon_ItemRank = "Icon_Rank";
  

    // アイコンランク名テーブル
    private string[] m_IconRankNameTbl = new string[]
    {
        // アイテムランク
        "RankA", "RankB", "RankC", "RankD", "RankE",
    };

    // アイコン名
    private string m_IconName_Leather = "Sozai_IconA";
    /// <summary>
    /// Leaf is also the default pair in InitializeCore_Material when the material type matches no
    /// case.
    /// </summary>
    private string m_IconName_Leaf = "Sozai_IconB";
    private string m_IconName_Stone = "Sozai_IconC";
    private string m_IconName_SP = "Sozai_IconD";
    private string m_IconName_Good = "Icon_Good";
    private string m_IconName_Bad = "Icon_Bad";

    // エフェクトアイコン名
    private string m_EffectIconName_Leather = "Sozai_IconA";
    private string m_EffectIconName_Leaf = "Sozai_IconB";
    private string m_EffectIconName_Stone = "Sozai_IconC";
    private string m_EffectIconName_SP = "Sozai_IconD";
    private string m_EffectIconName_HP = "Icon_HP";
    private string m_EffectIconName_Dig = "Icon_Horu";

    // ウィンドウとテキストカラー
    private Color m_WindowColor_Item_Leaf = Util.ConvColor255ToColor(216, 225, 72);
    private Color m_WindowColor_Item_Leather = Util.ConvColor255ToColor(255, 152, 55);
    private Color m_WindowColor_Item_Stone = Util.ConvColor255ToColor(118, 209, 255);
    private Color m_WindowColor_Item_SP = Util.ConvColor255ToColor(255, 232, 214);
    private Color m_WindowColor_Trap = Util.ConvColor255ToColor(143, 118, 255);
    private Color m_WindowColor_Spring = Util.ConvColor255ToColor(143, 255, 194);
    private Color m_WindowColor_Food = Util.ConvColor255ToColor(255, 240, 218);
    private Color m_WindowColor_EtcItem = Util.ConvColor255ToColor(255, 110, 190);
    private Color m_TextColor_SkillOn = Util.ConvColor255ToColor(30, 130, 255);
    private Color m_TextColor_SkillOn_Sub = Util.ConvColor255ToColor(159, 0, 100);
    private Color m_TextColor_Param = Color.black;
    /// <summary>
    /// Neutral text colour. InitWindowText and Init_CardText overwrite this black default with
    /// colours read from their text meshes.
    /// </summary>
    private Color m_TextColor_SubWindow = Color.black;

    // Anim名
    private string m_AnimName_Appear = "TamsakuMap_ITem01";
    private string m_AnimName_Disappear = "TamsakuMap_ITem02";
    
    // マテリアルタイプ
    private eType m_Type = eType.None;

    /// <summary>
    /// Cached by InitWindowText so the child search runs once; SetWindowText does nothing while
    /// this is null.
    /// </summary>
    private GameObject m_WindowText;
    /// <summary>
    /// Cached by Init_CardText: index 0 is the name, 1 the parameter, 2 the explanation. Entries
    /// are null where a child was not found.
    /// </summary>
    private GameObject[] m_CardText;

    // アニメーション
    private Animation m_Anim = null;

    // オフセット
    private float m_OffSetY = 200.0f;
    /// <summary>
    /// Position before Start's upward offset, restored once the Appear state begins.
    /// </summary>
    private Vector3 m_orgpos;
    
    /// <summary> 
    /// 初期化
    /// </summary>
    public bool Initialize_Item( int[] opt, int[] optDig )
    {
        // オプションが少ない
        if( opt.Length < (int)eItemEventOption.Num) {
            // Too few options: nothing is built and m_Appear stays false, so the card never
            // appears.
            return false;
        }

        int itemNum         = opt[(int)eItemEventOption.ItemNum];
        int itemID          = opt[(int)eItemEventOption.ItemID];
        int skillAddNum     = opt[(int)eItemEventOption.SkillAddNum];

        // アイテム情報を取得
        ItemData itemData = ItemTbl.GetData( itemID );
        if( itemData == null) {
           return false;
        }
        
        // ウィンドウテキスト初期化
        if( !InitWindowText() ) {
            return false;
        }

        // ウィンドウテキスト作成
        bool isDig = (optDig != null);
        string windowText = CreateWindowText_Item( itemNum, skillAddNum, isDig );
        // Example: skillAddNum 2 prepends the search-skill line and colours the text with
        // m_TextColor_SkillOn.
        Color textColor = CreateWindowTextColor_Item( skillAddNum );

        if( isDig ) {
            // Dig text is prepended and already ends in a newline, so the item line follows on its
            // own line.
            windowText = CreateWindowText_DigEvent( optDig ) + windowText;
            int score = optDig[(int)eDigOpt.Score];
            // Score 0 or less adds no score line.
            if( score > 0 ) {
                windowText += ("\n" + string.Format( AllText.GetString(AllText.QuestEventDig_DigScore), score ) );
            }
        }
        // Window text is set before the type branch, so it is filled even when a later step
        // returns false.
        Tk2dUtil.SetTextAndColor( m_WindowText, windowText, textColor );
        

        // 食べ物初期化
        if (itemData.Base.ItemType == (int)eItemType.Food) {
            // Food is checked first. Any other non-material type goes to the EtcItem path, and
            // only materials reach the last call.
            return InitializeCore_Food( itemData );
        }
        // 素材以外
        if(itemData.Base.ItemType != (int)eItemType.Material){
            return InitializeCore_EtcItem( itemData );
        }

        // 素材
        return InitializeCore_Material( itemData );
    }

    /// <summary> 
    /// 初期化
    /// </summary>
    public bool Initialize_Trap( int[] opt, int[] optDig )
    {
        // オプションが少ない
        if( opt.Length < (int)eTrapEventOption.Num) {
            Util.Log( "EventCard Initialize_Trap Opt info error" );
            return false;
        }

        int trapID          = opt[(int)eTrapEventOption.TrapID];
        int avoidFlag       = opt[(int)eTrapEventOption.Avoid];
        int reduceRate      = opt[(int)eTrapEventOption.ReduceRate];
        int damage          = opt[(int)eTrapEventOption.Damage];

        // IDs outside the known set map to Thorn, so an unknown ID still shows a thorn card.
        eTrapType trapType = TrapIDtoType( trapID );
        
        // デフォルトでBadアイコン
        string iconName = m_IconName_Bad;
        // デフォルトで応急処置
        string effectIconName = m_EffectIconName_HP;

        // All three calls act on Image_Pict01, and the last one decides its state.
        // SetActive_Item(true) turns it on clear, then SetActive_TrapSpringSprite(true) leaves it
        // active and black.
        SetActive_Food( false );
        SetActive_Item( true );
        SetActive_TrapSpringSprite( true );

        // 背景色取得
        tk2dSprite sprite = TansakuUtil.SearchChildSprite( this.gameObject, m_SpriteName_BG );
        if( sprite == null) {
            return false;
        }

        // ウィンドウテキスト初期化
        if( !InitWindowText() ) {
            return false;
        }

        // ウィンドウテキスト作成
        bool isDig = (optDig != null);
        string windowText = CreateWindowText_Trap( trapType, avoidFlag, reduceRate, isDig );
        Color textColor = CreateWindowTextColor_Trap( trapType, avoidFlag, reduceRate );

        if( isDig ) {
            // Unlike Initialize_Item, the dig score is not appended for traps.
            windowText = CreateWindowText_DigEvent( optDig ) + windowText;
        }
        Tk2dUtil.SetTextAndColor( m_WindowText, windowText, textColor );

        // トラップの色
        switch( trapType ) {
            case eTrapType.Thorn: {
                sprite.color = m_WindowColor_Trap;
                m_Type = eType.Trap_Thorn;
                break;
            }
            case eTrapType.Stone: {
                sprite.color = m_WindowColor_Trap;
                m_Type = eType.Trap_Stone;
                break;
            }
            case eTrapType.Thunder: {
                sprite.color = m_WindowColor_Trap;
                m_Type = eType.Trap_Thunder;
                break;
            }

            // どちらも本編は湧き水
            case eTrapType.SpringDig: {
                iconName = m_IconName_Good;
                sprite.color = m_WindowColor_Spring;
                m_Type = eType.Spring;
                effectIconName = m_EffectIconName_Dig;
                break;
            }
            case eTrapType.Spring: {
                iconName = m_IconName_Good;
                sprite.color = m_WindowColor_Spring;
                m_Type = eType.Spring;
                break;
            }
        }

        // トラップアイコン作成
        string trapIconName = TansakuUtil.CreateIconName_Trap( trapType );
        // トラップアイコン変更
        GameObject objA = CommonFunc.SearchChild( this.gameObject, "Image_Pict02" );
        if(null != objA) {
            RenderDLTex textureA = objA.GetComponent<RenderDLTex>();
            if(null == textureA) {
                textureA = objA.AddComponent<RenderDLTex>();       
            }

            // tk2dSpriteは削除しておく
            UnityEngine.Object.Destroy( objA.GetComponent<tk2dSprite>() );
            textureA.InitTrap( sprite.SpriteMesh, trapIconName, RenderDLTex.eAdjustType.Original );
        }

        // 素材タイプ
        if( !TansakuUtil.ChangeSprite( this.gameObject, m_IconName_MaterialType, iconName ) ) {
            return false;
        }
                
        // エフェクトタイプ
        if( !TansakuUtil.ChangeSprite( this.gameObject, m_IconName_EffectType, effectIconName ) ) {
            return false;
        }
        
        // アイテムランク
        GameObject objB = CommonFunc.SearchChild( this.gameObject, m_Icon_ItemRank );
        if( objB != null) {
            // Traps have no rank, so the rank icon is hidden when present.
            CommonFunc.SetActive( objB, false );
        }

        // カードテキスト
        if( !Init_CardText() ) {
            return false;
        }

        string text = string.Empty;
        Color color = m_TextColor_Param;

        // Avoided: shows "0" in the skill colour.
        if (avoidFlag ==1)
        {
            text = "0";
            color = m_TextColor_SkillOn;
        }
        else if(damage > 0) {
            text = "+" + damage.ToString();

        }
        else {
            // ダメージテキスト
            if (reduceRate > 0)
            {
                color = m_TextColor_SkillOn;
            }

            text = damage.ToString();
        }

        // カードテキスト画像割り当て
        if( !Set_CardText( TrapDataTbl.GetName(trapType), text, TrapDataTbl.GetExplain(trapType), color ) ) {
            return false;
        }

        m_Appear = true;
        return true;
    }

    /// <summary>
    /// 消滅扱い
    /// </summary>
    public void SetDisappear()
    {
        m_Appear = false;
    }


    /// <summary>
    /// アニメーション終了確認
    /// </summary>
    public bool CheckAnimEnd()
    {
        // With no Animation component this returns true. Otherwise it returns true once the
        // animation has stopped playing.
        if( m_Anim == null)
        {
            return true;
        }

        return !m_Anim.isPlaying;
    }


    
    
    /// <summary>
    /// Lifts the card 200 units above its placed position; the Appear state snaps it back to
    /// m_orgpos.
    /// </summary>
    void Start()
    {
        // オフセット値追加
        Vector3 pos = this.gameObject.transform.localPosition;
        m_orgpos = pos;
        pos.y += m_OffSetY;
        
        this.gameObject.transform.localPosition = pos;

        // アニメーションを取得
        m_Anim = this.GetComponent< Animation >();
    }
    
    void Update()
    {    
        switch(m_State) {
            //マスター待て
            case eState.Off: {
                // Waits here until an initialiser sets m_Appear. The appear animation starts only
                // on this transition.
                if(m_Appear) {
                    if(null != m_Anim) {
                        m_Anim.Play( m_AnimName_Appear );
                    }

                    m_State = eState.Appear;
                }
                break;
            }

            // 出現中
            case eState.Appear: {

                // 位置を戻す
                this.gameObject.transform.localPosition = m_orgpos;

                if(m_Anim.isPlaying) {
                    break;
                }

                // SE
                TansakuSound.Common seType = TansakuSound.Common.Get_Material_M;
                // Sound follows the type set by the initialiser. eType.None matches no case and
                // keeps Get_Material_M.
                switch( m_Type )
                {
                    case eType.GetMaterial:
                    case eType.EtcItem:
                        seType = TansakuSound.Common.Get_Material_M;
                        break;
                    
                    case eType.GetFood:
                        seType = TansakuSound.Common.Get_Food;
                        break;
                    
                    case eType.Trap_Thorn:
                            seType = TansakuSound.Common.Trap_Thorn;
                        break;
                    
                    case eType.Trap_Stone:
                            seType = TansakuSound.Common.Trap_Stone;
                        break;
                    
                    case eType.Trap_Thunder:
                            seType = TansakuSound.Common.Trap_Thunder;
                        break;
                    
                    case eType.Spring:
                            seType = TansakuSound.Common.Spring;
                        break;
                }
                TansakuSound.PlaySE_Common( seType );

                m_State = eState.On;
                break;
            }

            //見てる
            case eState.On:{
                // Stays in On while m_Appear is true; only SetDisappear moves the card on.
                if(m_Appear) {
                    // 次の表示がある
                    break;
                }

                if(null != m_Anim) {
                    m_Anim.Play( m_AnimName_Disappear );
                }

                m_State = eState.DisAppear;
                break;
            }

            // 消失中
            case eState.DisAppear:{
                if(m_Anim.isPlaying) {
                    break;
                }

                // Deactivates the card and returns to Off, so a new initialisation can run the
                // sequence again once the object is reactivated.
                CommonFunc.SetActive( this.gameObject, false );
                m_State = eState.Off;
                break;
                }
        }
    }

    /// <summary>
    /// 食べ物コアを初期化
    /// </summary>
    private bool InitializeCore_Food( ItemData itemData )
    {
        // SetActive_Food(true) also turns Image_Pict01 on. SetActive_Item(false) then turns it
        // back off, leaving only the food icon.
        SetActive_Food( true );
        SetActive_Item( false );

        // 背景色取得
        tk2dSprite sprite = TansakuUtil.SearchChildSprite( this.gameObject, m_SpriteName_BG );
        if( sprite == null) {
            return false;
        }

        // 色変更
        sprite.color = m_WindowColor_Food;
        
        // アイコン作成
        string iconName = TansakuUtil.CreateIconName_Item( itemData );
        
        GameObject objA = CommonFunc.SearchChild( this.gameObject, "Image_Pict02" );
        if(null != objA) {
            RenderDLTex textureA = objA.GetComponent<RenderDLTex>();
            if(null == textureA) {
                textureA = objA.AddComponent<RenderDLTex>();       
            }
            textureA.InitItem( sprite.SpriteMesh, iconName, RenderDLTex.eAdjustType.Original );
        }

        // Food cards use Text_01 for the name and do not touch the card texts; m_Type becomes
        // GetFood only after this succeeds.
        if( !TansakuUtil.ChangeTextMeshText( this.gameObject, "Text_01", itemData.Base.Name ) ) {
            return false;
        }

        m_Appear = true;
        m_Type = eType.GetFood;
        
        return true;
    }

    /// <summary>
    /// アイコンコアを初期化
    /// Note::Materialじゃないアイテム
    /// </summary>
    private bool InitializeCore_EtcItem( ItemData itemData )
    {
        // The last call, SetActive_Item(true), leaves Image_Pict01 active and clear.
        SetActive_TrapSpringSprite( false );
        SetActive_Food( false );
        SetActive_Item( true );

        // 背景色取得
        tk2dSprite sprite = TansakuUtil.SearchChildSprite( this.gameObject, m_SpriteName_BG );
        if( sprite == null) {
            return false;
        }

        // 色変更
        sprite.color = m_WindowColor_EtcItem;

        // アイコン作成
        string iconName = TansakuUtil.CreateIconName_Item( itemData );

        GameObject objA = CommonFunc.SearchChild( this.gameObject, "Image_Pict02" );
        if(null != objA) {
            RenderDLTex textureA = objA.GetComponent<RenderDLTex>();
            if(null == textureA) {
                textureA = objA.AddComponent<RenderDLTex>();       
            }
            textureA.InitItem( sprite.SpriteMesh, iconName, RenderDLTex.eAdjustType.Original );
        }
        // アイテムランク隠す
        CommonFunc.SearchChildAndActive( this.gameObject, m_Icon_ItemRank, false );

        // 素材タイプ隠す
        CommonFunc.SearchChildAndActive( this.gameObject, m_IconName_MaterialType, false );

        // もう１つのウィンドウ隠す
        GameObject objWindowSub = CommonFunc.SearchChild(this.gameObject, "Window_Sub02");
        if( objWindowSub != null)
        {
            CommonFunc.SetActive( objWindowSub, false);
        }

        // 文字
        if( !Init_CardText() ) {
            return false;
        }
        // No parameter text. The summary is run through MakeInsertedNewLineText with 16 and true
        // before it goes in the explanation slot.
        if( !Set_CardText( itemData.Base.Name, "", Util.MakeInsertedNewLineText( itemData.Base.Summary, 16, true ), m_TextColor_Param ) ) {
            return false;
        }

        m_Type = eType.EtcItem;
        m_Appear = true;

        return true;
    }

    /// <summary>
    /// マテリアルコアを初期化
    /// </summary>
    private bool InitializeCore_Material( ItemData itemData )
    {
        // value stays 0 for SpecialMaterial, which sets no Mat field, so its card shows "+0".
        int value = 0;
        string assetName = m_IconName_Leaf;
        string assetNameEffect = m_EffectIconName_Leaf;
        int iRank = 0;

        SetActive_TrapSpringSprite( false );
        SetActive_Food( false );
        // Same Image_Pict01 sequence as the EtcItem path: active and clear after
        // SetActive_Item(true).
        SetActive_Item( true );
        
        // 背景色取得
        tk2dSprite sprite = TansakuUtil.SearchChildSprite( this.gameObject, m_SpriteName_BG );
        if( sprite == null) {
            return false;
        }

        // 素材データを取得
        switch((ItemMaterial.eType)itemData.Material.type)
        {
            case ItemMaterial.eType.Leaf:
                sprite.color = m_WindowColor_Item_Leaf;
                value = itemData.Material.Mat1;
                assetName = m_IconName_Leaf;
                assetNameEffect = m_EffectIconName_Leaf;
                break;

            case ItemMaterial.eType.Leather:
                sprite.color = m_WindowColor_Item_Leather;
                value = itemData.Material.Mat2;
                assetName = m_IconName_Leather;
                assetNameEffect = m_EffectIconName_Leather;
                break;
            
            case ItemMaterial.eType.Stone:
                sprite.color = m_WindowColor_Item_Stone;
                value = itemData.Material.Mat3;
                assetName = m_IconName_Stone;
                assetNameEffect = m_EffectIconName_Stone;
                break;

            case ItemMaterial.eType.SpecialMaterial:
                sprite.color = m_WindowColor_Item_SP;
                assetName = m_IconName_SP;
                assetNameEffect = m_EffectIconName_SP;
                break;
        }

        // アイコン作成
        string iconName = TansakuUtil.CreateIconName_Item( itemData );
        GameObject objA = CommonFunc.SearchChild( this.gameObject, "Image_Pict02" );
        if(null != objA) {
            RenderDLTex textureA = objA.GetComponent<RenderDLTex>();
            if(null == textureA) {
                textureA = objA.AddComponent<RenderDLTex>();       
            }
            textureA.InitItem( sprite.SpriteMesh, iconName, RenderDLTex.eAdjustType.Original );
        }

        // 素材タイプ
        if( !TansakuUtil.ChangeSprite( this.gameObject, m_IconName_MaterialType, assetName ) ) {
            return false;
        }
                
        // エフェクトタイプ
        if( !TansakuUtil.ChangeSprite( this.gameObject, m_IconName_EffectType, assetNameEffect ) ) {
            return false;
        }

        // アイテムランク取得
        switch( (eItemRank)itemData.Base.Rank ) {
            case eItemRank.A:
            case eItemRank.S:
                iRank = 0;
                break;
            case eItemRank.B:
                iRank =1;
                break;
            case eItemRank.C:
                iRank = 2;
            break;
            case eItemRank.D:
                iRank = 3;
                break;
        }

        // アイテムランク
        if( !TansakuUtil.ChangeSprite( this.gameObject, m_Icon_ItemRank, m_IconRankNameTbl[iRank] ) ) {
            return false;
        }
        
        // カードテキスト
        if( !Init_CardText() ) {
            return false;
        }

        // Example: a Stone item with Mat3 of 12 shows "+12".
        string texValue = "+" + value.ToString();
        if( !Set_CardText( itemData.Base.Name, texValue, itemData.Base.Summary, m_TextColor_Param ) ) {
            return false;
        }

        m_Type = eType.GetMaterial;
        m_Appear = true;

        return true;
    }
    
    /// <summary>
    /// ウィンドウテキスト初期化
    /// </summary>
    private bool InitWindowText()
    {
        // もうある
        if( m_WindowText != null) {
            // Already found on an earlier call, so the child search and the colour read are
            // skipped.
            return true;
        }

        // ウィンドウテキスト取得
        GameObject objWindowSub = CommonFunc.SearchChild(this.gameObject, "MSG ");
        // Text object is looked up inside the MSG child, not across the whole card.
        m_WindowText = CommonFunc.SearchChild(objWindowSub, "Text_0 ");
        
        if( m_WindowText == null ) {
            return false;
        }

        tk2dTextMesh textMesh = m_WindowText.GetComponent( "tk2dTextMesh" ) as tk2dTextMesh;
        if( textMesh ) {
            // Remembers the window text's own colour as the neutral colour used when no skill
            // colour applies.
            m_TextColor_SubWindow = textMesh.color;
        }

        return true;
    }

    /// <summary>
    /// 掘るイベントのウィンドウテキストをつくる
    /// </summary>
    private string CreateWindowText_DigEvent( int[] digOpt )
    {
        // Both callers pass a non-null array; this guard covers direct misuse.
        if( digOpt == null ) {
            Util.Log( "CreateWindowText_DigEvent : input digOpt is null." );
            return string.Empty;
        }

        eTreasureResult res = (eTreasureResult)digOpt[(int)eDigOpt.Treasure];
        if(res == eTreasureResult.Get ){
            int generalCount = digOpt[(int)eDigOpt.TreasureNum];
            // Formats the TreasureRank value first and the TreasureNum value second into the
            // treasure text.
            int itemCount = digOpt[(int)eDigOpt.TreasureRank];

            return string.Format( AllText.GetString( AllText.QuestEventDigTreasureGet), itemCount, generalCount ) + "\n"; 
        }

        eDepthRank rank = (eDepthRank)digOpt[(int)eDigOpt.Rank];
        // Integer division: Depth 350 with Scale 100 gives 3.
        int depth = digOpt[(int)eDigOpt.Depth]/digOpt[(int)eDigOpt.Scale];

        if( rank == eDepthRank.A){
            return string.Format( AllText.GetString( AllText.QuestEventDig_DigRankA), depth ) + "\n"; 
        }
        if( rank == eDepthRank.B){
            return string.Format( AllText.GetString( AllText.QuestEventDig_DigRankB), depth ) + "\n"; 
        }
        if( rank == eDepthRank.C){
            return string.Format( AllText.GetString( AllText.QuestEventDig_DigRankC), depth ) + "\n"; 
        }
        if( rank == eDepthRank.D){
            return string.Format( AllText.GetString( AllText.QuestEventDig_DigRankD), depth ) + "\n"; 
        }
        return string.Format( AllText.GetString( AllText.QuestEventDig_DigRankE), depth ) + "\n";         
    }
    
    /// <summary>
    /// アイテムのウィンドウテキストをつくる
    /// </summary>
    private string CreateWindowText_Item( int itemNum, int skillAddNum, bool isDig)
    {
        // 掘りの方
        string text = isDig ? string.Format( AllText.GetString(AllText.QuestEventDig_ResultGetItem), itemNum ) :
                              string.Format( AllText.GetString(AllText.QuestGetItem), itemNum );

        // 追加済みなら
        if( skillAddNum > 0 ) {
            // Skill line goes first, then a newline, then the item line.
            text = AllText.GetString(AllText.QuestSearchSkill) + "\n" + text;
        }

        return text;
    }

    /// <summary>
    /// アイテムのウィンドウテキストカラーをつくる
    /// </summary>
    private Color CreateWindowTextColor_Item( int skillAddNum )
    {
        // 追加済みなら
        if( skillAddNum > 0) {
            return m_TextColor_SkillOn;
        }

        // 消されてるしラッキー
        if( skillAddNum < 0) {
            // A negative count selects the secondary skill colour; zero keeps the neutral colour.
            return m_TextColor_SkillOn_Sub;
        }

        return m_TextColor_SubWindow;
    }

    /// <summary>
    /// トラップのウィンドウテキストをつくる
    /// </summary>
    private string CreateWindowText_Trap( eTrapType trapType, int avoidFlag, int reduceRate, bool isDig )
    {
        // 湧き水なら
        if( trapType == eTrapType.Spring ) {
            // 掘る方
            return isDig ? AllText.GetString(AllText.QuestEventDig_ResultSpring) : AllText.GetString(AllText.QuestSpring);
        }

        // 掘り湧き水なら
        if( trapType == eTrapType.SpringDig ) {
            return AllText.GetString(AllText.QuestEventDig_ResultSpringDig);
        }

        // 回避してる
        if(avoidFlag == 1)
        {
            return AllText.GetString(AllText.QuestTrapAvoid);
        }

        // ダメージ緩和した際の文言
        if(reduceRate > 0)
        {
            // reduceRate is inserted as plain digits into the reduce message, e.g. 25 gives "25".
            string parcent = reduceRate.ToString();
            return string.Format(AllText.GetString(AllText.QuestTrapReduce), parcent);
        }
        
        // 掘ってる方
        return isDig ? AllText.GetString(AllText.QuestEventDig_ResultTrap) : AllText.GetString(AllText.QuestTrap);
    }

    /// <summary>
    /// ウィンドウテキストカラーをつくる
    /// </summary>
    private Color CreateWindowTextColor_Trap( eTrapType trapType, int avoidFlag, int reduceRate )
    {
        // 湧き水でなく
        if( trapType != eTrapType.Spring && 
            trapType != eTrapType.SpringDig ) {

            // 回避またはダメージ緩和したので!!
            if( avoidFlag == 1 || reduceRate > 0 ) {
                return m_TextColor_SkillOn;
            }
        }

        return m_TextColor_SubWindow;
    }

    /// <summary>
    /// カードテキストを初期化
    /// </summary>
    private bool Init_CardText()
    {
        string[] cardTextNames = {
            "Text_ITemName",            // アイテム名
            "Text_Shousai01",           // アイテム説明文(7文字目くらいから次作に入れて欲しい。名前が4文字なので、3文字+3文字で入る様に)
            "Text_Shousai02",
        };


       // もう取れてる
        if( m_CardText != null) {
            // Cached after the first call, so the names are searched for only once per card.
            return true;
        }

        int num = cardTextNames.Length;
        m_CardText = new GameObject[num];
        
        if( m_CardText == null) {
            return false;
        }

        for( int i = 0; i < num; ++i) {
            // Missing children leave null entries, but the method still succeeds.
            m_CardText[i] = CommonFunc.SearchChild( this.gameObject, cardTextNames[i] );
        }
        
        // 説明テキスト色を覚えておく
        if( m_CardText[1] != null) {
            tk2dTextMesh textMesh = m_CardText[1].GetComponent( "tk2dTextMesh" ) as tk2dTextMesh;
            if( textMesh ) {
                // Overwrites the colour InitWindowText stored. Later SetWindowText calls with no
                // skill count use the parameter text's colour.
                m_TextColor_SubWindow = textMesh.color;
            }
        }

        return true;
    }

    /// <summary>
    /// カードテキストを設定
    /// </summary>
    private bool Set_CardText( string name, string param, string explain, Color paramColor )
    {
        // Requires Init_CardText to have run first; every caller checks its result before calling
        // this.
        if( m_CardText == null) {
            return false;
        }

        // 表示
        Tk2dUtil.SetText( m_CardText[0], name );
        Tk2dUtil.SetTextAndColor( m_CardText[1], param, paramColor );
        Tk2dUtil.SetText( m_CardText[2], explain );

        return true;
    }

    /// <summary>
    /// トラップ湧き水スプライトをアクティブ化
    /// </summary>
    private void SetActive_TrapSpringSprite( bool flag )
    {
        // Targets the same Image_Pict01 as SetActive_Item; this variant tints it black.
        GameObject obj =  CommonFunc.SearchChild( this.gameObject, "Image_Pict01");
        if( obj == null) {
            return;
        }

        // スプライトを非表示にして更に透明に!!
        CommonFunc.SetActive( obj, flag );
        Tk2dUtil.SetSpriteColor( obj, Color.black );
    }

    /// <summary>
    /// アイテムアイコンをアクティブ化
    /// </summary>
    private void SetActive_Item( bool flag )
    {
        GameObject obj =  CommonFunc.SearchChild( this.gameObject, "Image_Pict01");
        if( obj == null) {
            return;
        }

        // スプライトを非表示にして更に透明に!!
        CommonFunc.SetActive( obj, flag );
        // Clear colour makes the sprite invisible even while active.
        Tk2dUtil.SetSpriteColor( obj, Color.clear );
    }


    /// <summary>
    /// 食べ物アイコンをアクティブ化
    /// </summary>
    private void SetActive_Food( bool flag )
    {
        GameObject obj =  CommonFunc.SearchChild( this.gameObject, "Icon_Food");
        if( obj == null) {
            return;
        }

        CommonFunc.SetActive( obj, flag );
        // Image_Pict01 always follows the food flag here, so callers that need a different state
        // call SetActive_Item afterwards.
        SetActive_Item( flag );
    }

    /// <summary>
    /// トラップIDをトラップタイプに変換
    /// </summary>
    private eTrapType TrapIDtoType( int trapId )
    {
        // 1000–1002 are trap IDs and 2000–2001 spring IDs.
        switch(trapId) {
            case 1000: {
                return eTrapType.Thorn;
            }
            case 1001: {
                return eTrapType.Stone;
            }
            case 1002: {
                return eTrapType.Thunder;
            }
            case 2000: {
                return eTrapType.Spring;
            }
            case 2001: {
                return eTrapType.SpringDig;
            }
        }

        // 不明なIDなら
        return eTrapType.Thorn;
    }

    /// <summary>
    /// アニメーション終了チェック
    /// </summary>
    public bool IsAnimEnd()
    {
        if(m_Anim != null)
        {        
            // Unlike CheckAnimEnd, a card still in Off with an Animation counts as not ended, so a
            // card that has not started appearing is not mistaken for finished.
            if(m_State == eState.Off)
            {
                return false;
            }

            return !m_Anim.isPlaying;
        }
        return true;
    }

    /// <summary>
    /// ウィンドウテキストを設定
    /// </summary>
    public void SetWindowText(string text,int skill_add_num = 0)
    {
        // Does nothing until an initialiser has found the window text.
        if( m_WindowText != null ) {
            // Colour follows the item rule: a positive count gives the skill colour, a negative
            // one the secondary skill colour, and zero the neutral colour.
            Color color = CreateWindowTextColor_Item( skill_add_num );
            Tk2dUtil.SetTextAndColor( m_WindowText, text, color);
        }
    }
    
    /// <summary>
    /// ステータス
    /// </summary>
    private enum eState
    {
        Off,        // 消えてる
        Appear,     // 登場中
        On,         // 出現待機中
        DisAppear,  // 消失中
        
    }

    /// <summary>
    /// 素材
    /// </summary>
    private enum eType
    {
        GetMaterial,
        GetFood,

        Trap_Thorn,
        Trap_Stone,
        Trap_Thunder,
        Spring,
        EtcItem,
        /// <summary>
        /// Starting value of m_Type; Update's sound switch has no case for it.
        /// </summary>
        None,
    }
    
};
