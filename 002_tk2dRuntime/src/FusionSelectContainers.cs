/*
 * Shows a scrolling list of feed-monster entries by keeping seven row objects alive and re-binding
 * them to data as the list scrolls. Create builds the entry data from the manager's user item list
 * and the given monsters, then attaches a flick handler and a scroll bar. ChangeMode and
 * ChangeCategory rebuild the rows from the full list, a rarity or same-base-type subset, or the
 * added-only list. Each frame, InputCheck turns drags on the right-hand strip or flicks into a
 * scroll position, and Update recycles rows when the flick's row offset moves and places every row
 * at its scrolled height; slot i shows data index i + m_Ofs.
 */
using UnityEngine;

public class FusionSelectContainers : MonoBehaviour
{
	public enum eButton
	{
		SelectMaterial,
		CheckMaterial,
		Undef,
	}
	
	public enum eMode
	{
		SelectMaterial,
		CheckMaterial,
	}
	
	GameObject m_ItemWindowPrefab;
	MonsterThumnailManager m_MonsterThumnailManager;

	eMode m_Mode;
	Camera m_GUICamera;
	FusionDataManager m_Manager;
	ItemContainer[] m_Container;
	ItemContainerData[] m_ContainerData;
	CommonFlick m_Flick;
	ScrollControl m_ScrollControl;
	CommonUIScrollBar m_ScrollBar;
	
	int m_Ofs;
	/// <summary>
	/// s_ViewNum rows are instantiated, while s_DispNum only sizes the flick's scroll range, so
	/// scrolling stops once the last five entries reach the top five rows.
	/// </summary>
	static int s_ViewNum = 7;
	static int s_DispNum = 5;
	
	ItemContainerDataList m_ItemList;
	public ItemContainerData[] ItemList{ get{ return m_ItemList.listData; } }
	
	int m_BaseType;
	
	/// <summary>
	/// World y of slot 0 before scrolling; each later slot sits 0.2 lower.
	/// </summary>
	static float s_BaseY = 0.11901752f;
	
	/// <summary>
	/// The flick area and the drag strip share this vertical band, in the units of
	/// GameInput.GetGameScreenMousePos; the drag track is the band minus the marker height, 0.92 -
	/// 0.09 - 0.36 = 0.47.
	/// </summary>
	static float s_ScrollBarTopY = 0.36f;
	static float s_ScrollBarBottomY = 0.92f;
	static float s_ScrollBarMakerHeight = 0.09f;
	
	public int GetCheckMonsterNum()
	{
		return m_ItemList.GetAddItemNum();
	}
	
