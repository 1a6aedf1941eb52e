/*
 * Debug screen that sends a test push to the user ID typed into a text area when Send is pressed.
 */
using UnityEngine;
using System;

public class SendPushTest : MonoBehaviour {
	private string m_UserID = string.Empty;

	void OnGUI() {
		m_UserID = GUI.TextArea( new Rect( 10f, 10f, 300f, 50f ), m_UserID );
		if ( GUI.Button( new Rect( 10f, 100f, 300f, 50f ), "Send" ) ) {
			EventBattleSortie.SendPush( Convert.ToInt32( m_UserID ), "Test" );
		}
	}
}
