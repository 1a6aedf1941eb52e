/// <summary>
/// Gift type numbers (PresentData.type); the values are PresentData.Type's.
/// </summary>
public class PresentWindow
{
	public static class eType
	{
		public const int ITEM		= (int)PresentData.Type.Item;
		public const int GOLD		= (int)PresentData.Type.Money;
		public const int MONSTER	= (int)PresentData.Type.Monster;
		public const int SUMMON		= (int)PresentData.Type.SummonPoint;
	}
}
