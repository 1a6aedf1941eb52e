/// <summary>
/// Plain data holders: an equip-change flag with item ids defaulting to -1, and two result records
/// carrying counts and storage size.
/// </summary>
public class EquipChangeData
{
	public bool		IsChange = false;
	public int		ItemID = -1;
	public int		UserItemID = -1;
}

public class EquipChangeReturnData
{
	public int[]	EquipChangeState;
	public int		ItemNum;        //既存装備数
	public int		StorageSize;	//保有コモンズ最大数
}

public class EquipRemoveReturnData
{
	public int		RemoveEquip;
	public int		ItemNum;        //既存装備数
	public int		StorageSize;	//保有コモンズ最大数
}
