/*
 * Page-navigation widget: a page label plus prev and next buttons, found by name inside a prefab
 * instance that Awake creates. The prev and next buttons wrap around and pass the new zero-based
 * page to the callbacks set by SetCallback.
 */
using UnityEngine;


public class InfoBoxPresentPage : MonoBehaviour
{
	/// <summary>
	/// Presents per page. InfoBoxPresentList also uses it to compute the page count.
	/// </summary>
	public static int BY_PAGE_NUM = 6 ;

	const string prev_btn_name = "Btn_01" ;
	const string next_btn_name = "Btn_02" ;

	public GameObject	PageObjectPrefab ;

	int	m_CurrentPage ;
	int	m_PageNum ;

	GameObject	m_PageObject ;

	CommonUIButton	m_PrevBtn ;
	CommonUIButton	m_NextBtn ;

	public delegate void		callbackButtonOn( int page ) ;
	callbackButtonOn	m_CallbackOnButtonPrev ;
	callbackButtonOn	m_CallbackOnButtonNext ;

	/// <summary>
	/// Awake runs during Instantiate, so m_PageObject already exists for the button lookups made
	/// here.
	/// </summary>
	public void Create( int page_num, int current_page, Camera gui_camera )
	{
		m_PrevBtn = CreateButton( prev_btn_name, "Btn_Push01", AllText.GetString( AllText.PagePrevEx ), gui_camera ) ;
		m_NextBtn = CreateButton( next_btn_name, "Btn_Push01", AllText.GetString( AllText.PageNextEx ), gui_camera ) ;

		ChangePage( page_num, current_page ) ;
	}

	public void SetCallback( callbackButtonOn prev, callbackButtonOn next )
	{
		m_CallbackOnButtonPrev = prev ;
		m_CallbackOnButtonNext = next ;
	}

	public void ChangePage( int page_num, int current_page )
	{
		m_PageNum = page_num ;
		m_CurrentPage = current_page ;

		// With zero or one page, both buttons are disabled and dimmed.
		if( page_num <= 1 )
		{
			DisableButton( m_PrevBtn, prev_btn_name ) ;
			DisableButton( m_NextBtn, next_btn_name ) ;
		}

		// Example: page 0 of 3 shows "1/3". With 0 pages the label still reads "1/1".
		Tk2dUtil.SetText( m_PageObject, "Text_Page", ( m_CurrentPage + 1 ).ToString() + "/" + Mathf.Max( 1, m_PageNum ).ToString() ) ;
	}

	void Awake()
	{
		m_PageObject = ( Instantiate( PageObjectPrefab )as GameObject ) ;

		if( m_PageObject )
		{
			m_PageObject.transform.parent = transform ;

			m_PageObject.transform.localPosition += new Vector3( 0, 0, 2.0f ) ;
		}
	}

	void Update()
	{
		m_PrevBtn.Exec( Time.deltaTime ) ;
		if( m_PrevBtn.HitCheck( false ) )
			OnHitPrev() ;
		m_NextBtn.Exec( Time.deltaTime ) ;
		if( m_NextBtn.HitCheck( false ) )
			OnHitNext() ;
	}

	void OnHitPrev()
	{
		m_CurrentPage-- ;
		// Example: with 3 pages, pressing prev on page 0 gives page 2.
		if( m_CurrentPage < 0 )
		{
			m_CurrentPage = m_PageNum - 1 ;
		}

		ChangePage( m_PageNum, m_CurrentPage ) ;

		if( m_CallbackOnButtonPrev != null )
			m_CallbackOnButtonPrev( m_CurrentPage ) ;
	}

	void OnHitNext()
	{
		m_CurrentPage++ ;
		if( m_PageNum <= m_CurrentPage )
		{
			m_CurrentPage = 0 ;
		}

		ChangePage( m_PageNum, m_CurrentPage ) ;

		if( m_CallbackOnButtonNext != null )
			m_CallbackOnButtonNext( m_CurrentPage ) ;
	}

	CommonUIButton CreateButton( string base_name, string flush_name, string btn_text, Camera gui_camera )
	{
		GameObject	parent = CommonFunc.SearchChild( m_PageObject, base_name ) ;
		GameObject	flush = CommonFunc.SearchChild( parent, flush_name ) ;
		GameObject	text = CommonFunc.SearchChild( parent, "Text_Btn" ) ;

		CommonUIButton	btn = new CommonUIButton() ;
		if( btn == null )
			return null ;

		CommonFunc.SetActiveRecursively( flush, false ) ;
		btn.Create( gui_camera, flush, null, parent ) ;

		Tk2dUtil.SetText( text, btn_text ) ;

		return btn ;
	}

	void DisableButton( CommonUIButton btn, string pane_name )
	{
		if( btn != null )
			btn.Disable() ;

		GameObject	pane = CommonFunc.SearchChild( m_PageObject, pane_name ) ;
		if( pane )
		{
			// Dims the button sprite to half alpha.
			Color	col = new Color( 1.0f, 1.0f, 1.0f, 0.5f ) ;
			Tk2dUtil.SetSpriteColor( pane, col ) ;
		}
	}
}
