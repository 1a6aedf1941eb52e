/*
 * Fetches the shop catalogue and runs item purchases. RequestContentsGetList posts the user ID,
 * and its success callback fills ShopContentsTbl with the contents and three capacity limits.
 * RequestBuy builds the purchase form and hands it, with a product string, to a purchase component
 * added to this object; the result comes back through BuySuccess or BuyError. A successful buy
 * refreshes game status in a coroutine before calling Done(), so anything waiting for completion
 * sees the new currency values.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Security.Cryptography;


//================================================================================
// ショップ
//================================================================================
public class AppWebShop : AppWeb
{
    //--------------------------------------------------------------------------------
    // ↓コンテンツのデータを取る

    // ショップで販売している物を習得する
    public void RequestContentsGetList()
    {
        CodePath = "Game2/Shop/GetShopContentsVer2.php";

        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        FormInfo = form;

        ExecRequest(ContentsGetListSuccess, ContentsGetListError);
    }

    // 通信成功コールバック
    void ContentsGetListSuccess(string text)
    {
        Util.Log(text);
        ShopData shopData = JsonMapper.ToObject<ShopData>(text);
        ShopContentsTbl.SetContentsTbl(shopData.Contents);
        ShopContentsTbl.friendMax = shopData.FriendMax;
        ShopContentsTbl.storageMax = shopData.StorageMax;
        ShopContentsTbl.digMax = shopData.DigMax;
    }

    // 通信エラーコールバック
    void ContentsGetListError(int error_no)
    {
        Util.Log(error_no);
    }
    //--------------------------------------------------------------------------------
    // ↓アイテムを購入

    private int m_ItemID;
    private int m_Num;
    private int m_ErrCode = 0;
    /// <summary>
    /// Last purchase result code: set from the parsed response on newer servers or from BuyError,
    /// and -10000 when the response is not an integer.
    /// </summary>
    public int errorCode { get { return m_ErrCode; } }

    public void RequestBuy(int item_id, int num)
    {
        // Reset before the request starts; every outcome path below ends by calling Done().
        m_IsDone = false;
        m_ItemID = item_id;
        m_Num = num;

        CodePath = "Game2/Shop/BuyShopContents.php";

        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("contents_id", m_ItemID);
        form.AddField("num", m_Num);

        // 課金でBPを購入する場合は1
        form.AddField("platform_purchase", 1);

        SetWWWForm(form);


        // まずはダイアログを出す
        MobagePurchase sendModule = this.gameObject.AddComponent<MobagePurchase>();

        // dbに保存しているIDを送る
        string product = "shop_item_0" + m_ItemID.ToString();
        // The product string puts a fixed prefix before the item ID: item 3 gives shop_item_03 and
        // item 12 gives shop_item_012.
        sendModule.StartPurchase(product, m_Num, this, BuySuccess, BuyError, false);
    }

    private void BuySuccess(string text)
    {
        // Servers at version 29 or below signal failure with text starting with error; later ones
        // return a numeric code that the purchase component classifies.
        if (GameGlobalObj.SERVER_VERSION <= 29)
        {
            if (text.StartsWith("error"))
            {
                Done();
                return;
            }
        }
        else
        {
            if (false == System.Int32.TryParse(text, out m_ErrCode))
            {
                // Unity自体のerrorか通信エラーのどちらか
                m_ErrCode = -10000;
            }

            if (MobagePurchase.IsPurchaseError(m_ErrCode))
            {
                Done();
                return;
            }
        }

        // 全てのステータスを更新し直す
        StartCoroutine(UpdateBuyAfterStatus());
    }

    private void BuyError(int error_no)
    {
        m_ErrCode = error_no;
        Done();
    }

    // アイテムを購入した後ステータスを更新し直す
    // 通貨の増減をキャラクター画面に反映させなければならないから
    private IEnumerator UpdateBuyAfterStatus()
    {
        AppWebGameStatus gamestatus = this.gameObject.AddComponent<AppWebGameStatus>();

        // 現在のステータスを開示求める
        gamestatus.RequestGameStatus(UserStatus.systemInfo.UserID);

        // ステータスを取るまで待つ
        while (false == gamestatus.IsDone())
        {
            yield return null;
        }

        GameObject.Destroy(gamestatus);

        Done();
    }
}
