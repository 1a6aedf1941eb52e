/*
 * Static helpers that filter monsters by rarity category and order them by level, converting
 * arrays to ArrayLists and back around each step. The sort puts higher levels first and uses the
 * original position as tie-breaker, so equal-level monsters keep their input order.
 */
using System;
using System.Collections;

public class FusionSorter : UnityEngine.MonoBehaviour {

	class FusionSortObject
	{
		public int Index;
		public MonsterInfo Info;
		
		public FusionSortObject( int Index, MonsterInfo Info )
		{
			this.Index = Index;
			this.Info = Info;
		}
	}
	
	/// <summary>
	/// Higher level sorts first, and on equal level the lower original index does. ArrayList.Sort
	/// is not stable, so the Index tie-breaker keeps input order. Example: levels 5, 9, 5 at
	/// indices 0, 1, 2 sort to 9 (1), 5 (0), 5 (2).
	/// </summary>
	class FusionSortObjectComparer : IComparer
	{
		public int Compare( object x, object y )
		{
			FusionSortObject cx = (FusionSortObject)x;
			FusionSortObject cy = (FusionSortObject)y;
			
			if( cx.Info.level < cy.Info.level ) return 1;
			if( cx.Info.level > cy.Info.level ) return -1;
			
			if( cx.Index < cy.Index ) return -1;
			if( cx.Index > cy.Index ) return 1;
			
			return 0;
		}
	}
	
	/// <summary>
	/// Wraps each item with its position before sorting and unwraps afterwards into a new list,
	/// leaving the input list unchanged.
	/// </summary>
	static ArrayList SortByMonsterLevel( ArrayList List )
	{
		ArrayList InfoList = new ArrayList();
		for( int i = 0; i < List.Count; i++ ) InfoList.Add( new FusionSortObject( i, (MonsterInfo)List[i] ) );
		
		InfoList.Sort( new FusionSortObjectComparer() );
		
		FusionSortObject[] li = (FusionSortObject[])InfoList.ToArray( typeof(FusionSortObject) );
		
		ArrayList ret = new ArrayList();
		for( int i = 0; i < li.Length; i++ ) ret.Add( li[i].Info );
		
		return ret;
	}
	
	static ArrayList ToArrayList( MonsterInfo[] InfoList )
	{
		ArrayList ret = new ArrayList();
		for( int i = 0; i < InfoList.Length; i++ ) ret.Add( InfoList[i] );
		return ret;
	}
	
	static MonsterInfo[] ToMonsterInfoList( ArrayList List )
	{
		return (MonsterInfo[])List.ToArray( typeof(MonsterInfo) );
	}

	/// <summary>
	/// Only the five rarity categories filter, C through L matching rarity 0 through 4; any other
	/// category, SameType included, copies every item.
	/// </summary>
	static ArrayList CheckCategory( ArrayList List, FusionMonsterGousei.eCategory Category )
	{
		ArrayList ret = new ArrayList();
		for( int i = 0; i < List.Count; i++ )
		{
			MonsterInfo info = (MonsterInfo)List[i];
			MonsterData monster_data = MonsterTbl.Instance.GetData( info.type );
			if( Category == FusionMonsterGousei.eCategory.RarityC )
			{
				if( monster_data.Rarity == 0 )
				{
					ret.Add( info );
				}
			}
			else if( Category == FusionMonsterGousei.eCategory.RarityUC )
			{
				if( monster_data.Rarity == 1 )
				{
					ret.Add( info );
				}
			}
			else if( Category == FusionMonsterGousei.eCategory.RarityR )
			{
				if( monster_data.Rarity == 2 )
				{
					ret.Add( info );
				}
			}
			else if( Category == FusionMonsterGousei.eCategory.RaritySR )
			{
				if( monster_data.Rarity == 3 )
				{
					ret.Add( info );
				}
			}
			else if( Category == FusionMonsterGousei.eCategory.RarityL )
			{
				if( monster_data.Rarity == 4 )
				{
					ret.Add( info );
				}
			}
			else
			{
				ret.Add( info );
			}
		}
		return ret;
	}

	/// <summary>
	/// InfoList must not be null, since ToArrayList reads its Length.
	/// </summary>
	public static MonsterInfo[] CheckCategory( MonsterInfo[] InfoList, FusionMonsterGousei.eCategory Category )
	{
		ArrayList list = ToArrayList( InfoList );
		list = CheckCategory( list, Category );
		return ToMonsterInfoList( list );
	}
	
	// レベルからソート
	public static MonsterInfo[] SortByMonsterLevel( MonsterInfo[] InfoList )
	{
		ArrayList list = ToArrayList( InfoList );
		list = SortByMonsterLevel( list );
		return ToMonsterInfoList( list );
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
