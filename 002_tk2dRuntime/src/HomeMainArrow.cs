/*
 * Wraps one home-screen arrow button. The constructor builds it from the on-object's Btn_Push
 * child, and Active swaps which of the two objects is visible. Update, called each frame by its
 * owner, runs the button and reports a press only while active.
 */
using UnityEngine;

public class HomeMainArrow{
	
	private CommonUIButton	m_Btn;
	private GameObject	m_OnObj;
	private GameObject	m_OffObj;

	bool				m_Active	= true;				// 動いていいとき

	
	public HomeMainArrow (Camera camera, GameObject baseObj, GameObject btnOnObj) {
		m_Btn = new CommonUIButton();
		if (m_Btn == null) {
			return;
		}
			
		m_Btn.PushSE = eCommonSE.Max;					// 別途鳴らす

		m_OnObj = btnOnObj;
		m_OffObj = baseObj;
		if ( !m_Btn.Create(camera, CommonFunc.SearchChild(btnOnObj, "Btn_Push"), null, btnOnObj)) {
			Util.Log( "Home Arrow Button Failed.  " + btnOnObj.name );
			return;
		}
	}
	
	// アクティブ
	public void	Active(bool flag)
	{
		CommonFunc.SetActive( m_OnObj, flag);
		CommonFunc.SetActive( m_OffObj, !flag);
		
		m_Active = flag;
	}
	
	public bool Update ()
	{
		float deltaTime = Time.deltaTime;
		m_Btn.Exec(deltaTime);
		
		// Exec runs even when inactive, but a hit is checked, and the arrow sound played, only
		// while active.
		if (m_Active) {
			if (m_Btn.HitCheck(true)) {
				HomeSound.PlaySE(HomeSound.SE.TriangleBtn);		// ボタンを鳴らす
				return true;		// hitした
			}
		}
		return false;
	}
}
