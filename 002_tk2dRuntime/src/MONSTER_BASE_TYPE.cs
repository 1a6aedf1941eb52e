/// <summary>
/// Monster base type numbers (MonsterData.BaseType) that the cut-in viewer places higher.
/// </summary>
public enum MONSTER_BASE_TYPE
{
	MBT_11	= 11,
	MBT_15	= 15,
}
