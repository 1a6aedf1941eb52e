/*
 * Runs the party-setup screen before a quest. Initialize, called from outside with prefabs, camera
 * and sprite data, sets labels, creates the Go and LunchBox buttons, caches five status-value text
 * objects and creates two guide-mark sprites. Start then places five monster cards (three own, two
 * guest) using Y taken from two background objects, puts the guide marks at the guest slots, picks
 * the home monster as main if none is set, fills the cards and starts a coroutine that fetches an
 * event title. Each Update refreshes the displayed HP from global monster state, advances the
 * buttons and records which card is pressed. Update indexes m_Btn directly, so Initialize must run
 * before the first Update.
 */
using UnityEngine;
using System.Collections;

public class QuestSelect_Setting : MonoBehaviour
{
    //定義

    //ボタン
    enum eBtn
    {
        Go,				//ゲーム開始
        LunchBox,		//部隊編成
        Num,
    }

    //カード指定
    public enum eCardType
    {
        Main,
        Sub_A,
        Sub_B,
        Guest_A,
        Guest_B,
    };

    enum eTextStatus		//パラメータテキスト
    {
        HP,
        Attack,
        Defense,
        Speed,
        Critical,

        Num,
    };


    //メンバローカル変数

    private MonsterInfoCard[] m_MnsCardArray = null;		//モンスターカード

    /// <summary>
    /// Indexed by eBtn.
    /// </summary>
    private CommonUIButton[] m_Btn = null;				//ボタン
    
    //バックアップ
    private GameObject		m_Prefab_MonsterCard = null;
    private MonsterPortrait	m_PortraitPrefab = null;
    private GameObject		m_EventTitle = null;
    
    /// <summary>
    /// Indexed by eTextStatus. An entry stays null when its list box is not found.
    /// </summary>
    private GameObject[]	m_StatusText = null;		//合計パラメータ欄テキスト オブジェクトのキャッシュを取っておく
    
    /// <summary>
    /// Index 0 belongs to Guest_A and index 1 to Guest_B. A mark is shown while that guest slot is
    /// empty.
    /// </summary>
    private tk2dSprite[]	m_GuidMark = null;			//ガイドマーク
    
    private Camera m_GuiCam = null;						//GUI描画用カメラ
    /// <summary>
    /// The part of the party's max HP not covered by own monsters. SetStatusParam derives it, and
    /// HPReflash adds it back.
    /// </summary>
    private int		m_FriendHP = 0;						//フレンドHP数

    /// <summary>
    /// X coordinates for the Main, Sub_A and Sub_B cards. Start pairs them with a Y read from a
    /// background object.
    /// </summary>
    private float[] m_PosX_OwnMons_Tbl = new float[]{-0.5119532f,-0.2568533f,-0.002711862f};			//種族値表示カードの座標X自分
    private float[] m_PosX_FriendMons_Tbl = new float[]{-0.3892982f,-0.1350568f};						//種族値表示カードの座標Xフレンド
    
    private float m_CardScale = 0.65f;									//カードのスケール

    /// <summary>
    /// Unlike m_TapMonsterIdx, this keeps the last tapped card index across frames.
    /// </summary>
    private int m_LastTapIdx = -1;										//前回の入力が何だったか

    /// <summary>
    /// Reset to -1 every Update, and set only on frames where the button is held over a card.
    /// </summary>
    private int m_TapMonsterIdx = -1;									//モンスタータップ状況
    
    /// <summary>
    /// -1 means SetStatusParam has not run yet, and HPReflash does nothing until it has.
    /// </summary>
    private int m_OldDispHP = -1;										//表示しているHPの量
    
