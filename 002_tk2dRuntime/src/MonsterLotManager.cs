/*
 * Holds summon state in static fields and runs the server exchanges that fill them. Each public
 * request or sale method starts a coroutine only when no other one is running. One shared
 * m_ExecCoroutine flag guards all of them, and a refused call returns false or does nothing. Each
 * coroutine adds a temporary web component to this GameObject, polls it once per frame until it is
 * done, copies its results into the statics, then destroys it. CanLot, HaveCostViewString and
 * selectTblData read the summon table, box summon data and item list that DownloadData fills, so
 * they depend on it having finished. The line-message properties build history text from the
 * banner and box summon data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterLotManager : MonoBehaviour
{
	/// <summary>
	/// Written by DownloadData and UpdateUserData from the server reply; the setter also lets other
	/// code overwrite it directly.
	/// </summary>
	public static int storageMax
    {
		get
        {
			return s_StorageMax;
		}
		set
        {
			s_StorageMax = value;
		}
	}

	public static int itemNum
    {
		get
        {
			return s_ItemNum;
		}
		set
        {
			s_ItemNum = value;
		}
	}

 
    public const int PLATFORM_ERR = -10000;

    /// <summary>
    /// Defaults to 999 until a download replaces it with the server's summonExecLimitNum;
    /// isStorageOver compares against this value, not storageMax.
    /// </summary>
    private static int s_SummonExecItemMax = 999;
    public static int summonExecItemMax
    {
        get
        {
            return s_SummonExecItemMax;
        }
        set
        {
            s_SummonExecItemMax = value;
        }
    }

    public static bool isStorageOver
    {
        get
        {
            // True only when the held count strictly exceeds the limit: with a limit of 999, 999
            // items gives false and 1000 gives true.
            return s_SummonExecItemMax < s_ItemNum;
        }
    }


	//============================================================================
	// 選択したデータ
	private static int s_SelectType;	// 選択したタイプ
	/// <summary>
	/// Summon table ID read by selectTblData and sent by SendDataExec; the debug screen sets 0 or
	/// 1.
	/// </summary>
	public static int selectType
	{
		get { return s_SelectType; }
		set { s_SelectType = value; }
	}
	//----------------------------------------------------
	private static LotTbl s_LotTbl;	// 生成する時に取得
	public static LotTbl lotTbl
	{
		get { return s_LotTbl; }
		set { s_LotTbl = value; }
	}
	//----------------------------------------------------
	private static LotBoxSummon s_LotBoxSummon;// 生成する時に取得
	public static LotBoxSummon lotBoxSummon
	{
		get { return s_LotBoxSummon; }
		set { s_LotBoxSummon = value; }
	}
	//----------------------------------------------------
	private static LotBoxSummon s_LotBoxSummon_Ticket;// 生成する時に取得
	public static LotBoxSummon lotBoxSummon_Ticket
	{
		get { return s_LotBoxSummon_Ticket; }
		set { s_LotBoxSummon_Ticket = value; }
	}

	//----------------------------------------------------
	private static MonsterLotData[] s_MonsterLotData;
	//============================================================================
	private static MonsterLotManager s_Instance;
	private static int	s_StorageMax;
	private static int	s_ItemNum;



	// サモンページの情報
	private static SummonBunnerInfo[] s_BunnerData;
	public static SummonBunnerInfo[] bunnerData
	{
		get { return s_BunnerData; }
		set { s_BunnerData = value; }
	}




	//============================================================================
	private bool				m_ExecCoroutine;	  // 実行中
	private UserItemList_Limit	m_UserItemList;		  // ユーザーのアイテムリスト


	// ガチャ譲渡の処理に関わる
	public static string jumpURL
	{
		get { return s_JumpURL; }
		set { s_JumpURL = value; }
	}
	private static string s_JumpURL;



	//============================================================================
	//----------------------------------------------------
	// ガチャの紹介情報を入れる。
	public static bool isIntro
	{
		get { return s_isIntro; }
		set { s_isIntro = value; }
	}
	private static bool s_isIntro;


	// サモン履歴に書く文字列
	// 大当たり
	public static string NormalSummonLineMes
	{
		// Returns the first banner entry whose message is not empty, scanning in array order; null
		// banner data or all-empty messages give an empty string.
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				if (s_BunnerData[i].NormalSummonLineMes != string.Empty) return s_BunnerData[i].NormalSummonLineMes;
			}
			return string.Empty;
		}
	}

	//----------------------------------------------------
	// セット大当たり
	public static string NormalComboSummonLineMes
	{
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				if (s_BunnerData[i].NormalComboSummonLineMes != string.Empty) return s_BunnerData[i].NormalComboSummonLineMes;
			}
			return string.Empty;
		}
	}
	//----------------------------------------------------
	// チケットサモン
	public static string TicketSummonLineMes
	{
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				if (s_BunnerData[i].TicketSummonLineMes != string.Empty) return s_BunnerData[i].TicketSummonLineMes;
			}
			return string.Empty;
		}
	}
	//----------------------------------------------------
	// ボックスサモン
	public static string BoxSummonLineMes
	{
		get
		{
			// Reads lotBoxSummon as DownloadData set it; a disabled box or one with no period
			// gives an empty message.
			if (!s_LotBoxSummon.IsEnable()) return string.Empty;
			LotBoxSummonPeriod tmpData = s_LotBoxSummon.GetBoxSummonPeriod();
			if (tmpData == null) return string.Empty;
			// DateTime.Parse uses the current culture and throws on text it cannot read; only
			// month and day are shown.
			System.DateTime startDate = System.DateTime.Parse(tmpData.start);
			System.DateTime endDate = System.DateTime.Parse(tmpData.end);
			string num	= string.Format(AllText.GetString(AllText.SummonBoxText_RemainNum), s_LotBoxSummon.GetRemainNum());
			string start= string.Format(AllText.GetString(AllText.SummonBoxText_BeginTime), startDate.Month, startDate.Day);
			string end	= string.Format(AllText.GetString(AllText.SummonBoxText_EndTime), endDate.Month, endDate.Day);
			// The remaining-count, begin and end texts are joined as "remain/begin/end".
			return num + "/" + start + "/" + end;
		}
	}
	//----------------------------------------------------
	// チケットボックスサモン
	public static string TicketBoxSummonLineMes
	{
		get
		{
			// Same steps as BoxSummonLineMes, but it reads the ticket box summon data.
			if (!s_LotBoxSummon_Ticket.IsEnable()) return string.Empty;
			LotBoxSummonPeriod tmpData = s_LotBoxSummon_Ticket.GetBoxSummonPeriod();
			if (tmpData == null) return string.Empty;
			System.DateTime startDate = System.DateTime.Parse(tmpData.start);
			System.DateTime endDate = System.DateTime.Parse(tmpData.end);
			string num = string.Format(AllText.GetString(AllText.SummonBoxText_RemainNum), s_LotBoxSummon_Ticket.GetRemainNum());
			string start = string.Format(AllText.GetString(AllText.SummonBoxText_BeginTime), startDate.Month, startDate.Day);
			string end = string.Format(AllText.GetString(AllText.SummonBoxText_EndTime), endDate.Month, endDate.Day);
			return num + "/" + start + "/" + end;
		}
	}
	//----------------------------------------------------
	// スペシャルサモン
	public static string SplSummonLineMes
	{
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				if (s_BunnerData[i].SplSummonLineMes != string.Empty) return s_BunnerData[i].SplSummonLineMes;
			}
			return string.Empty;
		}
	}
	//----------------------------------------------------
	// スペシャルセットサモン
	public static string SplComboSummonLineMes
	{
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				// Reads SetSummonLineMes with the same first-non-empty scan;
				// SplComboSummon2LineMes below reads SetSummonLineMes2 the same way.
				if (s_BunnerData[i].SetSummonLineMes != string.Empty) return s_BunnerData[i].SetSummonLineMes;
			}
			return string.Empty;
		}
	}
	//----------------------------------------------------
	// スペシャルセットサモン2
	public static string SplComboSummon2LineMes
	{
		get
		{
			if (s_BunnerData == null) return string.Empty;
			for (int i = 0; i < s_BunnerData.Length; i++)
			{
				if (s_BunnerData[i].SetSummonLineMes2 != string.Empty) return s_BunnerData[i].SetSummonLineMes2;
			}
			return string.Empty;
		}
	}
	//----------------------------------------------------
	// 当選したモンスターの中で最もレアリティが高いモンスターデータを取得する
	public static MonsterLotData monsterLotTopRarityData
	{
		get
		{
			int selIndex = -1;
			// Starts at 0: every entry, slot 0 included, is compared by rarity; slot 0 is also the
			// fallback when no entry is a monster.
			for (int i = 0; i < s_MonsterLotData.Length; ++i)
			{
				if (s_MonsterLotData[i].isMonster == false) continue;
				if(selIndex == -1)
				{
					selIndex = i;
				}
				else
				{
					// Both the current best and the candidate are looked up in MonsterTbl on each
					// comparison. The strict < keeps the earlier entry on ties, so rarities 3, 5,
					// 5 select index 1.
					MonsterData a = MonsterTbl.Instance.GetData(s_MonsterLotData[selIndex].MonsterData.type);
					MonsterData b = MonsterTbl.Instance.GetData(s_MonsterLotData[i].MonsterData.type);

					if(a.Rarity < b.Rarity)
					{
						selIndex = i;
					}
				}
			}
			// With no monster in the array, slot 0 is returned even if it is not a monster. An
			// empty array throws here.
			if (selIndex == -1) selIndex = 0;
			return s_MonsterLotData[selIndex];
		}
	}
	//------------------------
	// 当選したモンスターのデータ
	public static MonsterLotData monsterLotData
    {
		// The first result, whatever its rarity and whether or not it is a monster.
		get { return s_MonsterLotData[0]; }
	}
	//------------------------
	// 当選したモンスターのデータ ここから取得する
	public static MonsterLotData[] monsterLotDataArr
	{
		get { return s_MonsterLotData; }
		set { s_MonsterLotData = value; }
	}
	//============================================================================
	// 選択しているテーブルデータの取得
	public static LotTblData selectTblData { get { return s_LotTbl.SearchData(s_SelectType); } }

	//----------------------------------
	// インスタンスの取得
	public static MonsterLotManager instance
    {
		get { return s_Instance; }
	}
	//----------------------------------
	public bool isExec
    {
		get { return m_ExecCoroutine; }
	}
	//---------------------------------
	// ダウンロード要求
	public bool RequestDownload()
	{
		// Refused, not queued, while any other coroutine of this component is running.
		if (m_ExecCoroutine) return false;
		StartCoroutine(DownloadData());
		return true;
	}
	//---------------------------------
	// ユーザーデータ再取得要求
	public bool UserStateUpdate()
	{
		if (m_ExecCoroutine) return false;
		StartCoroutine(UpdateUserData());
		return true;
	}

	//----------------------------------
	// ユーザーアイテムリストの取得
	public UserItemList_Limit userItemList { get { return m_UserItemList; } }


	//---------------------------
	void Awake()
	{
		// The last component to wake becomes instance; OnDestroy sets it back to null.
		s_Instance = this;
	}
	//---------------------------
	void OnDestroy()
	{
		s_Instance = null;
	}
	//---------------------------
	IEnumerator DownloadData()
	{
		m_ExecCoroutine = true;
		
		// The web component is polled every frame until IsDone, and it is destroyed only after its
		// results are copied out.
		AppWebMonsterLot AppLotWeb = gameObject.AddComponent<AppWebMonsterLot>();
		AppLotWeb.RequestSummonInfo();
		
		while (!AppLotWeb.IsDone()) { yield return 0; }
		
		// 取得する
		lotTbl     		= AppLotWeb.lotTbl;
        lotBoxSummon    = AppLotWeb.lotBoxSummon;
		lotBoxSummon_Ticket = AppLotWeb.lotBoxSummon_Ticket;
		itemNum    		= AppLotWeb.itemNum;
		storageMax 		= AppLotWeb.storageMax;
		bunnerData 		= AppLotWeb.bunnerData;
		jumpURL    		= AppLotWeb.jumpURL;
        summonExecItemMax = AppLotWeb.summonExecLimitNum;
        
		Object.Destroy(AppLotWeb);
		

		// A new item list component is added on each download. m_ExecCoroutine stays true until it
		// finishes, so isExec covers both the summon info and the item list.
		m_UserItemList = gameObject.AddComponent<UserItemList_Limit>();
		m_UserItemList.StartDownload("Item/GetUserItemList_Summon.php");
		
		while (m_UserItemList.isExec) { yield return 0; }
		
		m_ExecCoroutine = false;
	}
	//---------------------------
	// ユーザーデータ再取得
	IEnumerator UpdateUserData()
	{
		m_ExecCoroutine = true;
		AppWebGameStatus AppWeb = this.gameObject.AddComponent<AppWebGameStatus>();
		// Refreshes the game status first; no result of it is read in this coroutine.
		AppWeb.RequestGameStatus(UserStatus.systemInfo.UserID);
		while (!AppWeb.IsDone()) { yield return 0; }
		Object.Destroy(AppWeb);
		//======================
		if (m_UserItemList == null)
		{
			m_UserItemList = gameObject.AddComponent<UserItemList_Limit>();
		}
		m_UserItemList.StartDownload("Item/GetUserItemList_Summon.php");
		while (m_UserItemList.isExec) { yield return 0; }

		AppWebMonsterLot AppLotWeb = gameObject.AddComponent<AppWebMonsterLot>();
		// Only the storage counts and the execution limit are refreshed; the summon table, box
		// summons and banners keep their last downloaded values.
		AppLotWeb.GetStorageData();
		while (!AppLotWeb.IsDone()) { yield return 0; }
		itemNum    		  = AppLotWeb.itemNum;
		storageMax 		  = AppLotWeb.storageMax;
        summonExecItemMax = AppLotWeb.summonExecLimitNum;
		Object.Destroy(AppLotWeb);

		m_ExecCoroutine = false;
	}

	//--------------------------------------------------------------------------
	// サーバーにデータを送る
	//---------------------------------
	// ガチャを引く為のデータ要求
	public bool RequestSendData()
	{
		if (m_ExecCoroutine) return false;
		StartCoroutine(SendDataExec());
		return true;
	}
	IEnumerator SendDataExec()
	{
		// The indicator is shown for the whole request and hidden once the results are stored.
		CircleIndicator.SetEnable(true);
		m_ExecCoroutine = true;

		AppWebMonsterLot AppWebLot = gameObject.AddComponent<AppWebMonsterLot>();
		// Sends the selectType that is current when the coroutine starts.
		AppWebLot.RequestMonsterLot(selectType);

		while (!AppWebLot.IsDone()) { yield return 0; }

		// Replaces the previous results, which monsterLotData and monsterLotTopRarityData then
		// read.
		monsterLotDataArr = AppWebLot.monsterLotData;

		Object.Destroy(AppWebLot);

		m_ExecCoroutine = false;
		CircleIndicator.SetEnable(false);
	}
	//---------------------------
    #region ボックスサモンのリセット要求を送る
    public void RequestBoxSummonReset(LotBoxSummonData data)
    {
        // This entry point returns nothing, so a call made while busy is dropped without any
        // signal.
        if (m_ExecCoroutine) return;
        StartCoroutine(BoxSummonResetExec(data));
    }
    IEnumerator BoxSummonResetExec(LotBoxSummonData data)
    {
        CircleIndicator.SetEnable(true);
        m_ExecCoroutine = true;

        AppWebMonsterLot AppWebLot = gameObject.AddComponent<AppWebMonsterLot>();
        // No result is read back here; the box summon data changes in this class only on a later
        // DownloadData.
        AppWebLot.RequestBoxSummonReset(data);

        while (!AppWebLot.IsDone()) { yield return 0; }


        Object.Destroy(AppWebLot);

        m_ExecCoroutine = false;
        CircleIndicator.SetEnable(false);
    }
    #endregion
	//---------------------------
	// モンスターの売却
	public bool SaleMonster(int OwnID)
	{
		if (m_ExecCoroutine) return false;
		StartCoroutine(SaleMonsterExec(OwnID));
		return true;
	}
	IEnumerator SaleMonsterExec(int OwnID)
	{
		m_ExecCoroutine = true;

		AppWebMonsterLot AppWebLot = gameObject.AddComponent<AppWebMonsterLot>();
		AppWebLot.SaleMonster(OwnID);

		while (!AppWebLot.IsDone()) { yield return 0; }

		Object.Destroy(AppWebLot);

		m_ExecCoroutine = false;
	}
	//--------------------------------------------------------------------------
	// 指定したIDのサモンが引けるか
	public bool CanLot(int ID)
	{
		// Unknown IDs cannot be drawn. Example: a box summon with SummonNum 10 and 5 remaining
		// returns false before the cost is checked.
		LotTblData tblData = s_LotTbl.SearchData(ID);
		if (tblData == null) return false; // 指定したIDのサモンがない

		// ボックスサモンか
		if (LotTbl.IsBoxSummonTbl(ID))
		{
			// An ID found in the regular box data is checked against that box's remaining count;
			// any other box ID is checked against the ticket box.
			if (s_LotBoxSummon.SearchData(ID) != null)
			{
				if (tblData.SummonNum > s_LotBoxSummon.GetRemainNum()) return false;
			}
			else
			{
				if (tblData.SummonNum > s_LotBoxSummon_Ticket.GetRemainNum()) return false;
			}

		}


		// Type 0 compares Cost with SummonPoint and type 1 is always drawable. Type 2 treats Cost
		// as an item ID and CostNum as the amount needed, so CostNum 3 with 2 held gives false.
		// Other types return false.
		switch (tblData.CostType)
		{
			case 0:	// ポイント制ガチャなら
				if (tblData.Cost <= UserStatus.gameInfo.SummonPoint) return true;
				break;
			case 1:		// フリー
				return true;
			case 2:		// アイテム制
				if (tblData.CostNum <= m_UserItemList.GetNum(tblData.Cost)) return true;
				break;
		}

		return false;
	}
	//----------------------------------
	// 所持コスト表示アイテム取得
	public string HaveCostViewString(int ID)
	{
		LotTblData tblData = s_LotTbl.SearchData(ID);
		if (tblData == null) return AllText.GetString(AllText.SummonTicketNumUnknown);


		// The free type 1 and any other type fall through to the unknown text below.
		switch (tblData.CostType)
		{
			case 0:	// ポイント制ガチャなら
				return UserStatus.gameInfo.SummonPoint.ToString();
			case 2:		// アイテム制
				return string.Format(AllText.GetString(AllText.SummonTicketNum),m_UserItemList.GetNum(tblData.Cost));
		}

		return AllText.GetString(AllText.SummonTicketNumUnknown);
	}
    //----------------------------------
    // ログチェック
    public bool RequestSummonLogCheck(bool isMonster,int OwnID,int ItemID)
    {
        // Returns false while busy; the check result is not stored in this class.
        if (m_ExecCoroutine) return false;
        StartCoroutine(RequestSummonLogCheckExec(isMonster, OwnID, ItemID));
        return true;
    }
    //---------------------------
    IEnumerator RequestSummonLogCheckExec(bool isMonster, int OwnID, int ItemID)
    {
        m_ExecCoroutine = true;

        AppWebMonsterLot AppLotWeb = gameObject.AddComponent<AppWebMonsterLot>();
        AppLotWeb.CheckSummonLog(isMonster,OwnID,ItemID);
        while (!AppLotWeb.IsDone()) { yield return 0; }
        Object.Destroy(AppLotWeb);

        m_ExecCoroutine = false;
    }
    //----------------------------------
    public bool RequestSetSummonLogCheck(int SummonID)
    {
        if (m_ExecCoroutine) return false;
        StartCoroutine(RequestSetSummonLogCheckExec(SummonID));
        return true;
    }
    //---------------------------
    IEnumerator RequestSetSummonLogCheckExec(int SummonID)
    {
        m_ExecCoroutine = true;

        AppWebMonsterLot AppLotWeb = gameObject.AddComponent<AppWebMonsterLot>();
        AppLotWeb.CheckSetSummonLog(SummonID);
        while (!AppLotWeb.IsDone()) { yield return 0; }
        Object.Destroy(AppLotWeb);

        m_ExecCoroutine = false;
    }
}
