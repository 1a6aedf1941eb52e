// Stand-in for the Mobage platform SDK: sending a push notification to another user. Nothing is
// delivered here: the push is logged and the result comes back on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobageRemoteNotificationPayload
{
	public string message;
	public int badge;
	public string sound;
	public string collapseKey;
	public string style;
	public string iconUrl;
	public Dictionary<string, string> extras;
}

public class MobageRemoteNotificationResponse
{
}

public static class MobageSocialRemoteNotification
{
	public static void send(string recipientUserId, MobageRemoteNotificationPayload payload, Action<MobageRemoteNotificationResponse> onSuccess, Action<MobageError> onError)
	{
		EngineLoop.NextFrame(() => {
			long id;
			if (MobageAuth.CurrentUser == null) {
				if (onError != null) onError(new MobageError(401, "not signed in"));
				return;
			}
			if (!long.TryParse(recipientUserId, out id) || id <= 0) {
				if (onError != null) onError(new MobageError(400, "no such recipient: " + recipientUserId));
				return;
			}
			if (payload == null || string.IsNullOrEmpty(payload.message)) {
				if (onError != null) onError(new MobageError(400, "no message"));
				return;
			}
			Debug.Log("Mobage: push to " + recipientUserId + ": " + payload.message);
			if (onSuccess != null) onSuccess(new MobageRemoteNotificationResponse());
		});
	}
}
