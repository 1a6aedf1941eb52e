// Stand-in for the Mobage platform SDK: the people API (the signed-in user's profile and other users'
// profiles) and its callback types. Answers come on a later frame.
using System.Collections.Generic;
using UnityEngine;

public static class PeopleUserCallBackLib
{
	public delegate void OnSuccess(MobageUser user);
	public delegate void OnError(MobageError error);
}

public static class MobagePeople
{
	/// <summary>Hands back the signed-in user.</summary>
	public static void getCurrentUser(List<string> fields, PeopleUserCallBackLib.OnSuccess onSuccess, PeopleUserCallBackLib.OnError onError)
	{
		Debug.Log("Mobage: get current user " + FieldList(fields));
		EngineLoop.NextFrame(() => {
			MobageUser user = MobageAuth.CurrentUser;
			if (user == null) {
				if (onError != null) onError(new MobageError(401, "not signed in"));
				return;
			}
			if (onSuccess != null) onSuccess(user.Copy());
		});
	}

	/// <summary>Hands back a user by id; the only user this platform holds is the signed-in one.</summary>
	public static void getUser(string userId, List<string> fields, PeopleUserCallBackLib.OnSuccess onSuccess, PeopleUserCallBackLib.OnError onError)
	{
		Debug.Log("Mobage: get user " + userId + " " + FieldList(fields));
		EngineLoop.NextFrame(() => {
			MobageUser user = MobageAuth.CurrentUser;
			if (user == null) {
				if (onError != null) onError(new MobageError(401, "not signed in"));
				return;
			}
			if (user.id != userId) {
				if (onError != null) onError(new MobageError(404, "no user " + userId));
				return;
			}
			if (onSuccess != null) onSuccess(user.Copy());
		});
	}

	static string FieldList(List<string> fields)
	{
		return fields == null ? "[]" : "[" + string.Join(",", fields) + "]";
	}
}
