// Stand-in for the Mobage platform SDK: the market the game is sold through. It answers the market that the
// environment variable MOBAGE_MARKET names (MOBAGE or GOOGLE_PLAY), by default the platform's own market,
// whose coins the game names. The bank answers unpaid on every market.
using System;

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
		MobageMarketCode.MarketCode market;
		return Enum.TryParse(Environment.GetEnvironmentVariable("MOBAGE_MARKET"), true, out market) ? (int)market : (int)MobageMarketCode.MarketCode.MOBAGE;
	}
}

namespace MobageUnity
{
	public static class CURRENCY_SUPPLY_CODE
	{
		public const int CURRENCY_SUPPLY_CODE_ANDROID_MARKET = (int)MobageMarketCode.MarketCode.GOOGLE_PLAY;
	}
}
