/// <summary>
/// Bundles an event battle's base settings, its per-user unique state and its entry list. It also
/// holds the retry flag and the damage-up rates.
/// </summary>
public class EventBattleData
{
	// Unique.State の値 (EventBattleUniqueData.eState)
	public static class eState
	{
		/// <summary>
		/// Mirrors the EventBattleUniqueData.eState numbers as int constants, so they can be
		/// compared with Unique.State directly.
		/// </summary>
		public const int Battle	= (int)EventBattleUniqueData.eState.Battle;
		public const int Win	= (int)EventBattleUniqueData.eState.Win;
		public const int Result	= (int)EventBattleUniqueData.eState.Lose;	// ボスが去った
	}

	public EventBattleBaseData		Base;
	public EventBattleUniqueData	Unique;
	public EventBattleEntryData[]	Entry;
	public int						isRetryOK;
	public int						fullPowerDmgUpRate;
	public int						dmgUpRate = 100; // % 初期値は必ず100
}
