/*
 * Requests the user's list of owned monsters on start, then on every frame logs the type of each
 * monster currently stored in UserStatus.
 */
using UnityEngine;

/// <summary>
/// デバッグ用OwnMonster WEB通信
/// </summary>
public class DebugOwnMonster : MonoBehaviour
{
    AppWebUserOwnMonster m_AppWeb;
    
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
		m_AppWeb = gameObject.AddComponent< AppWebUserOwnMonster >();
    	if( m_AppWeb )
    	{
    		m_AppWeb.RequestMonsterList( true );
    	}
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    	// Nothing is logged until the stored list has entries.
    	int num = UserStatus.gameInfo.GetOwnMonsterNum();
 		if ( 0 < num )
    	{
    		for ( int i = 0; i < num; ++ i )
    		{
    			MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo(
    				i );
    			Util.Log( "type : " + info.type .ToString() );
    		}
     	}   	
    }
}
