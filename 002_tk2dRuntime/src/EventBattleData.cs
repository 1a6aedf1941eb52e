public class EventBattleData
{
	public EventBattleBaseData		Base;
	public EventBattleUniqueData	Unique;
	public EventBattleEntryData[]	Entry;
	public int						isRetryOK;
	public int						fullPowerDmgUpRate;
	/// <summary>
	/// Percent: 100 means no damage bonus, so the default must stay 100 and not 0.
	/// </summary>
	public int						dmgUpRate = 100; // % 初期値は必ず100
}
