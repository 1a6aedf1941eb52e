/// <summary>
/// Battle side numbers, as BattleChara.side gives them: the player is side 0.
/// </summary>
public static class eBattleSide
{
	public const int eBattleSide_Player	= (int)eFgt.P1;
	public const int Left				= (int)eFgt.P1;
}
