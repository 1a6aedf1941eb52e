/*
 * Runs a paging bar that steps through a list of monster own IDs, showing back and next arrows and
 * a page counter. Create instantiates the window prefab, fills the ID list from the passed array
 * or from a source chosen by the loaded level name, sets the page to the selected monster's
 * position, and then calls CreateButton. Create must run before the other methods, because they
 * all use the button arrays it allocates. Update drives the arrow buttons every frame. InputCheck
 * records which arrow was hit, and callers then read that with IsButtonDown.
 */
using UnityEngine;
using System.Collections;

public class EquipChangeBottomWindow : MonoBehaviour
{
	public GameObject BottomWindowPrefab;

	public enum eButton
	{
		Back = 0,
		Next,
		Max
	};

	private GameObject m_Window = null;
	private CommonUIButton[] m_Button = null;
	private bool[] m_ButtonDown = null;

	/// <summary>
	/// Zero-based index into m_OwnIDList. The setter only stores the value, so call CreateButton
	/// afterwards to update the arrows and the page text.
	/// </summary>
	private int m_Page = 0;

	private System.Collections.ArrayList m_OwnIDList = null;

	private Camera m_GUICamera;
	
	// Page---------------------------------------------------------------------
	public int page{
		get{ return m_Page; }
		set{ m_Page = value; }
	}
	public int thisPageOwnID{
		// Unboxes the stored int. A page outside 0..Count-1 makes the ArrayList indexer throw.
		get{ return (int)m_OwnIDList[ m_Page ]; }
	}

	public void Create(int SelectMonster, MonsterInfo[] HomeMonster = null)
	{
		
		m_Window = Instantiate(BottomWindowPrefab) as GameObject;
		m_Window.transform.parent = transform;
		
		m_Button = new CommonUIButton[2];
		m_ButtonDown = new bool[2];
		
		m_OwnIDList = new System.Collections.ArrayList();
		// With no array passed, the home monster info is read first and then replaced if the level
		// name matches one of the two special scenes.
		if ( HomeMonster == null )
		{
			HomeMonster = HomeUtil.GetHomeMonsterInfo();
			if ( BMApplication.GetLoadedLevenName() == "EventBattleParty" ) {
				HomeMonster = EventBattleParty.partyData.partyMonstrInfo;
			}
			if ( BMApplication.GetLoadedLevenName() == "HomeOther" ) {
				HomeMonster = HomeOtherRoot.instance.otherHomeMonsterInfo;
			}

		}
		
		if( BMApplication.GetLoadedLevenName() == "HomeOther") 
			m_GUICamera = EquipChangeMainOther.guiCamera;
		else
			m_GUICamera = EquipChangeMain.guiCamera;

		// If several entries match SelectMonster, the last one sets the page. If none match,
		// m_Page keeps its earlier value, which is 0 on a fresh component.
		for( var i = 0; i < HomeMonster.Length; ++i)
		{
			m_OwnIDList.Add( HomeMonster[i].own_id );
			if( HomeMonster[i].own_id == SelectMonster)
				m_Page = i;
		}
		
		CreateButton();
		
	}

	public void CreateButton()
	{
		GameObject obj = null;
		GameObject push = null;

		// back
		obj = CommonFunc.SearchChildAndActive( m_Window, "Main_arrowL01 ", true );
		push  = CommonFunc.SearchChildAndActive( obj, "Btn_Push", false );
		m_Button[(int)eButton.Back] = null;
		CommonFunc.SearchChildAndActive( m_Window, "Main_arrowL02 ", false );
		if ( 0 < m_Page )
		{
			CommonFunc.SearchChildAndActive( m_Window, "Main_arrowL02 ", true );
			m_Button[(int)eButton.Back] = new CommonUIButton();
			m_Button[(int)eButton.Back].Create( m_GUICamera, push, null, obj );
		}

		// next
		obj = CommonFunc.SearchChildAndActive( m_Window, "Main_arrowR01 ", true );
		push  = CommonFunc.SearchChildAndActive( obj, "Btn_Push", false );
		m_Button[(int)eButton.Next] = null;
		CommonFunc.SearchChildAndActive( m_Window, "Main_arrowR02 ", false );
		// With 3 IDs on page 2, 2 + 1 < 3 is false, so no next arrow is built. On page 0 the back
		// arrow above is likewise skipped.
		if ( m_Page + 1 < m_OwnIDList.Count )
		{
			CommonFunc.SearchChildAndActive( m_Window, "Main_arrowR02 ", true );
			m_Button[(int)eButton.Next] = new CommonUIButton();
			m_Button[(int)eButton.Next].Create( m_GUICamera, push, null, obj );
		}
		
		// Shows a one-based page number, e.g. m_Page 0 of 3 IDs displays "1/3".
		Tk2dUtil.SetText(m_Window, "Text_Page",( m_Page+1).ToString() +"/"+ m_OwnIDList.Count.ToString() );
	}

	//----------------------------------------------------------------------------
	void Update()
	{
		for(int i=0; i<(int)eButton.Max; i++){
			if( m_Button[i] == null)
				continue;

			m_Button[i].Exec( Time.deltaTime );
		}
	}

	// InputCheck-----------------------------------------------------------------
	public void InputCheck()
	{
		// Each flag is reset just before its button is checked, and the scan stops at the first
		// button whose hit check succeeds.
		for(int i=0; i<(int)eButton.Max; i++){
			m_ButtonDown[i] = false;
			if( m_Button[i] == null)
				continue;
			
			if( m_Button[i].HitCheck( true ) == false)
				continue;
			
			m_ButtonDown[i] = true;
			break;
		}
	}

	public bool IsButtonDown( EquipChangeBottomWindow.eButton Type)
	{
		// Returns the flag left by the last InputCheck call.
		return m_ButtonDown[(int)Type];
	}

}
