/*
 * Turns one or more hit objects into a clickable UI button for a given GUI camera. Every Create
 * overload ends in the array form, which gives each hit object a BoxCollider. HitCheck ray-casts
 * the pointer against those colliders and runs a two-step press/release state machine, returning
 * true once per completed click and playing the push sound. Exec, called each frame, shows the
 * flash objects while the flash timer is above zero and counts it down.
 */
using UnityEngine;
using System;

/// <summary>
/// 共通ボタン
/// </summary>
public class CommonUIButton 
{
	public enum eType
	{
		Flash = 0,
		FlipFlop,
		Simple,
	};

	// GetJDGObj の番号
	public enum eJDG
	{
		Button = 0,
	};
	
	private eType	m_Type;
	private GameObject	m_Main;
	
	private Camera		m_GUICamera;
	
	private GameObject[]	m_Flash;
	private int				m_FlashNum;
	private GameObject[]	m_JDGObj;
	private BoxCollider[]	m_Collider;
	
	private float		m_FlashConter;
	private bool		m_HoldDown;
	private bool		m_Enable;
	private bool		m_HoldScale;
	private int			m_Step;
	/// <summary>
	/// Each press or held frame sets the flash timer to this. Exec subtracts frame time, so the
	/// flash shows only about as long as it is being refreshed.
	/// </summary>
	private float		m_FlashTime = 0.01f;
	
	private Vector3		m_DownPos;
	
	private eCommonSE	m_SE  = eCommonSE.MainOK;
	
	/// <summary>
	/// Far-off sentinel meaning no recent hit position is stored.
	/// </summary>
	private static Vector3	s_DefOldPos = new Vector3(99999.0f, 99999.0f, 0);
	private Vector3		m_OldPos = s_DefOldPos;
	/// <summary>
	/// Records when the pointer last hit the button; m_OldPos records where.
	/// </summary>
	private float		m_OldPosTime = 10000.0f;
	
	GameInput.Layer m_Layer;
	
	public bool isPush{
		get{ return m_Step != 0; }
	}
	
	public eCommonSE PushSE{
		set{m_SE = value;}
		get{return m_SE;}
	}
	
	/// <summary>
	/// 入力レイヤー
	/// </summary>
	public GameInput.Layer inputLayer{
		set{ m_Layer = value; }
	}
	
	/// <summary>
	/// 当たり判定オブジェクト取得
	/// </summary>
	public GameObject GetJDGObj( int No ){
		if( m_JDGObj == null )return null;
		if( No < 0 || m_JDGObj.Length <= No )return null;
		
		return m_JDGObj[ No ];
	}
	
	/// <summary>
	/// 作成
	/// </summary>
	public bool Create( Camera guiCamera, GameObject flashA,GameObject flashB, GameObject jdg )
	{
		// Flash type: up to two highlight objects, with jdg as the hit area.
		GameObject[] obj = new GameObject[2];
		obj[0] = flashA;
		obj[1] = flashB;
		return Create(guiCamera, null, obj, jdg, eType.Flash );
	}
	/// <summary>
	/// 作成　フリップ用
	/// </summary>
	public bool CreateFlipFlop( Camera guiCamera, GameObject Main, GameObject Flop, GameObject jdg )
	{
		// Flip-flop type: Main is hidden whenever Flop is shown.
		GameObject[] flash = new GameObject[1];
		flash[0] = Flop;
		return Create(guiCamera, Main, flash, jdg, eType.FlipFlop );
	}
	
	public bool CreateSimple( Camera guiCamera, GameObject Main )
	{
		// Simple type: Main is its own hit area and there is no flash.
		return Create(guiCamera, Main, null, Main, eType.Simple );
	}
	
	public bool Create(Camera guiCamera, GameObject Main, GameObject[] Sub, GameObject jdg , eType Type )
	{
		GameObject[] jdgs = new GameObject[1];
		jdgs[0] = jdg;
		return Create( guiCamera, Main, Sub, jdgs, Type );
	}
	
