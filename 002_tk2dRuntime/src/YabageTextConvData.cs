/*
 * Holds the replacement table that YabageTextConv reads, one before/after pair per row.
 */
using UnityEngine;

/// <summary>
/// 厳選されていないテキストデータを変換するデータ
/// </summary>
class YabageTextConvData
{
	public static string[,] s_ConvStrPair= new string[,]
		{
			{ "タッチして",	"押して"	},
			{ "Touch",		"Click"		},
			{ "タップ",		"クリック"	},
	};

}
