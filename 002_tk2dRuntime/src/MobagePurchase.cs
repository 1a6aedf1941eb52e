/*
 * Runs a Mobage coin purchase as a chain of steps. It fetches a temporary token from the game
 * server, has Mobage authorize it to get a verifier, and exchanges the verifier for a final token.
 * It then opens the Mobage bank dialog for the item and finally sends the transaction id and token
 * through the caller's AppWeb. Each step starts the next from its callback or coroutine, passing
 * state through the fields set by StartPurchase and the two token fields. A failing step goes
 * through SetError, which records the stage, marks the AppWeb and calls the caller's error
 * callback with 6.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System;

/*
 * Mobage課金機構
 * 
 * ＜流れの詳細は→　MobagePurchase_Implementation.png　を参照＞
 */
public class MobagePurchase : MonoBehaviour {

    // エラーコード
    public enum Error {
        /// <summary>
        /// The values follow the order of the purchase steps; None means no error was recorded.
        /// </summary>
        TemporaryCredential = 0,  // credential取得失敗
        Authorize,                // 上記より認可呼び出し失敗
        TokenCredential,          // token取得失敗
        BankError,                // Mobageサーバーの決済失敗
        BankCancel,               // 決済でキャンセル
        TransactionError,         // 決済確定時にコールバックへの失敗したような時の
        None,                     // 正常
    }

    /// <summary>
    /// Codes at or below this value count as purchase errors in IsPurchaseError.
    /// </summary>
    const int PURCHASE_ERROR_CODE = -100;

    // フィールド
    private string m_ItemName;         // 購入した商品名
    private int m_Num;                  // 購入数
    private AppWeb m_AppWeb;            // 通信
    private AppWebBase.CallbackSuccessBase  m_CallbackSuccess;     // 成功コールバック
    private AppWebBase.CallbackErrorBase m_CallbackError;         // 失敗コールバック
    private AuthToken m_AuthTokenTemp;  // 仮トークン
    private AuthToken m_AuthToken;      // 最終トークン
    private string url_req_token = AppWeb.SCRIPT_DIR_NAME +　"Game2/"　+ "Mobage/request_token.php?verifier=";
    private string url_req_temp = AppWeb.SCRIPT_DIR_NAME +　"Game2/"　+ "Mobage/request_temporary_credential.php";
    private Error m_Error = Error.None;
    /// <summary>
    /// Passed to ExecRequest in the final step.
    /// </summary>
    private bool m_AutoDone = true;                     // 自動BankDone

    // 決済認証トークン
    public class AuthToken {
        public string oauth_token;
        public string oauth_token_secret;
        public string oauth2_token;
    }

    // 決済失敗かどうか
    static public bool IsPurchaseError(int err_code)
    {
        // Servers of version 29 or lower never report purchase errors. Above that, -100 or -150 is
        // a purchase error and -99 is not.
        if( GameGlobalObj.SERVER_VERSION <= 29 ) {
            return false;
        }
        return (err_code <= PURCHASE_ERROR_CODE)? true: false;
    }

    // 決済エラーメッセージ
    static public string GetPurchaseErrorMsg(int err_code)
    {
        string msg = AllText.GetString(AllText.CommonPurchaseErrorMsg);
        // The coin name and err_code are passed as format arguments 0 and 1.
        msg = string.Format(msg, GetCoinName(), err_code);
        return msg;
    }

    // コイン単位
    static public string GetCoinName()
    {
        // Market code 1 selects the ABC texts; every other code uses the MC text, which
        // GetCoinName and GetCoinUnit share.
        if( MobagePlatform.getMarketCode() == 1 ) {
            return AllText.GetString(AllText.CommonSummonABC2);
        }
        return AllText.GetString(AllText.CommonSummonMC);
    }

    // コイン単位(略称)
    static public string GetCoinUnit()
    {
        if( MobagePlatform.getMarketCode() == 1 ) {
            return AllText.GetString(AllText.CommonSummonABC);
        }
        return AllText.GetString(AllText.CommonSummonMC);
    }

    // 内部エラー状況取得
    Error GetError() {
        return m_Error;
    }

	// 課金プロセス開始
	public void StartPurchase(string item_name, int num, AppWeb app_web, AppWebBase.CallbackSuccessBase callback_success, AppWebBase.CallbackErrorBase callback_error, bool auto_done)
    {
        m_ItemName = item_name;
        m_Num = num;
        m_AppWeb = app_web;
        m_CallbackSuccess = callback_success;
        m_CallbackError = callback_error;
        m_AutoDone = auto_done;
        m_AppWeb.SetStatePurchaseReady();
        callAuthorizeToken();
	}

    // 認証トークンの取得要求開始
    // レスポンスのトークンリストから、client UIに表示するもととなるtokenがAUTHTOKENで、BankUIをたたき起こす最終tokenがTOKENCREDENTIAL
    public void callAuthorizeToken()
    {
        // Bank REST API(決済直接処理1stのステップ) -> 仮トークンの取得
        StartCoroutine( fetchToken() );
    }

