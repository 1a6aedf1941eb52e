/*
 * Fetches ranking pages, team rankings, the user's ranking info and target awards, and claims an
 * award. Each request goes through the base request path and caches the parsed reply. Claiming
 * depends on order: RequestReceiptTargetAwardSuccess looks up the claimed ID in m_TargetAwardInfo,
 * so RequestTargetAwardData must have completed first. m_RequestAwardID carries that ID from the
 * request to its response.
 */
using UnityEngine;
using LitJson;

// --------------------------------------------------
public class AppWebRanking : AppWeb
{
    /// <summary>
    /// Each field stays null until its success handler runs, and is replaced wholesale by the next
    /// reply.
    /// </summary>
    RankingData[]   m_RankingData   = null;
    TeamRankingInfo m_TeamRankingData = null;
    RankingInfo         m_RankingInfo     = null;
    TargetAwardInfo     m_TargetAwardInfo = null;
    ReceiptTargetAwardData m_ReceiptTargetAward = null;

    /// <summary>
    /// Holds the AwardID between a claim and its callback. A second claim sent before the first
    /// reply replaces it.
    /// </summary>
    int m_RequestAwardID = 0;

    // --------------------------------------------------

    public AppWebRanking() : base(){}

    /// <summary>
    /// 通信中かどうか
    /// </summary>
    public bool isExecRequest
    {
        get{ return IsExecRequest(); }
    }

    /// <summary>
    /// ゲットしたランキングデータ取得用
    /// </summary>
    public RankingData[] rankingData
    {
        get{ return m_RankingData; }
    }

    /// <summary>
    /// ゲットしたランキングデータ取得用
    /// </summary>
    public RankingInfo rankingInfo
    {
        get{ return m_RankingInfo; }
    }

    /// <summary>
    /// ゲットしたチームランキングデータ取得用
    /// </summary>
    public TeamRankingInfo teamRankingInfo
    {
        get{ return m_TeamRankingData; }
    }


    /// <summary>
    /// ゲットした目標報酬データ取得用
    /// </summary>
    public TargetAwardInfo trargetAwardInfo
    {
        get{ return m_TargetAwardInfo; }
    }

    /// <summary>
    /// 受け取った目標報酬データ取得用
    /// </summary>
    public ReceiptTargetAwardData receiptTargetAward
    {
        get{ return m_ReceiptTargetAward; }
    }

	// ------------------------------


    public void RequestRankingData(int EventID, int DataHead)
    {
        WWWForm form = new WWWForm();
        form.AddField("EventID", EventID);
        form.AddField("DataHead", DataHead);
        // The page length always comes from RankingManager.dataLen; only EventID and DataHead come
        // from the caller.
        form.AddField("DataLen", RankingManager.dataLen);

        CodePath = "Game2/Ranking/GetRanking.php";
        FormInfo = form;

        ExecRequest(RequestRankingDataSuccess, CommonCallbackErrorToReturnHome, true);
    }

    public void RequestRankingDataSuccess(string text)
    {
        Util.Log(text);

        // The reply is a top-level JSON array, mapped straight into RankingData[].
        m_RankingData = JsonMapper.ToObject< RankingData[] >(text);

    }

    public void RequestTeamRankingData(int EventID)
    {
        WWWForm form = new WWWForm();
        form.AddField("EventID", EventID);

        CodePath = "Game2/Ranking/GetTeamRanking.php";
        FormInfo = form;

        ExecRequest(RequestTeamRankingDataSuccess, CommonCallbackErrorToReturnHome, true);
    }


    public void RequestTeamRankingDataSuccess(string text)
    {
        Util.Log(text);

        m_TeamRankingData = JsonMapper.ToObject< TeamRankingInfo >(text);
    }



    public void RequestRankingInfo(int EventID)
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        form.AddField("EventID", EventID);

        CodePath = "Game2/Ranking/GetRankingInfo.php";
        FormInfo = form;

        ExecRequest(RequestRankingInfoSuccess, CommonCallbackErrorToReturnHome, true);
    }

    public void RequestRankingInfoSuccess(string text)
    {
        Util.Log(text);

        m_RankingInfo = JsonMapper.ToObject< RankingInfo >(text);

    }

    public void RequestTargetAwardData(int EventID)
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        form.AddField("EventID", EventID);

        CodePath = "Game2/Ranking/GetTargetAward.php";
        FormInfo = form;

        ExecRequest(RequestTargetAwardDataSuccess, CommonCallbackErrorToReturnHome, true);        
    }

    public void RequestTargetAwardDataSuccess(string text)
    {
        Util.Log(text);

        m_TargetAwardInfo = JsonMapper.ToObject< TargetAwardInfo >(text);        
    }

    public void RequestReceiptTargetAward(int EventID, int AwardID)
    {
        // Saved before sending so the callback can match the award after the reply arrives.
        m_RequestAwardID = AwardID;
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        form.AddField("EventID", EventID);
        form.AddField("AwardID", AwardID);

        CodePath = "Game2/Ranking/ReceiptTargetAward.php";
        FormInfo = form;

        ExecRequest(RequestReceiptTargetAwardSuccess, CommonCallbackErrorToReturnHome, true);       
    }

    public void RequestReceiptTargetAwardSuccess(string text)
    {
        Util.Log(text);

        m_ReceiptTargetAward = JsonMapper.ToObject< ReceiptTargetAwardData >(text);
        // Scans the cached award list for the claimed ID and copies the match into the receipt.
        // For example, with IDs {101, 102, 103} and a claim of 102, entry 1 is copied. If nothing
        // matches, TargetAward keeps whatever the JSON gave it. If IDs repeat, the last match
        // wins. This needs m_TargetAwardInfo to be non-null.
        for(int i = 0; i < m_TargetAwardInfo.AwardData.Length ; i ++)
        {
            if(m_TargetAwardInfo.AwardData[i].ID == m_RequestAwardID)
            {
                m_ReceiptTargetAward.TargetAward = m_TargetAwardInfo.AwardData[i];
            }
        }
                          

    }        


}
