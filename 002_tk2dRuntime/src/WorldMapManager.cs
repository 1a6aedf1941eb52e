using UnityEngine;

/// <summary>
/// Creates a world map prefab under this object when it starts.
/// </summary>
public class WorldMapManager : MonoBehaviour {

	public GameObject WorldMapPrefab;
	GameObject mWorldMap;

	void Start () {
		
		mWorldMap = Instantiate(WorldMapPrefab) as GameObject;
		mWorldMap.transform.parent = gameObject.transform ;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
