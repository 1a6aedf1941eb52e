/*
 * Forwards dialog calls to AndroidDialog and translates its result into RESULT. Callers such as
 * StoreReviewPage poll GetResult every frame until it stops returning NONE.
 */
using UnityEngine;

public class SystemDialog
{
	public enum	RESULT
	{
		NONE = 0,
		OK,
		CANCEL
	};
	
	/// <summary>
	/// システムモジュールの初期化
	/// </summary>
	public static void	Initialize()
	{
		AndroidDialog.Initialize();
	}
	
	/// <summary>
	/// ダイアログ生成
	/// </summary>
	public static void Open(string title, string msg)
	{
		AndroidDialog.Open(title, msg);
	}

	/// <summary>
	/// キャンセルボタンを持つダイアログの生成
	/// </summary>
	public static void OpenCancelable(string title, string msg)
	{
		AndroidDialog.OpenCancelable(title, msg);
	}
	
	/// <summary>
	/// ダイアログの結果取得
	/// </summary>
	public static RESULT	GetResult()
	{
		RESULT result = RESULT.NONE;
		
		// Any AndroidDialog value not listed here keeps the NONE default.
		switch( AndroidDialog.GetResult() ) {
		case AndroidDialog.Result.NONE:
			result = RESULT.NONE;
			break;

		case AndroidDialog.Result.CANCEL:
			result = RESULT.CANCEL;
			break;

		case AndroidDialog.Result.OK:
			result = RESULT.OK;
			break;
		}
		
		return result;
	}
}
