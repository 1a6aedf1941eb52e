/*
 * Requests the list of current events and keeps the parsed array for lookups by index. An empty
 * reply clears the list. Any request error goes to the shared return-home handler.
 */
using System;
using LitJson;

public class AppWebEventData : AppWeb
{
	public enum eEventType
	{
		PlayerExpUP,			// 経験値Up
		EventBattle,			// イベントバトル
		EventSummon,			// イベント召還
	};

	public enum eEventBattleOptType
	{
		Normal,					// 個人
		Team,					// チーム
	};
	
	private Data[] m_DataArray = null;

	public class Data
	{
		public Int32 event_id = 0;
		public Int32 enable = 0;
		public string start = null;
		public string end = null;
		public string rank_award_end = null;
		public Int32 type = 0;
		public Int32 type_opt = 0;
		public string title_text = null;
		public string summary = null;
		public string bunner = null;
		public Int32 bunner_ver = 0;
		public string info_img = null;
		public Int32 info_img_ver = 0;
		public string offer_img = null;
		public Int32 offer_img_ver = 0;
		public string ranking_info_img = null;
		public Int32 ranking_info_img_ver = 0;
		public string team_ranking_info_img = null;
		public Int32 team_ranking_info_img_ver = 0;
    }
	
	public AppWebEventData()
	{

	}

	/// アクティブイベントが存在するか
	public bool IsEventActive()
	{
		// Null only before a reply or after an empty one; a reply holding an empty JSON array
		// still counts as active with zero events.
		return (null != m_DataArray);
	}

	/// アクティブイベント数を返す
	public int ActiveEventNum()
	{
		if( m_DataArray == null ) return 0;
		
		return m_DataArray.Length;
	}

	public AppWebEventData.Data GetEventData( int idx )
	{
		if( m_DataArray == null ) return null;
		
		// Out-of-range indexes return null instead of throwing.
		if( 0 > idx || m_DataArray.Length <= idx )
		{
			return null;
		}
		
		return m_DataArray[ idx ];
	}
	
	public void RequestEventData()
	{
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		CodePath = "Game2/GetEvent.php";
		FormInfo = form;
		ExecRequest(RequestEventDataSuccess, CommonCallbackErrorToReturnHome);
	}

	public void RequestEventDataSuccess( string text )
	{
		// Only the exact empty string clears the list; whitespace or other text goes to the JSON
		// mapper.
		if( string.Empty == text ) {
			m_DataArray = null;
		} else {
			Util.Log(text);
			m_DataArray = LitJson.JsonMapper.ToObject<AppWebEventData.Data[]>(text);
		}
	}
}
