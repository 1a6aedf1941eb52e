/*
 * Turns the "Btn_Push" child of a given object into a button that opens Mobage document page 0
 * when tapped while enabled. It also fills the "Text_Shouhou" label with the shop legal text.
 * Create must run first; until then Update does nothing.
 */
using UnityEngine;

public class MobageLegalButton : MonoBehaviour
{
	CommonUIButton m_Btn = null;
	bool m_Enable = true;
	
	public bool isEnabled
	{
		set
		{
			m_Enable = value;
		}
	}
	
	public void Create(GameObject obj, Camera GuiCamera, bool attach_camera)
	{
		m_Btn = new CommonUIButton();
		if(m_Btn == null)
			{ return; }
		GameObject btn = CommonFunc.SearchChild(obj, "Btn_Push");
		if(null == btn)
			{ return; }
		m_Btn.Create(GuiCamera, btn, null, obj);
		// The object takes the camera's z, is parented to the camera, and is then moved 0.8
		// forward in local z so it sits in front of the camera.
		if(attach_camera == true) {
    		obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, GuiCamera.transform.position.z);
    		obj.transform.parent = GuiCamera.transform;
    		obj.transform.localPosition += new Vector3(0.0f, 0.0f, 0.8f);
		}
		GameObject label = CommonFunc.SearchChild(obj, "Text_Shouhou");
		if(label != null) {
			// The label's local z is set to -0.05, keeping its x and y.
			label.transform.localPosition = new Vector3(label.transform.localPosition.x,
									label.transform.localPosition.y,-0.05f);

			Tk2dUtil.SetText(label, AllText.GetString(AllText.ShopTokushouhou));
		}
	}
	
	void Start ()
    {
	}
	
	void Update ()
    {
		if (m_Btn == null) {
			return;
		}
		// Exec still runs while the button is disabled; only the press is ignored.
		m_Btn.Exec (Time.deltaTime);

		if (m_Enable == false) {
			return;
		}
		if (m_Btn.HitCheck (false) == true) {
			int pageId = 0 ;
			
			MobageJPService.openDocument(pageId, onDissmissWnd);
			return;
		}

	}

	// 特定商取引法が終了したら
	void onDissmissWnd( )
	{
	}
}
