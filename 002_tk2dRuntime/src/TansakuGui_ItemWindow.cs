/*
 * Shows a scrollable list of obtained items with one close button. Initialize creates the window
 * layout once and hides it. Open shows the window, creates one plate per item entry stacked down
 * from a base height, and sets up a CommonFlick for scrolling. While the window is open, Update
 * runs the button and then the flick. A button hit only records its index for CheckEnd, and Close
 * destroys the plates and hides the window.
 */
using UnityEngine;

public class TansakuGui_ItemWindow : MonoBehaviour
{
	public enum eBtn
	{
		Close = 0,
		Num,
	}


	/************************************************************/
	private GameObject m_PrefabPlate = null;
	private GameObject m_LayoutWindow = null;
	private GameObject[] m_ObjPlate = null;

	private CommonUIButton[]	m_Btn = null;
	private CommonFlick	m_Flick = null;

	private bool m_Initialize = false;
	private bool m_Open = false;

	/// <summary>
	/// How many plates fit in view; only plates beyond this count add to the flick's scroll range.
	/// </summary>
	private int m_PlateNumMax = 14;
	/// <summary>
	/// Plates step down in local y from m_PlateBaseY by this spacing, so plate 3 sits at 0.43 -
	/// 0.09 * 3 = 0.16.
	/// </summary>
	private float m_PlateHeight = 0.09f;
	private float m_PlateBaseY = 0.43f;

	/**
	 */
	private int m_TapBtnId = -1;	// -1 : NO,  0 : ボタンが押された。

	/************************************************************
	 *
	 */
	public bool Initialize( GameObject prefabWindow, GameObject prefabPlate, Camera guiCam )
	{
		// Indexed by eBtn, so each array needs eBtn.Num entries.
		string[] myBtnName	= new string[] { "Btn_01" };
		string[] myPushName	= new string[] { "Btn_Push" };

		// A second call returns true without building another window.
		if( m_Initialize ) return true;

		if(	prefabWindow == null ||
			prefabPlate == null ||
			guiCam == null 	) return false;

		m_PrefabPlate = prefabPlate;
		m_LayoutWindow = (GameObject)Instantiate( prefabWindow );
		if( m_LayoutWindow == null ) return false;
		m_LayoutWindow.transform.parent = transform;
		m_LayoutWindow.transform.localPosition = prefabWindow.transform.localPosition;

		// テキスト描画セット
		Tk2dUtil.SetText( m_LayoutWindow, "Text_Midashi",	AllText.GetString( AllText.QuestGetItemList ) );
		Tk2dUtil.SetText( m_LayoutWindow, "Text_01",		AllText.GetString( AllText.QuestGetItemListInfo ) );
		Tk2dUtil.SetText( m_LayoutWindow, "Text_Btn",		AllText.GetString( AllText.CommonClose ) );

		m_Btn = new CommonUIButton[(int)eBtn.Num];
		for( int i=0; i<(int)eBtn.Num; i++)
		{
			m_Btn[i] = TansakuUtil.SetUpCommonUIButton( m_LayoutWindow, guiCam, myBtnName[i], myPushName[i] );
			if( m_Btn[i] == null ) return false;
		}

		CommonFunc.SetActive( m_LayoutWindow, false );
		m_Initialize = true;
		return true;
	}

	public void Open( GetItemData[] dataArray, int itemTypeNum )
	{
		m_Open = true;
		m_TapBtnId = -1;
		SetActiveLayout( true );

		PlateDelete();

		// itemTypeNum sets the plate count, so dataArray must hold at least that many entries.
		// With zero or null no plates or flick are made, and Exec_Flick skips because m_ObjPlate
		// is null.
		if( itemTypeNum == 0 || dataArray == null ) return;		// 0個の配列はnullぽ
		m_ObjPlate = new GameObject[itemTypeNum];
		for( int i=0; i<itemTypeNum; i++ )
		{
			m_ObjPlate[i] = (GameObject)Instantiate( m_PrefabPlate );
			if( m_ObjPlate[i] == null )
			{
				Util.Log( "Can't create plate" );
				return;
			}
			m_ObjPlate[i].transform.parent = m_LayoutWindow.transform;
			// Only y is replaced; x and z come from the prefab's position.
			Vector3 mvPos = m_PrefabPlate.transform.position;

			mvPos.y = m_PlateBaseY - m_PlateHeight * i;
			m_ObjPlate[i].transform.localPosition = mvPos;
			// A null entry still leaves an empty plate in its slot.
			if( dataArray[i] == null ) continue;
			if( !PlateInit( m_ObjPlate[i], dataArray[i].item_id, dataArray[i].num ) )
			{
				Util.Log( "Can't initialize plate" );
				// One bad item removes every plate and skips flick setup, leaving the window open
				// but empty.
				PlateDelete();
				return;
			}
		}

		// A flick failure is only logged; the plates stay but do not scroll.
		if( !Init_Flick() )
		{
			Util.Log( "Can't initialize Flick" );
		}
	}