	public bool Create(Camera guiCamera, GameObject Main, GameObject[] Sub, GameObject[] jdg , eType Type )
	{
		if(jdg == null || guiCamera == null)return false;
		
		m_Main = Main;
		m_Type = Type;
		m_GUICamera = guiCamera;
		
		m_Flash = Sub;
		m_FlashNum = 0;
		if( Sub != null ){
			m_FlashNum = Sub.Length;
		}
		
		m_JDGObj = jdg;
		
		m_Collider = new BoxCollider[ m_JDGObj.Length ];
		for( int i = 0; i < m_JDGObj.Length; ++i )
		{
			if(null == m_JDGObj[ i ])continue;
			
			//当たり判定を作る
			m_Collider[ i ] = m_JDGObj[ i ].GetComponent<BoxCollider>();
			if( m_Collider[ i ] == null ){
				m_Collider[ i ] = m_JDGObj[ i ].AddComponent<BoxCollider>();
			}

			// オブジェクトの大きさにあうように調整する
			Vector3 size = m_Collider[ i ].size / 2.0f;
			
			//zは必ず1未満
			size.z = 0.2f;
			
			// Net effect: x and y are kept and depth becomes 0.4, so a size of (2, 1, 5) becomes
			// (2, 1, 0.4).
			m_Collider[ i ].size = size * 2.0f;
		}
		
		m_FlashConter = 0.0f;
		m_Enable = true;
		
		// With the timer at zero this hides all flash objects and, for flip-flop, shows Main.
		this.Exec( 0.0f );
		
		return true;
	}
	
	public bool HitCheck()
	{
		return this.HitCheck(false, true);
	}
	public bool HitCheck(bool JdgObjIsActive)
	{
		return this.HitCheck(JdgObjIsActive, true );
	}
	private bool RayCast(bool JdgObjIsActive, bool isButtonUP){
		if( this.RayCast( GameInput.mousePosition, JdgObjIsActive ) ) return true;
		if( !isButtonUP ) return false;
		// Falls back to the last hit position only if it was recorded less than 0.1 seconds ago.
		if( 0.1f > ( Time.timeSinceLevelLoad - m_OldPosTime ) ) {
			if( this.RayCast( m_OldPos, JdgObjIsActive ) ) return true;
		}
		return false;
	}
	private bool RayCast(Vector3 pos, bool JdgObjIsActive)
	{
		Vector3 mousePos = new Vector3(pos.x, pos.y, pos.z);
		Ray ray = m_GUICamera.ScreenPointToRay( mousePos );
		RaycastHit hit = new RaycastHit();
		bool ret = false;
		for( int i = 0; i < m_JDGObj.Length; ++i )
		{
			if( null == m_JDGObj[ i ] ) continue;
			
			bool isActive = CommonFunc.IsActive( m_JDGObj[ i ]);
			// When asked, an inactive hit object is switched on just for the raycast and then
			// restored to its earlier state.
			if( JdgObjIsActive ) {
				CommonFunc.SetActive( m_JDGObj[ i ], true );
			}
			ret = m_Collider[ i ].Raycast( ray, out hit, 100000000.0f );
			if( JdgObjIsActive ) {
				CommonFunc.SetActive( m_JDGObj[ i ], isActive );
			}
			if( ret ) return true;
		}
		return false;
	}
	
	public bool HitCheck(bool JdgObjIsActive, bool isButtonUP)
	{
		if( this.m_GUICamera == null || m_Enable == false ) return false;
		
		bool isDown	= GameInput.GetMouseButtonDown(0, m_Layer );
		bool isPush	= GameInput.GetMouseButton(0, m_Layer );
		bool isUp		= GameInput.GetMouseButtonUp(0, m_Layer );
		
		bool ret = false;
		
		// While a press is in progress the ray is cast even on the release frame, when neither
		// down nor held is true.
		if(isDown || isPush || m_Step != 0 )
		{
			ret = this.RayCast( JdgObjIsActive, isButtonUP);
		}

		// A miss cancels any press in progress and shrinks the collider back.
		if( ret == false ){
			m_Step = 0;
			m_HoldDown = false;
			m_FlashConter = 0.0f;
			ScaleButtonColHold(false);
			if(m_OldPos != s_DefOldPos){
				m_OldPos = s_DefOldPos;
			}
			return false;
		}
		m_OldPos = GameInput.mousePosition;
		m_OldPosTime = Time.timeSinceLevelLoad;
		switch( m_Step )
		{
		// Step 0: a press on the button only arms it and starts the flash.
		case 0:
			if( isDown ){
				m_DownPos = GameInput.GetGameScreenMousePos();
				m_HoldDown = true;
				++m_Step;
				
				m_FlashConter = m_FlashTime;
				CheckFlash();
				
			}
			return false;
			
		case 1:
			// With isButtonUP false this case breaks at once, so any hit frame after the press
			// counts as the click.
			if(isButtonUP){
				Vector3 miouse_pos = GameInput.GetGameScreenMousePos();
				
				// Moving more than 0.06 game-screen units from the press point cancels the press.
				if(0.06f < Vector3.Distance(m_DownPos, miouse_pos))
				{
					//範囲外に出たらキャンセル
					m_Step = 0;
					m_HoldDown = false;
					m_FlashConter = 0.0f;
					ScaleButtonColHold(false);
					return false;
				}
			
				if( isPush ){
					
					m_FlashConter = m_FlashTime;
					CheckFlash();
					
				}
				// While held the collider is enlarged, so the pointer can drift further before the
				// ray misses.
				ScaleButtonColHold( isPush );
	
				if( isUp == false ) {
					return false;
				}
			}
			break;
		}
		// Reaching here means a completed click: state resets and the push sound plays.
		if( ret )
		{
			m_Step = 0;
			m_HoldDown = false;
			m_FlashConter = 0.0f;
			
			ScaleButtonColHold(false);
			m_OldPos = s_DefOldPos;
			GameGlobalObj.PlayCommonSE( m_SE );
		}
		return ret;
	}

