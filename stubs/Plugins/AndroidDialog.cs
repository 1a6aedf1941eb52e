// Stand-in for the native device dialog plugin (AndroidDialog). The dialog is logged; its result is
// the button the host pressed (EngineLoop.Press "OK", or "CANCEL" on a cancelable dialog), taken
// while the dialog is open, or the code the native side sent through SetResult. The result stays
// until the next dialog opens.
using System;
using UnityEngine;

public static class AndroidDialog
{
	public enum Result
	{
		NONE,
		OK,
		CANCEL,
	}

	static bool s_Open;
	static bool s_Cancelable;
	static Result s_Result = Result.NONE;

	public static void Initialize()
	{
		s_Open = false;
		s_Cancelable = false;
		s_Result = Result.NONE;
	}

	public static void Open(string title, string message)
	{
		Show(title, message, false);
	}

	public static void OpenCancelable(string title, string message)
	{
		Show(title, message, true);
	}

	public static Result GetResult()
	{
		if (s_Open) {
			if (EngineLoop.TakePress("OK")) {
				Close(Result.OK);
			}
			else if (s_Cancelable && EngineLoop.TakePress("CANCEL")) {
				Close(Result.CANCEL);
			}
		}
		return s_Result;
	}

	/// <summary>The native side's answer: "OK" or "CANCEL".</summary>
	public static void SetResult(string code)
	{
		Result result;
		if (code != null && Enum.TryParse(code.Trim(), true, out result) && Enum.IsDefined(typeof(Result), result) && result != Result.NONE) {
			Close(result);
		}
	}

	static void Show(string title, string message, bool cancelable)
	{
		s_Open = true;
		s_Cancelable = cancelable;
		s_Result = Result.NONE;
		Debug.Log("Dialog: [" + title + "] " + message + (cancelable ? "  (OK / CANCEL)" : "  (OK)"));
	}

	static void Close(Result result)
	{
		s_Open = false;
		s_Result = result;
		Debug.Log("Dialog: " + result);
	}
}
