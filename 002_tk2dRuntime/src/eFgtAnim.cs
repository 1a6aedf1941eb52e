/// <summary>
/// Animation numbers for BattleChara.PlayAnim, which indexes BuddyChara's animation list; the
/// values are eBuddyCharaAnim's.
/// </summary>
public static class eFgtAnim
{
	public const int FGT_ANIM_WAIT		= (int)eBuddyCharaAnim.Wait;
	public const int FGT_ANIM_PARALYSIS	= (int)eBuddyCharaAnim.BadWait;
	public const int FGT_ANIM_WALK		= (int)eBuddyCharaAnim.Run;			// an0100_xx_move
	public const int FGT_ANIM_RUN_STOP	= (int)eBuddyCharaAnim.Break;		// an0101_xx_stop
	public const int FGT_ANIM_HITDMG	= (int)eBuddyCharaAnim.Dmg;
	public const int FGT_ANIM_DEAD		= (int)eBuddyCharaAnim.Dead;
	public const int FGT_ANIM_SINKING	= (int)eBuddyCharaAnim.DeadGnd;
	public const int FGT_ANIM_TRUN_B	= (int)eBuddyCharaAnim.LeftTurn;
	public const int FGT_ANIM_TRUN_F	= (int)eBuddyCharaAnim.RightTurn;
}