    IEnumerator fetchToken() {
        string url = AppWeb.server_name + url_req_temp;
        WWW www = CreateWWW(url, null);
        yield return www;
        // A failed request ends the purchase here through SetError; the chain does not go on.
        if(www.error != null)
        {
            // error
            SetError( Error.TemporaryCredential );
            yield break;
        }
        string token = www.text;

        // 受け取ったJSON文字列　(仮トークン、仮トークンシークレット)
        m_AuthTokenTemp = LitJson.JsonMapper.ToObject<AuthToken>( token );

        // 次のステップ　- Mobage決済のクライアントUIに仮トークンを渡す
        authorizeToken(m_AuthTokenTemp.oauth_token);
    }

    // Mobageクライアント決済UI立ち上げ
    private void authorizeToken( string token )
    {
        MobageAuth.authorizeToken( token, onAuthorizeComplete, onAuthorizeError );
    }

    // 認可成功 - onAuthorizeCompleteコールバック
    public void onAuthorizeComplete( string verifier )
    {
        // BankREST API(決済直接処理) - 最終トークンの取得！
        StartCoroutine( sendVerifier(verifier) );
    }

    // 認可失敗 - onAuthorizeErrorコールバック
    public void onAuthorizeError( MobageError error )
    {
        // 決済失敗
        SetError( Error.Authorize );
    }

    IEnumerator sendVerifier(string verifier) {
        string url = AppWeb.server_name + url_req_token;
        // The verifier becomes the value of the "verifier=" query already at the end of
        // url_req_token.
        url += verifier;

        WWWForm form = new WWWForm();
        form.AddField( "tmp_oauth_token", m_AuthTokenTemp.oauth_token );
        form.AddField( "tmp_oauth_token_secret", m_AuthTokenTemp.oauth_token_secret);

        WWW www = CreateWWW(url, form);
        yield return www;
        if(www.error != null)
        {
            // error
            SetError( Error.TokenCredential );
            yield break;
        }
        string token = www.text;

        // 受け取ったJSON文字列　(認可トークン)
        m_AuthToken = LitJson.JsonMapper.ToObject<AuthToken>( token );

        // 次のステップ - 認可通過したので最終トークンでMobageの課金UIの表示；
        callRestBankItem();
    }

    // 決済UI立ち上げ
    public void callRestBankItem()
    {
        print ("createTransactionItem called");
        
        List<MobageBillingItem> items = new List<MobageBillingItem>();
        MobageBillingItem item;
        
        item = new MobageBillingItem();
        // Only the item id and the quantity come from the purchase; the other item fields are
        // fixed literal values.
        item.item = new MobageItemData() {
            id = m_ItemName,		// => 非推奨 id -> itemId
            description = "desc",
            imageUrl = "url",
            name = "nm",
            price = 1
        };
        
        item.quantity = m_Num;
        items.Add( item );

        // One of the three dialog callbacks continues the chain; the other two end it through
        // SetError.
        MobageBankDebit.createTransaction( items, "comment XXX", onBankDebitItemDialogComplete, onBankDebitItemDialogError, onBankDebitItemDialogCancel );
    }

    // 決済UI成功
    public void onBankDebitItemDialogComplete( MobageTransaction transaction )
    {
        // BankUI Complete
        callItemTransactionCommit(transaction.id);
    }
    
    // 決済UI失敗
    public void onBankDebitItemDialogError( MobageError error )
    {
        // 決済失敗
        SetError( Error.BankError );
    }
    
    // 決済UIキャンセル
    public void onBankDebitItemDialogCancel()
    {
        // 決済Cancel
        SetError( Error.BankCancel );
    }
    
    // サーバー側に取引ID送信(通知)して購入処理を継続する
    // 送る先は基底クラスのCodePath
    public void callItemTransactionCommit(string transaction_id)
    {
        // 認可トークンの追加
        m_AppWeb.AddField("oauth2_token", m_AuthToken.oauth2_token);
        // コードパスにトランザクションIDの追加
        m_AppWeb.CodePath = m_AppWeb.CodePath + "?transactionId=" + transaction_id;
        // Success is reported to the caller only by this request; earlier steps only report
        // failures.
        m_AppWeb.ExecRequest( m_CallbackSuccess, m_CallbackError, m_AutoDone );
    }

    // エラー設定
    void SetError( Error error_no )
    {
        m_Error = error_no;
        m_AppWeb.SetPlatformError();
        if(m_CallbackError != null) {
            m_CallbackError( 6 );
        }
    }


    // WWW作成
    protected WWW CreateWWW( string path, WWWForm form )
    {
        if( form == null) {
            form = new WWWForm();
        }

        var headers = form.headers.ToDictionary();

        // CookieSID対策
        form.AddField( "64756D6D79", 0 );

		// 64bitバイト列を、64bitcharでEncode(安全な文字だけに)
		headers["Authorization"] = "Basic " + Convert.ToBase64String( System.Text.Encoding.ASCII.GetBytes( AppWeb.WEB_AuthCode ));

        return new WWW(path, form.data, headers);
    }

}