    //メンバー関数
    public bool Initialize( GameObject prefab, MonsterPortrait portraitPrefab, Camera guiCam, tk2dSpriteCollectionData data )
    {
        //インフォカードのプレーファブ取っておく
        m_Prefab_MonsterCard	= prefab;
        m_PortraitPrefab		= portraitPrefab;

        m_GuiCam				= guiCam;

        //画面上の初期テキスト設定
        Tk2dUtil.SetText( this.gameObject, "Text_Midashi ",			AllText.GetString( AllText.QuestSelectReadyTitle ) );		//パーティー編成
        Tk2dUtil.SetText( CommonFunc.SearchChild(this.gameObject, "Base_Status"), "Text_01",		AllText.GetString( AllText.QuestSelectReadyTotalStatus ) );	//合計ステータス
        Tk2dUtil.SetText( this.gameObject, "Text_QuestName",		AllText.GetString( AllText.QuestSelectReadyFoodList ) );	//所持フードリスト
        Tk2dUtil.SetText( this.gameObject, "Text_Midashi02",		AllText.GetString( AllText.QuestSelectReadyBonusInfo ) );	//ボーナス情報
        Tk2dUtil.SetText( this.gameObject, "Text_Btn_Go",			AllText.GetString( AllText.QuestSelectReadyStart ) );		//ゲーム開始


        //ボタンを用意
        m_Btn = new CommonUIButton[(int)eBtn.Num];

        //ボタン + 機能を違えたのはハンド編成
        m_Btn[(int)eBtn.LunchBox]	= TansakuUtil.SetUpCommonUIButton( this.gameObject,m_GuiCam,"Btn_01 ","Btn_Push " );
        if( m_Btn[(int)eBtn.LunchBox] == null ) {
            return false;
        }

        m_Btn[(int)eBtn.Go]			= TansakuUtil.SetUpCommonUIButton( this.gameObject,m_GuiCam,"Btn_Go","Btn_Push_Go" );
        if( m_Btn[(int)eBtn.Go] == null ) {
            return false;
        }
        m_Btn[(int)eBtn.Go].PushSE	= eCommonSE.Max;		//ここでフラグを立てず顔アイコンのタップで代用する為、ここでは音が鳴らない


        //パラメータリストボックスを探索しておく
        string[] name_tbl = { "Btn_ListTotal1","Btn_ListTotal2","Btn_ListTotal3","Btn_ListTotal4","Btn_ListTotal5" };
        string tag_name = "Text_02";
        
        m_StatusText = new GameObject[(int)eTextStatus.Num];
        
        // The list-box names follow eTextStatus order: HP, Attack, Defense, Speed, Critical.
        for( int i = 0;i < 5;++i ) {
            GameObject obj;
            obj = CommonFunc.SearchChild( this.gameObject, name_tbl[i] );
            
            if( obj == null ) {
                continue;
            }
            
            //構成する数値Text
            m_StatusText[i] = CommonFunc.SearchChild( obj, tag_name );
              
            //表示名はここで設定する
            switch( i ) {
            case 0:
                Tk2dUtil.SetText( obj, "Text_01", AllText.GetString( AllText.CommonParamHP ) );
                break;
            case 1:
                Tk2dUtil.SetText( obj, "Text_01", AllText.GetString( AllText.CommonParamAttack ) );
                break;
            case 2:
                Tk2dUtil.SetText( obj, "Text_01", AllText.GetString( AllText.CommonParamDefence ) );
                break;
            case 3:
                Tk2dUtil.SetText( obj, "Text_01", AllText.GetString( AllText.CommonParamSpeed ) );
                break;
            case 4:
                Tk2dUtil.SetText( obj, "Text_01", AllText.GetString( AllText.CommonParamCritical ) );
                break;
            }
        }
        
        //ガイドマークを作る
        int guest_num = 2;
        m_GuidMark = new tk2dSprite[guest_num];
        
        for( int i = 0;i < guest_num;++i ) {
            string name = "EmptyMark_"+( i );
            string spr_name = "Icon_SetGuide";
            
            // The marks are named EmptyMark_0 and EmptyMark_1 and shown right away; Start later
            // moves them to the guest slots.
            m_GuidMark[i] = TansakuUtil.CreateSprite( data, spr_name, name, 20 );
            
            if( m_GuidMark[i] != null ) {
                m_GuidMark[i].transform.parent = this.transform;

                float scale = 0.75f;
                
                m_GuidMark[i].transform.localScale = new Vector3( scale,scale,scale );

                CommonFunc.SetActive( m_GuidMark[i].gameObject, true );
            }
        }

        return true;
    }
    

    public int LastTapIdx { get { return m_LastTapIdx; } }

    public bool CheckTap_Go()
    {
        //ハンド編成画面のボタンを重ねてはいるが、機能はゲーム開始

        if( m_Btn[(int)eBtn.Go] == null ) {
            return false;
        }

        // Reports the Go button's hit for the current frame.
        return m_Btn[(int)eBtn.Go].HitCheck(true);
    }

    public int CheckTap_Monster()
    {
        return m_TapMonsterIdx;
    }

