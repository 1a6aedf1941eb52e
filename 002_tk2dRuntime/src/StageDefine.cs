/*
 * Component that holds only the stage Type enum; Start and Update are empty.
 */
using UnityEngine;

public class StageDefine : MonoBehaviour {
	
	public enum Type {
		Home = 0 ,
		Battle ,
		Field ,
		Rare ,
		Max ,
	}
	
	void Start() {
	}
	
	void Update() {
	}
}
