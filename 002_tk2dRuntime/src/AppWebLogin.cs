/*
 * Logs a user in, then downloads the master tables in a fixed order. Request stores the ID,
 * nickname and gender, clears the saved login key, and posts the login. LoginSuccess writes the
 * returned key, name, gender and owned monsters into UserStatus, then starts UpdateLogin. That
 * coroutine adds one helper component at a time, starts its request, waits frame by frame until it
 * finishes, destroys it and requests GC, adding a progress count each step. Done is called at the
 * end. LoginError only raises the static DownloadError flag.
 */
using UnityEngine;
using System.Collections;

using LitJson;

public class AppWebLogin : AppWeb
{
    // Login直後のイントロシーケンスの状態
    public int m_IntroSeqState = 0;

    /// <summary>
    /// Names the table the coroutine is waiting on, exposed through StrStatus. The owned-ID step
    /// does not update it, so it still reads Trap during that step.
    /// </summary>
    private Status m_Status = Status.None;
	
	// ユーザーデータ
	private int m_UserID = 0;
	private string m_NickName = string.Empty;
	private int m_Gender = 0;

	/// <summary>
	/// Static, so the flag outlives any single instance. LoginError sets it and every Request
	/// clears it.
	/// </summary>
	private static bool s_DownloadError = false;
	public static bool DownloadError
	{
		get{ return s_DownloadError; }
		set{ s_DownloadError = value; }
	}
	
	// ------------------------------
	
	public int IntroSeqState
	{
		get{ return m_IntroSeqState; }
	}

	public string StrStatus
	{
		get{ return m_Status.ToString(); }
	}

    // ------------------------------
	public void Request(int user_id, string nickname, int gender)
	{
		m_UserID = user_id;
		m_NickName = nickname;
		m_Gender = gender;

		// The key is cleared before sending, so after a failed login the stored key stays empty
		// instead of holding the previous one.
		UserStatus.BeginEdit();
		UserStatus.systemInfo.LoginKey = string.Empty;
		UserStatus.EndEdit();

		CodePath = "Game2/login.php";
        WWWForm form = new WWWForm();
	    form.AddField("user_id", user_id);
	    form.AddField("nickname", nickname);
		form.AddField("gender", gender);
		SetWWWForm(form);
		
		s_DownloadError = false;
		ExecRequest(LoginSuccess, LoginError, false);
	}
	
	// --------------------------------------------------
	// リクエストステート
	private enum DownloadState
	{
		Login,
		LoginComplete,
		Resource,			
		End,			
	}

	// データの取得開始
	private enum Status
	{
		None = 0,
		MonsterData,	// モンスター基礎データ
		MonsterUpgrowthCurve,	// モンスター成長曲線データ
		SkillData,	// スキルデータ
		AdvPassive,	// アドベンチャー時のパッシブスキルテーブル
		BtlPassive,	// バトル時のパッシブスキルテーブル
		OpName,		// オペレーターのセリフテーブル
		Profile,		// プロフィールデータ
		OwnMonster,		// 手持ちのモンスター情報
		Item,			// アイテム
		Trap,			// トラップ
		ABResource,		// アセットバンドル
		SceneABResource,	// シーン用アセットバンドル
		Tutorial,	// チュートリアルイベント用アセットバンドル
	}


	private void LoginSuccess(string text)
	{
		LoginData obj			= JsonMapper.ToObject<LoginData>(text);
		
		UserStatus.BeginEdit();
		UserStatus.systemInfo.UserID	= m_UserID;
		UserStatus.systemInfo.LoginKey	= obj.login_key;
		UserStatus.systemInfo.UserName	= m_NickName;
		UserStatus.systemInfo.Gender	= (UserProfile.Gender)m_Gender;
		UserStatus.EndEdit();

        m_IntroSeqState = obj.intro_seq_state;
		// モンスター所持チェック
		UserStatus.BeginEdit();
		// An empty own_monster array is stored as null, not as an empty array.
		if (0 < obj.own_monster.Length) {
			UserStatus.gameInfo.SetMosterInfo(obj.own_monster);
		}
		else {
			UserStatus.gameInfo.SetMosterInfo(null);
		}
        UserStatus.gameInfo.MonsterChangeFlag = false;
        UserStatus.EndEdit();
		
		// The coroutine uses the user ID saved by Request, not a value from the reply.
		StartCoroutine(UpdateLogin(m_UserID));
	}
	
	private void LoginError(int err_no)
	{
		s_DownloadError = true;
		
		Util.Log("LoginError");
	}
	
