/*
 * Provides static calls around Mobage text data for a message board in the "bbs" group: reading
 * entries through a game-server script, writing entries, a profanity check and a blacklist check.
 * Each kind of operation keeps a single pending request in a static field, together with the
 * caller's callback. A new call of the same kind replaces the old request. Results from Mobage or
 * the server come back to private handlers, which check for a pending request, open an error
 * dialog on failure and pass the outcome to the caller. CancelRequest clears every pending
 * request, so late results are ignored.
 */
using UnityEngine;
using System;

/*
 * Mobageメッセージ機構
 * TextDataをラップして、リモートにてテキストの表示・書き込みが行えるようにしています
 */
public class MobageMessageBox : MonoBehaviour {

	private const string grp_name = "bbs";
	public delegate void CallbackGetEntriesEnd(Data data);
	public delegate void CallbackCreateEntryEnd(bool success);
	public delegate void CallbackMessageProfanity(bool ok);
	public delegate void CallbackBlackList(bool ok);

	/// <summary>
	/// One board entry as handed to callers.
	/// </summary>
	public class Message
	{
		public int user_id;
        public int platform_id;
        public bool isFriend;		// フレンド
		public string user_name;
		public string text;
		/// <summary>
		/// Filled from DLData.ud.
		/// </summary>
		public string tt;
	}

	public class Data
	{
		public int owner_id;
		public Message[] msg;
	}

	/// <summary>
	/// Shape of each JSON array element returned by textdata_get_ownerid.php; LitJson maps the
	/// fields by name, and the -1 defaults remain when a field is absent.
	/// </summary>
	private class DLData
	{
		public string text;
		public int writerId = -1;
        /// <summary>
        /// ConvDLData maps any value other than 0, including the default -1, to isFriend true.
        /// </summary>
        public int isfriend = -1;
		public string writerName;
		public string ud;
	}

	private class RequestGetEntries
	{
		public int owner_id;
		public int num;
		public MobageMessageBox.CallbackGetEntriesEnd onGetEntriesEnd;
        public int wait_cnt;		// 0になったらタイムアウト
    }

	private class RequestCreateEntry
	{
		public int owner_id;
		public int user_id;
		public MobageMessageBox.CallbackCreateEntryEnd onCreateEntryEnd;
        public int wait_cnt;		// 0になったらタイムアウト
	}

	private class RequestProfanity
	{
		public string msg;
		public MobageMessageBox.CallbackMessageProfanity onMessageProfanityEnd;
        public int wait_cnt;		// 0になったらタイムアウト
	}

	private class RequestBlackList
	{
		public int target_user_id;
		public MobageMessageBox.CallbackBlackList onBlackListEnd;
	}

	/// <summary>
	/// JSON body of a RESTful profanity result; only valid is read.
	/// </summary>
	private class RestfulResult
	{
		public bool valid;
	}
	
	/// <summary>
	/// s_Obj is created once and never destroyed here; each GetEntries call adds a new AppWeb
	/// component to it.
	/// </summary>
	static GameObject	s_Obj = null;
	static AppWeb s_AppWeb;
	static RequestGetEntries req_get_entries;
	static RequestCreateEntry req_create_entry;
	static RequestProfanity req_profanity;
	static RequestBlackList req_blacklist;

	/// <summary>
	/// If an earlier read is still pending, its web request is cancelled and its caller gets an
	/// empty result before the new request starts, so every caller is answered.
	/// </summary>
	public static void GetEntries(int owner_id, int startIndex, int num, CallbackGetEntriesEnd onGetEntriesEnd)
	{
		if (req_get_entries != null) {
			
			if( null != s_AppWeb ) {
				s_AppWeb.CancelRequest();
				s_AppWeb = null;
			}
			GetEntriesError(-1);
		}

		// A negative count is sent as 0.
		if (num < 0) {
			num = 0;
		}

		if( null == s_Obj ) {
			s_Obj = new GameObject("MobageMessageBoxObj");
		}
		s_AppWeb = (AppWeb)s_Obj.AddComponent<AppWeb>();
		s_AppWeb.CodePath = "Game2/Mobage/textdata_get_ownerid.php";

        // プラットフォーム上でのidを増えていることが確認されました。
        // それでここでStartIndex=0を送信すると、セアバーが拷問しちゃう。
        // ここで、申し訳ございません、indexを１をの追加してから送信お願いします。

		WWWForm form = new WWWForm();
		form.AddField( "owner_id", owner_id);
		form.AddField( "group_name", grp_name);
		// The server expects a 1-based index, so a caller's startIndex 0 is sent as 1.
		form.AddField( "startIndex", startIndex + 1);
		form.AddField( "count", num);
		s_AppWeb.SetWWWForm(form);
		s_AppWeb.ExecRequest(GetEntriesSuccess, GetEntriesError, false);

		req_get_entries = new RequestGetEntries ();
		if (req_get_entries != null) {
			req_get_entries.owner_id = owner_id;
			req_get_entries.num = num;
			req_get_entries.onGetEntriesEnd = onGetEntriesEnd;
            req_get_entries.wait_cnt = 10;			// 取得タイムアウトは10フレーム
        }
	}

