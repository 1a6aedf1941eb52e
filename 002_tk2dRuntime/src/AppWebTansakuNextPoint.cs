/*
 * Asks the server what event lies at the next exploration point and keeps the answer.
 * UpdateNextPointEventType marks a request active and starts a coroutine that posts the user ID
 * and point index through CreateWWW. The coroutine converts the reply into NextEventInfo, or
 * clears it on error, then calls Done. The getters return None or -1 while no info is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	// Listを使用するために必要
using LitJson;

public class AppWebTansakuNextPoint : AppWeb {

	// ---------------------------------------------------
	// 通信レスポンス用のオブジェクト
	public class EventData
	{
		public	int		event_id;			// TansakuDefine.cs.EventType から
		public	int		val_0;				// idx
		public	int		val_1;				// LevelStructDataTable.LEVEL
		public  int     val_2;          	// テスト追加データ(それぞれのイベントで意味が変わる)
	}
	
    public class NextEventInfo
    {
        public ePointEventType m_EventType;
        public int m_ID = -1;
        public int m_Level = -1;
        public int m_Test = -1;
    }
    NextEventInfo m_Info;

    public ePointEventType GetNextPointEventType()
    {
        if (m_Info == null)
        {
            return ePointEventType.None;
        }
        return m_Info.m_EventType;
    }

    /// <summary>
    /// idx 1 returns the level and idx 2 the test value. Any other index, 0 or 5 for example,
    /// returns the ID.
    /// </summary>
    public int GetNextPointEventVal(int idx)
    {
        if (m_Info == null)
        {
            return -1;
        }

        int val = m_Info.m_ID;

        switch (idx)
        {
            case 1: val = m_Info.m_Level; break;
            case 2: val = m_Info.m_Test; break;
        }

        return val;
    }

    public void UpdateNextPointEventType(int PointIdx)
    {
        // This request bypasses ExecRequest, so it is marked active here and ended by Done at the
        // end of the coroutine on both branches.
        ActivateExecRequest();
        StartCoroutine(GetNextPointEventType(UserStatus.systemInfo.UserID, PointIdx));
    }



    private IEnumerator GetNextPointEventType(int UserID, int PointIdx) 
    {
        // パラメータをセット
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserID);
        form.AddField("PointIdx", PointIdx);

        // サーバーに送信
        WWW download = CreateWWW("Game2/Tansaku/TansakuGetNextPointType.php", form);
        yield return download;

        if(download.error == null)
        {
            EventData data = JsonMapper.ToObject<EventData>(download.text);
            
            m_Info = new NextEventInfo();
            // The numeric event_id is turned into ePointEventType by TansakuUtil.
            m_Info.m_EventType = TansakuUtil.ConvertEventIDToType(data.event_id);
            m_Info.m_ID = data.val_0;
            m_Info.m_Level = data.val_1;
            m_Info.m_Test = data.val_2;
        }
        else
        {
            // Clearing the old result on error makes the getters fall back to None and -1 instead
            // of reporting a stale point.
            m_Info = null;
            Util.Log(download.error);
        }
        Done();
    }

}
