/*
 * UserItemData holds one owned item with a bit field of states, and AppWebUserItem fetches the
 * player's item list and changes an item's lock on the server. The list arrives as three parallel
 * arrays that are zipped into UserItemData objects, which callers then read through itemList or
 * itemIDList.
 */
using UnityEngine;

public class UserItemData
{
	/// <summary>
	/// Each value is a bit position, not a mask: ItemLock is bit 0 (value 1), NowCraft bit 1 (value
	/// 2) and Equip bit 16 (value 65536).
	/// </summary>
	public enum eFlag
	{
		ItemLock	= 0,
		NowCraft	= 1,
		
		Equip		= 16,
	}
	
	public int	id;
	public int	item_id;
	public uint	flag;
	
	public int	is_time_limited;
	public string	time_limited;	//"0000-00-00 00:00",
	
	
	public bool CheckFlag( eFlag Flg )
	{
		return !( ( flag & ( 1 << (int)Flg ) ) == 0 );
	}
	
	public void SetFlag( eFlag Flg, bool sw )
	{
		if( sw == true )
		{
			SetFlag( Flg );
		}else{
			ClearFlag( Flg );
		}
	}
	
	public void SetFlag( eFlag Flg )
	{
		flag |=  1u << (int)Flg;
	}
	
	public void ClearFlag( eFlag Flg )
	{
		// XOR with uint.MaxValue inverts the single-bit mask, so clearing NowCraft ANDs flag with
		// 0xFFFFFFFD and leaves every other bit as it was.
		flag &= (1u << (int)Flg) ^ uint.MaxValue;
	}
	
	public void InvertFlag( eFlag Flg )
	{
		if( CheckFlag( Flg ) == true )
		{
			ClearFlag( Flg );
		}else{
			SetFlag( Flg );
		}
	}
	
	public void SetData( int setId, int setItemId, uint setFlag )
	{
		id = setId;
		item_id = setItemId;
		flag = setFlag;
	}
	
	/// <summary>
	/// Counts entries whose item_id matches; a null list counts as 0.
	/// </summary>
	public static int GetItemNum( UserItemData[] list, int check_item_id )
	{
		int count = 0;
		if( list == null )
		{
			return 0;
		}
		foreach( var data in list )
		{
			if( check_item_id == data.item_id )
			{
				count++;
			}
		}
		return count;
	}
}


public class AppWebUserItem : AppWeb
{
	private UserItemData[] m_Data;
	public UserItemData[] itemList
	{
		get{ return m_Data; }
	}
	
	public int[] itemIDList
	{
		get
		{
			if( m_Data == null )
			{
				return null;
			}
			// Builds a fresh array on every read, in the same order as itemList.
			int[] itemIDList = new int[ m_Data.Length ];
			for( int i = 0; i < m_Data.Length; i++ )
			{
				itemIDList[i] = m_Data[i].item_id;
			}
			return itemIDList;
		}
	}
	
	private int m_ResultLock = -1;
	public int resultLock
	{
		get{ return m_ResultLock; }
	}
	
	
	public bool isExecRequest
	{
		get{ return IsExecRequest(); }
	}
	
	public void GetUserItem()
	{
		m_Data = null;
		
		WWWForm form = new WWWForm();
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		
		CodePath = @"Game2/Item/GetUserItemList2.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( GetUserItemSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	private class UserItemListData
	{
		public int[]	a;
		public int[]	b;
		public uint[]	c;
	}
	
	public void GetUserItemSuccess( string text )
	{
		if( DataIsNull( text ) == true )
		{
			return;
		}
		UserItemListData listData = LitJson.JsonMapper.ToObject<UserItemListData>( text );
		// Index by index, a supplies id, b supplies item_id and c supplies the flag bits; the
		// length of a sets the count.
		int num = listData.a.Length;
		m_Data = new UserItemData[ num ];
		for( int i = 0; i < num; i++ )
		{
			m_Data[ i ] = new UserItemData();
			m_Data[ i ].SetData( listData.a[ i ], listData.b[ i ], listData.c[ i ] );
		}
	}
	
	public void RequestItemLock( int ID, bool Lock )
	{
		// Stays -1 until RequestItemLockSuccess parses the server's reply; the bool is sent as 1
		// or 0.
		m_ResultLock = -1;
		
		WWWForm form = new WWWForm();
		int num_lock = 0;
		if( Lock == true )
		{
			num_lock = 1;
		}
		form.AddField( "UserID", UserStatus.systemInfo.UserID );
		form.AddField( "ID", ID );
		form.AddField( "Lock", num_lock );
		
		CodePath = @"Game2/Item/ChangeUserItemLock.php";
		FormInfo = form;
		ExecRequest( new CallbackSuccessBase( RequestItemLockSuccess ), new CallbackErrorBase( CommonCallbackErrorToReturnHome ), true );
	}
	
	public void RequestItemLockSuccess( string text )
	{
		m_ResultLock = int.Parse( text );
	}
}
