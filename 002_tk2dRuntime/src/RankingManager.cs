/*
 * Holds the data records for personal and team rankings and for ranking awards. RankingManager
 * wraps an AppWebRanking component added in Awake, and each public Request method starts a
 * coroutine. That coroutine polls the component's isExecRequest each frame and clears isExec when
 * it finishes. While isExec is true, new requests are refused and RankingMain pauses its state
 * updates. The getters read whatever the component last received, so they are meaningful only
 * after the matching request completes.
 */
using UnityEngine;
using System.Collections;

public class RankingData
{
    public int Rank;
    public int UserID;
    public int Score;
    public string PlayerName;
    public int PlayerRank;
	public int MonsterType;
    public int MonsterOPHead;
    public int MonsterOPTail;
    public int MonsterEquip0;
    public int MonsterEquip1;
    public int MonsterEquip2;
    public int MonsterEquip3;
    public int MonsterEquip4;
    public int MonsterEquip5;
    public int MonsterEquip6;
	public int MobageID;
	public int Team = -1;
	
	/// <summary>
	/// Builds a new seven-element array on each access, in slot order 0 to 6.
	/// </summary>
	public int[] equipArray
    { get {
		int[] arr = {
			MonsterEquip0,
			MonsterEquip1,
			MonsterEquip2,
			MonsterEquip3,
			MonsterEquip4,
			MonsterEquip5,
			MonsterEquip6
		};
		return arr;
		} }
}

public class TeamRankingData
{
    public string TeamName;			//チーム名
	public int Score;					//スコア
	public int Rank;					//順位
	public int Team;					//チームの種類
}

public class TeamRankingInfo
{
    public string      		RankingName;			//ランキング名
    public string      		RankingImgURL;			//ランキング用バナー画像URL
    public int       		RankingImgVer;			//ランキング用バナー画像バージョン
    public string      		RankingUnitName;			//ランキング単位名
    public TeamRankingData[]	RankingData;			//ランキングデータ
	public int MyTeam = -1;
}

public class RankingInfo
{
    public string      RankingName;			//ランキング名
    public string      RankingUnitName;		//ランキング単位名
    public string      RankingImgURL;		//ランキング用バナー画像URL
    public int       RankingImgVer;		//ランキング用バナー画像バージョン
    public int       MyRank;				//自分の順位
    public int       EntryNum;			//エントリー数
}

public class HomeMenuRankingInfo
{
	public int MyRank;
	public int EntryNum;
	public int Point;
	public string UnitName;
}

//旧タイプのランキング報酬をもらっていない過去分
public class OldTargetAwardData
{
    public int       EventID;			//イベントID
    public int       Num;				//ランキングの条件数値
    public string      EndTime;			//トレードの有効期限終了時刻
}


public class TargetAwardData
{
    public enum eState{
		AwardGetNG	= 0,
		AwardGetOK,
		AwardGetDone,
		AwardGetExpandOK,
	};
    public enum eType{
        Item	= 0,
        Gold,
        Monster,
        SP
    };
    public int       ID;			//景品DB連番
    public int       TargetType;	//順位 0:順位以外 1:順位
    public int       TargetNum;	//順位の場合、順位そのものを表す。順位以外の場合、閾値を表す。
    public string      UnitName;	//スコア単位
    public int       AwardRank;	//アイテム番号
    public int       AwardType;	//アイテム種別
	public int       AwardID;	//アイテムＩＤ
    public int       AwardNum;	//アイテム個数
    public string      Summary;	//注釈　「1位+5pt」とか「(達成報酬)」とか描いてある。
    public int       State;	//報酬取得状態
	public string AwardItemName
	{
		// Monster awards show the monster name. Item awards show the item name and count, except
		// the single-type extras, which show only the name. Gold and SP awards show the count and
		// a localized unit. Any other type gives an empty string.
		get{
			string work = string.Empty;
			switch(AwardType){
				case (int)TargetAwardData.eType.Monster	:
					//アイテムＩＤからモンスター名を割り出す
					work = MonsterTbl.Instance.GetMonsterName( AwardID, -1, -1 );
					break;
				case (int)TargetAwardData.eType.Item	:
					ItemData data = ItemTbl.GetData( AwardID );
					work = data.Base.Name + "×" + AwardNum;
					if(data.Other != null){
						switch(data.Other.Type){
						case (int)eItemOther.TAKARA_SINGLE:
						case (int)eItemOther.HONEY_SINGLE:
						case (int)eItemOther.FRUIT_SINGLE:
						case (int)eItemOther.INS_SINGLE:
							work = data.Base.Name;
							break;
						}
					}
					break;
				case (int)TargetAwardData.eType.Gold	:
					work = AwardNum + " "+AllText.GetString( AllText.CommonMoneyName );
					break;
				case (int)TargetAwardData.eType.SP	:
					work = AwardNum + " "+AllText.GetString( AllText.CommonSummonPoint );
					break;
			}
			return work;
		}
	}
};

