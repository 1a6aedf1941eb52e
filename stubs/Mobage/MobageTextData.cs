// Stand-in for the Mobage platform SDK: text data (the entries of a bulletin board group) and the
// profanity check. The platform keeps the posted entries where the game server reads them back for
// the board: here that is the game server stand-in on localhost (TEXTDATA_STORE below), which lists
// them through Mobage/textdata_get_ownerid.php. Answers come on a later frame. The profanity check
// refuses a text holding one of the words in the environment variable MOBAGE_NG_WORDS
// (comma-separated; none by default).
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobageText
{
	public string groupName;
	public string parentId;
	public string writerId;
	public string ownerId;
	public string data;
}

public static class MobageJPTextData
{
	const string TEXTDATA_STORE = "http://localhost/appli/bm/php/Game2/Mobage/textdata_create_entry.php";

	/// <summary>Posts an entry to a group; the kept entry is handed back.</summary>
	public static void createEntry(string groupName, MobageText entry, Action<MobageText> onSuccess, Action<MobageError> onError)
	{
		if (MobageAuth.CurrentUser == null || string.IsNullOrEmpty(groupName) || entry == null || string.IsNullOrEmpty(entry.data)) {
			MobageError error = MobageAuth.CurrentUser == null ? new MobageError(401, "not signed in") : new MobageError(400, "no group or no text");
			EngineLoop.NextFrame(() => { if (onError != null) onError(error); });
			return;
		}
		MobageText kept = new MobageText {
			groupName = groupName,
			parentId = entry.parentId,
			writerId = entry.writerId,
			ownerId = entry.ownerId,
			data = entry.data,
		};
		WWWForm form = new WWWForm();
		form.AddField("group", kept.groupName);
		form.AddField("parent_id", kept.parentId);
		form.AddField("owner_id", kept.ownerId);
		form.AddField("writer_id", kept.writerId);
		form.AddField("data", kept.data);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/x-www-form-urlencoded";
		WWW www = new WWW(TEXTDATA_STORE, form.data, headers);
		Debug.Log("Mobage: text data '" + groupName + "' post by " + kept.writerId + " to " + kept.ownerId + ": " + kept.data);
		WhenDone(www, () => {
			if (www.error != null || www.text.Trim() != "ok") {
				if (onError != null) onError(new MobageError(500, "text data not kept: " + (www.error ?? www.text)));
				return;
			}
			if (onSuccess != null) onSuccess(kept);
		});
	}

	static void WhenDone(WWW www, Action done)
	{
		EngineLoop.NextFrame(() => {
			if (www.isDone) done();
			else WhenDone(www, done);
		});
	}
}

public static class MobageProfanity
{
	/// <summary>Answers true when the text may be posted.</summary>
	public static void checkProfanity(string text, Action<bool> onSuccess, Action<MobageError> onError)
	{
		EngineLoop.NextFrame(() => {
			if (text == null) {
				if (onError != null) onError(new MobageError(400, "no text"));
				return;
			}
			bool ok = true;
			string words = Environment.GetEnvironmentVariable("MOBAGE_NG_WORDS");
			if (!string.IsNullOrEmpty(words)) {
				foreach (string word in words.Split(',')) {
					string w = word.Trim();
					if (w.Length > 0 && text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0) {
						ok = false;
						break;
					}
				}
			}
			Debug.Log("Mobage: profanity check " + (ok ? "passed" : "refused") + ": " + text);
			if (onSuccess != null) onSuccess(ok);
		});
	}
}
