/*
 * Debug screen that sends a test remote push notification to the user ID typed into a text field,
 * then logs success or the error code and description.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DebugPushNortification
/// </summary>
public class DebugPushNortification : MonoBehaviour
{
	private string m_TextID = string.Empty;
    
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// GUIの描画を行う
    /// </summary>
    void OnGUI()
    {
    	GUILayout.BeginArea( new Rect( Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f ) );
    	
    	float h = Screen.height * 0.1f;
    	
    	m_TextID = GUILayout.TextField( m_TextID, 11, GUILayout.Height(h) );
    	
    	// The payload holds fixed test values: a message, the default sound, a zero badge, empty
    	// style and icon, and one extra entry. The ID text is passed on unchanged.
    	if ( GUILayout.Button( "SEND", GUILayout.Height(h) ) )
    	{
			MobageRemoteNotificationPayload payload = new MobageRemoteNotificationPayload();
			Dictionary<string, string> extras = new Dictionary<string, string>();

    		string  user_id = m_TextID;
        	payload.message = "test";
        	payload.collapseKey = string.Empty;
        	payload.style = string.Empty;
        	payload.iconUrl = string.Empty;
        	payload.badge = 0;
        	payload.sound = "default";
        	extras["d"] = "d";
        	payload.extras = extras;
			MobageSocialRemoteNotification.send( user_id, payload, onSuccess, onError);    		
    	}
    	
		GUILayout.FlexibleSpace();
    	
    	GUILayout.EndArea();
    }
	private static void onSuccess(MobageRemoteNotificationResponse response)
	{
		Debug.Log( "SendPush OK" );
	}
 
	/// <summary>
	/// Called by the notification API on failure, with the error object.
	/// </summary>
	private static void onError(MobageError err)
	{
		Debug.Log( "SendPush Err:" + err.code.ToString() + "." + err.description );
	}
}
