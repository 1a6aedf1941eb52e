using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A platform user's avatar: asks the platform for the user's thumbnail URL (through
/// MobageRequestManager), downloads it and shows it under the target object.
/// </summary>
public class MobageThumnail : MonoBehaviour
{
	public Camera GuiCamera;

	public void StartDownload( int mobage_user_id, GameObject target )
	{
		transform.parent = target.transform;
		transform.localPosition = Vector3.zero;
		// 表示するカメラのレイヤーに合わせる
		if( null != GuiCamera )
		{
			gameObject.layer = GuiCamera.gameObject.layer;
		}

		List<string> fields = new List<string>();
		fields.Add( "thumbnailUrl" );
		MobageRequestManager.Instance.AddRequest( new MobageGetUserRequest( mobage_user_id.ToString(), fields, OnGetUserSuccess, OnGetUserError ) );
	}

	void OnGetUserSuccess( MobageUser user )
	{
		// The thumbnail may have been deleted while the platform answered.
		if( null == this || string.IsNullOrEmpty( user.thumbnailUrl ) )
		{
			return;
		}
		StartCoroutine( Download( user.thumbnailUrl ) );
	}

	void OnGetUserError( MobageError error )
	{
		Util.Log( "MobageThumnail : " + error );
	}

	IEnumerator Download( string url )
	{
		WWW www = new WWW( url );
		yield return www;

		if( null == www.error )
		{
			RenderBanner banner = gameObject.AddComponent<RenderBanner>();
			banner.Initialize( www.texture );
		}
		else
		{
			Util.Log( "MobageThumnail : " + www.error );
		}
		www.Dispose();
	}
}
