/*
 * Swaps currency names in a display string for the ones used by the store the platform reports:
 * the ABC texts on the Android market code, and the MC text on any other code.
 */
using UnityEngine;

public class CoinTextConv
{
	public static string ConvertForPlatform(string in_Str)
	{
		string __result = in_Str;
		
		string __Bc = AllText.GetString(AllText.CommonSummonBC);
		string __Bc2 = AllText.GetString(AllText.CommonSummonBC2);
		string __Mc = AllText.GetString(AllText.CommonSummonMC);
		
		// Android
		if (MobagePlatform.getMarketCode() == MobageUnity.CURRENCY_SUPPLY_CODE.CURRENCY_SUPPLY_CODE_ANDROID_MARKET) {
			string __Abc = AllText.GetString(AllText.CommonSummonABC);
			string __Abc2 = AllText.GetString(AllText.CommonSummonABC2);
			
			// BC2 is replaced before BC so that, if the BC text is part of the BC2 text, BC2
			// occurrences still become ABC2 whole rather than being split by the BC replacement.
			__result = __result.Replace(__Bc2,__Abc2);
			__result = __result.Replace(__Bc,__Abc);
			__result = __result.Replace(__Mc,__Abc);
		}
		// Mobile
		else {
			__result = __result.Replace(__Bc,__Mc);
			__result = __result.Replace(__Bc2,__Mc);
		}
		return __result;
	}
}
