using UnityEngine;

/// <summary>
/// A monster thumbnail on a portrait or a battle cut-in: the thumbnail generator of
/// DebugMonsterThumnail, called with the monster type alone (no equipment).
/// </summary>
public class MonsterThumnail : DebugMonsterThumnail
{
	public void Init( GameObject parent, int type )
	{
		StartCoroutine( Init( parent, type, null ) );
	}

	public void InitBattleCutIn( int type )
	{
		InitBattleCutIn( Vector3.zero, type, null, null );
	}

	public bool IsThumnailGenOK()
	{
		return isThumnailGenOK;
	}
}