    public void SetStatusParam( int hp, int max_hp, int attack, int defense, int speed, int critical)
    {
        // The given hp becomes the displayed value, so HPReflash compares against it from now on.
        m_OldDispHP = hp;
        
        //フレンド以外のHPが取れない為(主にインターセプト関係)、HP以外の差分HPを加算するイメージで

        //フレンド以外のHPを足しこむ
        int own_hp = 0;
        // Own slot IDs come from the shared QuestMonsterOwnID data. Negative IDs mark empty slots
        // and are skipped.
        int[] own_id_tbl = { QuestMonsterOwnID.Data.Main,QuestMonsterOwnID.Data.Sub_A,QuestMonsterOwnID.Data.Sub_B };
        for( int i = 0;i < own_id_tbl.Length;++i ) {
            if( own_id_tbl[i] < 0 ) {
                continue;
            }
            own_hp += UserStatus.gameInfo.GetOwnMonsterInfoByID( own_id_tbl[i] ).state_max.HP;
        }

        //フレンド以外のHPを引く
        m_FriendHP = max_hp - own_hp;

        // m_FriendHP is updated even when no status texts are cached.
        if( m_StatusText == null ) {
            return;
        }
        
        for( int i = 0;i < m_StatusText.Length;++i ) {
            bool is_hp = false;
            Color color = new Color(1.0f,1.0f,1.0f,1.0f);
            string str = string.Empty;
            
            switch( (eTextStatus)i ) {
            case eTextStatus.HP:
                is_hp = true;

                //体力減少中は赤くする
                if( hp < max_hp ) {
                    color = new Color( 1.0f,0.0f,0.0f,1.0f );
                }
                str = hp.ToString();
                break;
                
            case eTextStatus.Attack:
                str = attack.ToString();
                break;
                
            case eTextStatus.Defense:
                str = defense.ToString();
                break;
                
            case eTextStatus.Speed:
                str = speed.ToString();
                break;
                
            case eTextStatus.Critical:
                str = critical.ToString();
                break;
            }
            
            // Only the HP text gets a color; the other values keep their current color.
            if( is_hp ) {
                Tk2dUtil.SetTextAndColor( m_StatusText[i], str, color );
            }
            else {
                Tk2dUtil.SetText( m_StatusText[i], str );
            }
        }
    }

    public void UpdateMonsCard( eCardType cardType, MonsterInfo info )
    {
        if( m_MnsCardArray == null ) {
            return;
        }

        // cardType is used directly as the array index, so eCardType order must match the position
        // table built in Start.
        UpdateCardInfoSingle( m_MnsCardArray[(int)cardType], cardType, info );

        if( m_GuidMark == null ) {
            return;
        }

        // The guide mark is shown when the guest slot is cleared (null info) and hidden when a
        // guest is set.
        if( cardType == eCardType.Guest_A ) {
            CommonFunc.SetActive( m_GuidMark[0].gameObject, (info == null) );
        }
        else if( cardType == eCardType.Guest_B ) {
            CommonFunc.SetActive( m_GuidMark[1].gameObject,(info == null) );
        }
    }

    // Use this for initialization
    void Start()
    {
        
        // A factor of 1.0 leaves the table X values unchanged.
        float scaleBaseX = 1.0f;
        
        //ステータス種族値のオブジェクト位置を作る

        //PC背景の下辺ラインをオブジェクトから判定していく
        GameObject obj = CommonFunc.SearchChild( this.gameObject, "MyMonsterBG01" );
        
        if( obj == null ) {
            return;
        }
        
        // World-space Y of the own-monster background, used for all three own cards.
        float posBaseYOwn = obj.transform.position.y;

        //PC背景の下辺ラインをオブジェクトから判定していく
        obj = CommonFunc.SearchChild( this.gameObject, "MyMonsterBG02" );
        
        if( obj == null ) {
            return;
        }
        
        // World-space Y of the second background, used for both guest cards.
        float posBaseYPC = obj.transform.position.y;

        //座標テーブル作る
        Vector3[] posXYZ_tbl = {
			new Vector3( m_PosX_OwnMons_Tbl[0]*scaleBaseX, posBaseYOwn,	0.0f ),	//メンバー１
			new Vector3( m_PosX_OwnMons_Tbl[1]*scaleBaseX, posBaseYOwn,	0.0f ),	//メンバー２
			new Vector3( m_PosX_OwnMons_Tbl[2]*scaleBaseX, posBaseYOwn,	0.0f ),	//メンバー３
			new Vector3( m_PosX_FriendMons_Tbl[0]*scaleBaseX, posBaseYPC, 0.0f ),	//ゲスト１
			new Vector3( m_PosX_FriendMons_Tbl[1]*scaleBaseX, posBaseYPC, 0.0f ),	//ゲスト２
        };
        
        // The table's values are applied as world positions, and each card is scaled by 0.65 in x
        // and y.
        CreateCard( ref m_MnsCardArray, posXYZ_tbl, m_CardScale );

        if( m_GuidMark != null ) {
            // Each guide mark sits at its guest card's position, offset by 2 in z.
            Vector3 pos = posXYZ_tbl[3];
            pos.z += 2.0f;
            m_GuidMark[0].gameObject.transform.position = pos;

            pos = posXYZ_tbl[4];
            pos.z += 2.0f;
            m_GuidMark[1].gameObject.transform.position = pos;
        }
        
        // When no main is set, the owned monsters are scanned for home_flag 1. If several match,
        // the last one wins; if none match, Main stays -1.
        if( QuestMonsterOwnID.Data.Main == -1 ) {
            int monster_num = UserStatus.gameInfo.GetOwnMonsterNum();
            for( int i = 0;i < monster_num;++i ) {
                MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo( i );

                if( info.home_flag == 1 ) {
                    QuestMonsterOwnID.Data.Main = info.state_base.OwnID;
                }
            }

        }

        // Runs after the main pick above, so the home monster appears in the Main card.
        UpdateCardInfo();

        // クエスト選択画面にてイベント告知情報を流します
        m_EventTitle = CommonFunc.SearchChild(this.gameObject, "Text_Bouns");
        StartCoroutine(UpdateEventText());
    }

