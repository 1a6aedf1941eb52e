/*
 * Applies every before/after pair of YabageTextConvData, in table order, to the first text of a
 * string array or to each string in the first inner array of a jagged one.
 */
using UnityEngine;

public class YabageTextConv
{
	public static string GetString (string[] in_Str)
	{
		return ConvText( in_Str[0] );
	}
	
	public static string[] GetString (string[][] in_Str)
	{
		// The inner array is not copied, so converted strings are written back into the caller's
		// array, and a second call converts the already converted text again.
		string[] __Result = in_Str[0];
		
		for (int i = 0; i < __Result.Length; i++) {
			__Result[i] = ConvText( __Result[i] );
		}
		return __Result;
	}
	
	private static string ConvText(string ori)
	{
		string __newStr = ori.Clone().ToString();
		
		// Each pair works on the previous result: "タップして" passes row one unchanged and becomes
		// "クリックして" at row three.
		for (int i = 0, __Max = YabageTextConvData.s_ConvStrPair.GetLength( 0 ); i < __Max; i++) {
			__newStr = __newStr.Replace( YabageTextConvData.s_ConvStrPair[i,(int)Def.YABABE_TEXT_CONVERT.BEFORE],
				YabageTextConvData.s_ConvStrPair[i,(int)Def.YABABE_TEXT_CONVERT.AFTER]);
		}
		return __newStr;
	}
}
