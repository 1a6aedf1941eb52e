using System;
using UnityEngine;
using Xunit;
using static GameTestKit;

[Collection("Game")]
public class MobageTests
{
	// The login job's Mobage step: the NickName state asks MobagePeople.getCurrentUser, and
	// MobageLogin.onGetCurrentUserComplete takes the signed-in user's nickname, gender and grade.
	[Fact]
	public void LoginNickNameStepTakesSignedInUser()
	{
		EngineLoop.Reset();
		SignIn(20000042, "Tester", 10);
		UserStatus.BeginEdit();
		UserStatus.systemInfo.Grade = -1;
		UserStatus.EndEdit();

		GameObject obj = new GameObject("MobageLogin");
		obj.SetActive(false);	// only the NickName step runs, not the whole state machine
		MobageLogin login = obj.AddComponent<MobageLogin>();
		Call(login, "InitState_NickName");
		Assert.Null(Get<string>(login, "m_NickName"));	// the answer comes on a later frame
		Assert.True(EngineLoop.RunUntil(() => Get<string>(login, "m_NickName") != null, 10));

		Assert.Equal("Tester", Get<string>(login, "m_NickName"));
		Assert.Equal("male", Get<string>(login, "m_Gender"));
		Assert.Equal(1, UserStatus.systemInfo.Grade);
	}

	// One shop purchase through MobagePurchase: the credentials come from the server and the platform,
	// then the bank's debit is not paid, so the purchase ends as BankCancel with the platform error 6.
	[Fact]
	public void ShopPurchaseEndsUnpaid()
	{
		ServerFixture.NewGlobals();
		SignIn(20000043, "Buyer", 10);

		GameObject obj = new GameObject("Shop");
		AppWebShop shop = obj.AddComponent<AppWebShop>();
		shop.RequestBuy(1, 1);
		Assert.True(EngineLoop.RunUntil(() => shop.IsDone(), 300));

		Assert.Equal(6, shop.errorCode);
		Assert.Equal(MobagePurchase.Error.BankCancel, Get<MobagePurchase.Error>(obj.GetComponent<MobagePurchase>(), "m_Error"));
	}
}
