/// <summary>
/// BattleChara.ControlType numbers; the values are eBattleCharaControl's.
/// </summary>
public static class eControlType
{
	public const int TYPE_WALK = (int)eBattleCharaControl.NPC;
}
