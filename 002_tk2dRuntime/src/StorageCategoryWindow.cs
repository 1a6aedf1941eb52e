/// <summary>
/// Home assignment direction sent to Game2/UserOwnMonster/ChangeHomeAsign.php (AppWebUserOwnMonster); also the index of the result
/// message in StorageHomeAsign (0 remove, 1 assign).
/// </summary>
public class StorageCategoryWindow
{
	public enum eInOut
	{
		Out,
		In,
	}
}