    // Update is called once per frame
    void Update()
    {
        //パラメータ書き換え
        HPReflash();


        // This early reset keeps the index at -1 on frames that return before the tap scan.
        m_TapMonsterIdx = -1;

        //入力チェック
        for( int i = 0;i < (int)eBtn.Num;++i ) {
            if( m_Btn[i] != null ) {
                m_Btn[i].Exec( Time.deltaTime );
            }
        }

        if( m_MnsCardArray == null ) {
            return;
        }

        //モンスタータップチェック
        if( GameInput.GetMouseButton( 0, GameInput.Layer.GAME ) == false ) {
            return;
        }

        m_TapMonsterIdx = -1;

        // The loop does not stop at the first match, so when several cards report a tap the
        // highest index is kept.
        for( int i = 0;i < m_MnsCardArray.Length;++i ) {
            if( m_MnsCardArray[i].CheckTap( m_GuiCam) == true ) {
                m_TapMonsterIdx = i;
                m_LastTapIdx = m_TapMonsterIdx;
            }
        }
    }

    //反射するパラメータがもしあるなら
    private void HPReflash()
    {
        if( m_OldDispHP < 0 ) {
            return;
        }
        
        // Sums current and max HP over the filled own slots, then adds m_FriendHP to both, so
        // friend HP always counts as full. For example, own 3500/4000 plus 1000 gives 4500/5000,
        // which is shown in red.
        int[] ownIDTbl = { QuestMonsterOwnID.Data.Main,QuestMonsterOwnID.Data.Sub_A,QuestMonsterOwnID.Data.Sub_B };
        
        int hp = 0;
        int max_hp = 0;
        
        for( int i = 0;i < ownIDTbl.Length;++i ) {
            if( ownIDTbl[i] < 0 ) {
                continue;
            }
            
            MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID( ownIDTbl[i] );
            
            hp += info.state_now.HP;
            max_hp += info.state_max.HP;
        }

        hp += m_FriendHP;
        max_hp += m_FriendHP;
        
        // The text is rewritten only when the total changes.
        if( hp == m_OldDispHP ) {
            return;
        }
        
        m_OldDispHP = hp;
        
        Color color = new Color(1.0f,1.0f,1.0f,1.0f);
        
        if( hp < max_hp ) {
            color = new Color( 1.0f, 0.0f,0.0f,1.0f );
        }
        
        Tk2dUtil.SetTextAndColor( m_StatusText[(int)eTextStatus.HP], hp.ToString(), color );
    }

    void OnEnable()
    {
        m_TapMonsterIdx = -1;

        // On the first enable this runs before Start, when no cards exist yet, so UpdateCardInfo
        // returns without changes.
        UpdateCardInfo();
    }

    //モンスター１体分のカードを生成( 顔アイコン + 情報 )
    private bool CreateCard( ref MonsterInfoCard[] cardTbl, Vector3[] posTbl, float scale )
    {
        // Replacing the array drops only the references; card objects created earlier are not
        // destroyed here.
        if( cardTbl != null ) {
            cardTbl = null;
        }
        
        cardTbl = new MonsterInfoCard[posTbl.Length];

        for( int i = 0;i < posTbl.Length;++i ) {
            GameObject obj = GameObject.Instantiate( m_Prefab_MonsterCard ) as GameObject;
            if( obj == null ) {
                // Returning here leaves the array partly filled, and Start does not read the
                // return value.
                return false;
            }

            obj.transform.parent = this.transform;

            obj.transform.position = posTbl[i];
            obj.transform.localScale = new Vector3( scale, scale, 1.0f );

            // The info card component is added at runtime to each instantiated prefab and given
            // the portrait prefab.
            cardTbl[i] = obj.AddComponent<MonsterInfoCard>() as MonsterInfoCard;
            
            if( cardTbl[i] == null ) {
                return false;
            }
            
            cardTbl[i].PortraitPrefab = m_PortraitPrefab;
        }

        return true;
    }

