/*
 * Builds a titled window with close (and, for box summons, rest) buttons and a vertical list of
 * choice buttons, and reports which one was pressed. Create lays everything out from the "BG",
 * "Btn_0x" and mask children of prefWindow. When there are more entries than fit, it adds a
 * CommonFlick that drags the list. Each frame, Update advances buttons and scrolling, and the
 * owner calls InputCheck to read presses. IsClose and IsRest expose the last InputCheck's close
 * and rest results.
 */
using UnityEngine;

/*==============================================================================

MonsterSlotSelect中のウィンドウを管理

==============================================================================*/
public class MonsterSlotSelectChoiceWindow : MonoBehaviour
{
	/// <summary>
	/// One list entry: the button object, whether it can be pressed, and the texts written in order
	/// to its Text_00, Text_01, … children.
	/// </summary>
	public class ButtonParam
	{
		public GameObject prefab = null ;
		public bool enable = false ;
		public string[] text = null ;
		
		public ButtonParam( GameObject pref, bool flg, params string[] str )
		{
			prefab = pref;
			enable = flg ;
			text = str ;
		}
	}
	/// <summary>
	/// Create must have run before this, because m_ButtonSummon is read without a null check;
	/// scrolling only happens once CreateScrollList has added m_Flick.
	/// </summary>
	void Update()
	{
		UpdateScrollList() ;
		
		if( m_ButtonClose != null ){ m_ButtonClose.Exec( Time.deltaTime ) ; }
		if( m_ButtonRest != null ){ m_ButtonRest.Exec( Time.deltaTime ) ; }
		
		for( int i = 0; i < m_ButtonSummon.Length; i++ )
		{
			if( m_ButtonSummon[ i ] == null ){ continue ; }
			m_ButtonSummon[ i ].Exec( Time.deltaTime ) ;
		}
	}
	
	public bool IsClose
	{
		get{ return m_IsClose ; }
	}
	public bool IsRest
	{
		get{ return m_IsRest ; }
	}

	public void Create(  Camera gui_cam,
						 string title,
						 bool is_box_summon,
						 ButtonParam[] btn_prm,
						 int scroll_lim_num = 3,
						 bool btnIsPrefab = true )
	{
		m_Window = Instantiate( prefWindow ) as GameObject ;
		m_Window.transform.parent = transform ;
		Tk2dUtil.SetText( m_Window, "Text_01", title );

		GameObject close = CommonFunc.SearchChild( m_Window, "Btn_01" ) ;
		GameObject close_box = CommonFunc.SearchChild( m_Window, "Btn_02" ) ;
		GameObject rest = CommonFunc.SearchChild( m_Window, "Btn_03" ) ;
		// Box summons get separate close and rest buttons, except in the web player. There, only
		// the plain close button shows and m_ButtonRest stays null, so IsRest is never true.
		if( is_box_summon == true && Application.isWebPlayer == false )
		{
			CommonFunc.SetActiveRecursively( close, false) ;
			CommonFunc.SetActiveRecursively( close_box, true) ;
			CommonFunc.SetActiveRecursively( rest, true) ;
			Tk2dUtil.SetText( close_box, "Text_Btn", AllText.GetString( AllText.CommonClose ) );
			Tk2dUtil.SetText( rest, "Text_Btn", AllText.GetString( AllText.SummonBoxText_CheckRest ) );

			m_ButtonClose = new CommonUIButton() ;
			m_ButtonRest = new CommonUIButton() ;
			m_ButtonClose.Create( gui_cam, CommonFunc.SearchChild( close_box, "Btn_Push" ), null, close_box ) ;
			m_ButtonRest.Create( gui_cam, CommonFunc.SearchChild( rest, "Btn_Push" ), null, rest ) ;
		}
		else
		{
			CommonFunc.SetActiveRecursively( close, true) ;
			CommonFunc.SetActiveRecursively( close_box, false) ;
			CommonFunc.SetActiveRecursively( rest, false) ;
			Tk2dUtil.SetText( close, "Text_Btn", AllText.GetString( AllText.CommonClose ) );
			
			m_ButtonClose = new CommonUIButton() ;
			m_ButtonClose.Create( gui_cam, CommonFunc.SearchChild( close, "Btn_Push" ), null, close ) ;
		}

		CreateList( gui_cam, btn_prm, scroll_lim_num, btnIsPrefab ) ;
	}

