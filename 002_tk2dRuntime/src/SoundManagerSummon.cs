/// <summary>
/// Bank and sound numbers of the summon sound manager (Sound/Summon/SoundManagerSummon.asb), as
/// MonsterSlotMain plays them.
/// </summary>
public class SoundManagerSummon
{
	public enum SE_ID
	{
		SE_SUMMON_SHOOT		= 0,	// バンク番号
		SE_EGG_SHOOT		= 0,
		SE_MAXLV_SHOOT		= 3,
		SE_GET_NORMAL		= 4,
		SE_GET_RARE			= 2,
		SE_GET_ULTRARARE	= 5,
	}
}
