/*
 * Carries a user ID for HomeOtherRoot.Start, which reads it and then destroys it.
 */
using UnityEngine;

public class HomeOtherUserID : MonoBehaviour
{
	public int	UserID;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