	//ボタンなどの入力
	//戻り値は、(操作した) ボタン番号. 動作しなければ -1
	public int InputCheck()
	{
		// Both flags are overwritten on every call, so they reflect only this call's press. Summon
		// buttons are tested in order and the first hit is returned, so a lower index wins.
		if( m_ButtonClose != null ){ m_IsClose = m_ButtonClose.HitCheck( true ) ; }
		if( m_ButtonRest != null ){ m_IsRest = m_ButtonRest.HitCheck( true ) ; }

		for( int i = 0; i < m_ButtonSummon.Length; i++ )
		{
			if( m_ButtonSummon[ i ] == null ){ continue ; }
			if( m_ButtonSummon[ i ].HitCheck( true ) == true )
			{
				return i ;
			}
		}
		return -1 ;
	}
	
	/*------------------------------
		スクロールリスト生成
	------------------------------*/
	void CreateList( Camera cam,
					 ButtonParam[] btn_prm,
					 int btn_lim,
					 bool btnIsPrefab )
	{
		int num = btn_prm.Length ;
		m_ButtonSummon = new CommonUIButton[ num ] ;

		float h, offset ;
		// Row spacing uses at most btn_lim rows. Example: BG height 3 with 5 entries and btn_lim 3
		// gives spacing 3/4 = 0.75. The list top sits 0.75 below BG's top, and rows are at 0,
		// -0.75, -1.5, -2.25, -3.0, so the last two fall outside and need scrolling.
		CalcListButtonPosition( out h, out offset, Mathf.Min( num, btn_lim ) ) ;

		m_List = new GameObject( "ButtonList" ) ;
		m_List.transform.parent = transform ;
		m_List.transform.position = new Vector3( 0.0f, h, 0.0f ) ;
		for( int i = 0; i < num; i++ )
		{
			GameObject g = CreateListButton( cam, btn_prm[ i ], out m_ButtonSummon[ i ], btnIsPrefab ) ;
			g.transform.parent = m_List.transform ;
			g.transform.localPosition = new Vector3( 0.0f, -offset * i, 0.0f ) ;
		}
		// Scrolling is only set up when entries exceed the visible count; otherwise m_Flick stays
		// null.
		if( num > btn_lim )
		{
			CreateScrollList() ;
			UpdateScrollList() ;
		}
	}
	void UpdateScrollList()
	{
		if( m_Flick == null ){ return ; }
		
		m_Flick.InputCheck() ;
		
		//フリック処理
		m_List.transform.position = new Vector3( m_List.transform.position.x, m_Flick.pos.y ) ;

		//範囲外判定
		const float debug_offset = 0.02f ;
		Rect r = GetListRect() ;
		int num = m_List.transform.childCount ;
		// Rows outside the BG rect (both edges lowered by 0.02) are hidden by shifting each child
		// of a button 10000 units right, and shifted back when it re-enters. The 5000 threshold
		// tells shifted from unshifted x, so each shift is applied once.
		float y_min = r.yMin - debug_offset ;
		float y_max = r.yMax - debug_offset ;
		for( int i = 0; i < num; i++ )
		{
			Transform btn_obj = m_List.transform.GetChild( i ) ;
			foreach( Transform tmp in btn_obj )
			{
				Vector3 tmp_pos = tmp.transform.position ;
				bool hit = tmp_pos.y > y_min && tmp_pos.y < y_max ;
				if( hit == true )
				{
					if( tmp_pos.x > 5000.0f )
					{
						tmp_pos.x -= 10000.0f ;
					}
				}
				else
				{
					if( tmp_pos.x < 5000.0f )
					{
						tmp_pos.x += 10000.0f ;
					}
				}
				tmp.transform.position = tmp_pos ;
			}
		}
	}
	GameObject CreateListButton( Camera cam,
							 ButtonParam prm,
							 out CommonUIButton ui_btn, 
							 bool btnIsPrefab )
	{
		GameObject obj = prm.prefab ;
		
		// With btnIsPrefab false, prm.prefab itself is reparented and used instead of a copy.
		if( btnIsPrefab == true )
		{
			obj = Instantiate( obj ) as GameObject ;
		}

		int num = prm.text.Length ;
		for( int i = 0; i < num; i++ )
		{
			// Texts fill Text_00, Text_01, … and stop at the first missing child, so surplus
			// strings are ignored.
			string key = string.Format( "Text_{0:00}", i ) ;
			GameObject txt_obj = CommonFunc.SearchChild( obj, key ) ;
			if( txt_obj == null ){ break ; }
			Tk2dUtil.SetText( txt_obj, prm.text[ i ] ) ;
		}

		GameObject btn = CommonFunc.SearchChild( obj, "Btn_Get" ) ;
		GameObject push = CommonFunc.SearchChildAndActive( btn, "Btn_Push", false ) ;

		tk2dSprite spr = btn.GetComponent<tk2dSprite>() ;
		// A disabled entry gets no CommonUIButton, so InputCheck skips its index; its sprite is
		// drawn at half alpha.
		if( prm.enable == false )
		{
			ui_btn = null ;
			spr.color = new Color( 1.0f, 1.0f, 1.0f, 0.5f ) ;
		}
		else
		{
			ui_btn = new CommonUIButton() ;
			ui_btn.Create( cam, push, null, btn ) ;
		}
		return obj ;
	}