	/// <summary>
	/// Collects entries whose Check is set, in listData order, whatever the current category filter
	/// or mode.
	/// </summary>
	public MonsterInfo[] GetCheckMonsterList()
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		for( int i = 0; i < m_ItemList.listData.Length; i++ )
		{
			if( m_ItemList.listData[i].Check )
				list.Add( m_ItemList.listData[i].MonsterInfo );
		}
		return (MonsterInfo[])list.ToArray( typeof(MonsterInfo) );
	}
	
	/// <summary>
	/// Must run before Update or InputCheck, which use m_Flick, m_Container and m_ScrollBar without
	/// null checks.
	/// </summary>
	public void Create( FusionDataManager Manager, int BaseType, MonsterInfo[] MonsterList, Camera GUICamera, GameObject ItemWindowPrefab, GameObject ScrollBar,
		MonsterThumnailManager monsterThumnailManager )
	{
		m_Mode = eMode.SelectMaterial;
		m_Ofs = 0;
		
		m_Manager = Manager;
		m_GUICamera = GUICamera;
		m_ItemWindowPrefab = ItemWindowPrefab;
		m_MonsterThumnailManager = monsterThumnailManager;
		m_BaseType = BaseType;
		
		m_ItemList = new ItemContainerDataList();
		m_ItemList.CreateList( Manager.userItemList, MonsterList );
		
		m_Container = new ItemContainer[s_ViewNum];
		m_ContainerData = null;
		// With no scroll bar passed in, one is looked up by name among this object's children.
		if( ScrollBar == null ) ScrollBar = CommonFunc.SearchChild( this.gameObject, "scroll_barB " );
		m_ScrollBar = ScrollBar.AddComponent<CommonUIScrollBar>();
		
		m_Flick = this.gameObject.AddComponent<CommonFlick>();
		m_Flick.SetRect( 0.0f, s_ScrollBarTopY, 1.0f, s_ScrollBarBottomY );
		m_Flick.posToOfsY = 0.2f;
		
		m_ScrollControl = new ScrollControl();
		// The drag strip is the right tenth of the width, x 0.9 to 1.0, inside the same band as
		// the flick area.
		m_ScrollControl.SetRect( 0.9f, s_ScrollBarTopY, 1.0f, s_ScrollBarBottomY );
		m_ScrollControl.SetScrollBarSize( s_ScrollBarBottomY - s_ScrollBarMakerHeight - s_ScrollBarTopY );

		CreateMonsterList( m_ItemList.listData, true );
	}
	
	/// <summary>
	/// Rebuilds all seven rows from Data starting at index 0; slots past the end of Data get no new
	/// row because CreateContainer skips out-of-range indices.
	/// </summary>
	void CreateMonsterList( ItemContainerData[] Data, bool isFlickPosClear )
	{
		if( isFlickPosClear )
		{
			m_Ofs = 0;
			m_Flick.pos = Vector2.zero;
			m_Flick.listOfsY = 0;
		}
		
		m_Flick.listOfsYMax = 0;
		if( Data != null )
		{
			// listOfsYMax = Length - 7 goes negative below seven entries; max.y example: 12
			// entries gives listOfsYMax 5 and max.y (12 - 5) * 0.2 = 1.4, while 3 entries clamp
			// max.y to 0, so nothing scrolls.
			m_Flick.listOfsYMax = Data.Length - s_ViewNum;
			m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0.0f, Data.Length - s_DispNum ) * 0.2f );
			m_ScrollBar.Create( 9.020515E-03f, -9.016181E-03f, m_Flick.max.y );
		}
		else
		{
			m_ScrollBar.Create( 0.0f, 0.0f, 0.0f );
		}

		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] != null ) Destroy( m_Container[i].gameObject );
			CreateContainer( i, i, Data );
		}
		
		m_ContainerData = Data;
	}
	
	/// <summary>
	/// Instantiates the row for Data[DataNo] into slot No, and does nothing when Data is null or
	/// either index is out of range. The row is placed at s_BaseY - No * 0.2 without the flick
	/// offset (No 3 gives 0.119 - 0.6 = -0.481), and Update applies the scrolled height on the next
	/// frame.
	/// </summary>
	void CreateContainer( int No, int DataNo, ItemContainerData[] Data )
	{
		if( Data == null ) return;
		if( No < 0 || s_ViewNum <= No ) return;
		if( DataNo < 0 || Data.Length <= DataNo ) return;
		
		Vector3 dis = m_ItemWindowPrefab.transform.position;
		dis.y = s_BaseY;
		dis.y -= No * 0.2f;
		var containGO = Instantiate( m_ItemWindowPrefab, dis, Quaternion.identity ) as GameObject;
		containGO.transform.parent = this.gameObject.transform;
		m_Container[No] = containGO.AddComponent<FusionItemContainer>();
		m_Container[No].SetGUICameraAndMonsterThumnailManage( m_GUICamera, m_MonsterThumnailManager );

		// The mode at creation picks the Create_ call, so m_Mode must be set before rows are
		// rebuilt, as ChangeMode does.
		switch( m_Mode )
		{
		case eMode.SelectMaterial:
			m_Container[No].Create_AddMaterial( Data[DataNo] );
			break;
		case eMode.CheckMaterial:
			m_Container[No].Create_CheckMaterial( Data[DataNo] );
			break;
		}
	}
	
	/// <summary>
	/// Refreshes check marks on live rows only, after Check flags were changed elsewhere, as
	/// SelectAll and flag restores do.
	/// </summary>
	public void UpdatContainers()
	{
		for( int i = 0; i < m_Container.Length; i++ )
		{
			if( m_Container[i] != null )
				m_Container[i].UpdateCheck();
		}
	}
	
	public void SelectAll( bool Select )
	{
		m_ItemList.AllAdd( Select );
		UpdatContainers();
	}
	
	public void ChangeMode( eMode Mode, FusionMonsterGousei.eCategory Category )
	{
		m_Mode = Mode;
		switch( m_Mode )
		{
		case eMode.SelectMaterial:
			ChangeList( m_ItemList.listData, Category, true );
			break;
		case eMode.CheckMaterial:				//編集対象を
			m_ItemList.GenAddList( -1 );	//追加分だけ
			ChangeList( m_ItemList.addList, FusionMonsterGousei.eCategory.AllMonster, true );
			break;
		}
	}
	
	/// <summary>
	/// Works like CreateMonsterList but filters by category first, and when isFlickPosClear is
	/// false it keeps m_Ofs, so slot i rebinds to filtered entry i + m_Ofs. Null Data and
	/// AllMonster skip filtering; a category that is neither a rarity nor SameType yields an empty
	/// list.
	/// </summary>
	void ChangeList( ItemContainerData[] Data, FusionMonsterGousei.eCategory Category, bool isFlickPosClear )
	{
		if( isFlickPosClear )
		{
			m_Ofs = 0;
			m_Flick.pos = Vector2.zero;
			m_Flick.listOfsY = 0;
		}
		
		m_Flick.listOfsYMax = 0;
		if( Data != null && Category != FusionMonsterGousei.eCategory.AllMonster )
		{
			int rarity = -1;
			if( Category == FusionMonsterGousei.eCategory.RarityC ){ rarity = 0; }
			if( Category == FusionMonsterGousei.eCategory.RarityUC ){ rarity = 1; }
			if( Category == FusionMonsterGousei.eCategory.RarityR ){ rarity = 2; }
			if( Category == FusionMonsterGousei.eCategory.RaritySR ){ rarity = 3; }
			if( Category == FusionMonsterGousei.eCategory.RarityL ){ rarity = 4; }
			
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			for( int i = 0; i < Data.Length; i++ )
			{
				MonsterData monster_data = MonsterTbl.Instance.GetData( Data[i].MonsterInfo.type );
				// Rarity categories map to 0..4; SameType leaves rarity at -1 so only the base-type
				// test can add an item, and one item is never added twice.
				if( 0 <= rarity && monster_data.Rarity == rarity )
				{
					list.Add( Data[i] );
				}
				if( Category == FusionMonsterGousei.eCategory.SameType )
				{
					if( monster_data.BaseType == m_BaseType )
					{
						list.Add( Data[i] );
					}
				}
			}
			// ArrayList keeps insertion order, so the filtered list stays in listData order.
			Data = (ItemContainerData[])list.ToArray( typeof(ItemContainerData) );
		}
		
		if( Data != null )
		{
			m_Flick.listOfsYMax = Data.Length - s_ViewNum;
			m_Flick.max = new Vector2( 0.0f, CommonFunc.ReturnBig( 0.0f, Data.Length - s_DispNum ) * 0.2f );
			m_ScrollBar.Create( 9.020515E-03f, -9.016181E-03f, m_Flick.max.y );
		}
		else
		{
			m_ScrollBar.Create( 0.0f, 0.0f, 0.0f );
		}

		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] != null ) Destroy( m_Container[i].gameObject );
			CreateContainer( i, i + m_Ofs, Data );
		}
		
		m_ContainerData = Data;
	}

	public void ChangeCategory( FusionMonsterGousei.eCategory Category, bool isFlickPosClear )
	{
		ChangeList( m_ItemList.listData, Category, isFlickPosClear );
	}
	
	/// <summary>
	/// A press held inside the drag strip sets the flick position straight from the pointer height;
	/// otherwise the flick handler takes the input. Either way the bar marker follows. Example:
	/// pointer y 0.595 gives ScaleY 0.5, and with min.y 0 and max.y 1.4 that gives pos.y 0.7.
	/// </summary>
	public eButton InputCheck()
	{
		if( CommonFunc.IsActive( m_ScrollBar.gameObject ) && m_ScrollControl.isHitRect() )
		{
			float ofs = m_ScrollControl.ScaleY( m_ScrollControl.GetHitRectPosition().y );
			Vector2 pos = m_Flick.pos;
			pos.y = ( m_Flick.max.y - m_Flick.min.y ) * ofs;
			
			m_Flick.pos = pos;
			m_ScrollBar.CalcBarPos( m_Flick.max.y * ofs );
			m_Flick.CheckMoveFlick();
		}
		else
		{
			m_Flick.InputCheck();
			m_ScrollBar.CalcBarPos( m_Flick.pos.y );
		}
		
		switch( m_Mode )
		{
		case eMode.SelectMaterial:
			return InputCheck_SelectMaterial();
		case eMode.CheckMaterial:
			return InputCheck_CheckMaterial();
		}
		
		return eButton.Undef;
	}

	/// <summary>
	/// Scans visible rows in slot order and reports the first press. Lock on an entry that has
	/// MonsterInfo sends a lock request with its own_id and isLock; Lock on an entry without
	/// MonsterInfo is skipped and scanning goes on. Lock and Check both report CheckMaterial, which
	/// SelectFeedMonster reads as check state possibly changed. Slot i must be bound to
	/// m_ContainerData[i + m_Ofs].
	/// </summary>
	eButton InputCheck_SelectMaterial()
	{
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] == null ) continue;
			ItemContainer.eButton ret = m_Container[i].InputCheck();
			
			if( ret == ItemContainer.eButton.Lock )
			{
				if( m_ContainerData[i+m_Ofs].MonsterInfo != null )
				{
					m_Manager.RequestMonsterLock( m_ContainerData[i+m_Ofs].MonsterInfo.own_id, m_ContainerData[i+m_Ofs].isLock );
				}
				else
				{
					continue;
				}
				return eButton.CheckMaterial;
			}
			if( ret == ItemContainer.eButton.Check )
			{
				return eButton.CheckMaterial;
			}
		}
		return eButton.Undef;
	}

	/// <summary>
	/// In check mode no row press is reported; the result is Undef.
	/// </summary>
	eButton InputCheck_CheckMaterial()
	{
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] == null ) continue;
			
		}
		return eButton.Undef;
	}
	
	void Update()
	{
		// 通常のスクロールによるバーの動作
		{
			// Each loop step moves m_Ofs one row toward listOfsY: it destroys the row leaving one
			// end, shifts the slots and creates the entry entering the other end, so only one row
			// is built per row scrolled. Example: m_Ofs 2 and listOfsY 4 take two steps that
			// create data indices 9 and then 10 in slot 6.
			if( m_ContainerData != null )
			{
				while( m_Flick.listOfsY < m_Ofs )
				{
					m_Ofs--;
					Destroy( m_Container[s_ViewNum-1].gameObject );
					for( int i = s_ViewNum-1; 0 < i; i-- )
					{
						m_Container[i] = m_Container[i-1];
					}
					CreateContainer( 0, m_Ofs, m_ContainerData );
				}
				while( m_Flick.listOfsY > m_Ofs )
				{
					m_Ofs++;
					Destroy( m_Container[0].gameObject );
					for( int i = 1; i < s_ViewNum; i++ )
					{
						m_Container[i-1] = m_Container[i];
					}
					CreateContainer( s_ViewNum-1, s_ViewNum+m_Ofs-1, m_ContainerData );
				}
			}
		}

		// Every row is placed each frame at y = s_BaseY - (i + m_Ofs) * 0.2 + flick pos.y, so rows
		// follow fractional scrolling while recycling handles whole rows. Example: i 2, m_Ofs 3
		// and pos.y 0.65 give 0.119 - 1.0 + 0.65, about -0.231.
		for( int i = 0; i < s_ViewNum; i++ )
		{
			if( m_Container[i] != null )
			{
				Vector3 pos = m_ItemWindowPrefab.transform.position;
				pos.y = s_BaseY;
				pos.y += (i + m_Ofs) * -0.2f + m_Flick.pos.y;
				m_Container[i].gameObject.transform.position = pos;
			}
		}
	}
	
	/// <summary>
	/// Hit-tests the pointer against the drag strip and turns its height into a scroll fraction
	/// from 0 to 1.
	/// </summary>
	private class ScrollControl
	{
		float m_Size;
		Rect m_Rect;
		
		Vector3 m_HitPos;
		

		
		/// <summary>
		/// Measures Y from the strip top and divides by the track length; heights past the track
		/// end clamp to 1. Example with size 0.47: Y 0.595 gives 0.5, and Y 0.90 gives 1.
		/// </summary>
		public float ScaleY( float Y )
		{
			float posY = Y - m_Rect.y;
			if( m_Size < posY ) posY = m_Size;
			return 1.0f * posY / m_Size;
		}
		
		public void SetRect( float Left, float Top, float Right, float Bottom )
		{
			m_Rect = new Rect( Left, Top, Right - Left, Bottom - Top );
		}

		public void SetScrollBarSize( float Size )
		{
			m_Size = Size;
		}
		
		/// <summary>
		/// True only while Fire1 is held with the pointer inside the rect, edges included.
		/// Otherwise the stored position resets to zero, so GetHitRectPosition has to be read after
		/// isHitRect in the same frame.
		/// </summary>
		public bool isHitRect()
		{
			if( GameInput.GetButton( "Fire1", GameInput.Layer.GAME ) )
			{
				Vector3 isPos = GameInput.GetGameScreenMousePos();
				if( m_Rect.xMin <= isPos.x && isPos.x <= m_Rect.xMax && m_Rect.yMin <= isPos.y && isPos.y <= m_Rect.yMax )
				{
					m_HitPos = isPos;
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
}