	public void ScaleButtonColHold(bool hold)
	{
		// Guarded so repeated calls do not compound: size 2 becomes 3 when held and 2 again on
		// release.
		if( hold == m_HoldScale)return;
		float adj = 1.5f;
		
		if(hold == false){
			adj = 1.0f / adj;
		}
		
		foreach(BoxCollider bc in m_Collider){
			Vector3 scale = bc.size;
			scale *= adj;
			bc.size = scale;
		}
		
		m_HoldScale = hold;
		
	}
	
	public void Exec(float deltaTime)
	{
		if(!m_Enable)return;
		
		this.CheckFlash();
		
		m_FlashConter -= deltaTime;
		m_FlashConter = CommonFunc.ReturnBig( 0.0f, m_FlashConter );
	}
	
	/// <summary>
	/// Mainオブジェクトを取得
	/// </summary>
	public GameObject GetMainObject()
	{
		return m_Main;
	}
	
	/// <summary>
	/// 押し込まれているかどうか
	/// </summary>
	public bool IsHoldDown()
	{
		return m_HoldDown;
	}
	
	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		if(!m_Enable)return;
		m_Enable = false;
		
		for( int i = 0; i < m_JDGObj.Length; i ++ ){
			ExecRecursively( SetButtonDisableColor, m_JDGObj[ i ] );
		}
		
	}
	/// <summary>
	/// Sets the alpha from 120 via Util.ConvColor255ToFloat on the sprite and text mesh, if
	/// present; SetButtonEnableColor uses 255.
	/// </summary>
	public void SetButtonDisableColor( GameObject obj ){
		tk2dSprite spr = obj.GetComponent<tk2dSprite>();
		if(spr){
			Color color =        spr.color;
			color.a = Util.ConvColor255ToFloat( 120 );
			spr.color = color;
		}
		tk2dTextMesh tex = obj.GetComponent<tk2dTextMesh>();
		if(tex){
			Color color =        tex.color;
			color.a = Util.ConvColor255ToFloat( 120 );
			tex.color = color;
			tex.Commit();
		}
	}
	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		if(m_Enable)return;
	
		m_Enable = true;
		
		for( int i = 0; i < m_JDGObj.Length; i ++ ){
			ExecRecursively( SetButtonEnableColor, m_JDGObj[ i ] );
		}
		
	}
	public void SetButtonEnableColor( GameObject obj ){
		tk2dSprite spr = obj.GetComponent<tk2dSprite>();
		if(spr){
			Color color =        spr.color;
			color.a = Util.ConvColor255ToFloat( 255 );
			spr.color = color;
		}
		tk2dTextMesh tex = obj.GetComponent<tk2dTextMesh>();
		if(tex){
			Color color =        tex.color;
			color.a = Util.ConvColor255ToFloat( 255 );
			tex.color = color;
			tex.Commit();
		}
	}
	
	/// <summary>
	/// 有効判定
	/// </summary>
	public bool IsEnable()
	{
		return m_Enable;
	}
	
	private void CheckFlash()
	{
		bool isFlash = ( m_FlashConter > 0.0f );
		
		if( m_Flash == null ) return;
		
		// For flip-flop, Main is shown exactly when the flash objects are hidden.
		for( int i = 0; i < m_FlashNum; ++i )
		{
			if( m_Flash[ i ] == null )continue;
			
			CommonFunc.SetActive( m_Flash[ i ], isFlash);
			
			if( m_Type == eType.FlipFlop && m_Main != null){
				CommonFunc.SetActive( m_Main, !isFlash);
			}
		}
		
	}
	
	private delegate void FuncRecursively( GameObject obj );
	private void ExecRecursively( FuncRecursively func, GameObject obj ){
		func( obj );
		
		Transform t = obj.transform;
		foreach ( Transform child in t ){
			ExecRecursively( func, child.gameObject );
		}
	}
}
