/// <summary>
/// Quest type numbers (QuestDataTbl.GetQuestType); the values are QuestData.eType's.
/// </summary>
public static class eQuestType
{
	public const int SP = (int)QuestData.eType.SP;
}
