/*
 * Makes a scene-persistent object named OtherUserID that holds the chosen user's id in a
 * HomeOtherUserID component; it returns false, making nothing, for the player's own id.
 */
using UnityEngine;

public class FriendListUtil : MonoBehaviour
{
	public FriendListUtil ()
	{
	}
	
	public static bool CraeteOtherUserIdObj(int user_id)
	{
		if( UserStatus.systemInfo.UserID == user_id ) {return false;}
		
		GameObject obj = new GameObject( "OtherUserID" );
		if( null == obj ) { return false; }
		DontDestroyOnLoad( obj );
		
		HomeOtherUserID current = obj.AddComponent<HomeOtherUserID>();
		if( current ) {
			current.UserID = user_id;
		}
		
		return true;
	}
}
