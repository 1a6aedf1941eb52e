/// <summary>
/// Animation numbers for BattleChara.PlayAnim under the names BattleSubChara and the BD/BF steps
/// use; the values are eBuddyCharaAnim's.
/// </summary>
public static class E_ANIM
{
	public const int NORMAL		= (int)eBuddyCharaAnim.Wait;
	public const int DAMAGE		= (int)eBuddyCharaAnim.BadWait;
	public const int SEQ3		= (int)eBuddyCharaAnim.Break;
	public const int DEATH		= (int)eBuddyCharaAnim.Dead;
	public const int DEAD_LOOP	= (int)eBuddyCharaAnim.DeadGnd;
}
