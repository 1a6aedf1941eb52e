/*
 * Builds and runs a scrollable list of invite rewards. Start creates the window, the two menu
 * buttons and one panel per InviteBonusList entry, adds a flick scroller and a scroll bar, then
 * calls Refresh to fill each panel once. Refresh sets each reward's icon and texts, and ticks the
 * entries whose index is below HomeMenu.Info.invite_num. Update moves the panels by the flick
 * offset every frame and polls the Back and Home buttons. The owner calls Init with the GUI camera
 * before Start, then polls IsEnd and IsGoHome to learn when and where to leave.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteRewardUI : MonoBehaviour
{
    /* ==============================================
        定数群
       ============================================== */

    // Public：インスペクタから設定
    public GameObject       BaseWindowPrefab;
    public GameObject       FooterPrefab;
    public GameObject       PanelPrefab;
    public GameObject       HomeButtonPrefab;

    public MonsterThumnail  ThumnailPrefab;

    // 表示座標は子クラスから
    private float ADD_CHILD_OFFSET   = -0.25f;

    // フリックスクロールのパーツ
    private float SCROLL_BAR_MAX_Y   =  0.0095f;
    /// <summary>
    /// The MAX/MIN pair gives the travel limits passed to CommonUIScrollBar.Create.
    /// </summary>
    private float SCROLL_BAR_MIN_Y   = -0.0095f;

    // 表示物のパス
    private static string[] ButtonJdjName =
    {
        "InviteRewardUI/GouseiMenuBtn/MenuBtn_Back",
        "InviteRewardUI/GouseiMenuBtn/MenuBtn_Home",
    };
    /// <summary>
    /// Entries follow eButton order; each flash sprite is looked up among the children of its
    /// button's parent.
    /// </summary>
    private static string[] ButtonFlashName =
    {
        "MenuBtn_BackiLight",
        "MenuBtn_HomeLigth",
    };
    /// <summary>
    /// These paths assume the base window is named Ranking_MaskUI02, which Start sets right after
    /// creating it; entries follow eText order.
    /// </summary>
    private static string[] TextMeshName =
    {
        "Ranking_MaskUI02/Base_Title01/Text_Title01",
        "Ranking_MaskUI02/Text_01",
    };

    /// <summary>
    /// Num is the button count and sizes m_Button, so a new button needs a path at the same index
    /// in both name arrays.
    /// </summary>
    public enum eButton
    {
        Back,
        Home,

        Num
    }

    enum eText
    {
        Title,
        Info1,

        Num
    }

    /* ==============================================
        メンバ変数
       ============================================== */
    // private：Startで生成

    private GameObject          m_BaseWindow;
    private GameObject[]        m_Panel;
    private GameObject          m_HomeButton;

    private CommonUIButton[]    m_Button;
    private tk2dTextMesh[]      m_TextMesh;

    private CommonFlick         m_Flick;
    private CommonUIScrollBar   m_ScrollBar;

    private Camera              m_GuiCamera;

    /// <summary>
    /// Set by a button press in Update and never cleared here; the owner polls both flags.
    /// </summary>
    private bool                m_IsEnd     = false;
    private bool                m_IsGoHome  = false;

    /// <summary>
    /// Checked at the top of Update; while false, neither scrolling nor the buttons respond.
    /// </summary>
    private bool                m_InputEnableFlag = true;

    // Use this for initialization
    public void Init( Camera in_GuiCamera )
    {
        // Must run before Start, because the buttons are created with this camera.
        m_GuiCamera = in_GuiCamera;
    }

    void Start()
    {
        // 親以外の表示要素の生成
        // BaseWindow

        gameObject.name   = "InviteRewardUI";

        // The names set here are part of the lookup paths. This object becomes InviteRewardUI, the
        // base window Ranking_MaskUI02 and the button set GouseiMenuBtn. GameObject.Find on
        // ButtonJdjName and TextMeshName only resolves after these renames.
        m_BaseWindow = Instantiate( BaseWindowPrefab ) as GameObject;
        m_BaseWindow.transform.parent = transform;
        m_BaseWindow.name = "Ranking_MaskUI02";

        // 獲得用UIを一度非表示に
        GameObject obj_hide = CommonFunc.SearchChild( m_BaseWindow, "Base_Kakutoku1" );
        if( obj_hide )
        {
            CommonFunc.SetActiveRecursively( obj_hide, false );
        }

        // ゴウセイメニューボタン生成
        m_HomeButton        = Instantiate( HomeButtonPrefab ) as GameObject;
        m_HomeButton.transform.parent = transform;
        m_HomeButton.name   = "GouseiMenuBtn";

        // ボタン用オブジェクトの生成
        int     btn_num     = (int)eButton.Num;
        m_Button            = new CommonUIButton[ btn_num ];
        for( int i = 0; i < btn_num; i++ )
        {
            // Prefabから表示物を探して取得
            GameObject UIButton     = GameObject.Find( ButtonJdjName[ i ] );
            // The button must be found, because its parent is used directly to reach the flash
            // sprite.
            GameObject FlashButton  = CommonFunc.SearchChild( UIButton.transform.parent.gameObject, ButtonFlashName[ i ] );

            // ボタンの生成と非表示
            m_Button[ i ]           = new CommonUIButton();
            m_Button[ i ].Create( m_GuiCamera, FlashButton, null, UIButton );
        }

        // 表示テキストのポインタ生成
        int num_text    = (int)eText.Num;
        m_TextMesh      = new tk2dTextMesh[ num_text ];
        for( int i = 0; i < num_text; ++i )
        {
            GameObject obj  = GameObject.Find( TextMeshName[ i ] );
            // A missing text object leaves a null slot, which Refresh skips.
            if( obj )
            {
                m_TextMesh[ i ] = obj.GetComponent< tk2dTextMesh >();
            }
        }


        // 子クラスのパネル数取得
        int     panel_num   = InviteBonusList.GetList().Length;
        // The panel count follows the bonus list as loaded when Start runs, and Refresh later
        // indexes m_Panel with the same list.
        m_Panel             = new GameObject[ panel_num ];

        // パネルの生成
        for( int i = 0; i < panel_num; ++i )
        {
            GameObject panel    = Instantiate( PanelPrefab ) as GameObject;
            panel.transform.parent = transform;
            Vector3 pos            = panel.transform.localPosition;
            pos.y = -0.13f + ADD_CHILD_OFFSET * i;
            panel.transform.localPosition = pos;
            m_Panel[ i ] = panel;
        }

        // ステージ数分だけフリック可能にする
        int     stage_num   = InviteBonusList.GetList().Length;
        m_Flick             = gameObject.AddComponent<CommonFlick>();
        m_Flick.SetRect( 0.0f, 0.13f, 1.0f, 1.0f );                     // 上下のオフセットをセット
        m_Flick.posToOfsY   = -ADD_CHILD_OFFSET;            // Listのポジションから// オフセットを計算するためのスケール。
        // With a spacing of 0.25, 1 / 0.25 = 4 panels fill the view, so listOfsYMax is the entry
        // count minus four; 10 entries give 6.
        m_Flick.listOfsYMax = stage_num - (int)( 1.0f / -ADD_CHILD_OFFSET );
        // Scroll range is ReturnBig of 0.0 and 0.25 * count - 1.67; for 10 entries the second
        // value is 0.83, for 6 it is -0.17.
        m_Flick.max         = new Vector2( 0, CommonFunc.ReturnBig( 0.0f, -ADD_CHILD_OFFSET * stage_num - 1.67f ) );

        // リスト移動用のスクロールバー
        GameObject scrollbar= CommonFunc.SearchChild( m_BaseWindow, "scroll_barB" );
        m_ScrollBar         = scrollbar.AddComponent<CommonUIScrollBar>();
        // The bar gets the same maximum as the flick, and Update feeds it m_Flick.pos.y each
        // frame.
        m_ScrollBar.Create( SCROLL_BAR_MAX_Y, SCROLL_BAR_MIN_Y, m_Flick.max.y );

        // Viewを更新する
        Refresh();
    }

    // View更新
    private void Refresh()
    {
        //------------
        // テキスト
        string          str_title   = AllText.GetString( AllText.HomeInviteReward);
        // Refresh runs only from Start, so texts and ticks show the data as it was then.
        string          str_info    = AllText.GetString( AllText.HomeInviteRewardInfo);

        int             num_text    = (int)eText.Num;    // 設定するテキスト数
        for( int i = 0; i < num_text; i++ )
        {
            tk2dTextMesh   tmesh    = m_TextMesh[ i ];
            // Skips slots that Start left null.
            if( tmesh == null ) continue;

            switch( (eText)i )
            {
                case eText.Title: tmesh.text = str_title; break;
                case eText.Info1: tmesh.text = str_info; break;
            }
            tmesh.Commit();
        }

        //--------------
        // パネルの更新

        // 人数
        string              str_num     = AllText.GetString( AllText.HomeInviteRewardPersonNum );

        // 報酬の達成状況
        string              str_done    = AllText.GetString( AllText.HomeInviteRewardDone );
        string              str_yet     = AllText.GetString( AllText.HomeInviteRewardYet );

        // 取得できるプレゼントの情報
        InviteBonusList.Data[]  list    = InviteBonusList.GetList();
        int                 num_list    = list.Length;
        // Capacity of the dictionary that maps the four named text children below.
        int                 num_text2   = 4;

        // The tick uses the index, not data.num. With invite_num 3, panels 0 to 2 count as
        // achieved and the rest as not yet.
        for( int i = 0; i < num_list; i++ )
        {
            // パネル1項目のルート
            GameObject          panel   = m_Panel[ i ];
            // パネルのデータ
            InviteBonusList.Data data   = list[ i ];

            // 招待達成しているかどうかのフラグを取得
            bool                is_get  = i < HomeMenu.Info.invite_num;

            //--------------------
            // アイコンのセット
            GameObject icon     = CommonFunc.SearchChild( panel, "Icon_Item" );
            if( icon )
            {
                tk2dSprite  t2d = icon.GetComponent< tk2dSprite >();
                if( t2d != null )
                {
                    // item_a_type picks both the icon here and the Text_02 wording below. Values
                    // 1, 2 and 3 are handled directly, and any other value is looked up as an
                    // item.
                    switch( data.item_a_type )
                    {
                        case 1:     // ゴールド
                            {
                                const string    SPRITE_NAME = "Sozai_IconJ";
                                t2d.spriteId                = t2d.GetSpriteIdByName( SPRITE_NAME );
                            }
                            break;
                        case 3:     // 召喚ポイント
                            {
                                const string    SPRITE_NAME = "Icon_Sammon";
                                t2d.spriteId                = t2d.GetSpriteIdByName( SPRITE_NAME );
                            }
                            break;
                        case 2:     // モンスター
                            {
                                // Creates a monster thumbnail and places it on the Icon_Item found
                                // under the sprite's parent; that object's own mesh is hidden so
                                // only the thumbnail shows.
                                MonsterThumnail         href    = Instantiate( ThumnailPrefab ) as MonsterThumnail;
                                if( href != null )
                                {
                                    GameObject              iobj    = CommonFunc.SearchChild( t2d.transform.parent.gameObject, "Icon_Item" );

                                    // ThumnailがPrefab表示アイコンの下に出るから前に持ってくる
                                    iobj.transform.position += new Vector3( 0.0f, 0.0f, -0.05f );

                                    MeshRenderer    mesh    = iobj.GetComponent< MeshRenderer >();
                                    if( mesh != null )
                                    {
                                        mesh.enabled = false;
                                    }
                                    href.Init( iobj, data.item_a );
                                }
                            }
                            break;
                        default:    // アイテム
                            {
                                ItemData    item = ItemTbl.GetData( data.item_a );
                                if( item.Other != null )
                                {
                                    string  item_type = StorageUtil.GetOtherItemSpriteName( item.Other );
                                    t2d.spriteId      = t2d.GetSpriteIdByName( item_type );

                                }
                                // Checked after Other, so an item with both set ends up with the
                                // equipment sprite.
                                if( item.Equip != null )
                                {
                                    // 装備
                                    string  item_type = StorageUtil.GetEquipItemSpriteName( item.Equip );
                                    t2d.spriteId      = t2d.GetSpriteIdByName( item_type );
                                }
                            }
                            break;
                    }
                }
            }

            //------------------
            // チェックマーク表示切替
            CommonFunc.SearchChildAndActive( panel, "Icon_Cheak", is_get );
            // Btn_Push and Parts01 are hidden on every panel, while Icon_Cheak follows is_get.
            CommonFunc.SearchChildAndActive( panel, "Btn_Push", false );
            CommonFunc.SearchChildAndActive( panel, "Parts01", false );

            //-------------
            // テキスト
            tk2dTextMesh[]  titem   = panel.GetComponentsInChildren< tk2dTextMesh >();
            foreach( tk2dTextMesh item in titem )
            {
                string  name    = item.name;
                // Maps child names to text slots; children with other names are only committed.
                Dictionary< string, int >   index = new Dictionary< string, int >( num_text2 )
                {
                    { "Text_01",    0 },
                    { "Text_02",    1 },
                    { "Text_03",    2 },
                    { "Text_Btn",   3 },
                };

                if( name != null )
                {
                    int iii = 0;
                    if( index.TryGetValue( name, out iii ) )
                    {
                        switch( iii )
                        {
                            case 0:
                                {
                                    // str_num is a format string that receives the entry's num.
                                    item.text = string.Format( str_num, data.num );
                                }
                                break;
                            case 1:
                                {
                                    switch( data.item_a_type )
                                    {
                                        case 1:     // ゴールド
                                            item.text = data.item_a_num + AllText.GetString( AllText.CommonMoney );
                                            break;
                                        case 3:     // 召喚ポイント
                                            item.text = data.item_a_num + AllText.GetString( AllText.CommonSummonPoint );
                                            break;
                                        case 2:     // モンスター
                                            {
                                                MonsterData md = MonsterTbl.Instance.GetData( data.item_a );
                                                item.text = md.Name;
                                            }
                                            break;
                                        default:
                                            // An item reward shows its name followed by ×count.
                                            item.text = ItemTbl.GetData( data.item_a ).Base.Name + "×" + data.item_a_num;
                                            break;
                                    }
                                }
                                break;
                            case 2:
                                {
                                    // プラス報酬１
                                    if( 0 <= data.item_b )
                                    {
                                        // A negative item_b means there is no extra reward, and
                                        // the text is cleared.
                                        item.text = "＋" + ItemTbl.GetData( data.item_b ).Base.Name + "×" + data.item_b_num;
                                    }
                                    else
                                    {
                                        item.text = string.Empty;
                                    }
                                }
                                break;
                            case 3:
                                {
                                    // 達成状況
                                    if( is_get )
                                    {
                                        item.text = str_done;
                                    }
                                    else
                                    {
                                        item.text = str_yet;
                                    }
                                }
                                break;
                        }
                    }
                }
                // Runs for every text child, mapped or not, so the new text is applied to the
                // mesh.
                item.Commit();
            }

            // ボタンを暗くする処理
            GameObject  bobj    = CommonFunc.SearchChild( panel, "Btn_01" );
            // Btn_01 and Text_Btn are dimmed on every panel, achieved or not, with alpha from
            // Util.ConvColor255ToFloat(120).
            if( bobj )
            {
                tk2dSprite  t2d = bobj.GetComponent< tk2dSprite >();
                if( t2d )
                {
                    Color   col = t2d.color;
                    col.a       = Util.ConvColor255ToFloat( 120 );
                    t2d.color   = col;
                }
            }
            bobj    = CommonFunc.SearchChild( panel, "Text_Btn" );
            if( bobj )
            {
                tk2dTextMesh  t2d = bobj.GetComponent< tk2dTextMesh >();
                if( t2d )
                {
                    Color   col = t2d.color;
                    col.a       = Util.ConvColor255ToFloat( 120 );
                    t2d.color   = col;
                    // The label needs Commit to apply the changed colour.
                    t2d.Commit();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if( !m_InputEnableFlag ) return;

        // フリック処理
        if( m_Flick )
        {
            m_Flick.InputCheck();

            // スクロールバー
            m_ScrollBar.CalcBarPos( m_Flick.pos.y );

            // 表示要素のオフセット更新
            int num = m_Panel.Length;
            for( int i = 0; i < num; i++ )
            {
                GameObject panel  = m_Panel[ i ];
                Vector3 pos    = panel.transform.localPosition;
                // Uses the same layout formula as Start plus the flick offset, so pos.y of 0
                // restores the starting positions.
                pos.y = -0.13f + ADD_CHILD_OFFSET * i + m_Flick.pos.y;
                panel.transform.localPosition = pos;
                m_Panel[ i ] = panel;
            }
        }

        // 入力処理
        {
            // ボタン数決め打ち
            for( int i = 0; i < (int)eButton.Num; i++ )
            {
                // Exec runs for each button every frame before its hit test.
                m_Button[ i ].Exec( Time.deltaTime );

                // ボタンヒット判定
                if( m_Button[ i ].HitCheck( true, true ) )
                {
                    // Both buttons end the screen, but only Home also asks the owner to go home. A
                    // press only sets the flags; this object stays until its owner removes it.
                    switch( (eButton)i )
                    {
                        case eButton.Back:
                            m_IsEnd     = true;
                            m_IsGoHome  = false;
                            break;
                        case eButton.Home:
                            m_IsEnd     = true;
                            m_IsGoHome  = true;
                            break;
                    }
                }
            }
        }
    }

    // 終了指示
    public bool IsEnd()
    {
        return m_IsEnd;
    }

    // ホームへ戻るか
    public bool IsGoHome()
    {
        return m_IsGoHome;
    }
}
