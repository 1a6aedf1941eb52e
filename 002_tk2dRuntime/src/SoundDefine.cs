/// <summary>
/// Sound numbers of the summon sound manager's bank 0; BGM is the looping one MonsterSlotMain plays.
/// </summary>
public class SoundDefine
{
	public enum eVolumeType
	{
		BGM	= 1,
	}
}
