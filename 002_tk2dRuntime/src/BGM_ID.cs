/// <summary>
/// Bank numbers of the intro sound manager.
/// </summary>
public enum BGM_ID
{
	Main,
}
