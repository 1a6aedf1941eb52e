/// <summary>
/// BattleChara.ControlType numbers; the values are eBattleCharaControl's.
/// </summary>
public static class eBattleCharaControlType
{
	public const int ePlayer = (int)eBattleCharaControl.PC;
}