	private static void GetEntriesSuccess(string text)
	{
		// A reply with no pending request, for example after CancelRequest, is ignored;
		// GetEntriesError does nothing when no request is pending.
		if (req_get_entries == null) {
			GetEntriesError(-1);
			return;
		}

		Data data = new Data();	// 結果

        // textなし:  result.text = "error"
        if( text.Equals("error") )
        {
			GetEntriesError(-1);
			return;
        }

        // Each element becomes one Message, in the same order as the reply.
        DLData[] _dldata = LitJson.JsonMapper.ToObject<DLData[]>(text);

        data.owner_id = req_get_entries.owner_id;
        data.msg = new Message[_dldata.Length];
        for (int i = 0; i < _dldata.Length; i++){
            data.msg[i] = ConvDLData(_dldata[i]);
        }
        // The request is cleared before the callback runs, so a GetEntries call made inside
        // the callback starts a new request of its own.
        RequestGetEntries req = req_get_entries;
        req_get_entries = null;
        req.onGetEntriesEnd(data);
	}

    // DLData to Message
    private static Message ConvDLData(DLData dldata)
    {
        Message msg = new Message();
        msg.text = dldata.text;
        msg.tt = dldata.ud;
        msg.user_id = dldata.writerId;
        // platform_id always equals the writer id.
        msg.platform_id = msg.user_id;
        msg.user_name = dldata.writerName;
        msg.isFriend = (0 == dldata.isfriend) ? false: true;

        return msg;
    }
	
	/// <summary>
	/// Failures always end with a Data holding the owner id and an empty Message array rather than
	/// null, and the pending request is cleared before the callback runs.
	/// </summary>
	private static void GetEntriesError(int err_no)
	{
		if( null != s_AppWeb ) {
			s_AppWeb = null;
		}

		if (req_get_entries != null) {
			Data data = new Data();
			data.owner_id = req_get_entries.owner_id;
			data.msg = new Message[0];
			RequestGetEntries req = req_get_entries;
			req_get_entries = null;
			req.onGetEntriesEnd(data);
		}
	}

	/// <summary>
	/// The entry is sent with parentId "-1", the writer as user_id and the board owner as owner_id;
	/// the outcome arrives in CreateEntrySuccess or CreateEntryError.
	/// </summary>
	public static void CreateEntry(int owner_id, int user_id, string msg, CallbackCreateEntryEnd onCreateEntryEnd)
	{
        Util.Log("CreateEntry " + msg);
		req_create_entry = new RequestCreateEntry();
		if (req_create_entry == null) {
			onCreateEntryEnd(false);
			return;
		}

		req_create_entry.owner_id = owner_id;
		req_create_entry.user_id = user_id;
		req_create_entry.onCreateEntryEnd = onCreateEntryEnd;
        req_create_entry.wait_cnt = 10;			// 書き込みタイムアウトは10フレーム

        MobageText mobaText = new MobageText();
        mobaText.groupName = grp_name;
        mobaText.parentId = (-1).ToString();
        mobaText.writerId = user_id.ToString();
        mobaText.ownerId = owner_id.ToString();
        mobaText.data = msg;

        MobageJPTextData.createEntry( grp_name, mobaText, CreateEntrySuccess, CreateEntryError );
	}
	
	/// <summary>
	/// "ok" counts as success; any other body is parsed as an integer error code.
	/// </summary>
	private static void createEntryRestfulSuccess(string text)
	{
		if ("ok" == text) {
			CreateEntrySuccess (new MobageText());				// text未使用領域なので引数は空で処理を行う
		} else {
			createEntryRestfulError (int.Parse (text));
		}
	}

	private static void createEntryRestfulError(int err_no)
	{
        Util.Log(err_no);
		if (req_create_entry == null) {
			return;
		}
		SystemDialog.Open (AllText.GetString (AllText.MobageErrorTitle), AllText.GetString (AllText.MobageErrorMessageWriteError));
		req_create_entry.onCreateEntryEnd (false);
	}

	/// <summary>
	/// Reports true to the caller; the entry passed in is not read.
	/// </summary>
	private static void CreateEntrySuccess(MobageText entry)
	{
        Util.Log("CreateEntrySuccess");
		if (req_create_entry == null) {
			return;
		}

		req_create_entry.onCreateEntryEnd(true);
	}

