using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes monster thumbnails from ThumnailPrefab on request and keeps them by request id until
/// DeleteRequest. Each thumbnail object is named "MonsterThumnail" and placed under its parent.
/// </summary>
public class MonsterThumnailManager : MonoBehaviour
{
	public MonsterThumnail ThumnailPrefab;

	private Dictionary<int, MonsterThumnail> m_Request = new Dictionary<int, MonsterThumnail>();
	// RequestInvisible: made under this manager and moved to the parent once generated
	private Dictionary<MonsterThumnail, GameObject> m_Invisible = new Dictionary<MonsterThumnail, GameObject>();
	private int m_NextID = 0;

	/// <summary>
	/// True when every thumbnail still held has been generated.
	/// </summary>
	public bool isAllComplete
	{
		get
		{
			foreach( MonsterThumnail thumnail in m_Request.Values )
			{
				if( null != thumnail && ! thumnail.IsThumnailGenOK() ) return false;
			}
			return 0 == m_Invisible.Count;
		}
	}

	/// <summary>
	/// is_cutin : the battle cut-in pose. is_attach : the parent is a plain object (no sprite to lay
	/// the thumbnail on), so the thumbnail is simply placed under it.
	/// </summary>
	public int Request( GameObject parent, int type, int[] equip, bool is_cutin = false, bool is_attach = false )
	{
		MonsterThumnail thumnail = Create();
		if( null == thumnail ) return -1;

		if( is_cutin || is_attach )
		{
			Attach( thumnail, parent );
		}
		if( is_cutin )
		{
			thumnail.InitBattleCutIn( parent.transform.position, type, equip, null );
		}
		else if( is_attach )
		{
			thumnail.StartCoroutine( thumnail.Init( parent.transform.position, type, equip ) );
		}
		else
		{
			// Lays the thumbnail on the parent's sprite and places it under it.
			thumnail.StartCoroutine( thumnail.Init( parent, type, equip ) );
		}

		int id = m_NextID++;
		m_Request[ id ] = thumnail;
		return id;
	}

	/// <summary>
	/// For a parent that is hidden while the thumbnail is made: it is generated under this manager
	/// and moved under the parent when done. No id: it goes with its parent.
	/// </summary>
	public void RequestInvisible( GameObject parent, int type, int[] equip )
	{
		MonsterThumnail thumnail = Create();
		if( null == thumnail ) return;

		thumnail.transform.parent = transform;
		thumnail.StartCoroutine( thumnail.Init( parent.transform.position, type, equip ) );
		m_Invisible[ thumnail ] = parent;
	}

	public void DeleteRequest( int id )
	{
		MonsterThumnail thumnail;
		if( ! m_Request.TryGetValue( id, out thumnail ) ) return;

		m_Request.Remove( id );
		if( null != thumnail ) Destroy( thumnail.gameObject );
	}

	void Update()
	{
		if( 0 == m_Invisible.Count ) return;

		List<MonsterThumnail> done = new List<MonsterThumnail>();
		foreach( KeyValuePair<MonsterThumnail, GameObject> pair in m_Invisible )
		{
			// A thumbnail or parent destroyed meanwhile is just forgotten.
			if( null == pair.Key || null == pair.Value )
			{
				done.Add( pair.Key );
			}
			else if( pair.Key.IsThumnailGenOK() )
			{
				Attach( pair.Key, pair.Value );
				done.Add( pair.Key );
			}
		}
		foreach( MonsterThumnail thumnail in done )
		{
			m_Invisible.Remove( thumnail );
		}
	}

	private MonsterThumnail Create()
	{
		MonsterThumnail thumnail = Instantiate( ThumnailPrefab ) as MonsterThumnail;
		if( null == thumnail ) return null;

		thumnail.gameObject.name = "MonsterThumnail";
		return thumnail;
	}

	private static void Attach( MonsterThumnail thumnail, GameObject parent )
	{
		thumnail.transform.parent = parent.transform;
		thumnail.transform.localPosition = Vector3.zero;
	}
}
