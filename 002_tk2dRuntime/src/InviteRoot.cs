/*
 * Runs the invite menu. Start creates the root UI, gives it OnSelect, and loads the reward list,
 * keeping selection disabled until the list reports success. Each button starts a coroutine that
 * disables selection, runs one task to completion and then re-enables it. The tasks are showing
 * the invite page in a web view after fetching a jump code, sending invites through an
 * InvitePlatform component, copying the player's ID text to the clipboard, and entering a friend's
 * ID. Close hands control back to the HomeMenu on the parent object.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class InviteRoot : MonoBehaviour
{
    /* ==============================================
        定数群
       ============================================== */

    // インスペクタから設定
    public InviteRootUI     InviteRootUiPrefab;             // 親UI生成用
    public InviteInputUI    InviteInputUiPrefab;            // ID入力用UI生成用
    public InviteBonusList  BonusListPrefab;                // 報酬リスト呼出用
    public BMWebView        Prefab_BMWebView;

    /* ==============================================
        メンバ変数
       ============================================== */
    private InviteRootUI    m_UI;
    private Camera          m_GuiCamera;
    private AppWeb          m_AppWeb;
    private BMWebView       m_WebView;
    /// <summary>
    /// Set before the jump-code request and cleared by either callback; OpenList waits on it.
    /// </summary>
    private bool            m_NetworkProcess;

    public void Init( Camera in_GuiCamera )
    {
        m_GuiCamera = in_GuiCamera;
    }

    /* **************************************************
        クラス：イベントチェーン
       ************************************************** */
    // Use this for initialization
    void Start( )
    {
        // UI生成
        m_UI    = Instantiate( InviteRootUiPrefab ) as InviteRootUI;
        m_UI.transform.parent = transform;
        m_UI.Init( m_GuiCamera, new InviteRootUI.Func_OnSelect( OnSelect ) );

        // Selection stays blocked until LoadBonusList finishes.
        StartCoroutine( LoadBonusList() );
    }
    // 報酬リスト読み込み完了まで待つ
    private IEnumerator LoadBonusList()
    {
        // 報酬リスト読込
        Instantiate( BonusListPrefab );

        // 報酬リスト表示ボタン無効
        m_UI.SetRewardButtonEnable( false );

        // 選択させない
        m_UI.SetSelectEnable( false );

        // 報酬読込待つ
        while( !InviteBonusList.IsSuccess() )
        {
            // Polls once per frame with no timeout, so if the list never loads, selection stays
            // disabled.
            yield return 0;
        }

        // 報酬表示ボタン有効
        InviteBonusList.Data[]  list    = InviteBonusList.GetList();
        // The reward button is enabled only when the list has entries; a null or empty list keeps
        // it off.
        if( list != null && 0 < list.Length )
        {
            m_UI.SetRewardButtonEnable( true );
        }

        // 選択してよし
        m_UI.SetSelectEnable( true );
    }

    // Update is called once per frame
    void Update( )
    {

    }

    //-------------------------------------------------
    // 選択コールバック
    private void OnSelect( InviteRootUI.eButton in_Button )
    {
        switch( in_Button )
        {
            case InviteRootUI.eButton.Check:
                {
                    StartCoroutine( OpenList() );
                }
                break;
            case InviteRootUI.eButton.Close:
                {
                    Close();
                }
                break;
            case InviteRootUI.eButton.Invite:
                {
                    StartCoroutine( OpenInvitePlatform() );
                }
                break;
            case InviteRootUI.eButton.CopyID:
                {
                    StartCoroutine( CopyID() );
                }
                break;
            case InviteRootUI.eButton.InputID:
                {
                    StartCoroutine( InputID() );
                }
                break;
        }
    }

    // メニューを開く
    private IEnumerator OpenList( )
    {
        // 招待状況確認
        m_UI.transform.localScale = Vector3.zero;
        // Scaling the menu to zero hides it while the web view is shown.
        m_UI.SetSelectEnable( false );

        //---------------
        // 通信指示
        WWWForm form = new WWWForm();
        form.AddField( "UserID", UserStatus.systemInfo.UserID );

        // The AppWeb component is reused on later opens.
        if( m_AppWeb == null )
        {
            m_AppWeb = gameObject.AddComponent<AppWeb>();
        }
        m_AppWeb.SetWWWForm( form );
        m_AppWeb.CodePath = "Game2/Home/GetURLJumpCode.php";
        m_AppWeb.ExecRequest( GetCodeSuccess, GetCodeError, true );
        CircleIndicator.SetEnable( true );

        // 完了まで待つ
        m_NetworkProcess = true;
        while ( m_NetworkProcess )
        {
            yield return 0;
        }

        // AppWebView表示
        while ( m_WebView != null && !m_WebView.isClose )
        {
            // 終わるまで待つ
            yield return 0;
        }
        // After an error m_WebView is still null, so the wait above is skipped and the menu
        // returns at once.
        if( m_WebView != null )
        {
            Destroy( m_WebView.gameObject );
        }
        m_WebView = null;
        m_UI.transform.localScale = Vector3.one;
        m_UI.SetSelectEnable( true );
    }

    private void GetCodeSuccess( string text )
    {
        // LitJson maps the response onto URLJumpCodeData, and its Code goes into the page URL
        // together with the user ID.
        URLJumpCodeData stData = JsonMapper.ToObject<URLJumpCodeData>(text);

        // AppWebView表示
        m_WebView = Instantiate(Prefab_BMWebView) as BMWebView;
        string serverURL = AppWeb.PUB_server + "Invite/InviteMenu.php";
        serverURL        = serverURL + "?UserID=" + UserStatus.systemInfo.UserID;
        serverURL        = serverURL + "&Code="   + stData.Code;
        m_WebView.Create( serverURL, null );

        m_NetworkProcess = false;
        CircleIndicator.SetEnable( false );
    }
    private void GetCodeError( int err_no )
    {
        Util.Log( err_no );
        m_NetworkProcess = false;
        CircleIndicator.SetEnable( false );
    }

    // 友達選択を開く
    private IEnumerator OpenInvitePlatform ()
    {
        m_UI.SetSelectEnable( false );

        // A new InvitePlatform starts in Open, so its own Start opens the player inviter; the loop
        // ends when it reaches End.
        InvitePlatform  platform = gameObject.AddComponent< InvitePlatform >();
        while( platform != null && !platform.IsEnd() )
        {
            yield return 0;
        }

        m_UI.SetSelectEnable( true );
    }

    // 閉じる
    private void Close()
    {
        GameObject parent       = gameObject.transform.parent.gameObject;
        // With no parent HomeMenu, the press does nothing.
        if( parent == null )
        {
            return;
        }
        HomeMenu   homemenu     = parent.GetComponent< HomeMenu >();
        if( homemenu == null )
        {
            return;
        }
        homemenu.FinishInviteWnd();
    }

    // idをコピーするやで
    private IEnumerator CopyID()
    {
        m_UI.SetSelectEnable( false );

        ClipBoardManager clip   = gameObject.AddComponent< ClipBoardManager >();
        // The text comes from a localized format filled with the player's own ID and the app link
        // URL.
        string id_str           = string.Format( AllText.GetString( AllText.HomeInviteCopyText), InviteFromID.GetOwnID().ToString(), GameGlobalObj.GetAppLinkURL());
        clip.SetText( id_str );

        while( !clip.IsEnd() )
        {
            yield return null;
        }

        Destroy( clip );

        // コピーしました
        WindowManage.SetText_OK( AllText.GetString( AllText.HomeInviteCopyDone), m_GuiCamera, false );
        WindowManage.ReqOpen();
        // Polling starts on the frame after the open request.
        yield return null;

        // 終了を待つ
        for( ; ; )
        {
            int btn_result = WindowManage.CheckBtnOn();

            // A result of 0 closes the window; any other value keeps polling.
            if( 0 == btn_result )
            {
                WindowManage.ReqClose();
                break;
            }

            yield return null;
        }

        m_UI.SetSelectEnable( true );
    }

    // id入力
    private IEnumerator InputID()
    {
        m_UI.SetSelectEnable( false );

        // ID入力用UI生成と初期化
        InviteInputUI   ui2  = Instantiate( InviteInputUiPrefab ) as InviteInputUI;
        // The input UI is parented here and destroyed by this coroutine once it reports IsEnd.
        ui2.transform.parent = transform;
        ui2.Init( m_GuiCamera );

        // ID入力用UIが消えるまで待つ
        while( !ui2.IsEnd() )
        {
            yield return null;
        }

        // ID入力用UIの削除
        Destroy( ui2.gameObject );

        m_UI.SetSelectEnable( true );
    }
}
