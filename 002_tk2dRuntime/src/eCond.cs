/// <summary>
/// Condition numbers for BattleCharaCond.ChangeCond under the names BattleSubChara and the BD/BF
/// steps use; the values are eBattleCharaCond's.
/// </summary>
public static class eCond
{
	public const int NORMAL		= (int)eBattleCharaCond.Wait;
	public const int PARALISYS	= (int)eBattleCharaCond.Paralysis;
	public const int WIN		= (int)eBattleCharaCond.Win;
	public const int LOSE		= (int)eBattleCharaCond.Lose;
}
