/// <summary>
/// Column numbers of YabageTextConvData.s_ConvStrPair.
/// </summary>
public class Def
{
	public enum YABABE_TEXT_CONVERT
	{
		BEFORE,
		AFTER,
	}
}
