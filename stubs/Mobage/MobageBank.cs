// Stand-in for the Mobage platform SDK: the bank (debit transactions, the coin balance, the balance
// button). Billing stays in force: no payment is ever made, so a debit is cancelled, an unknown
// transaction cannot be opened and the balance is 0. Only a test's own call to
// MobageBankStandIn.TestPaid makes the debit go through. Answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The stand-in's one switch for tests; nothing in the game or the host sets it.</summary>
public static class MobageBankStandIn
{
	/// <summary>When true, the bank takes the payment of a debit (tests only; false by default).</summary>
	public static bool TestPaid { get; set; }
}

public class MobageItemData
{
	public string id;
	public string name;
	public string description;
	public string imageUrl;
	public int price;
}

public class MobageBillingItem
{
	public MobageItemData item;
	public int quantity;
}

public class MobageTransaction
{
	public string id;

	public override string ToString()
	{
		return "MobageTransaction " + id;
	}
}

public static class MobageBankDebit
{
	static int s_LastId;
	static readonly Dictionary<string, MobageTransaction> s_Paid = new Dictionary<string, MobageTransaction>();

	/// <summary>The debit screen for the items: the user does not pay, so it ends cancelled.</summary>
	public static void createTransaction(List<MobageBillingItem> items, string comment, Action<MobageTransaction> onComplete, Action<MobageError> onError, Action onCancel)
	{
		Debug.Log("Mobage: bank debit " + Describe(items) + " (" + comment + ")");
		EngineLoop.NextFrame(() => {
			if (MobageAuth.CurrentUser == null) {
				if (onError != null) onError(new MobageError(401, "not signed in"));
				return;
			}
			if (items == null || items.Count == 0 || items.Exists(i => i == null || i.item == null || string.IsNullOrEmpty(i.item.id) || i.quantity <= 0)) {
				if (onError != null) onError(new MobageError(400, "no valid item to debit"));
				return;
			}
			if (!MobageBankStandIn.TestPaid) {
				Debug.Log("Mobage: bank debit not paid (cancelled)");
				if (onCancel != null) onCancel();
				return;
			}
			MobageTransaction transaction = new MobageTransaction { id = "T" + (++s_LastId).ToString("D8") };
			s_Paid[transaction.id] = transaction;
			if (onComplete != null) onComplete(transaction);
		});
	}

	/// <summary>Opens a transaction by id: only a paid one exists.</summary>
	public static void openTransaction(string transactionId, Action<MobageTransaction> onComplete, Action<MobageError> onError)
	{
		Debug.Log("Mobage: bank open transaction " + transactionId);
		EngineLoop.NextFrame(() => {
			MobageTransaction transaction;
			if (transactionId == null || !s_Paid.TryGetValue(transactionId, out transaction)) {
				if (onError != null) onError(new MobageError(404, "no paid transaction " + transactionId));
				return;
			}
			if (onComplete != null) onComplete(transaction);
		});
	}

	static string Describe(List<MobageBillingItem> items)
	{
		if (items == null) return "[]";
		return "[" + string.Join(",", items.ConvertAll(i => i == null || i.item == null ? "?" : i.item.id + " x" + i.quantity)) + "]";
	}
}

/// <summary>The platform's own balance button; this stand-in draws none.</summary>
public static class MobageBalanceButton
{
	public static bool BalanceButtonStatus;
}

namespace Mobage.Bank
{
	public static class Account
	{
		/// <summary>The user's coin balance: nothing is ever paid in, so it is 0.</summary>
		public static void GetBalance(Action<int> onSuccess, Action<MobageError> onError)
		{
			Debug.Log("Mobage: bank balance");
			EngineLoop.NextFrame(() => {
				if (MobageAuth.CurrentUser == null) {
					if (onError != null) onError(new MobageError(401, "not signed in"));
					return;
				}
				if (onSuccess != null) onSuccess(0);
			});
		}
	}
}
