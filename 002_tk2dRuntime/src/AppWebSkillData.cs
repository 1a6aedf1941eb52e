/*
 * Loads the skill table into SkillTbl.Instance, using the cached response when ReadCacheText
 * returns non-null and a server request otherwise; on a cache hit the callback runs synchronously
 * inside GetSkillTbl.
 */
using UnityEngine;
using LitJson;

//================================================================================
// スキルデータ取るよ
//================================================================================
public class AppWebSkillData : AppWeb
{
    //--------------------------------------------------------------------------------
    // リクエスト中か
    public bool isExecRequest
    {
        get
        {
            return IsExecRequest();
        }
    }



    //--------------------------------------------------------------------------------
    // ↓ステータスを取る

    // スキルデータベースを読み込む
    public void GetSkillTbl()
    {
        CodePath = "Game2/Skill/GetSkillTbl.php";

        // キャッシュにデータがあったら、それを使う
        string cache_text = ReadCacheText(CodePath);
        if (null == cache_text)
        {
            // なかったら、サーバから読み込む
            ExecRequest(CallbackSuccess, CallbackError);
            return;
        }
        CallbackSuccess(cache_text);
    }

    // 通信成功コールバック
    void CallbackSuccess(string text)
    {
        if (null != text)
        {
            SSkillData[] skillData = JsonMapper.ToObject<SSkillData[]>(text);
            SkillTbl.Instance.SetSkillData(skillData);
        }
		// Runs even for cached or null text, so the cache is rewritten with whatever arrived.
		WriteCacheText(CodePath, text);
    }

    // 通信エラーコールバック
    void CallbackError(int err_no)
    {
        // Only sets the shared static failure flag; the skill table stays as it was.
        AppWebLogin.DownloadError = true;
    }
}
