/*
 * Keeps one instance across scene loads; the first to reach Start persists and later copies
 * destroy their GameObject.
 */
using UnityEngine;

/// <summary>
/// HomeMainシーン用のグローバルオブジェクト
/// </summary>
public class HomeGlobalObj : MonoBehaviour
{
  public HomeGlobalObj() { }
  private static HomeGlobalObj g_inst = null;

	void Start () 
	{
		// シングルトン
		if (null != g_inst)
		{
			GameObject.Destroy(gameObject);
			return;
		}
		g_inst = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{

	}
}
