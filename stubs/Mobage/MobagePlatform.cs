// Stand-in for the Mobage platform SDK: the market the game is sold through. This build is not sold
// through the Android market: it answers the platform's own market, whose coins the game names.

public static class MobageMarketCode
{
	public enum MarketCode
	{
		MOBAGE = 0,
		GOOGLE_PLAY = 1,
	}
}

public static class MobagePlatform
{
	public static int getMarketCode()
	{
		return (int)MobageMarketCode.MarketCode.MOBAGE;
	}
}

namespace MobageUnity
{
	public static class CURRENCY_SUPPLY_CODE
	{
		public const int CURRENCY_SUPPLY_CODE_ANDROID_MARKET = (int)MobageMarketCode.MarketCode.GOOGLE_PLAY;
	}
}
