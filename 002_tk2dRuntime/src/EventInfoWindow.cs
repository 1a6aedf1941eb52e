/*
 * Instantiates a window prefab under this object, sets its title and close-button text, and can
 * replace its banner with one loaded by BannerManager. Create must run before the first Update,
 * because Update and isClose use the button that Create builds.
 */
using UnityEngine;
using System.Collections;

public class EventInfoWindow : MonoBehaviour {

	public GameObject WindowPrefab;

	private CommonUIButton m_Button = null;
	
	private GameObject m_Window = null;

	/// <summary>
	/// Runs the button's hit check each time it is read.
	/// </summary>
	public bool isClose { get{return m_Button.HitCheck(true);} }

	public void Create(Camera GUICamera, string Title, string ImgURL, int ImgVer)
	{
		m_Window = Instantiate(WindowPrefab) as GameObject;
		m_Window.transform.parent = this.transform;

		// 更新画像
		if(!string.IsNullOrEmpty(ImgURL))
		{
			//今までのバーナーを消す
			CommonFunc.SearchChildAndRenderEnabled( m_Window, "SammonEvent_Shousai", false );
			
			//バーナー画像を読み込む
			int LoadID = BannerManager.instance.AddLoadData( ImgURL, ImgVer);
			// The coroutine polls BannerManager each frame, then puts the loaded banner under
			// SammonEvent_Shousai with zero local position and rotation.
			StartCoroutine( LoadOfferImg( LoadID));
		}
		
		Tk2dUtil.SetText( m_Window, "Text_01", Title);
		Tk2dUtil.SetText( m_Window, "Text_Btn", AllText.GetString( AllText.CommonClose));
		
		GameObject	btn_anchor = CommonFunc.SearchChild(m_Window, "Btn_01 ");
		GameObject	btn_push   = CommonFunc.SearchChild(btn_anchor, "Btn_Push");
		m_Button = new CommonUIButton();
		m_Button.Create(GUICamera, btn_push, null, btn_anchor);
		
		// Sets the sound effect played when the button is pushed.
		m_Button.PushSE = eCommonSE.Close;
	}

	// Update is called once per frame
	void Update () {
		m_Button.Exec(Time.deltaTime);
    }

    private IEnumerator LoadOfferImg(int LoadID)
	{
		// 完了待ち
		while( !BannerManager.instance.CheckLoad( LoadID))
		{
			yield return 0;
		}
		
		GameObject	Parent = CommonFunc.SearchChild( m_Window, "SammonEvent_Shousai");
		GameObject	Obj = BannerManager.instance.CreateObj( LoadID);
		Obj.transform.parent = Parent.transform;
		//ローカル値は0に
		CommonFunc.LocalPosAndRotIsZero(Obj);
	}

}
