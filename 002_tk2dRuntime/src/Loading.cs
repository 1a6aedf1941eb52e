/*
 * When destroyed, asks Resources to unload assets no longer referenced.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
  public Loading() { }

	void Start () {
	
	}

  void OnDestroy()
  {
    // リソースが生きているとメモリが開放されないので開放
    Resources.UnloadUnusedAssets();
  }

  void Update()
  {
  }
}