    //グローバル変数が書き換わったので、カードも書き換える
    private void UpdateCardInfo()
    {
        if( m_MnsCardArray == null ) {
            return;
        }
        
        // Own slots are looked up by their global IDs. Both guest slots are reset to empty, and
        // both guide marks are shown again.
        UpdateCardInfoSingle_Own( m_MnsCardArray[(int)eCardType.Main],QuestSelect_Setting.eCardType.Main,	QuestMonsterOwnID.Data.Main );
        UpdateCardInfoSingle_Own( m_MnsCardArray[(int)eCardType.Sub_A],QuestSelect_Setting.eCardType.Sub_A,	QuestMonsterOwnID.Data.Sub_A );
        UpdateCardInfoSingle_Own( m_MnsCardArray[(int)eCardType.Sub_B],QuestSelect_Setting.eCardType.Sub_B,	QuestMonsterOwnID.Data.Sub_B );

        UpdateCardInfoSingle( m_MnsCardArray[(int)eCardType.Guest_A],QuestSelect_Setting.eCardType.Guest_A, null );
        UpdateCardInfoSingle( m_MnsCardArray[(int)eCardType.Guest_B],QuestSelect_Setting.eCardType.Guest_B, null );

        if( m_GuidMark == null ) {
            return;
        }

        CommonFunc.SetActive( m_GuidMark[0].gameObject, true );
        CommonFunc.SetActive( m_GuidMark[1].gameObject,true );
    }

    private void UpdateCardInfoSingle_Own( MonsterInfoCard infoCard, eCardType cardType, int MonsterOwnId )
    {
        //グローバルから探していく
        MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID( MonsterOwnId );
        UpdateCardInfoSingle( infoCard, cardType, info );
    }

    private void UpdateCardInfoSingle( MonsterInfoCard infoCard, eCardType cardType, MonsterInfo info )
    {
        // Main maps to a Main card, Sub_A and Sub_B to Nrml, and both guests to Guest.
        MonsterInfoCard.eType cardType2 = MonsterInfoCard.eType.Nrml;

        switch( cardType ) {
        case eCardType.Main:
            cardType2 = MonsterInfoCard.eType.Main;
            break;

        case eCardType.Sub_A:
        case eCardType.Sub_B:
            cardType2 = MonsterInfoCard.eType.Nrml;
            break;

        case eCardType.Guest_A:
        case eCardType.Guest_B:
            cardType2 = MonsterInfoCard.eType.Guest;
            break;
        }

        // An empty slot still gets its card kind through Initialize_None.
        if( info == null ) {
            infoCard.Initialize_None(cardType2);
            return;
        }
        
        infoCard.Initialize( info, cardType2 );
    }

    /// <summary>
    /// クエスト選択画面にてアプリポータルのイベント告知情報を流します
    /// </summary>
    private IEnumerator UpdateEventText()
    {
        // 値が正しく取れていない場合
        if (null == m_EventTitle)
        {
            // Without the title object, no request is made.
            yield break;
        }

        // 文字列初期化
        Tk2dUtil.SetText(m_EventTitle, string.Empty);

        // イベント情報クラス取得
        var eventdata = this.gameObject.AddComponent<AppWebEventData>();
        // A new AppWebEventData component is added each time this coroutine starts.
        if (null == eventdata)
        {
            yield break;
        }

        // 取得要求
        eventdata.RequestEventData();

        // 処理終了待ち
        while (false == eventdata.IsDone())
        {
            // Polls once per frame, with no time limit, until the request reports done.
            yield return null;
        }

        // イベントが有効でない場合
        if (false == eventdata.IsEventActive())
        {
            yield break;
        }

        // イベント件数が1件もない場合
        if (0 >= eventdata.ActiveEventNum())
        {
            // The title stays empty when no event is active or there are zero events.
            yield break;
        }

        // とりあえず1件目の情報のみ表示する
        AppWebEventData.Data data = eventdata.GetEventData(0);
        // Only the first event's title is shown.
        if (null != data)
        {
            // イベントタイトル表示
            Tk2dUtil.SetText(m_EventTitle, data.title_text);
        }
    }
}
