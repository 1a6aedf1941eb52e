/*
 * Sends friend requests to the server: adding a friend, deleting a friend request and fetching the
 * friend list. Each request stores the user id it was sent for. The success callbacks use that id
 * to turn the returned pairs into the list of other users' ids in UserStatus.socialInfo. Add and
 * delete show the busy indicator until their callback runs. failedAdd reports whether the last add
 * got an error or an empty reply.
 */
using System;

public class AppWebFriendList : AppWeb
{
	private bool m_FailedAdd = false;

	private int m_UserID = 0;

    public AppWebFriendList()
    {
    }

	public bool failedAdd
	{
		get {
			return this.m_FailedAdd;
		}
	}

    public class FriendListData
    {
        // ユーザID
        public Int32 user_id_a = 0;
		// ユーザID
		public Int32 user_id_b = 0;
	}

	public void RequestAddFriend( int add_user_id )
	{
		CircleIndicator.SetEnable(true);

		// Reset before each request so failedAdd reflects only this attempt.
		m_FailedAdd = false;
		m_UserID = UserStatus.systemInfo.UserID;
		
		CodePath = "Game2/Friend/AddFriend.php";

		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField( "user_id", m_UserID);
		form.AddField( "friend_user_id", add_user_id );
		
		SetWWWForm( form );

		ExecRequest( AddFriendSuccess, AddFriendError );
	}
	
	private void AddFriendSuccess( string text )
	{
		FriendListData[] friend_data =  LitJson.JsonMapper.ToObject<FriendListData[]>( text );

		// An empty array counts as a failed add, and the friend list is left unchanged.
		if( friend_data.Length == 0 ) {
			m_FailedAdd = true;
		} else {
			UpdateFriendListByJson( text, m_UserID );					
		}

		CircleIndicator.SetEnable(false);
	}
	
	private void AddFriendError( int err_no )
	{
		m_FailedAdd = true;
		Util.Log( err_no );

		CircleIndicator.SetEnable(false);
	}

	/* フレンド申請削除 */
	public void DeleteFriendRequest( int add_user_id )
	{
		CircleIndicator.SetEnable(true);

		// Reset here as well, and neither delete callback sets it.
		m_FailedAdd = false;
		m_UserID = UserStatus.systemInfo.UserID;
		
		CodePath = "Game2/FriendRequest/DeleteFriendRequest.php";
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField( "user_id", m_UserID);
		form.AddField( "friend_user_id", add_user_id );
		
		SetWWWForm( form );
		
		ExecRequest( DeleteFriendRequestSuccess, DeleteFriendRequestError );
	}
	
	private void DeleteFriendRequestSuccess( string text )
	{
		CircleIndicator.SetEnable(false);
	}
	
	private void DeleteFriendRequestError( int err_no )
	{
		CircleIndicator.SetEnable(false);
	}

	public void RequestGetFriendList( int user_id )
	{
		m_UserID = user_id;
		CodePath = "Game2/Friend/GetFriendList.php";
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField( "user_id", m_UserID);
		
		SetWWWForm( form );
		ExecRequest( GetFriendSuccess, GetFriendError );
	}

	private void GetFriendSuccess( string text )
	{
		UpdateFriendListByJson( text, m_UserID );
	}
	
	private void GetFriendError( int err_no )
	{
		Util.Log( err_no );
	}

	/// Jsonからフレンドリストを更新
    private void UpdateFriendListByJson(string text, int user_id)
    {
	    FriendListData[] data =  LitJson.JsonMapper.ToObject<FriendListData[]>( text );
		
		int[] id_tbl = null;
	    // With no rows id_tbl stays null, and the stored friend table is set to null.
	    if( 0 < data.Length )
	    {
	        // 値を変換
	    	id_tbl = this.ConvListData2IdTbl(data, user_id);
	    }
	    
		// フレンドリスト更新
	    UserStatus.BeginEdit();
	    UserStatus.socialInfo.SetFriendIdTbl(id_tbl);
	    UserStatus.EndEdit();
    }
    
    /// <summary>
    /// Each row links two users, and the entry is whichever id is not user_id. E.g. user 5 with
    /// rows (a=5,b=9) and (a=3,b=5) gives {9, 3}; a row naming neither user leaves 0.
    /// </summary>
    private int[] ConvListData2IdTbl(FriendListData[] d, int user_id)
    {
        if( 0 >= d.Length )
        {
            return null;
        }
        
        int[] data = new int[ d.Length ];
        
	    for( int idx = 0; idx < d.Length; idx++ ) {
	        if( user_id == d[idx].user_id_b ) {
	            data[ idx ] = d[idx].user_id_a;
	        }
	        else if( user_id == d[idx].user_id_a ) {
	            data[ idx ] = d[idx].user_id_b;
	        }
	    }
	    
	    return data;
    }
}
