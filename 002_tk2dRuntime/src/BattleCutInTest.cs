/*
 * Unless the debug auto-login redirect fires, this creates TestPrefab on wake and starts its
 * battle cut-in with the value 135.
 */
using UnityEngine;

public class BattleCutInTest : MonoBehaviour {
	public GameObject TestPrefab;
	
	
	// Use this for initialization
	void Awake () {
		if (DebugAutoLogin.CheckDebugAutoLogin())
			return;
		
		GameObject obj = Instantiate(TestPrefab) as GameObject;
		MonsterThumnail thumnail = obj.GetComponent<MonsterThumnail>();
		thumnail.InitBattleCutIn(135);
		
	}
	
}
