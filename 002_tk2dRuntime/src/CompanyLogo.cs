/*
 * Shows a copy of the LogoLayout prefab as a child of this object and raises an end flag once more
 * than one second of scaled frame time has passed; the owner polls IsEnd to move on.
 */
using UnityEngine;

public class CompanyLogo : MonoBehaviour
{
	private const float TIME_LIVE = 1.0f;
	
	public GameObject LogoLayout;
	
	// プライベート変数.
	private GameObject m_Logo = null;
	private float m_Time;
	private bool m_IsEnd;
	
	public bool IsEnd()
	{
		return m_IsEnd;
	}
	
	void Start ()
	{
		// コピー生成.
		m_Logo = Instantiate( LogoLayout ) as GameObject;
		
		// 位置設定.
		m_Logo.transform.parent = transform;
		Vector3 pos = new Vector3( 0.0f, 0.0f, -0.5f );
		// This is set after parenting, so it is a world position at z -0.5 whatever this object's
		// own transform is.
		m_Logo.transform.position = pos;
		
		// 初期化.
		m_Time = 0.0f;
		m_IsEnd = false;
	}

	void Update ()
	{
		// 経過時間.
		m_Time += Time.deltaTime;

		// 時間が経過したら終了.
		if( TIME_LIVE < m_Time ) {
			m_IsEnd = true;
		}
	}
}
