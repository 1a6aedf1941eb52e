/*
 * Sends storage item actions: selling a set of items, using one item and using a skill book. Each
 * request sets CodePath, builds a form holding the user ID and installs it with SetWWWForm before
 * ExecRequest. The two use requests leave their outcome in UseMessage, either the raw server text
 * or a default error line followed by the error number, so the caller reads it after the request
 * completes.
 */
using UnityEngine;


//================================================================================
// 倉庫のアイテム
//================================================================================
public class AppWebStorageItem : AppWeb
{
    //--------------------------------------------------------------------------------
    // リターン

    // メッセージ
    private string m_UseMessage;
    // リターンのアクセサ
    public string UseMessage { get { return m_UseMessage; } }


    //--------------------------------------------------------------------------------
    // 売却
	public void RequestSellItem( int [] ids )
	{
		CodePath = "Game2/Storage/SellItem.php";

		WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
		foreach(int id in ids){
			// The repeated ids[] key sends every ID as one array field; an empty array sends only
			// user_id.
			form.AddField("ids[]", id);
		}

		SetWWWForm(form);

		ExecRequest();
	}


    //--------------------------------------------------------------------------------
    // アイテムを使う

    public void RequestUseItem( int id )
    {
        CodePath = "Game2/Storage/UseItem.php";

        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("id", id);

        SetWWWForm(form);

        ExecRequest(UserItemSuccess, UserItemError);
    }

    // 通信成功コールバック
    void UserItemSuccess(string text)
    {
        m_UseMessage = text;
    }

    // 通信エラーコールバック
    void UserItemError(int err_no)
    {
        // Example: error 404 gives the default error text, a line break, then 404.
        m_UseMessage = AllText.GetString(AllText.QuestErrorDefault) + "\n" + err_no;
    }

    //--------------------------------------------------------------------------------
    // スキルブックを使う

    // 使う
    public void RequestUseSkillbook(int id, int own_id, int forget_skill_is_btl, int forget_skill_id)
    {
        CodePath = "Game2/Storage/UseSkillbook.php";

        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("id", id);
        form.AddField("own_id", own_id);
        // 消去を選択したときだけ、下記フィールドを渡す
        if(0 <= forget_skill_id)
        {
            // A negative forget_skill_id, such as -1, means no skill is forgotten, so both fields
            // are left out; zero or above sends both.
            form.AddField("forget_skill_is_btl", forget_skill_is_btl);
            form.AddField("forget_skill_id", forget_skill_id);
        }

        SetWWWForm(form);

        ExecRequest(UserSkillbookSuccess, UserSkillbookError);
    }

    // 通信成功コールバック
    void UserSkillbookSuccess(string text)
    {
        m_UseMessage = text;
    }

    // 通信エラーコールバック
    void UserSkillbookError(int err_no)
    {
        m_UseMessage = AllText.GetString(AllText.QuestErrorDefault) + "\n" + err_no;
    }


}
