/*
 * Builds the sound options panel with three rows: master, BGM and SE. Each row has a check button,
 * an availability look and a volume slider. Init must run before Start, because Start passes the
 * camera it stores to every button and slider. Start also sets each row's flag to available and
 * its ratio to 0.5. Update polls the five buttons, turning Default or Done into a one-frame result
 * and check presses into callbacks. Slider moves reach the owner through m_Func_ChangeRatio,
 * tagged with their row. The owner pushes state back through SetActiveFlag and SetRatio, which
 * redraw only that row.
 */
using UnityEngine;
using System;

public class OptionUI_Sound : MonoBehaviour {
	
	// Prefab
	public GameObject OptionSound_Prefab = null;
	
	/// <summary>
	/// Button slots, in the same order as the name arrays below; Num sizes the button array.
	/// </summary>
	private enum EButton
	{
		Default	= 0,
		Done,
		Check_Master,
		Check_BGM,
		Check_SE,
		Num,
	};
	
	public enum EResult
	{
		Continue = 0,
		Default,
		Done,
	}
	private EResult m_Result = EResult.Continue;
	
	
	// Object
	private GameObject	m_UI = null;
	private CommonUIButton[] m_Button	= null;
	/// <summary>
	/// Entries with a flash name are full buttons found by scene-wide name; the empty ones are
	/// check marks built from their base object instead.
	/// </summary>
	private string[] ButtonJdjName	= { "Btn_01",					"Btn_02",					"Text_01/Base_CheakMark02",		"Text_02/Base_CheakMark02",		"Text_03/Base_CheakMark02",		};
	private string[] ButtonFlashName= { "Btn_Push",					"Btn_Push",					string.Empty,					string.Empty,					string.Empty,					};
	private string[] ButtonCheckBaseName = { 	string.Empty,		string.Empty,				"Text_01/Base_CheakMark01", 	"Text_02/Base_CheakMark01", 	"Text_03/Base_CheakMark01", 	};
	private string[] SettingRootName	= { "Text_01", 	"Text_02",	"Text_03", };
	private string ActiveBaseName		= "Base_CheakMark02";
	private string CheckName			= "Icon_CheakMark";
	private string UnavailableMarkName	= "Batu";
	private string HiddenSpriteName		= "Icon_01";
	private string BarButtonName		= "scroll_A";
	private string BarLeftName			= "Bar03";
	private string BarCenterName		= "Bar01";
	private string BarRightName			= "Bar02";
	private Color AvailableColor	= new Color(1.0f, 1.0f, 1.0f, 1.0f);
	/// <summary>
	/// About 39% opacity, used to dim a row's sprites while it is unavailable.
	/// </summary>
	private Color UnavailableColor= new Color(1.0f, 1.0f, 1.0f, 100.0f/255.0f);
	private GameObject[]	m_ActiveBaseObj	= new GameObject[3];
	private tk2dSprite[]	m_CheckSprite	= new tk2dSprite[3];
	private tk2dSprite[]	m_UnavailableMarkSprite	= new tk2dSprite[3];
	/// <summary>
	/// Per row, the sprites under the HiddenSpriteName child, recoloured together by Refresh.
	/// </summary>
	private tk2dSprite[][]	m_HiddenSpriteArr	= new tk2dSprite[3][];
	private CommonSlider[]	m_Slider		= new CommonSlider[3];
	
	private bool[]			m_ActiveFlag	= new bool[3];
	private float[]			m_Ratio			= new float[3];
	
	private Camera				GuiCamera	= null;
	private Func_PressCheckButton	m_Func_PressCheckButton	= null;
	private Func_ChangeRatio	m_Func_ChangeRatio	= null;
	public delegate void Func_PressCheckButton( OptionSettings.EItem in_Setting );
	public delegate void Func_ChangeRatio( OptionSettings.EItem in_Setting, float in_Ratio );
	
	
	
	// 作成.
	public void Init( Camera in_GuiCamera )
	{
		GuiCamera	= in_GuiCamera;
		
		for( int i=0; i < 3; i++ )
		{
			m_ActiveFlag[i]	= true;
			m_Ratio[i]		= 0.5f;
		}
	}
	