	private static void CreateEntryError(MobageError err)
	{
        Util.Log("CreateEntryError");
		if (req_create_entry == null) {
			return;
		}

		SystemDialog.Open (AllText.GetString (AllText.MobageErrorTitle), AllText.GetString (AllText.MobageErrorMessageWriteError));
		req_create_entry.onCreateEntryEnd (false);
	}

	/// <summary>
	/// The caller's callback gets true only when the message may be posted; every false case opens
	/// a dialog first.
	/// </summary>
	public static void CheckMessageProfanity(string msg, CallbackMessageProfanity onMessageProfanityEnd)
	{
		req_profanity = new RequestProfanity();
		if (req_profanity == null) {
			onMessageProfanityEnd(false);
			return;
		}

		req_profanity.msg = msg;
		req_profanity.onMessageProfanityEnd = onMessageProfanityEnd;
        req_profanity.wait_cnt = 10;			// 取得タイムアウトは10フレーム


        // 絵文字はここから取得すると正しくAscii変換されない
        if( Util.IsStrEmoji(msg) == true ) {
			SystemDialog.Open(AllText.GetString(AllText.MobageErrorTitle), AllText.GetString(AllText.MobageErrorMessageStringError));
            req_profanity.onMessageProfanityEnd(false);
            return;
        }

        MobageProfanity.checkProfanity( msg,
                                        MessageProfanitySuccess,
                                        MessageProfanityError );
	}

	/** プロファネーション判定 */
	private static void ProfanityRestfulSuccess(string text) {
		// The valid field of the JSON decides the result.
		RestfulResult r = LitJson.JsonMapper.ToObject<RestfulResult>(text);
        MessageProfanitySuccess(r.valid);
	}

	private static void ProfanityRestfulError(int err_no)
	{
        Util.Log(err_no);
		if (req_profanity == null) {
			return;
		}
		SystemDialog.Open(AllText.GetString(AllText.MobageErrorTitle), AllText.GetString(AllText.MobageErrorMessageWriteError));
        req_profanity.onMessageProfanityEnd(false);
	}

    /// <summary>
    /// The web request is cancelled and all four pending requests are dropped, so handlers that run
    /// later find null and return.
    /// </summary>
    public static void CancelRequest()
    {
		if( null != s_AppWeb ) {
			s_AppWeb.CancelRequest();
			s_AppWeb = null;
		}
        req_get_entries = null;
        req_create_entry = null;
        req_profanity = null;
        req_blacklist = null;
    }

	/// <summary>
	/// true from the check passes the message; false opens the "denied" dialog and reports false.
	/// </summary>
	private static void MessageProfanitySuccess(bool profane)
	{
		if (req_profanity == null) {
			return;
		}
		if (profane == true) {
			req_profanity.onMessageProfanityEnd(true);
		} else {
			SystemDialog.Open(AllText.GetString(AllText.MobageErrorTitle), AllText.GetString(AllText.MobageErrorMessageStringDenied));
			req_profanity.onMessageProfanityEnd(false);
		}
	}

	private static void MessageProfanityError(MobageError error)
	{
		if (req_profanity == null) {
			return;
		}
		SystemDialog.Open(AllText.GetString(AllText.MobageErrorTitle), AllText.GetString(AllText.MobageErrorMessageWriteError));
		req_profanity.onMessageProfanityEnd(false);
	}

	/// <summary>
	/// The outcome arrives in MobageBlackListSuccess or MobageBlackListError.
	/// </summary>
	public static void CheckBlackList(int owner_id, int user_id, CallbackBlackList onBlackListEnd)
	{
		req_blacklist = new RequestBlackList ();
		if (req_blacklist == null) {
			onBlackListEnd(false);
			return;
		}

		req_blacklist.target_user_id = user_id;
		req_blacklist.onBlackListEnd = onBlackListEnd;
		MobageBlacklistCheck.Exec (owner_id, user_id, MobageBlackListSuccess, MobageBlackListError);
	}

	private static void MobageBlackListSuccess()
	{
		if (req_blacklist == null) {
			return;
		}

		req_blacklist.onBlackListEnd (true);
	}

	private static void MobageBlackListError(int err_no)
	{
		if (req_blacklist == null) {
			return;
		}

		string title;
		string message;
		// The dialog title and message are chosen from the error number by MobageBlacklistCheck.
		MobageBlacklistCheck.GetErrorMessage (err_no, out title, out message);
		SystemDialog.Open (title, message);

		req_blacklist.onBlackListEnd (false);
	}

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	
	}
}
