using UnityEngine;

/// <summary>
/// 端末設定の言語を保持
/// </summary>
public class LanguageSetting
{
	/// <summary>
	/// 外部の指定言語を反映
	/// </summary>
	public static void RefreshLanguage()
	{
		string __testLang = "";

		// The enum name of the device's system language is compared as a string.
		__testLang = Application.systemLanguage.ToString();
		
		switch( __testLang )
		{
			case "Japanese":
				s_Language = Language.Japanese;
				break;
			case "English":
				s_Language = Language.English;
				break;
			// Any language other than Japanese or English falls back to English.
			default:
				s_Language = Language.English;
				break;
		}
	}
	
    public enum Language {
		Japanese = 0	,
		English			,

		/// <summary>
		/// Count of languages, not a selectable value.
		/// </summary>
		Num				,
	}
	
	/// <summary>
	/// Stays Japanese until RefreshLanguage runs.
	/// </summary>
	private static Language s_Language = Language.Japanese;
	
	/// <summary>
	/// 現在の言語コードを取得(迅速な判定が必要な時用)
	/// </summary>
	/// <returns>言語コード</returns>
	public static int GetLanguage()
	{
		// Returns 0 for Japanese and 1 for English.
		return (int)s_Language;
	}
	
	/// <summary>
	/// 言語指定の判定
	/// </summary>
	/// <returns><c>true</c>, if language was checked, <c>false</c> otherwise.</returns>
	/// <param name="lang">判定する言語</param>
	public static bool CheckLanguage( Language lang )
	{
		return s_Language == lang;
	}
}
