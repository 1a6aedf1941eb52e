/*
 * Drives a drag slider built from a button sprite and a three-piece bar. Init records the bar's
 * end points, gives the button a box collider and draws the current ratio. Update starts a drag
 * when a press ray hits that collider, turns the pointer position into a 0–1 ratio while the
 * button is held, and reports it through the optional callback. Refresh does nothing until Init
 * has run.
 */
using UnityEngine;

public class CommonSlider : MonoBehaviour {
	
	private tk2dSprite		m_Button	= null;
	private tk2dSprite		m_BarC		= null;	// バー中央
	private tk2dSprite		m_BarR		= null;	// バー右端
	private float			m_OriBarScl	= 1.0f;	// バー中央の最大スケール
	private float			m_Ratio		= 1.0f;
	private Vector3			m_SrcPos	= Vector3.zero;	// バー左端の右端座標
	private Vector3			m_DstPos	= Vector3.one;		// バー右端の左端座標
	private Vector3			m_SrcToDstNeg	= Vector3.zero;	// 正規化された反転座標ベクトル
	private Func_ChangeRatio	m_Func_ChangeRatio	= null;
	public delegate void Func_ChangeRatio( float in_Ratio );
	
	private Camera			GuiCamera	= null;
	private BoxCollider		m_Collider	= null;//タッチ判定
	/// <summary>
	/// Set by a press whose ray hits the button collider; cleared on release.
	/// </summary>
	private	bool			m_OperatingFlag	= false;
	private	bool			m_InitFlag		= false;
	
	//Public
	
	public void Init( Camera in_GuiCamera, tk2dSprite in_Button, tk2dSprite in_BarL, tk2dSprite in_BarC, tk2dSprite in_BarR )
	{
		GuiCamera	= in_GuiCamera;
		
		m_Button		= in_Button;
		m_BarC			= in_BarC;
		m_BarR			= in_BarR;
		
		m_SrcPos		= in_BarL.gameObject.transform.position;
		m_DstPos		= in_BarR.gameObject.transform.position;
		m_SrcToDstNeg	= m_DstPos - m_SrcPos;	// 座標を正規化する
		float			len	= m_SrcToDstNeg.magnitude;
		if( 0.0f < len ){
			// Dividing by the squared length lets a dot product with (point − m_SrcPos) give the
			// ratio directly. With ends at x=0 and x=4 the vector becomes (0.25,0,0), so a point
			// at x=3 gives 0.75. A zero-length bar leaves the vector at zero, so every ratio reads
			// 0.
			m_SrcToDstNeg	/= (len * len);
		}
		m_OriBarScl		= m_BarC.gameObject.transform.localScale.y;
		
		// タッチ判定
		m_Collider	= m_Button.gameObject.GetComponent<BoxCollider>();
		if( !m_Collider )
		{
			m_Collider = m_Button.gameObject.AddComponent<BoxCollider>();
		}
		// Keeps the collider's x and y extents and fixes its depth at 0.4 (half-depth 0.2), so a
		// size of (2,1,0) becomes (2,1,0.4).
		Vector3	size	= m_Collider.size / 2.0f;
		size.z	= 200.0f/1000.0f;
		m_Collider.size	= size * 2.0f;
		m_InitFlag	= true;
		Refresh();
	}
	
	public void SetRatio( float in_Ratio )
	{
		m_Ratio	= in_Ratio;
		Refresh();
	}
	
	public void SetDelegate_ChangeRatio( Func_ChangeRatio in_Func )
	{
		m_Func_ChangeRatio	= in_Func;
	}
	
	public void Refresh()
	{
		if( !m_InitFlag ){ return; }
		
		// At ratio 0.5 the button and right cap sit midway, and the centre piece sits a quarter of
		// the way along with half its full y scale.
		Vector3	dstPos	= Vector3.Lerp( m_SrcPos, m_DstPos, m_Ratio );
		m_BarR.gameObject.transform.position	= dstPos;
		m_Button.gameObject.transform.position	= dstPos;
		m_BarC.gameObject.transform.position	= Vector3.Lerp( m_SrcPos, dstPos, 0.5f );
		Vector3	localScl	= m_BarC.gameObject.transform.localScale;
		localScl.y	= m_OriBarScl * m_Ratio;
		m_BarC.gameObject.transform.localScale	= localScl;
	}
	
	//Private
	
	// Update is called once per frame
	void Update () {
		if( !m_OperatingFlag )
		{
			if( GameInput.GetButtonDown( "Fire1", GameInput.Layer.GAME ) )
			{
				Ray		ray		= GuiCamera.ScreenPointToRay( GameInput.mousePosition );
				RaycastHit hit;
				bool	hited	= m_Collider.Raycast( ray, out hit, 100000000 );
				
				if( hited ){
					m_OperatingFlag	= true;
				}	
			}
		}else{
			if( GameInput.GetButtonUp( "Fire1", GameInput.Layer.GAME ) )
			{
				m_OperatingFlag	= false;
			}else{
				Ray		ray		= GuiCamera.ScreenPointToRay( GameInput.mousePosition );
				// Projects the pointer ray's origin onto the bar and clamps it, so dragging past
				// either end pins the ratio at 0 or 1.
				m_Ratio 		= Mathf.Clamp01( Vector3.Dot( m_SrcToDstNeg, ray.origin - m_SrcPos ) );
				Refresh();
			}
			// This runs on every frame while dragging, including the release frame. The callback
			// is skipped when unset, and the confirm sound plays only on release.
			if( m_Func_ChangeRatio != null ){ m_Func_ChangeRatio( m_Ratio ); }
			if( !m_OperatingFlag )
			{
				GameGlobalObj.PlayCommonSE( eCommonSE.MainOK );
			}
		}
		
	}
}
