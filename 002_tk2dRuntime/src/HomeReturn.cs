/*
 * Loads HomeMain on the first Update; m_Done stops the call from repeating on later frames.
 */
using UnityEngine;

public class HomeReturn : MonoBehaviour {
	private bool m_Done;
	void Start()
	{
		m_Done = false;
	}
	void Update()
	{
		if(m_Done){
			return;
		}
		BMApplication.LoadLevel("HomeMain");	// 預かり所メインへ戻る
		m_Done = true;
	}
}
