/// <summary>
/// Bank numbers of the storage sound manager (Sound/Storage/SoundManagerStorage.asb), as
/// StorageRoot plays them.
/// </summary>
public class SoundManagerStorage
{
	public enum SE_ID
	{
		BGM_STORAGE_MAIN	= 0,
	}
}
