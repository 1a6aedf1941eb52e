/// <summary>
/// Skill effect numbers that BattleCharaTimer sets a fixed length for. No effect of this game's
/// skill table is one of them: they come after eSkillEffect.Max, so every timer of this game takes
/// its length from CalcTimerFrame.
/// </summary>
public class BattleDefine
{
	public static class SKILL_EFFECT_ID
	{
		public const int OUEN		= (int)eSkillEffect.Max + 1;	// 応援
		public const int STAT_UP	= (int)eSkillEffect.Max + 2;
		public const int STAT_DOWN	= (int)eSkillEffect.Max + 3;
	}

	public enum SKILL_OPT_BIT
	{
		EFFECT_FRAME,
	}
}