	private IEnumerator UpdateLogin(int user_id)
	{
		// Paired with EndCacheLoad after the last step, so the cache load spans every table
		// download.
		ParamDataVersion.StartCacheLoad();
		
		// アイテム
		AppWebItemData item_data = gameObject.AddComponent<AppWebItemData>();
		item_data.GetItemTbl();
		DebugProgressLog(1, 10);
		
		m_Status = Status.Item;
		// The item and quest helpers are polled through isComplete, while the later helpers are
		// polled through isExecRequest.
		while( ! item_data.isComplete) { // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		// Each of the ten steps adds exactly one progress count.
		MobageLogin.AddProgressCount(1);
	
		// Destroying each helper before the next one is added keeps at most one download component
		// alive at a time.
		Destroy(item_data);
		RequestGC();
		yield return null;		

		// トラップ
		DebugProgressLog(2, 10);
		AppWebQuestData quest_data = gameObject.AddComponent<AppWebQuestData>();
		quest_data.GetQuestData();
		m_Status = Status.Trap;
		while( ! quest_data.isComplete) { // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);
		Destroy(quest_data);
		RequestGC();
		yield return null;	

		// 未所持モンスターリスト
		DebugProgressLog(3, 10);
		AppWebQuest quest = gameObject.AddComponent<AppWebQuest>();
		quest.RequestMonsterOwnIDTbl(user_id);
		while( quest.IsExecRequest()){ // ※アニメーション系の為０フレーム待ち
			// Yielding 0 waits one frame, just like yielding null.
			yield return 0;
		}
		Destroy(quest);
		RequestGC();
		MobageLogin.AddProgressCount(1);
		yield return null;		

		// モンスター基礎データ 
		DebugProgressLog(4, 10);
		AppWebMonsterData monster_data = gameObject.AddComponent<AppWebMonsterData>();
		monster_data.GetMonsterTbl();
		m_Status = Status.MonsterData;
		while(monster_data.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);
		yield return null;		
		
		// The same component is reused for the growth-curve table and is destroyed only after both
		// of its requests finish.
		monster_data.GetMonsterUpgrowthCurveTbl();
		m_Status = Status.MonsterUpgrowthCurve;
		while(monster_data.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);
		yield return null;		
		Destroy(monster_data);
		RequestGC();
		

		// スキルデータ
		DebugProgressLog(5, 10);
		AppWebSkillData skill_data	= gameObject.AddComponent<AppWebSkillData>();
		skill_data.GetSkillTbl();
		m_Status = Status.SkillData;
		while(skill_data.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		Destroy(skill_data);
		RequestGC();		
		MobageLogin.AddProgressCount(1);
		yield return null;		

		// パッシブスキルテーブル
		DebugProgressLog(6, 10);
		AppWebPassiveSkillData passive_skill	= gameObject.AddComponent<AppWebPassiveSkillData>();
		passive_skill.GetPassiveAdvSkillTbl();
		m_Status = Status.AdvPassive;
		while(passive_skill.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);
		yield return null;		

		DebugProgressLog(7, 10);
		passive_skill.GetPassiveBtlSkillTbl();
		m_Status = Status.BtlPassive;
		while(passive_skill.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);
		Destroy(passive_skill);
		RequestGC();
		yield return null;		

		// オペレーター通話時のリアクションテーブル
		DebugProgressLog(8, 10);
		AppWebOpNameData op_name	= gameObject.AddComponent<AppWebOpNameData>();
		op_name.GetTbl();
		m_Status = Status.OpName;
		while(op_name.isExecRequest){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}		
		MobageLogin.AddProgressCount(1);
		Destroy(op_name);
		RequestGC();
		yield return null;		

		// チュートリアルデータ
		DebugProgressLog(9, 10);
		m_Status = Status.Tutorial;
		// Tutorial data is not a web helper, so the loop waits on TutorialData.IsLoaded instead.
		TutorialData.Initialize();
		while( ! TutorialData.IsLoaded()){ // ※アニメーション系の為０フレーム待ち
			yield return null;
		}
		MobageLogin.AddProgressCount(1);

		DebugProgressLog(10, 10);
		
		ParamDataVersion.EndCacheLoad();
		
		Done();
	}

    private void DebugProgressLog(int no, int max)
    {
    }

	// ------------------------------
	// 通信レスポンス用のオブジェクト
	public class LoginData
	{
		/// <summary>
		/// The field names must match the JSON keys for JsonMapper to fill them.
		/// </summary>
		public string		login_key;	// サーバーに保存しているログインキー
        public int          intro_seq_state;    // イントロシーケンス状態
		public MonsterInfo[]own_monster;
	}
}
