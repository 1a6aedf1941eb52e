/// <summary>
/// Monster rarity numbers (MonsterData.Rarity), in the order of ePassiveAdvSkillOpt's
/// FusionExpRarity slots.
/// </summary>
public class CraftManager
{
	public enum eRarityType
	{
		C,
		UC,
		R,
		SR,
		L,
	}
}
