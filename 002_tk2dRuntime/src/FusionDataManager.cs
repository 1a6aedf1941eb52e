/*
 * Runs the fusion screen's server requests as a per-frame state machine. A public Start or Request
 * method is accepted only while the mode is Ready; it stores its arguments and sets a mode. Update
 * then advances that mode's step once per frame, but only on frames when no web helper or the item
 * list is busy, so each step after a request runs once that request has finished. Results go into
 * the inherited fields, and every sequence ends back in Ready.
 */
using UnityEngine;

public class FusionDataManager : FusionDataManagerProperties
{
	private int m_BaseMonsterOwnID; // 強化合成の場合のベースモンスターエントリーID
	private int[] m_FeedMonsterOwnIDs;
	private int m_ID; // 胴上げ、シン胴上げの場合の胴上げ元モンスターエントリーID
	private int m_Version; // 胴上げ、シン胴上げの場合の胴上げ元モンスターエントリーのバージョン
	
	/// <summary>
	/// Starts as NotInit, so isExec is true and every Start method refuses until Awake has created
	/// the helpers.
	/// </summary>
	public FusionDataManager() { m_Mode = eMode.NotInit; }
	private void Awake()
	{
		m_UserItemList = gameObject.AddComponent<UserItemList>();
		m_AppWebFusion = gameObject.AddComponent<AppWebFusion>();
		m_AppWebGameStatus = gameObject.AddComponent<AppWebGameStatus>();
		m_AppWebOwnMonster = gameObject.AddComponent<AppWebUserOwnMonster>();
		m_Mode = eMode.Ready;
	}
	private void Update()
	{
		if (isExecRequest)
			return;
		switch(m_Mode)
		{
			case eMode.DL_UserItem:
				DL_UserItemExec();break;
			case eMode.RequestMonsterFusionParam:
				DL_RequestMonsterFusionParamExec();break;
			case eMode.RequestFusionExpUp:
				DL_RequestFusionExpUpExec();break;
			case eMode.RequestFusionMaxLevelUp:
				DL_RequestFusionMaxLevelUpExec();break;
			// The lock request was already sent by RequestMonsterLock; reaching this case means it
			// is no longer running.
			case eMode.RequestMonsterLock:
				ChangeMode(eMode.Ready);break;
		}
	}
	private void ChangeMode( eMode Mode )
	{
		m_Mode = Mode;
		m_Step = 0;
	}
	//-------------------------------------------------------------
	// アイテムリストダウンロード
	public bool StartUserItemDL()
	{
		if (isExec)
			return false;
		ChangeMode(eMode.DL_UserItem);
		return true;
	}
	// 強化パラメータを取得
	public bool StartRequestMonsterFusionParam()
	{
		if (isExec)
			return false;
		ChangeMode(eMode.RequestMonsterFusionParam);
		return true;
	}
	//-------------------------------------------------------------
	// 成長合成
	public bool StartRequestFusionExpUp(int BaseMonsterOwnID, int[] FeedMonsterOwnIDs, int ID, int Version)
	{
		if (isExec)
			return false;
		m_BaseMonsterOwnID = BaseMonsterOwnID;
		m_FeedMonsterOwnIDs = FeedMonsterOwnIDs;
		m_ID = ID;
		m_Version = Version;
		ChangeMode(eMode.RequestFusionExpUp);
		return true;
	}
	//-------------------------------------------------------------
	// MAX突破合成
	public bool StartRequestFusionMaxLevelUp
		(int BaseMonsterOwnID, int FeedMonsterOwnID, int ID, int Version)
	{
		// Wraps the single feed ID in a one-element array, so feed 42 becomes {42}.
		return StartRequestFusionMaxLevelUp
			(BaseMonsterOwnID, new int[]{FeedMonsterOwnID}, ID, Version);
	}
	public bool StartRequestFusionMaxLevelUp
		(int BaseMonsterOwnID, int[] FeedMonsterOwnIDs, int ID, int Version)
	{
		if (isExec)
			return false;
		// Turns on the circle indicator before the request; only this fusion path does so.
		CircleIndicator.SetEnable(true);
		m_BaseMonsterOwnID = BaseMonsterOwnID;
		// The caller's array is kept by reference, not copied, and is read when step 0 sends the
		// request.
		m_FeedMonsterOwnIDs = FeedMonsterOwnIDs;
		m_ID = ID;
		m_Version = Version;
		ChangeMode(eMode.RequestFusionMaxLevelUp);
		return true;
	}
	private void DL_UserItemExec()
	{
		switch(m_Step)
		{
			// Step 0 only advances, which delays the first request by one frame.
			case 0:
				++m_Step;break;
			case 1:
				m_AppWebGameStatus.RequestGameStatus(UserStatus.systemInfo.UserID);
				++m_Step;break;
			case 2:
				m_AppWebOwnMonster.RequestMonsterList(true);
				++m_Step;break;
			// Reached on the first frame after the monster list request is no longer busy.
			default:
				ChangeMode(eMode.Ready);break;
		}
	}
	private void DL_RequestMonsterFusionParamExec()
	{
		switch(m_Step)
		{
			case 0:
				m_AppWebFusion.RequestMonsterFusionParam();
				++m_Step;break;
			// Runs only once the request is finished, because Update skips frames while it is
			// busy.
			case 1:
				m_MonsterFusionParam = m_AppWebFusion.getMonsterFusionParam();
				ChangeMode(eMode.Ready);break;
		}
	}
	private void DL_RequestFusionExpUpExec()
	{
		switch (m_Step)
		{
			case 0:
				m_AppWebFusion.RequestFusionExpUp
					(m_BaseMonsterOwnID, m_FeedMonsterOwnIDs, m_ID, m_Version);
				++m_Step;break;
			case 1:
				m_FusionExpUpResult = m_AppWebFusion.getFusionExpUpResult();
				ChangeMode(eMode.Ready);break;
		}
	}
	private void DL_RequestFusionMaxLevelUpExec()
	{
		switch (m_Step)
		{
			case 0:
				m_AppWebFusion.RequestFusionMaxLevelUp
					(m_BaseMonsterOwnID, m_FeedMonsterOwnIDs, m_ID, m_Version);
				++m_Step;break;
			case 1:
				m_FusionMaxLevelUpResult = m_AppWebFusion.getFusionMaxLevelUpResult();
				ChangeMode(eMode.Ready);break;
		}
	}
	//========================================================================
	public bool RequestMonsterLock( int OwnID, bool isLock )
	{
		if (isExec)
			return false;
		m_AppWebOwnMonster.RequestMonsterLock( OwnID, isLock );
		ChangeMode(eMode.RequestMonsterLock);
		return true;
	}
}
