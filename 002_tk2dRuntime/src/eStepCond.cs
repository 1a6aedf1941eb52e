/// <summary>
/// Condition numbers for BattleCharaCond.ChangeCond under the names the condition steps use; the
/// values are eBattleCharaCond's.
/// </summary>
public static class eStepCond
{
	/// <summary>
	/// Wait is the same number as eCond.NORMAL.
	/// </summary>
	public const int Wait						= (int)eBattleCharaCond.Wait;
	public const int Run0						= (int)eBattleCharaCond.MoveStart;
	public const int Walk						= (int)eBattleCharaCond.MoveStart;	// 移動開始は一つだけ
	public const int StepMove					= (int)eBattleCharaCond.Move;
	public const int StopMove					= (int)eBattleCharaCond.MoveEnd;
	public const int Dead						= (int)eBattleCharaCond.Dead;
	/// <summary>
	/// DeadEnd is the Lose condition, the same number as eCond.LOSE, so the step that ends a death
	/// leaves the character lost.
	/// </summary>
	public const int DeadEnd					= (int)eBattleCharaCond.Lose;
	public const int DirectAtkTimerStop_0		= (int)eBattleCharaCond.DirectAtk;
	/// <summary>
	/// Each thunder attack has two names: the timer-stopping ones use the EffYPref conditions and
	/// the others the plain ones, for the enemy and for the character itself alike.
	/// </summary>
	public const int ThunderAtkTimerStopEnemy	= (int)eBattleCharaCond.ThunderAtk_EffYPrefToEnemy;
	public const int ThunderAtkNoTimerStopEnemy	= (int)eBattleCharaCond.ThunderAtk_ToEnemy;
	public const int ThunderAtkTimerStopSelf	= (int)eBattleCharaCond.ThunderAtk_EffYPrefToSelf;
	public const int ThunderAtkNoTimerStopSelf	= (int)eBattleCharaCond.ThunderAtk_ToSelf;
}
