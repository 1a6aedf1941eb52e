/*
 * Builds a Home and/or Back button from a prefab and reports which one was clicked each time
 * InputCheck runs. Create must come first. It instantiates the prefab under this object, finds the
 * normal and highlight children by name and wraps them in CommonUIButton instances, leaving the
 * slot of an unbuilt button null. EscapeButton.CheckPush is mapped to Back, or to Home when there
 * is no Back button.
 */
using UnityEngine;

/// <summary>
/// Homeボタンの制御
/// </summary>
public class CommonHomeButton : MonoBehaviour
{
	/// <summary>
	/// OnlyHomeButton builds Home, OnlyReturnButton builds Back, and HomeAndBackButton builds both.
	/// </summary>
	public enum eType
	{
		OnlyHomeButton = 0,
		HomeAndBackButton,
		OnlyReturnButton,
	};
	
	public enum eButton{
		Home = 0,
		Back,
		
		Max,
	};
	
	public GameObject HomeButtonPrefab;
	public GameObject HomeButtonPrefab_Yahoo;
	public GameObject ArrowPrefab;
	
	GameObject 				m_Obj;
	eType					m_Type;
	
	CommonUIButton[]		m_Button;
	bool[]					m_ButtonDown;
	bool					m_Enable;
	bool		 			m_ArrowOn;
	
	/// <summary>
	/// Homeボタンを押しているかどうか
	/// </summary>
	public bool isPushHome{
		// Valid after InputCheck; the array exists only after Create.
		get{ return m_ButtonDown[ (int)eButton.Home ]; }
	}
	
	public bool isPushBack{
		get{ return m_ButtonDown[ (int)eButton.Back ]; }
	}
	
	
	/// <summary>
	/// 作成
	/// </summary>
	public void Create( eType Type, Camera GuiCamera )
	{
		
		m_Type = Type;
		
		m_Button = new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown = new bool[ (int)eButton.Max ];
		
		
		m_Obj = Instantiate( HomeButtonPrefab ) as GameObject;
		m_Obj.transform.parent = this.transform;
		
		// The arrow instance is neither parented nor kept.
		if(ArrowPrefab){
			Instantiate(ArrowPrefab);
		}
		
		//object search.
		GameObject mainBack = CommonFunc.SearchChild( m_Obj, "MenuBtn_Back " );
		GameObject flashBack = CommonFunc.SearchChild( m_Obj, "MenuBtn_BackiLight " );
		if( m_Type != eType.OnlyHomeButton ){
			CommonFunc.SetActiveRecursively( mainBack, true );
			CommonFunc.SetActiveRecursively( flashBack, false );
			
			m_Button[ (int)eButton.Back ] = new CommonUIButton();
			// Flash-type button: the highlight object is shown while pressed, and the normal
			// object is the hit area.
			m_Button[ (int)eButton.Back ].Create( GuiCamera, flashBack,null, mainBack );
			m_Button[ (int)eButton.Back ].PushSE = eCommonSE.UpperRightBack;
		}else{
			CommonFunc.SetActiveRecursively( mainBack, false );
			CommonFunc.SetActiveRecursively( flashBack, false );
		}
		
		//object search.
		GameObject mainHome = CommonFunc.SearchChild( m_Obj, "MenuBtn_Home " );
		GameObject flashHome = CommonFunc.SearchChild( m_Obj, "MenuBtn_HomeLigth " );
		if( m_Type != eType.OnlyReturnButton ){
			CommonFunc.SetActiveRecursively( mainHome, true );
			CommonFunc.SetActiveRecursively( flashHome, false );
			
			m_Button[ (int)eButton.Home ] = new CommonUIButton();
			m_Button[ (int)eButton.Home ].Create( GuiCamera, flashHome,null, mainHome );
			m_Button[ (int)eButton.Home ].PushSE = eCommonSE.UpperRightBack;
		}
		else{
			CommonFunc.SetActiveRecursively( mainHome, false );
			CommonFunc.SetActiveRecursively( flashHome, false );
		}	
		
		// Buttons start enabled, so Enable does nothing until Disable has run.
		m_Enable = true;
		
		
	}
	
