/*
 * Shows a button with the Mobage coin balance while a platform login exists, and opens the Mobage
 * bank UI when the button is pressed. Show builds the button from the prefab once, places it from
 * pixel offsets and asks for the balance. The balance callbacks write into the text child that
 * Show looked up. Update keeps the button's active state in step with the static flags
 * s_EnableDisp and s_Show, which every instance shares, and handles presses. Dismiss destroys the
 * button, so the next Show builds it again.
 */
using UnityEngine;

public class MobageCoinButton : MonoBehaviour {
	public GameObject	Prefab_MobaCoin;
    private GameObject	m_BtnObj = null;
    private CommonUIButton	m_Btn = null;
    private static bool		s_EnableDisp = true;

	private GameObject m_TextBalance = null;
    static bool		s_Show = false;

    /// <summary>
    /// The setter stores false whenever there is no platform login, so the flag can only be turned
    /// on while logged in.
    /// </summary>
    public static bool enableDisp
    {
        get
        {
            return s_EnableDisp;
        }
        set
        {
            // Mobage 未接続の場合は動作させない
            if (PlatformAccountManager.isPlatformLogin() == false) {
                s_EnableDisp = false;
                return;
            }
            s_EnableDisp = value;
        }
    }


    /// <summary>
    /// top and left are pixel offsets from the top and left edges, and z is used unchanged as the
    /// world z of the button.
    /// </summary>
    public void Show(Camera guiCam, float top, float left, float z=0)
    {
        // Mobage 未接続の場合は何もさせない.
        if(PlatformAccountManager.isPlatformLogin() == false){
            s_EnableDisp = false;
            return;
        }

		// 消えた時は残高も怪しくなるのでボタンごとまた作り直そう
        s_Show = true;
        // The button is built only on the first Show or after Dismiss; later calls reuse it and
        // only move it and refresh the balance.
        if( m_BtnObj == null ) {
			m_BtnObj = Instantiate(Prefab_MobaCoin) as GameObject;
			m_BtnObj.transform.parent = this.transform;
			m_Btn = TansakuUtil.SetUpCommonUIButton(m_BtnObj, guiCam, "btn_00 ", "btn_push");

			m_TextBalance = CommonFunc.SearchChild(m_BtnObj, "Text_btn");
			// This placeholder stays until GetBalanceSuccess or GetBalanceError overwrites it.
			Tk2dUtil.SetText(m_TextBalance, "-----");
			Tk2dUtil.SetText(m_BtnObj, "Text_btn2", MobagePurchase.GetCoinName());
        }

        // 座標指定
        float scale = Screen.width / 640.0f;
        float ui_h = 66.0f * scale;
        float ui_top = Screen.height - Blind.GetBlindHeight();
        // uiCenter[0] is the button's vertical centre as a fraction of the height above the blind,
        // and uiCenter[1] is the left offset as a fraction of the screen width.
        float[] uiCenter = { (top + (ui_h * 0.5f)) / ui_top, (left / Screen.width) };
        // Example: on a 640x1136 screen with no blind, with top 100 and left 320, ui_h is 66 and
        // uiCenter[0] is (100+33)/1136 ≈ 0.117, which becomes 1-0.234 = 0.766; uiCenter[1] is 0.5
        // and stays 0.5.
        uiCenter[0] = 1.0f - (uiCenter[0] * 2);
        uiCenter[1] = ((uiCenter[1] * 2) - 0.5f);
        Vector3 pos = new Vector3(uiCenter[1], uiCenter[0], z);
        m_BtnObj.transform.position = pos;

        // アクティブ切り替え
        m_BtnObj.SetActive(s_EnableDisp && s_Show);

        // 残高情報取得
        Reflesh();
    }

    /// <summary>
    /// m_Btn is cleared before the null check, so Update stops handling the button even when the
    /// object is already gone.
    /// </summary>
    public void Dismiss()
    {
        m_Btn = null;
        if(m_BtnObj == null)
            { return; }
        Destroy(m_BtnObj);
        m_BtnObj = null;
    }

    public void Reflesh()
    {
        // The result arrives later, in GetBalanceSuccess or GetBalanceError.
        Mobage.Bank.Account.GetBalance(GetBalanceSuccess, GetBalanceError);
    }

    void Update()
    {
        // Nothing happens until Show has built the button, and nothing happens again after
        // Dismiss.
        if( m_BtnObj == null ) {
            return;
        }
        if( m_Btn == null ) {
            return;
        }
        if( s_EnableDisp == true ) {
            if( s_Show == true && m_BtnObj.activeSelf == false ) {
                m_BtnObj.SetActive(true);
            }
            else if( s_Show == false && m_BtnObj.activeSelf == true ) {
                m_BtnObj.SetActive(false);
            }
        }
        else {
            if( m_BtnObj.activeSelf == true ) {
                m_BtnObj.SetActive(false);
            }
            return;
        }

        // Exec runs every frame while the button is shown, even when the coin shop is disabled;
        // only the press handling is skipped.
        m_Btn.Exec(Time.deltaTime);
        if( GameGlobalObj.isCoinShopEnable == false )
            { return; }
        if(m_Btn.HitCheck(true) == false)
            { return; }

        // Login中に残高表示ボタンが表示されても押せないように
        if( LoginAny() == true ) {
            return;
        }

        // Mobage残高表示
        MobageService.showBankUI( () =>{
            Reflesh();
        } );
    }

    void OnDestroy()
    {
        // Dismiss runs here only while s_EnableDisp is true.
        if(s_EnableDisp == true) {
            Dismiss();
        }
        return;
    }

	private void GetBalanceSuccess(int balance) {
        if( m_TextBalance == null )
            { return; }
        Tk2dUtil.SetText(m_TextBalance, balance.ToString());
	}

	private void GetBalanceError(MobageError errorCode) {
        // Three dashes rather than the five set in Show, so a failed fetch looks different from
        // one still pending.
        Tk2dUtil.SetText(m_TextBalance, "---");
	}

	// Mobage回線エラーならエラー表示して"true"を返す
    private bool LoginAny()
    {
        return MobageBucketTestLoginAny.RequestAny();
    }
}
