/*
 * Shows the player's materials as a scrolling list of seven ItemContainer windows that are reused
 * as the list scrolls. Create builds the full list from the craft manager's user items and sorts
 * it by type. ChangeCategory then filters that list into m_ContainerData and rebuilds the windows
 * from offset m_Ofs. Each frame, Update moves m_Ofs toward the flick's row offset, destroying
 * windows that leave and creating the ones that enter, then positions every window from the flick
 * position. InputCheck handles scroll-bar drags or flicks before asking the visible windows for a
 * button press. ChangeMode switches between browsing all materials and reviewing only the selected
 * ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------
public class CraftSelectContainers : MonoBehaviour
{
	//リストのサイズ.
	private static int s_ViewNum = 7;

	//素材選択ウィンドウ.
	private GameObject m_ItemWindowPrefab;

	//サムネイル一覧.
	private MonsterThumnailManager m_MonsterThumnailManager;
	

	//各種情報.
	private eMode		m_Mode;
	/// <summary>
	/// Remembered so that returning to SelectMaterial shows the category browsed before
	/// CheckMaterial.
	/// </summary>
	private eCategory	m_Category;
	private eCategory	m_PrevCategory;

	//作成アイテム同期データ.
	private CraftDataManager m_CraftDataMgr;


	//GUIカメラ
	private Camera m_GUICamera;

	//データと同期しているコンテナたち.
	private ItemContainer[] m_Container;
	//現在のカテゴリーのデータ.
	private ItemContainerData[] m_ContainerData;

	//フリック、表示オフセット、スクロールバー.
	private CommonFlick						m_Flick;
	private ScrollControl					m_ScrollControl;
	private CommonUIScrollBar				m_ScrollBar;
	/// <summary>
	/// Index in m_ContainerData of the item shown by m_Container[0]; Update keeps it equal to
	/// m_Flick.listOfsY.
	/// </summary>
	private int m_Ofs;

	//各種データあつめ.
	private ItemContainerDataList m_ItemList;
	private AddMaterialData[] m_AddMaterialDataList;



	//-------------------
	//テーブルソートオブジェクト.
	private class SortObject
	{
		/// <summary>
		/// Original position, used by the comparer to break ties between items of the same type.
		/// </summary>
		public int Index;
		public ItemContainerData Data;
		public SortObject( int Index, ItemContainerData Data )
		{
			this.Index = Index;
			this.Data = Data;
		}
	}
	//テーブルソートオブジェクト比較.
	private class SortObjectComparer : System.Collections.IComparer
	{
		/// <summary>
		/// Sorts by Type ascending, then by original index, so items of equal type keep their
		/// original order. Example: A (type 2, index 0), B (type 1, index 1) and C (type 2, index
		/// 2) sort to B, A, C.
		/// </summary>
		public int Compare( object x, object y )
		{
			SortObject xx = (SortObject)x;
			SortObject yy = (SortObject)y;
			if( xx.Data.Type < yy.Data.Type )
			{
				return -1;
			}
			if( xx.Data.Type > yy.Data.Type )
			{
				return 1;
			}
			if( xx.Index < yy.Index )
			{
				return -1;
			}
			if( xx.Index > yy.Index )
			{
				return 1;
			}
			return 0;
		}
	}



	//-------------------
	//スクロールバーのタッチコントロール.
	private class ScrollControl
	{
		private float m_Size;
		private Rect m_Rect;
		private Vector3 m_HitPos;
		
		/// <summary>
		/// Converts a screen Y into a fraction along the bar: the distance below the rect's top,
		/// capped at m_Size, divided by m_Size. Example: with top 0.47 and size 0.36, Y 0.65 gives
		/// 0.18 / 0.36 = 0.5. Any Y more than 0.36 below the top gives 1.
		/// </summary>
		public float ScaleY( float Y )
		{
			float y = Y - m_Rect.y;
			if( m_Size < y )
			{
				y = m_Size;
			}
			return 1f * y / m_Size;
		}
		
		//初期化.
		public void SetRect( float Left, float Top, float Right, float Bottom )
		{
			m_Rect = new Rect( Left, Top, (Right-Left), (Bottom-Top) );
		}
		
		//スクロールバーのサイズ.
		public void SetScrollBarSize( float Size )
		{
			m_Size = Size;
		}
		
		//ボタンがあたっているか.
		public bool isHitRect()
		{
			// Counts as a hit only while Fire1 is held inside the rect. On a miss the stored
			// position becomes zero.
			if( GameInput.GetButton("Fire1", GameInput.Layer.GAME) )
			{
				Vector3 Pos = GameInput.GetGameScreenMousePos();
				if( m_Rect.xMin<=Pos.x && Pos.x<=m_Rect.xMax && 
				   m_Rect.yMin<=Pos.y && Pos.y<=m_Rect.yMax )
				{
					m_HitPos = Pos;
					return true;
				}
			}		
			m_HitPos = Vector3.zero;
			return false;
		}
		public Vector3 GetHitRectPosition()
		{
			return m_HitPos;
		}
	}

	//カテゴリー.
	public enum eCategory
	{
		Leaf,
		Leather,
		Stone,
		Monster,
		All,
	}
	//モード.
	public enum eMode
	{
		SelectMaterial,
		CheckMaterial,
	}
	public enum eButton
	{
		SelectMaterial,
		CheckMaterial,
		Undef,
	}


	//-------------------
	//全選択されているカテゴリーのデータ.
	public ItemContainerData[] CurrentContainerData{ get{ return m_ContainerData; } }
	//全素材のデータ.
	public ItemContainerData[] ItemList{ get{ return m_ItemList.listData; } }
	//選択素材のデータ.
	public ItemContainerData[] addList{ get{ return m_ItemList.addList; } }
	//チェック選択素材の数.
	public int checkItemNum{ get{ return m_ItemList.GetAddItemNum(); } }
	//合成素材のデータ.
	public AddMaterialData[] addMaterialDataList{ get{ return m_AddMaterialDataList; } }


	//------------------------------------------
	public void Create( CraftDataManager CraftDataMgr, 
					   Camera GUICamera, GameObject ItemWindowPrefab, 
					   MonsterThumnailManager monsterThumnailManager,
					   eCategory Category )
	{
		m_Mode = eMode.SelectMaterial;
		m_Category = Category;
		m_PrevCategory = m_Category;
		m_Ofs = 0;
		
		m_GUICamera = GUICamera;
		m_CraftDataMgr = CraftDataMgr;
		
		m_ItemWindowPrefab = ItemWindowPrefab;
		m_MonsterThumnailManager = monsterThumnailManager;
		
		m_ItemList = new ItemContainerDataList();
		// The user items are built into the full list here; filtering by category happens later in
		// ChangeCategory.
		m_ItemList.CreateList( m_CraftDataMgr.userItemList, null );
		
		//並びソート.
		ArrayList ArrayObject = new ArrayList();
		// The sorted order is written back element by element into the array returned by listData.
		ItemContainerData[] Data = m_ItemList.listData;
		for( int i = 0; i < Data.Length; i++ )
		{
			ArrayObject.Add( new SortObject( i, Data[i] ) );
		}
		ArrayObject.Sort( new SortObjectComparer() );
		SortObject[] NewData = (SortObject[])ArrayObject.ToArray( typeof( SortObject ) );
		for( int i = 0; i < Data.Length; i++ )
		{
			Data[i] = NewData[i].Data;
		}
		
		
		m_Container = new ItemContainer[s_ViewNum];
		m_ContainerData = null;
		m_ScrollBar = CommonFunc.SearchChild( this.gameObject, "scroll_barB " ).AddComponent<CommonUIScrollBar>();
		m_Flick = this.gameObject.AddComponent<CommonFlick>();
		// The flick area spans the full width between 0.47 and 0.92. 0.2 is also the vertical
		// spacing between windows used in CreateContainer and Update.
		m_Flick.SetRect( 0.0f, 0.470f, 1.0f, 0.920f );
		m_Flick.posToOfsY = 0.200f;
		m_ScrollControl = new ScrollControl();
		// The scroll-bar hit area is the rightmost tenth of the same vertical band.
		m_ScrollControl.SetRect( 0.9f, 0.47f, 1.0f, 0.920f );
		m_ScrollControl.SetScrollBarSize( 0.35999998f );
		
		ChangeCategory( m_ItemList.listData, m_Category, true );
	}
	
	//------------------------------------------
	public void ChangeCategory( eCategory Category, bool isFlickPosClear )
	{
		ChangeCategory( m_ItemList.listData, Category, isFlickPosClear );
	}
	
	//------------------------------------------
	private void ChangeCategory( ItemContainerData[] Data, eCategory Category, bool isFlickPosClear )
	{
		// The old category is saved before being overwritten, which is how ChangeMode later
		// restores it.
		m_PrevCategory = m_Category;
		m_Category = Category;
		
		//フリックバーの初期化.
		if( isFlickPosClear )
		{
			m_Ofs = 0;
			m_Flick.pos = Vector2.zero;
			m_Flick.listOfsY = 0;
		}
		// Cleared first so that null data leaves no scroll range.
		m_Flick.listOfsYMax = 0;
		
		
		//データ分けソート.
		if( Data != null && Category != eCategory.All )
		{
			// Leather maps to the Skin type; the other categories map to types of the same name.
			ItemContainerData.eType eTarget = ItemContainerData.eType.Leaf;
			
			if( Category == eCategory.Leaf )
			{
				eTarget = ItemContainerData.eType.Leaf;
			}
			else if( Category == eCategory.Leather )
			{
				eTarget = ItemContainerData.eType.Skin;
			}
			else if( Category == eCategory.Stone )
			{
				eTarget = ItemContainerData.eType.Stone;
			}
			else if( Category == eCategory.Monster )
			{
				eTarget = ItemContainerData.eType.Monster;
			}
			
			ArrayList ArrayObject = new ArrayList();
			for( int i = 0; i < Data.Length; i++ )
			{
				if( Data[i].Type == eTarget )
				{
					ArrayObject.Add( Data[i] );
				}
			}
			Data = (ItemContainerData[])ArrayObject.ToArray( typeof( ItemContainerData ) );
		}
		
		
		
		//フリックバーの設定.
		if( Data != null )
		{
			// Example: 10 items give listOfsYMax 3 and max.y = max(0, 6) * 0.2 = 1.2. With fewer
			// than seven items listOfsYMax goes negative, and with four or fewer max.y is 0.
			m_Flick.listOfsYMax = Data.Length - s_ViewNum;
			m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0f, Data.Length - 4 ) * 0.200f );
			
			m_ScrollBar.Create( 0.0090205151f, -0.009016181f, m_Flick.max.y );
		}
		else
		{
			m_ScrollBar.Create( 0.0f, 0.0f, 0.0f );
		}
		
		
		
		//リストのレイアウトの設定.
		for( int i = 0; i < s_ViewNum; i++ )
		{
			// Every window is destroyed and rebuilt, so a category or mode change always reflects
			// the current data and mode.
			if( m_Container[i] != null )
			{
				Destroy( m_Container[i].gameObject );
			}
			
			CreateContainer( i, m_Ofs + i, Data );
		}
		
		m_ContainerData = Data;
	}
	
	//------------------------------------------
	private void CreateContainer( int No, int DataNo, ItemContainerData[] Data )
	{
		// Nothing is created for a slot outside 0 to 6 or a data index outside the array. Example:
		// with 3 items and m_Ofs 0, only slots 0 to 2 get windows.
		if( Data == null ) return;
		if( No < 0 || s_ViewNum <= No ) return;
		if( DataNo < 0 || Data.Length <= DataNo ) return;
		
		
		Vector3 Pos = m_ItemWindowPrefab.transform.position;
		// The first row sits at y 0.019 and each later slot 0.2 lower; Update recomputes this
		// every frame with the flick offset added.
		Pos.y = 0.01901752f;
		Pos.y -= No * 0.2f;
		GameObject go = Instantiate( m_ItemWindowPrefab, Pos, Quaternion.identity ) as GameObject;
		go.transform.parent = this.gameObject.transform;
		m_Container[No] = go.AddComponent<ItemContainer>();
		m_Container[No].SetGUICameraAndMonsterThumnailManage( m_GUICamera, m_MonsterThumnailManager );
		switch( m_Mode )
		{
		// The same data is shown in add or check form depending on the current mode.
		case eMode.SelectMaterial: m_Container[No].Create_AddMaterial( Data[DataNo] ); break;
		case eMode.CheckMaterial: m_Container[No].Create_CheckMaterial( Data[DataNo] ); break;
		}
	}
	
	
	
	
	
	//------------------------------------------
	public void SelectAll( bool Select )
	{
		SelectAll( Select, m_Category );
	}
	
	
	
	//------------------------------------------
	private void SelectAll( bool Select, eCategory Category )
	{
		// Nothing to select when the list is empty.
		if( m_ItemList.IsListVoid() )
		{
			return;
		}
		
		if( Category == eCategory.All )
		{
			// All selects across every type; the other categories select only items of the
			// matching type.
			m_ItemList.AllAdd( Select );
		}
		else if( Category == eCategory.Leaf )
		{
			m_ItemList.AllAdd( Select, ItemContainerData.eType.Leaf );
		}
		else if( Category == eCategory.Leather )
		{
			m_ItemList.AllAdd( Select, ItemContainerData.eType.Skin );
		}
		else if( Category == eCategory.Stone )
		{
			m_ItemList.AllAdd( Select, ItemContainerData.eType.Stone );
		}
		else if( Category == eCategory.Monster )
		{
			m_ItemList.AllAdd( Select, ItemContainerData.eType.Monster );
		}
		
		// Only the visible windows refresh their check marks.
		UpdatContainers();
	}
	
	//------------------------------------------
	public void UpdatContainers()
	{
		for( int i = 0; i < m_Container.Length; i++ )
		{
			if( m_Container[ i ] != null )
			{
				m_Container[ i ].UpdateCheck();
			}
		}
	}
	
	
	
	//------------------------------------------
	public void GenAddList( int No )
	{
		m_ItemList.GenAddList( No );
	}
	
	//------------------------------------------
	public void GenAddItemIDArray()
	{
		// Snapshot of the currently added items, exposed through addMaterialDataList.
		m_AddMaterialDataList = m_ItemList.GetAddItemIDArray();
	}
	
	//------------------------------------------
	private void DeleteAddList( int No )
	{
		m_ItemList.DeleteAddList( No );
		
		m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0f, m_ItemList.addList.Length - 4 ) * 0.200f );
		// Shows the remaining added items under All without resetting the scroll position.
		ChangeCategory( m_ItemList.addList, eCategory.All, false );
	}
	
	//------------------------------------------
	public void ChangeMode( eMode Mode )
	{
		m_Mode = Mode;
		switch( m_Mode )
		{
		case eMode.SelectMaterial:
			// Trace: browsing Leaf, switching to CheckMaterial sets m_PrevCategory to Leaf and
			// m_Category to All. Switching back passes Leaf, restoring the earlier view.
			ChangeCategory( m_ItemList.listData, m_PrevCategory, true );
			break;
		case eMode.CheckMaterial:
			ChangeCategory( m_ItemList.addList, eCategory.All, true );
			break;
		}
	}
	
	//------------------------------------------
	public void CreateArrow( int No )
	{
		if( No < 0 || m_Container.Length <= No ) return;
		
		TutorialArrow.OldOn( m_Container[No].gameObject, null, 0.0f );
	}
	
	//------------------------------------------
	public bool isAddItem( int DataNo )
	{
		return m_ItemList.isAddItem( DataNo );
	}
	
	//------------------------------------------
	public eButton InputCheck()
	{
		// While the bar is pressed, its hit fraction sets the flick position. Example: f 0.5, min
		// 0 and max 1.2 give pos.y 0.6, and the bar is drawn at 0.6.
		if( CommonFunc.IsActive( m_ScrollBar.gameObject ) && 
		   m_ScrollControl.isHitRect() )
		{
			float f = m_ScrollControl.ScaleY( m_ScrollControl.GetHitRectPosition().y );
			Vector2 Pos = m_Flick.pos;
			Pos.y = ( m_Flick.max.y - m_Flick.min.y ) * f;
			m_Flick.pos = Pos;
			m_ScrollBar.CalcBarPos( m_Flick.max.y * f );
			m_Flick.CheckMoveFlick();
		}
		else
		{
			// Otherwise normal flick input moves the list and the bar follows the flick position.
			m_Flick.InputCheck();
			m_ScrollBar.CalcBarPos( m_Flick.pos.y );
		}
		
		switch( m_Mode )
		{
		case eMode.SelectMaterial:	return InputCheck_SelectMaterial();
		case eMode.CheckMaterial:	return InputCheck_CheckMaterial();
		}
		return eButton.Undef;
	}

	//------------------------------------------
	private eButton InputCheck_SelectMaterial()
	{
		// The first visible window reporting a press decides the result. m_Ofs + i maps window i
		// to its data entry.
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] == null )
			{
				continue;
			}
			
			ItemContainer.eButton Button = m_Container[i].InputCheck();
			// Lock presses are acted on only in the Normal craft type; in intro types they are
			// ignored.
			if( Button == ItemContainer.eButton.Lock && NewCraftMain.manager.isNormal)
			{
				if( m_ContainerData[m_Ofs+i].Data != null )
				{
					// Passes the item's current ItemLock flag together with its user item id.
					m_CraftDataMgr.RequestLock
						( m_ContainerData[m_Ofs+i].Data.UserData.id,
						 m_ContainerData[m_Ofs+i].Data.UserData.CheckFlag(UserItemData.eFlag.ItemLock));
				}
				else if( m_ContainerData[m_Ofs+i].MonsterInfo != null )
				{
					m_CraftDataMgr.RequestMonsterLock
						( m_ContainerData[m_Ofs+i].MonsterInfo.own_id,
						 m_ContainerData[m_Ofs+i].isLock);
				}
				else
				{
					// An entry with neither item nor monster data is skipped, and the remaining
					// windows are still checked.
					continue;
				}
				// A lock press and a check press both report CheckMaterial to the caller.
				return eButton.CheckMaterial;
			}
			else if( Button == ItemContainer.eButton.Check )
			{
				return eButton.CheckMaterial;
			}
		}
		return eButton.Undef;
	}
	
	//------------------------------------------
	private eButton InputCheck_CheckMaterial()
	{
		// In CheckMaterial mode no window press is acted on, so the result is always Undef.
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] == null )
			{
				continue;
			}
		}
		return eButton.Undef;
	}

	//------------------------------------------
	private void Update()
	{
		//フリックバーの設定.
		if( m_ContainerData != null )
		{
			// Example: with m_Ofs 0 and listOfsY 2, the second loop runs twice. Each pass destroys
			// slot 0, shifts the rest up and creates slot 6 for data index 7, then 8.
			while( m_Flick.listOfsY < m_Ofs )
			{
				//下にずらす.
				m_Ofs--;
				// Scrolling back drops the bottom window and creates a new top window for index
				// m_Ofs.
				Destroy( m_Container[s_ViewNum-1].gameObject );
				for( int i = s_ViewNum-1; 0 < i; i-- )
				{
					m_Container[i] = m_Container[i-1];
				}
				CreateContainer( 0, m_Ofs, m_ContainerData );
			}
			while( m_Flick.listOfsY > m_Ofs )
			{
				//上にずらす.
				m_Ofs++;
				Destroy( m_Container[0].gameObject );
				for( int i = 1; i < s_ViewNum; i++ )
				{
					m_Container[i-1] = m_Container[i];
				}
				CreateContainer( s_ViewNum-1, s_ViewNum+m_Ofs-1, m_ContainerData );
			}
		}

		//座標の設定.
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] != null )
			{
				Vector3 Pos = m_ItemWindowPrefab.transform.position;
				Pos.y = 0.01901752f;
				// y = 0.019 - 0.2 * (i + m_Ofs) + flick pos. Example: i 0, m_Ofs 2, pos.y 0.4
				// gives 0.019, so the top window stays at the first row while the list scrolls.
				Pos.y += ( (i+m_Ofs) * -0.2f ) + m_Flick.pos.y;
				m_Container[i].gameObject.transform.position = Pos;
			}
		}
	}
}