public class TargetAwardInfo
{
    public string   RankingTitle;
    public string   AwardInfo;			//現在の順位に応じた報酬をもらえます等の文章ズラ
    public string   RankingScoreTitle;	//ランキングスコアと単位の上に乗る文章ズラ「搾取人数」とか「討伐数」とか
    public string   RankingUnitName;	//単位ズラ
    public int   RankingScore;			//自分のランキングスコア
    public TargetAwardData[] AwardData;	//報酬データ
};

public class ReceiptTargetAwardData
{
	public int State;//0 : ミスチル 1 : 受取済 2 : 拡張数取得済 3 : 拡張数未取得
	public string ExMes;
	public TargetAwardData TargetAward;
}

public class RankingManager : MonoBehaviour
{

    private AppWebRanking      m_AppWeb;
    private bool               m_Exec;

    int m_ReceiptAwardID;

    static int s_EventID = 1120;
	
	int m_DataHead;
	/// <summary>
	/// The number of entries one page request covers; CheckDownLoad uses it as the window size.
	/// </summary>
	public static int dataLen{
		get{return 100;}
	}

    public static int eventID
    { get { return s_EventID; } set { s_EventID = value; } }

    public RankingData[] rankingData
    { get { return m_AppWeb.rankingData; } }
	
	public TeamRankingInfo teamRankingInfo
	{ get { return m_AppWeb.teamRankingInfo; } }

    public int rankingDataLength
    { get { return m_AppWeb.rankingInfo.EntryNum; } }

    public int rankingMyRank
    { get { return m_AppWeb.rankingInfo.MyRank; } }

    public RankingData myRankData {
        get {
            // A linear search for the logged-in user's UserID; it returns null when no data is
            // loaded or the user is not in the current page.
            if (m_AppWeb.rankingData == null)
                return null;
            
            for (int i = 0; i < m_AppWeb.rankingData.Length; i++)
            {
                if (m_AppWeb.rankingData[i].UserID == UserStatus.systemInfo.UserID)
                {
                    return m_AppWeb.rankingData[i];
                }
            }

            return null;
        }
    }

    public RankingInfo rankingInfo
    { get { return m_AppWeb.rankingInfo; } }

    public bool isExec
    { get { return m_Exec; } }

    public TargetAwardData[] targetAward
    { get {
            if (m_AppWeb.trargetAwardInfo == null)
                return null;
            
            return m_AppWeb.trargetAwardInfo.AwardData;
        } }

    public TargetAwardInfo targetAwardInfo
    { get { return m_AppWeb.trargetAwardInfo; } }

    public ReceiptTargetAwardData receiptTargetAwardData
    { get { return m_AppWeb.receiptTargetAward; } }

    public int receiptAwardID
    { get { return m_ReceiptAwardID; } set { m_ReceiptAwardID = value; } }
	
	public int dataHead{
		get{return m_DataHead;}
	}

