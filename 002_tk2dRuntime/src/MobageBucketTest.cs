/*
 * Maps a fixed bucket id to a test pattern and incentive flags for A/B testing. ALL_PATTERN
 * numbers the buckets 0 to 6. GetPattern folds them into patterns A to D, and the incentive checks
 * select C2 and C4 for items, C3 and C4 for coins. With s_BucketID at 4 (C2), the pattern is C, an
 * item incentive exists, and no coin incentive does.
 */
using UnityEngine;


public class MobageBucketTest 
{
	public enum PATTERN
	{
		A = 0,
		B,
		C,
		D,
	}
	
	private static int s_BucketID = 4;

	private static bool s_EnableTest = false;
	
	enum ALL_PATTERN
	{
		A1 = 0,
		B1,
		C1,
		D1,
		
		C2,
		C3,
		C4,
		
		MAX
	}
	
	//--------------------------------------------------
	// Property
	//--------------------------------------------------
	public static bool CheckEnableTest()
	{
		return s_EnableTest;
	}
	
	public static int GetBucketID()
	{
		return s_BucketID;
	}
	
	public static PATTERN GetPattern()
	{
		int bucket = GetBucketID();
		PATTERN pattern = PATTERN.A;
		
		// An id outside ALL_PATTERN falls through every case and returns PATTERN.A.
		switch( bucket )
		{
		case (int)ALL_PATTERN.A1:
			pattern = PATTERN.A;
			break;
		
		case (int)ALL_PATTERN.B1:
			pattern = PATTERN.B;
			break;
		
		case (int)ALL_PATTERN.C1:
		case (int)ALL_PATTERN.C2:
		case (int)ALL_PATTERN.C3:
		case (int)ALL_PATTERN.C4:
			pattern = PATTERN.C;
			break;
		
		case (int)ALL_PATTERN.D1:
			pattern = PATTERN.D;
			break;
		}
		return pattern;
	}
	
	public static bool ExistItemIncentive()
	{
		int bucket = GetBucketID();
		bool exist = false;
		
		switch( bucket )
		{
		case (int)ALL_PATTERN.C2:
		case (int)ALL_PATTERN.C4:
			exist = true;
			break;
		}
		return exist;
	}
	
	public static bool ExistCoinIncentive()
	{
		int bucket = GetBucketID();
		bool exist = false;
		
		switch( bucket )
		{
		case (int)ALL_PATTERN.C3:
		case (int)ALL_PATTERN.C4:
			exist = true;
			break;
		}
		return exist;
	}

}
