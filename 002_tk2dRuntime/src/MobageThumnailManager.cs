/*
 * Each Request builds a GameObject with a MobageThumnail, gives it the camera from SetGUICamera,
 * starts its download and records it under a new id. SetGUICamera must therefore come first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes platform user avatars (MobageThumnail) on request and keeps them by request id until
/// DeleteRequest.
/// </summary>
public class MobageThumnailManager : MonoBehaviour
{
	private Camera m_GUICamera;
	private Dictionary<int, MobageThumnail> m_Request = new Dictionary<int, MobageThumnail>();
	private int m_NextID = 0;

	public void SetGUICamera( Camera camera )
	{
		m_GUICamera = camera;
	}

	public int Request( GameObject target, int mobage_user_id )
	{
		GameObject obj = new GameObject( "MobageThumnail" );
		MobageThumnail thumnail = obj.AddComponent<MobageThumnail>();
		thumnail.GuiCamera = m_GUICamera;
		thumnail.StartDownload( mobage_user_id, target );

		// Ids start at 0 and only grow, so a deleted id is never handed out again.
		int id = m_NextID++;
		m_Request[ id ] = thumnail;
		return id;
	}

	public void DeleteRequest( int id )
	{
		MobageThumnail thumnail;
		if( ! m_Request.TryGetValue( id, out thumnail ) ) return;

		m_Request.Remove( id );
		if( null != thumnail ) Destroy( thumnail.gameObject );
	}
}
