/// <summary>
/// Attack animation numbers; a skill's MotionNo (0 to 2) is added to MOTION_ATTACK_1.
/// </summary>
public static class eMonsterMotion
{
	public const int MOTION_ATTACK_1	= (int)eBuddyCharaAnim.Atk_0;
	public const int MOTION_ATTACK_2	= (int)eBuddyCharaAnim.Atk_1;
	public const int MOTION_ATTACK_3	= (int)eBuddyCharaAnim.Atk_2;
}
