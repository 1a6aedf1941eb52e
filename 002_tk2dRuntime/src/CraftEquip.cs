/// <summary>
/// Plain data types for crafting. CraftInfo groups the equipment slots, ID lists, timer data, jewel
/// count, material rates and message that AppWebCraft parses from one reply, while
/// AddMaterialResult and CraftTimeData arrive from their own requests. CraftTimeData turns its
/// integer Enable and Complete fields into booleans and can build a countdown from them.
/// </summary>
public class CraftEquip
{
	public int UserID;
	public int EquipArea;

	public int ItemID;

	public int Mat1;
	public int Mat2;
	public int Mat3;
	
	public int SplItemNum1;
	public int SplItemNum2;
	public int SplItemNum3;
	public int SplItemNum4;
	public int SplItemNum5;
	
	public int SplMonsterNum1;
	public int SplMonsterNum2;
	public int SplMonsterNum3;
	public int SplMonsterNum4;
	public int SplMonsterNum5;
}

public class AddMaterialResult
{
	public int Result;
	public int ID;
	public int isItem;
	public int AddNum;
}

public class CraftTimeData
{
	public int		UserID;
	public int		ItemID;
	public int		Enable;
	public int		StartTime;
	public int		EndTime;
	public int		Complete;
	
	public CountDownTimer	CountTimer;
	public int				RemainingTime;
	
	public int ForceCompleteCost;
	public string ForceCompleteItemCode;
	
	public bool isEnable
	{
		get{ return ( Enable == 0 ) ? false : true; }
	}
	
	public bool isComplete
	{
		get{ return ( Complete == 0 ) ? false : true; }
	}
	
	/// <summary>
	/// Does nothing when disabled, leaving CountTimer as it was; a completed craft gets a zero
	/// countdown, and any other craft counts down from RemainingTime.
	/// </summary>
	public void CreateTimer()
	{
		if( isEnable == false )
		{
			return;
		}
		CountTimer = new CountDownTimer();
		if( isComplete == true )
		{
			CountTimer.SetTimer( 0 );
		}else{
			CountTimer.SetTimer( RemainingTime );
		}
	}
}

public class CraftMaterialCalcData
{
	public int		ID;
	public double	RateLeaf;
	public double	RateLeather;
	public double	RateStone;
	public double	RateMonster;
	
	public int		MonsterMat_C;
	public int		MonsterMat_UC;
	public int		MonsterMat_R;
	public int		MonsterMat_SR;
	public int		MonsterMat_L;
	public double	MonsterCalcVal1;
	public double	MonsterCalcVal2;
	public double	MonsterCalcVal3;
}

public class CraftInfo
{
	public CraftEquip[]			Equip;
	public int[]				DoneList;
	public int[]				ItemIDList;
	public CraftTimeData		TimeData;
	public int					Jewelry;
	public CraftMaterialCalcData	MaterialCalcData;
	public string				DwarfMsg;
	
}