    void Awake()
    {
        //　アプリWeb検索用の親クラスを生成.
        m_AppWeb = gameObject.AddComponent<AppWebRanking>();
    }

    public bool RequestRanking(int DataHead)
    {
        // Returns false without queuing when another request is running, so a caller must check
        // the result or wait for isExec to clear.
        if (isExec)
            return false;

        //　ランキング情報とランキングの相対データを取得.
        StartCoroutine(ExecRequestRanking(s_EventID, DataHead));
        m_Exec = true;
        return true;
    }
    IEnumerator ExecRequestRanking(int EventID, int DataHead)
    {
		// Stored at once, so dataHead holds the requested value until the adjusted head is known.
		m_DataHead	= DataHead;
        //　ランキング情報を取得.
        m_AppWeb.RequestRankingInfo(EventID);
        while (m_AppWeb.isExecRequest)
            yield return 0;
			
		if( DataHead < 0 ){
			//自分の順位がある場合、0を超えてる
			//そうでない場合、0.
			if( 0 < rankingMyRank )
			{
				// Negative DataHead means the page around the caller's own rank, rounded down to a
				// multiple of 10. Rank 37 gives (36/10)*10 = 30, and rank 10 gives 0. An unranked
				// user, with MyRank 0, gets 0.
				DataHead = ((RankingMain.manager.rankingMyRank - 1) / 10) * 10;
			}
			else
			{
				DataHead = 0;
			}
		}

        //　ランキングの相対データを取得.
		m_DataHead	= DataHead;
        // The page request runs only after the info request ends, because the head above depends
        // on MyRank from that info.
        m_AppWeb.RequestRankingData(EventID, DataHead);
        while (m_AppWeb.isExecRequest)
            yield return 0;

        m_Exec = false;
    }

    public bool RequestTeamRanking()
    {
        if (isExec)
            return false;

        //　チームランキングデータを取得.
        StartCoroutine(ExecRequestTeamRanking(s_EventID));
        m_Exec = true;
        return true;
    }
    IEnumerator ExecRequestTeamRanking(int EventID)
    {
        //　チームランキングデータを取得.
        m_AppWeb.RequestTeamRankingData(EventID);
        while (m_AppWeb.isExecRequest)
            yield return 0;

        m_Exec = false;
    }
	
	//ランキング報酬
    public bool RequestTargetAward()
    {
        if (isExec)
            return false;

        //　報酬データを取得.
        StartCoroutine(ExecTargetAward(s_EventID));
        m_Exec = true;
        return true;
    }
    IEnumerator ExecTargetAward(int EventID)
    {
        //　報酬データを取得.
        m_AppWeb.RequestTargetAwardData(EventID);
        while (m_AppWeb.isExecRequest)
            yield return 0;

        m_Exec = false;
    }

    //　景品受取.
    public bool ReceiptTargetAward()
    {
        if (isExec)
            return false;

        //　景品受取と報酬データの更新.
        StartCoroutine(ExecReceiptTargetAward(s_EventID, m_ReceiptAwardID));
        m_Exec = true;
        return true;
    }
    IEnumerator ExecReceiptTargetAward(int EventID, int AwardID)
    {
        m_AppWeb.RequestReceiptTargetAward(EventID, AwardID);
        while (m_AppWeb.isExecRequest)
            yield return 0;

        // 景品受取後に受取情報を更新.
        m_AppWeb.RequestTargetAwardData(EventID);
        while (m_AppWeb.isExecRequest)
            yield return 0;

        m_Exec = false;
    }

    /// <summary>
    /// Returns true when DataNo lies outside the page that was last requested. With head 30,
    /// entries 30 to 129 return false and 130 returns true.
    /// </summary>
    public bool CheckDownLoad(int DataNo)
    {
        //　取得開始番号〜取得必要数以内かどうか.
        if (m_DataHead <= DataNo && DataNo < m_DataHead + dataLen)
            return false;

        return true;
    }
}