	/// <summary>
	/// Returns in y the first row's position and in h the row spacing: BG's height split into num+1
	/// slots, with the first row one slot below the top.
	/// </summary>
	void CalcListButtonPosition( out float y, out float h, int num )
	{
		Rect r = GetListRect() ;
		y = r.yMax ;
		h = r.height / ( num + 1 ) ;
		y -= h ;
	}
	Rect GetListRect()
	{
		Bounds b = CommonFunc.SearchChild( m_Window, "BG" ).GetComponent<Renderer>().bounds ;
		return new Rect( b.min.x, b.min.y, b.size.x, b.size.y ) ;
	}
	void CreateScrollList()
	{
		Vector3 u = CommonFunc.SearchChild( m_Window, "Window_MaskTop").transform.position ;
		Vector3 d = CommonFunc.SearchChild( m_Window, "Window_MaskUnder").transform.position ;
		// The visible scroll area spans from the lower mask's position up to the upper mask's.
		Rect r = new Rect( d.x, d.y, u.x - d.x, u.y - d.y ) ;
		
		m_Flick = gameObject.AddComponent<CommonFlick>() ;

		//余白調整用
		Bounds child_b ;
		float child_center = 0.0f ;
		// The first button's combined renderer bounds stand for every row. A child exists because
		// this only runs when there are more entries than btn_lim.
		Transform child_obj = m_List.transform.GetChild( 0 ) ;
		{
			//子供のすべての親に当てはまるバウンディングボックス
			Renderer[] ren_list = child_obj.gameObject.GetComponentsInChildren<Renderer>() ;
			child_b = ren_list[ 0 ].bounds ;
			for( int i = 1; i < ren_list.Length; i++ )
			{
				child_b.Encapsulate( ren_list[ i ].bounds ) ;
			}
			child_center = child_b.center.y - child_obj.transform.position.y ;
		}
		
		//すべての親に当てはまるバウンディングボックス
		Renderer[] parent_list = m_List.GetComponentsInChildren<Renderer>() ;
		Bounds parent_b = parent_list[ 0 ].bounds ;
		for( int i = 1; i < parent_list.Length; i++ )
		{
			parent_b.Encapsulate( parent_list[ i ].bounds ) ;
		}

		// At min, the first row's bounds top sits 0.04 below the mask top: r.yMax - 0.04 once
		// child_center and extents are added back. max extends that by how much taller the whole
		// list is than the mask, so the last rows can be brought into view.
		m_Flick.min = new Vector2( 0.0f, r.yMax - child_center - child_b.extents.y - 0.04f ) ;
		m_Flick.max = new Vector2( 0.0f, r.yMax - child_center - child_b.extents.y + ( parent_b.size.y - r.height ) ) ;
		m_Flick.pos = m_Flick.min ;//初期位置は一番上から
	}

	/*==============================================================================
		変　数
	==============================================================================*/
	public  GameObject prefWindow = null ;

	GameObject m_Window = null ;
	GameObject m_List = null ;

	CommonUIButton m_ButtonClose;
	CommonUIButton m_ButtonRest;
	CommonUIButton[] m_ButtonSummon = null ;
	CommonFlick m_Flick = null ;
	bool m_IsClose = false ;
	bool m_IsRest = false ;
}
