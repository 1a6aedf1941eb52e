/// <summary>
/// Home assignment direction sent with Storage/ChangeHomeAsign; also the index of the result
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
