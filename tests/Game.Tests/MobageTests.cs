using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MobageTests
{
	static T Field<T>(object obj, string name)
	{
		return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
	}

	// The platform signs in the user named by MOBAGE_USER_ID/MOBAGE_NICKNAME, as the login scene does.
	static void SignIn(string id, string nickname)
	{
		Environment.SetEnvironmentVariable("MOBAGE_USER_ID", id);
		Environment.SetEnvironmentVariable("MOBAGE_NICKNAME", nickname);
		try
		{
			PlatformAccountManager.PlatformInitialize();
			PlatformAccountManager.Initialize();
			PlatformAccountManager.PauseLoginDlg(false);
			Assert.True(EngineLoop.RunUntil(() => PlatformAccountManager.GetPlatformID() == int.Parse(id), 10));
		}
		finally
		{
			Environment.SetEnvironmentVariable("MOBAGE_USER_ID", null);
			Environment.SetEnvironmentVariable("MOBAGE_NICKNAME", null);
		}
	}

	// The login job's Mobage step: the NickName state asks MobagePeople.getCurrentUser, and
	// MobageLogin.onGetCurrentUserComplete takes the signed-in user's nickname, gender and grade.
	[Fact]
	public void LoginNickNameStepTakesSignedInUser()
	{
		EngineLoop.Reset();
		SignIn("20000042", "Tester");
		UserStatus.BeginEdit();
		UserStatus.systemInfo.Grade = -1;
		UserStatus.EndEdit();

		GameObject obj = new GameObject("MobageLogin");
		obj.SetActive(false);	// only the NickName step runs, not the whole state machine
		MobageLogin login = obj.AddComponent<MobageLogin>();
		typeof(MobageLogin).GetMethod("InitState_NickName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(login, null);
		Assert.Null(Field<string>(login, "m_NickName"));	// the answer comes on a later frame
		Assert.True(EngineLoop.RunUntil(() => Field<string>(login, "m_NickName") != null, 10));

		Assert.Equal("Tester", Field<string>(login, "m_NickName"));
		Assert.Equal("male", Field<string>(login, "m_Gender"));
		Assert.Equal(1, UserStatus.systemInfo.Grade);
	}

	// One shop purchase through MobagePurchase: the credentials come from the server and the platform,
	// then the bank's debit is not paid, so the purchase ends as BankCancel with the platform error 6.
	[Fact]
	public void ShopPurchaseEndsUnpaid()
	{
		ServerFixture.NewGlobals();
		SignIn("20000043", "Buyer");

		GameObject obj = new GameObject("Shop");
		AppWebShop shop = obj.AddComponent<AppWebShop>();
		shop.RequestBuy(1, 1);
		Assert.True(EngineLoop.RunUntil(() => shop.IsDone(), 300));

		Assert.Equal(6, shop.errorCode);
		Assert.Equal(MobagePurchase.Error.BankCancel, Field<MobagePurchase.Error>(obj.GetComponent<MobagePurchase>(), "m_Error"));
	}
}
