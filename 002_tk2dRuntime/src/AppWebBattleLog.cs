/*
 * Uploads BattleLog.data as JSON to a log server whose base address is set through the static
 * serverPath setter. MAKE_URL builds every request URL by prefixing that address to the path.
 */
using UnityEngine;
using LitJson;

public class AppWebBattleLog : AppWebBase {

    public AppWebBattleLog()
    { 
    }

    /// <summary>
    /// Static, so it is shared by every instance. It starts empty, and uploads are refused until
    /// serverPath is assigned.
    /// </summary>
    static private string s_ServerPath = string.Empty;

    static public string serverPath
    {
        set{ s_ServerPath = value; }
    }

    // URL コンストラクト
    protected override string MAKE_URL( string path )
    {
        return s_ServerPath + path;
    }

    /// <summary>
    /// Returns false without sending when there is no server path or no log data. True means only
    /// that the request was started, not that it succeeded.
    /// </summary>
    public bool UploadBattleLogData()
    {
        if(s_ServerPath == null) {
            return false;
        }
        if(s_ServerPath == string.Empty) {
            return false;
        }
        if(BattleLog.data == null) {
            return false;
        }

        string JsonData = JsonMapper.ToJson(BattleLog.data);

        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        form.AddField("LogData", JsonData);
		
        CodePath = "SaveBattleLog.php";
        FormInfo = form;
		
        ExecRequest(UploadBattleLogDataSuccess, UploadBattleLogDataError, true);
        return true;
    }

    public void UploadBattleLogDataSuccess(string text)
    {
        Util.Log(text);
    }

    public void UploadBattleLogDataError(int error_no)
    {
        Util.Log(error_no);
    }
}