	/// <summary>
	/// Shows or hides the button graphics by the same type rules as Create, always with highlights
	/// off. It does not change m_Enable.
	/// </summary>
	public void SetButtonActive(bool active)
	{
		GameObject mainBack = CommonFunc.SearchChild( m_Obj, "MenuBtn_Back " );
		GameObject flashBack = CommonFunc.SearchChild( m_Obj, "MenuBtn_BackiLight " );
		
		if(active){
			if(m_Type != eType.OnlyHomeButton){
				CommonFunc.SetActiveRecursively(mainBack,true);
				CommonFunc.SetActiveRecursively(flashBack,false);
			}
			else{
				CommonFunc.SetActiveRecursively(mainBack,false);
				CommonFunc.SetActiveRecursively(flashBack,false);
			}	
		}
		else{
			CommonFunc.SetActiveRecursively(mainBack,false);
			CommonFunc.SetActiveRecursively(flashBack,false);
		}
		
		GameObject mainHome = CommonFunc.SearchChild( m_Obj, "MenuBtn_Home " );
		GameObject flashHome = CommonFunc.SearchChild( m_Obj, "MenuBtn_HomeLigth " );
		
		if(active){
			if( m_Type != eType.OnlyReturnButton ){
				CommonFunc.SetActiveRecursively(mainHome,true);
				CommonFunc.SetActiveRecursively(flashHome,false);
			}
			else{
				CommonFunc.SetActiveRecursively(mainHome,false);
				CommonFunc.SetActiveRecursively(flashHome,false);
			}
		}else{
			CommonFunc.SetActiveRecursively(mainHome,false);
			CommonFunc.SetActiveRecursively(flashHome,false);
		}
	}
	
	void OnDestroy()
	{
		// Set by either SetArrow call, so the tutorial arrow is turned off when this object goes
		// away.
		if(m_ArrowOn){
			TutorialArrow.Off();
		}
	}
	
	void Update ()
	{
		// Exec runs every frame, which keeps each button's highlight timed to frame time.
		for( int i = 0; i < (int)eButton.Max; i++ ){
			if( m_Button[ i ] == null ) continue;
			
			m_Button[ i ].Exec( Time.deltaTime );
		}
	}
	
	/// <summary>
	/// 入力チェック
	/// </summary>
	public void InputCheck()
	{
		bool Ret = false;
		// Flags are cleared first, so a push is reported only for the call in which that button's
		// HitCheck succeeds.
		for( int i = 0; i < (int)eButton.Max; i++ ){
			m_ButtonDown[ i ] = false;
			if( m_Button[ i ] == null ) continue;
			
			if( m_Button[ i ].HitCheck() == false ) continue;
			m_ButtonDown[ i ] = true;
			Ret = true;
		}
		
		// Escape counts only when no button was clicked. If a Back button exists but is disabled,
		// Home is not tried.
		if( Ret == false && EscapeButton.CheckPush() ) {
			
			if( m_Button[ (int)eButton.Back ] != null ) {
				if( m_Button[ (int)eButton.Back ].IsEnable() ) {
					m_ButtonDown[ (int)eButton.Back ] = true;
					
				}
			}
			else if( m_Button[ (int)eButton.Home ] != null ) {
				if( m_Button[ (int)eButton.Home ].IsEnable() ) {
					m_ButtonDown[ (int)eButton.Home ] = true;
				}
			}
		}
	}
	
	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		if( m_Enable )return;
		
		for( int i = 0; i < (int)eButton.Max; i++ ){
			if( m_Button[ i ] == null ) continue;
			
			m_Button[ i ].Enable();
		}
		m_Enable = true;
	}
	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		if( m_Enable == false )return;
		
		for( int i = 0; i < (int)eButton.Max; i++ ){
			if( m_Button[ i ] == null ) continue;
			
			m_Button[ i ].Disable();
		}
		m_Enable = false;
	}
	
	public bool IsEnable(){
		return m_Enable;
	}
	
	public void SetArrowHomeButton()
	{
		TutorialArrow.On( this.gameObject, "Tutorial_Arrow00" );
		m_ArrowOn = true;
	}
	public void SetArrowBackButton()
	{
		TutorialArrow.On( this.gameObject, "Tutorial_Arrow01" );
		m_ArrowOn = true;
	}
}
