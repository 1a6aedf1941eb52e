/*
 * Downloads the user's items and sends item lock requests through a frame-driven state machine.
 * Each frame it waits until its web request is idle, and it keeps the downloaded list in an
 * ItemList component.
 */
using UnityEngine;

public class UserItemList : MonoBehaviour {
	private ItemList m_ItemList;
	private AppWebUserItem m_AppWebUserItem;
	private eMode m_Mode;
	private int m_Step;

	private enum eMode {
		NotInit,
		Ready,
		Download,
		RequestItemLock,
	}

	public UserItemList() { m_Mode = eMode.NotInit; }
	public bool isExec { get { return (m_Mode != eMode.Ready); } }
	public ItemList data { get { return m_ItemList; } }
	private void Awake()
	{
		m_ItemList = gameObject.AddComponent<ItemList>();
		m_AppWebUserItem = gameObject.AddComponent<AppWebUserItem>();
		m_Mode = eMode.Ready;
	}
	private void Update()
	{
		if (m_AppWebUserItem.isExecRequest)
			return;
		switch (m_Mode)
		{
			case eMode.Download:
				DownloadExec();
				break;
			case eMode.RequestItemLock:
				// The lock request was sent in RequestItemLock and has now finished.
				ChangeMode(eMode.Ready);
				break;
		}
	}
	private void ChangeMode(eMode Mode)
	{
		m_Mode = Mode;
		m_Step = 0;
	}
	//-------------------------------------------------------------
	private void DownloadExec()
	{
		switch(m_Step)
		{
			case 0:
				m_AppWebUserItem.GetUserItem();
				++m_Step;
				break;
			case 1:
				// On a null list the download ends without touching m_ItemList, so the previous
				// contents stay.
				if (m_AppWebUserItem.itemList == null)
					ChangeMode(eMode.Ready);
				else
				{
					m_ItemList.SetList(m_AppWebUserItem.itemList);
					++m_Step;
				}
				break;
			// Step 2 returns to Ready one frame after the list was stored.
			default:
				ChangeMode(eMode.Ready);
				break;
		}
	}
	public bool StartDownload()
	{
		// Refused while busy or before Awake.
		if (isExec)
			return false;
		ChangeMode(eMode.Download);
		return true;
	}
	//-------------------------------------------------------------
	public bool RequestItemLock( int ID, bool Lock )
	{
		if (isExec)
			return false;
		m_AppWebUserItem.RequestItemLock(ID, Lock);
		ChangeMode(eMode.RequestItemLock);
		return true;
	}
}
