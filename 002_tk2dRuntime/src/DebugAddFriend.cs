/*
 * Debug screen that reads a numeric friend ID and sends one add-friend request through an
 * AppWebFriendList component. The form is hidden until that request finishes, and then the
 * component is destroyed.
 */
using UnityEngine;

public class DebugAddFriend : MonoBehaviour {
	AppWebFriendList	m_AppWebFriendList;
	string				m_FriendID=string.Empty;
	
	// ImGUI表示
	void OnGUI(){
		// While a request component exists, the form is not drawn. Once the component reports done
		// it is destroyed, Unity's null check then treats the field as null, and the form returns
		// on a later OnGUI call.
		if(null!=m_AppWebFriendList){
			if(m_AppWebFriendList.IsDone()){
				GameObject.Destroy(m_AppWebFriendList);
			}
			
			return;
		}
		
		GUILayout.BeginArea(new Rect(
			(Screen.width * 0.1f),
			(Screen.height * 0.1f),
			(Screen.width * 0.8f),
			(Screen.height * 0.8f)));
		
		float sizey=Screen.height*0.05f;
		
		// Input is capped at 4 characters, and text that int.TryParse rejects makes Add do
		// nothing.
		m_FriendID=GUILayout.TextField(m_FriendID, 4,GUILayout.Height(sizey));
		if(GUILayout.Button("Add", GUILayout.Height(sizey))){
			if(null==m_AppWebFriendList){
				int FriendNo;
				if(int.TryParse(m_FriendID, out FriendNo)){
					m_AppWebFriendList=gameObject.AddComponent<AppWebFriendList>();
					if(m_AppWebFriendList){
						m_AppWebFriendList.RequestAddFriend(FriendNo);
					}
				}
			}
		}
		
		GUILayout.FlexibleSpace();
		
		if(GUILayout.Button("back to list", GUILayout.Height(sizey))){
			BMApplication.LoadLevel("DebugFriendList");
		}
		
		GUILayout.EndArea();
	}
}