	// Use this for initialization
	public void Start () {
		m_UI = Instantiate( OptionSound_Prefab ) as GameObject;
		m_UI.transform.parent =  gameObject.transform;
		
		m_Button		= new CommonUIButton[(int)EButton.Num];
		for( int i=0; i < (int)EButton.Num; i++ )
		{
			// Every slot gets a button object, so the Update loop can index all EButton.Num
			// entries without null checks.
			m_Button[i]	= new CommonUIButton();
			if( ButtonFlashName[i] != string.Empty )
			{
				GameObject	buttonObj = GameObject.Find( ButtonJdjName[i] );
				GameObject	flashObj = CommonFunc.SearchChild( buttonObj, ButtonFlashName[i] );
				m_Button[i].Create( GuiCamera, flashObj, null, buttonObj );
			}else{
				GameObject	flashObj = GameObject.Find( ButtonCheckBaseName[i] );
				m_Button[i].CreateSimple( GuiCamera, flashObj );
			}
		}
		
		for( int i=0; i < 3; i++ )
		{
			GameObject	rootObj = CommonFunc.SearchChild( m_UI, SettingRootName[i] );
			m_ActiveBaseObj[i]	= CommonFunc.SearchChildAndActive( rootObj, ActiveBaseName, true );
			{
				GameObject	childObj	= CommonFunc.SearchChildAndActive( rootObj, CheckName, true );
				if( childObj){
					m_CheckSprite[i]	= childObj.GetComponent<tk2dSprite>();
				}
			}
			{
				GameObject	childObj	= CommonFunc.SearchChildAndActive( rootObj, UnavailableMarkName, true );
				if( childObj){
					m_UnavailableMarkSprite[i]	= childObj.GetComponent<tk2dSprite>();
				}
			}
			{
				GameObject	childObj	= CommonFunc.SearchChildAndActive( rootObj, HiddenSpriteName, true );
				if( childObj){
					// Sized for the child plus its direct children, and filled in the order
					// GetComponentsInChildren returns.
					int	arrLen	= 1 + childObj.transform.childCount;
					m_HiddenSpriteArr[i]	= new tk2dSprite[arrLen];
					tk2dSprite[]	spriteArr	= childObj.GetComponentsInChildren<tk2dSprite>();
					int	arrIdx	= 0;
					foreach( tk2dSprite sp in spriteArr ){
						m_HiddenSpriteArr[i][arrIdx++]	= sp;
					}
				}
			}
			m_Slider[i]	= rootObj.AddComponent<CommonSlider>();
			m_Slider[i].Init( GuiCamera
							, CommonFunc.SearchChildAndActive( rootObj, BarButtonName, true ).GetComponent<tk2dSprite>()
							, CommonFunc.SearchChildAndActive( rootObj, BarLeftName, true ).GetComponent<tk2dSprite>()
							, CommonFunc.SearchChildAndActive( rootObj, BarCenterName, true ).GetComponent<tk2dSprite>()
							, CommonFunc.SearchChildAndActive( rootObj, BarRightName, true ).GetComponent<tk2dSprite>()
						);
			// Each slider gets its own closure capturing the loop index i, so its ratio changes
			// arrive tagged with that row's item.
			m_Slider[i].SetDelegate_ChangeRatio( OnChangeRatio(i) );
		}
		
		Tk2dUtil.SetText( m_UI, "Text_Midashi", AllText.GetString(AllText.OptionTitleSound) );
		Tk2dUtil.SetText( m_UI, "Text_01", AllText.GetString(AllText.OptionSound_Master) );
		Tk2dUtil.SetText( m_UI, "Text_02", AllText.GetString(AllText.OptionSound_BGM) );
		Tk2dUtil.SetText( m_UI, "Text_03", AllText.GetString(AllText.OptionSound_SE) );
		Tk2dUtil.SetText( m_Button[ (int)EButton.Default ].GetJDGObj(0), "Text_Btn", AllText.GetString(AllText.OptionSoundButtonDefault) );
		Tk2dUtil.SetText( m_Button[ (int)EButton.Done ].GetJDGObj(0), "Text_Btn", AllText.GetString(AllText.OptionSoundButtonDone) );
		Refresh();
	}
	
