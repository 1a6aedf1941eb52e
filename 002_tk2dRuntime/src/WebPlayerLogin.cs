using UnityEngine;
using Mobage;


/// <summary>
/// Waits each frame until the profile has a gender, a nickname and a non-negative user id, then
/// loads the MobageLogin scene.
/// </summary>
public class WebPlayerLogin : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		WebPlayerProfile profile = WebPlayerProfile.Instance;
		if( null==profile )
		{
			return;
		}

		// A missing user id reads as -1 and fails this check.
		if( true==string.IsNullOrEmpty(profile.gender) 
		||	true==string.IsNullOrEmpty(profile.nickname) 
		||	0 > profile.user_id )
		{
			return;
		}
		
		Application.LoadLevel("MobageLogin");
	}
}
