// Stand-in for the Mobage platform SDK: sign-in and the OAuth authorisation step of a purchase.
// Sign-in answers with one local user whose id and nickname come from the environment variables
// MOBAGE_USER_ID (a positive number) and MOBAGE_NICKNAME, or from the defaults below; every answer
// comes on a later frame, as the SDK's would.
using System;
using UnityEngine;

public static class MobageAuth
{
	const string DEFAULT_USER_ID = "10000001";
	const string DEFAULT_NICKNAME = "player";

	static MobageUser s_User;

	/// <summary>The signed-in user, or null before sign-in and after sign-out.</summary>
	internal static MobageUser CurrentUser { get { return s_User; } }

	/// <summary>Signs the local user in.</summary>
	public static void login(Action<MobageUser> onComplete, Action<MobageError> onError)
	{
		string id = Setting("MOBAGE_USER_ID", DEFAULT_USER_ID);
		string nickname = Setting("MOBAGE_NICKNAME", DEFAULT_NICKNAME);
		Debug.Log("Mobage: sign-in as " + id + " (" + nickname + ")");
		EngineLoop.NextFrame(() => {
			int number;
			if (!int.TryParse(id, out number) || number <= 0) {
				s_User = null;
				if (onError != null) onError(new MobageError(400, "MOBAGE_USER_ID is not a positive number: " + id));
				return;
			}
			s_User = new MobageUser {
				id = number.ToString(),
				displayName = nickname,
				nickname = nickname,
				gender = "male",
				grade = 1,
				hasApp = true,
			};
			if (onComplete != null) onComplete(s_User.Copy());
		});
	}

	/// <summary>Signs the user out.</summary>
	public static void logout(Action onComplete)
	{
		Debug.Log("Mobage: sign-out");
		EngineLoop.NextFrame(() => {
			s_User = null;
			if (onComplete != null) onComplete();
		});
	}

	/// <summary>The platform's authorisation screen for a temporary OAuth token: the signed-in user
	/// grants it and the verifier comes back.</summary>
	public static void authorizeToken(string token, Action<string> onComplete, Action<MobageError> onError)
	{
		Debug.Log("Mobage: authorise token " + token);
		EngineLoop.NextFrame(() => {
			if (s_User == null) {
				if (onError != null) onError(new MobageError(401, "not signed in"));
				return;
			}
			if (string.IsNullOrEmpty(token)) {
				if (onError != null) onError(new MobageError(400, "no token to authorise"));
				return;
			}
			if (onComplete != null) onComplete(Guid.NewGuid().ToString("N"));
		});
	}

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value.Trim();
	}
}