	// Update is called once per frame
	void Update () {
		// Reset every frame, so Default and Done are visible through GetResult only on the frame
		// of the press.
		m_Result	= EResult.Continue;
		for( int i=0; i < (int)EButton.Num; i++ )
		{
			m_Button[i].Exec( Time.deltaTime );
			if( m_Button[i].HitCheck( true ) )
			{
				switch( (EButton)i )
				{
				case EButton.Default:	m_Result	= EResult.Default;	break;
				case EButton.Done:		m_Result	= EResult.Done;		break;
				case EButton.Check_Master:
					if( m_Func_PressCheckButton != null ){ m_Func_PressCheckButton( OptionSettings.EItem.MasterVolume ); }
					break;
				case EButton.Check_BGM:
					if( m_Func_PressCheckButton != null ){ m_Func_PressCheckButton( OptionSettings.EItem.BgmVolume ); }
					break;
				case EButton.Check_SE:
					if( m_Func_PressCheckButton != null ){ m_Func_PressCheckButton( OptionSettings.EItem.SeVolume ); }
					break;
				}
			}
		}
	}
	
	public void SetDelegate_PressCheckButton( Func_PressCheckButton in_Func )
	{
		m_Func_PressCheckButton	= in_Func;
	}

	public void SetDelegate_ChangeRatio( Func_ChangeRatio in_Func )
	{
		m_Func_ChangeRatio	= in_Func;
	}

	public void SetActiveFlag( OptionSettings.EItem in_Setting, bool in_Flag )
	{
		// Rows are indexed by the integer value of the item, so only items with values 0 to 2 fit
		// these three-element arrays.
		m_ActiveFlag[(int)in_Setting]	= in_Flag;
		Refresh( (int)in_Setting );
	}
	
	
	public void SetRatio( OptionSettings.EItem in_Setting, float in_Ratio )
	{
		m_Ratio[ (int)in_Setting ]	= in_Ratio;
		Refresh( (int)in_Setting );
	}
	
	
	private CommonSlider.Func_ChangeRatio OnChangeRatio( int in_Index ){
		return delegate( float in_Ratio ){
			// Casts the captured row index back to an item, so row 0 reports as item value 0, and
			// so on.
			m_Func_ChangeRatio( (OptionSettings.EItem)in_Index, in_Ratio );
		};
	}
	
	/// <summary>
	/// Redraws all three rows; Start calls it once every object has been found.
	/// </summary>
	private void Refresh()
	{
		for( int i=0; i < 3; i++ ){
			Refresh( i );
		}
	}
	
	/// <summary>
	/// Redraws one row from its stored flag and ratio, skipping any piece that was not found under
	/// that row. An unavailable row hides its active base, makes its check sprite fully
	/// transparent, shows the unavailable mark and dims its other sprites. In every case the row's
	/// slider is moved to the stored ratio.
	/// </summary>
	private void Refresh( int in_Index )
	{
		bool	available	= m_ActiveFlag[ in_Index ];
		if( m_ActiveBaseObj[ in_Index ] ){
			CommonFunc.SetActive( m_ActiveBaseObj[ in_Index ], available );
		}
		if( m_CheckSprite[ in_Index ] ){
			if( available ){
				m_CheckSprite[ in_Index ].color	= AvailableColor;
			}else{
				m_CheckSprite[ in_Index ].color	= Color.clear;
			}
		}
		if( m_UnavailableMarkSprite[ in_Index ] ){
			CommonFunc.SetActive( m_UnavailableMarkSprite[ in_Index ].gameObject, !available );
		}
		if( m_HiddenSpriteArr[ in_Index ] != null ){
			foreach( tk2dSprite sp in m_HiddenSpriteArr[ in_Index ] ){
				if( available ){
					sp.color	= AvailableColor;
				}else{
					sp.color	= UnavailableColor;
				}
			}
		}
		if( m_Slider[ in_Index ] != null ){
			m_Slider[ in_Index ].SetRatio( m_Ratio[ in_Index ] );
		}
	}
	
	public EResult GetResult()
	{
		return m_Result;
	}
}
