/*
 * Debug scene that runs when no user is logged in. It logs in again as the last saved user ID,
 * loads that user's game status, and then returns to the previous scene. Other scenes call
 * CheckDebugAutoLogin on startup to jump here. Start runs the InitConnection coroutine, and Update
 * waits for its m_NetworkProcess flag to clear before calling LoadPrevLevel once.
 */
using UnityEngine;
using System.Collections;

public class DebugAutoLogin : MonoBehaviour {
	
	bool m_NetworkProcess = false;
	bool m_CallPrev = false;
	
	/// <summary>
	/// A negative UserID means no login. The method starts the scene change and returns true, so
	/// callers such as BattleCutInTest.Awake can skip their own setup.
	/// </summary>
	public static bool CheckDebugAutoLogin()
	{
		if (0 > UserStatus.systemInfo.UserID)
		{
			BMApplication.LoadLevel("DebugAutoLogin");
			return true;
		}
		return false;
	}
	// Use this for initialization
	void Start () {
		StartCoroutine(InitConnection());
	}
	
	// Update is called once per frame
	void Update () {
		// m_NetworkProcess is set at the start of InitConnection, so the return to the previous
		// scene waits for both requests to finish.
		if (m_NetworkProcess)
			return;
		
		if (!m_CallPrev) {
			BMApplication.LoadPrevLevel();
			m_CallPrev = true;
		}
	}
	
	IEnumerator InitConnection()
	{
		m_NetworkProcess = true;
		
		if (0 > UserStatus.systemInfo.UserID)
		{
			int userID = PlayerPrefs.GetInt("LastLoginID", -1);
			// With no saved ID, the coroutine ends with m_NetworkProcess still true, so Update
			// never calls LoadPrevLevel.
			if (0 > userID)
			{
				yield break;
			}
			
			AppWebLogin appWebLogin=gameObject.AddComponent<AppWebLogin>();
			if(appWebLogin){
				appWebLogin.Request(userID, string.Empty, -1);
			}
			
			// The status request is sent only after login has finished and its component has been
			// destroyed, so the two requests never overlap.
			while (!appWebLogin.IsDone())
			{
				yield return null;
			}
			
			Destroy(appWebLogin);
			
			AppWebGameStatus appGameStatus=gameObject.AddComponent<AppWebGameStatus>();
			if(appGameStatus){
				appGameStatus.RequestGameStatus(userID);
				
				while (!appGameStatus.IsDone())
				{
					yield return null;
				}
				
				Destroy(appGameStatus);
			}
		}
		m_NetworkProcess = false;
	}
}
