/*
 * Gathers item ids and counts into a fixed table of ten slots, filled from a quest-item request
 * posted with the user's id. Initialize sends the request through a temporary AppWeb object and
 * keeps the callback. On success the JSON array is merged through AddItem, the object is destroyed
 * and the callback runs.
 */
using UnityEngine;
using LitJson;


public class GetItemData
{
	public int item_id;
	public int num;
}

/// <summary>
/// クエスト達成ダイアログ表示する情報を保持するクラス
/// </summary>
public class GetItemList {
	public delegate void DelegateSuccess();
	
	AppWeb m_AppWeb = null;

	DelegateSuccess m_Func;

	/// <summary>
	/// Slots fill from the front, and every reader stops at the first null slot.
	/// </summary>
	private GetItemData[] m_Data = new GetItemData[10];
	
	public GetItemList()
	{
	}
	
	public void Initialize(DelegateSuccess func)
	{
		// 名前つける 一応
		GameObject finder = new GameObject("data_updater");
		if( finder == null ) {
			Util.Log("data update create failed");	//@change OK
			return;
		}
		
		// コンポーネント追加
		m_AppWeb = finder.AddComponent<AppWeb>();
		if( m_AppWeb == null ) {
			Util.Log("app web create failed"); //@change OK
			return;
		}
		
		m_AppWeb.CodePath = "Game2/Quest/GetUserQuestGetItem.php";
		
		// データ送信準備
		WWWForm form = new WWWForm();
		
		form.AddField("user_id", UserStatus.systemInfo.UserID); 
		
		m_AppWeb.SetWWWForm(form);
		
		m_AppWeb.ExecRequest(Initialize_Success, Initialize_Error, true );
		
		// A null callback keeps any callback stored by an earlier call.
		if(func != null) {
			m_Func = func;
		}
	}

	private void Initialize(GetItemData[] dataArray)
	{
		if(dataArray == null){return;}

		foreach(GetItemData data in dataArray){
			AddItem(data.item_id, data.num);
		}
	}

	public int GetNum_All()
	{
		if(m_Data == null){return 0;}
		
		int num = 0;
		for(int i=0; i<m_Data.Length; i++){
			if(m_Data[i] == null){break;}
			num += m_Data[i].num;
		}
		
		return num;
	}

	public int GetTypeNum()
	{
		if(m_Data == null){return 0;}
		
		int num = 0;
		for(int i=0; i<m_Data.Length; i++){
			if(m_Data[i] == null){break;}
			if(m_Data[i].item_id > 0){num++;}
		}
		
		return num;
	}

	public GetItemData GetData(int idx)
	{
		if(m_Data == null){return null;}
		if(idx < 0 || idx >= m_Data.Length){return null;}

		return m_Data[idx];
	}

	public GetItemData[] GetDataArray()
	{
		return m_Data;
	}

	public void AddItem(int itemId, int num)
	{
		if(m_Data == null){return;}

		for(int i=0; i<m_Data.Length; i++){
			// A slot counts as free when it is empty, holds a negative id, or holds a count of
			// zero or less; the first free slot found before a matching id takes the item.
			// Example: {5:2, 7:1} plus AddItem(7,3) gives {5:2, 7:4}. When all ten slots hold
			// other items, the item is dropped.
			if(m_Data[i] == null || m_Data[i].item_id < 0 || m_Data[i].num <= 0){
				m_Data[i] = new GetItemData();
				m_Data[i].item_id = itemId;
				m_Data[i].num = num;
				break;
			}else if(m_Data[i].item_id == itemId){
				m_Data[i].num += num;
				break;
			}
		}
	}

	/// ====
	/// サーバサイドUpdateクラス
	void Initialize_Success(string text) {
		// json
		GetItemData[] loadDataList =
			LitJson.JsonMapper.ToObject<GetItemData[]>(text);
		
		// A null result is logged and the method returns without running the callback.
		if(loadDataList == null) {
			Util.Log("get item list is null.");
			return;
		}

		Object.Destroy(m_AppWeb.gameObject);
		
		foreach(var t in loadDataList) {
			AddItem(t.item_id, t.num);
		}

		if(m_Func != null) {
			m_Func();
		}

	}
	void Initialize_Error(int err_no) {
		Util.Log("Item list update error" + err_no );	//@change OK
		
		Object.Destroy(m_AppWeb.gameObject);
	}
	///====
}
