// Stand-in for the Mobage platform SDK: the platform screens the game opens (the friend inviter, the
// coin shop, the documents, the community button). There is no platform screen here: each call
// logs what would open, and the screen is dismissed on a later frame with nothing chosen or bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerInviterCallBackLib
{
	public delegate void onInviteSent(List<string> userIds);
	public delegate void onDismiss();
}

public static class DialogCompleteCallBackLib
{
	public delegate void onDismiss();
}

public enum MobageDocument
{
	Terms,
	LightChargeRuleUrl,
}

public static class MobageService
{
	/// <summary>The friend inviter: nobody is picked, so it is dismissed.</summary>
	public static void openPlayerInviter(string message, List<string> recipients, PlayerInviterCallBackLib.onInviteSent onInviteSent, PlayerInviterCallBackLib.onDismiss onDismiss)
	{
		Debug.Log("Mobage: player inviter opened");
		EngineLoop.NextFrame(() => {
			Debug.Log("Mobage: player inviter dismissed");
			if (onDismiss != null) onDismiss();
		});
	}

	/// <summary>The coin shop: nothing is bought, so it is dismissed.</summary>
	public static void showBankUI(Action onDismiss)
	{
		Debug.Log("Mobage: bank UI opened");
		EngineLoop.NextFrame(() => {
			Debug.Log("Mobage: bank UI dismissed");
			if (onDismiss != null) onDismiss();
		});
	}
}

public static class MobageJPService
{
	/// <summary>A platform document by page number.</summary>
	public static void openDocument(int page, DialogCompleteCallBackLib.onDismiss onDismiss)
	{
		Show("document page " + page, onDismiss);
	}

	public static void openDocument(MobageDocument document, DialogCompleteCallBackLib.onDismiss onDismiss)
	{
		Show("document " + document, onDismiss);
	}

	public static void hideCommunityButton()
	{
		Debug.Log("Mobage: community button hidden");
	}

	static void Show(string what, DialogCompleteCallBackLib.onDismiss onDismiss)
	{
		Debug.Log("Mobage: " + what + " opened");
		EngineLoop.NextFrame(() => {
			Debug.Log("Mobage: " + what + " dismissed");
			if (onDismiss != null) onDismiss();
		});
	}
}