	public void Close()
	{
		m_Open = false;
		PlateDelete();
		SetActiveLayout( m_Open );
	}
	public bool isOpen()
	{
		return m_Open;
	}
	public bool CheckEnd()
	{
		return ( m_TapBtnId >= 0 );
	}

	/************************************************************
	 *
	 */
	void Update()
	{
		if( !m_Initialize || !m_Open ) return;

		Exec_Exec();
	}
	void Exec_Exec()
	{
		Exec_Btn();
		Exec_Flick();
	}

	bool Init_Flick()
	{
		// Removes the flick from any earlier Open before adding a new one, so components do not
		// pile up on this object.
		Destroy( m_Flick );
		m_Flick = gameObject.AddComponent<CommonFlick>();
		if( m_Flick == null ) return false;

		float maxY = 0.0f;
		// Scrolling is enabled only for overflow. For 20 plates, maxY = 0.09 * (20 - 14) - 0.43 =
		// 0.11; for 14 or fewer it stays 0.
		if( m_ObjPlate.Length - m_PlateNumMax > 0 )
		{
			maxY = m_PlateHeight * ( m_ObjPlate.Length - m_PlateNumMax ) - m_PlateBaseY;
		}
		m_Flick.posToOfsY	= m_PlateHeight;		// プレート移動
		m_Flick.max			= new Vector2( 0.0f, maxY );
		m_Flick.listOfsY	= 0;
		m_Flick.listOfsYMax = m_ObjPlate.Length;
		
		return true;
	}
	void Exec_Flick()
	{
		if( m_Flick == null || m_ObjPlate == null ) return;
		m_Flick.InputCheck();
		for( int i=0; i<m_ObjPlate.Length; i++ )
		{
			if( m_ObjPlate[i] != null )
				TansakuUtil.Calc_FlickPlate( m_ObjPlate[i], m_Flick, i, m_PlateBaseY, m_PlateHeight, m_PlateNumMax, true );
		}
	}

	/************************************************************
	 *
	 */
	void Exec_Btn()
	{
		for( int i=0; i<(int)eBtn.Num; i++ )
		{
			// m_TapBtnId keeps the last hit index until Open resets it to -1.
			m_Btn[i].Exec( Time.deltaTime );
			if( m_Btn[i].HitCheck() )
			{
				m_TapBtnId = i;
			}
		}
	}

	/************************************************************
	 *
	 */
	void SetActiveLayout( bool flag )
	{
		if( m_LayoutWindow != null )	CommonFunc.SetActive( m_LayoutWindow, flag );
		if( m_ObjPlate == null ) return;
		for( int i=0; i<m_ObjPlate.Length; i++ )
		{
			if( m_ObjPlate[i] == null ) continue;
			CommonFunc.SetActive( m_ObjPlate[i], flag );		// プレートを表示にしよっか
		}
	}

	bool PlateInit( GameObject layoutInst, int itemId, int itemNum )
	{
		// An unknown item id fails the whole Open.
		ItemData itemData = ItemTbl.GetData( itemId );
		if( itemData == null )
		{
			Util.Log( "itemdata is null" );
			return false;
		}

		string name = itemData.Base.Name;		// 名前
		// For an item named "Potion" with itemNum 3, the plate text becomes "Potion×3".
		name = name + "×" + itemNum.ToString();	// 個数を足す

		// テキスト描画セット
		if( !TansakuUtil.ChangeTextMeshText( layoutInst, "Text_01", name ) )
		{
			Util.Log( "can't change text mesh text" );
			return false;
		}
		return true;
	}

	void PlateDelete()
	{
		if( m_ObjPlate == null ) return;

		for( int i=0; i<m_ObjPlate.Length; i++ )
		{
			if( m_ObjPlate[i] == null ) continue;

			Destroy( m_ObjPlate[i] );
			// Each slot is cleared before the array is dropped, so a later SetActiveLayout finds
			// no plates to touch.
			m_ObjPlate[i] = null;
		}
		m_ObjPlate = null;
	}
}
