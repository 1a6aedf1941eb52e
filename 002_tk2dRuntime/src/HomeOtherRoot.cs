/*
 * Shows another user's home. Start reads the user ID from a HomeOtherUserID object and returns to
 * HomeMain when the ID is the player's own. A three-state machine then fetches the placed monsters
 * while queueing the map assets. It fetches the home info, waits for that reply and every map
 * prefab, and instantiates the map. Finally it fades in, builds the menu and spawns the monsters.
 * Both requests share m_InformationDone, which is reset before each, and the error callbacks only
 * log, so a failed request leaves the machine waiting.
 */
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// LitJson fills this in UserInfoSuccess by member name, so the public field names must match the
/// keys of the home info reply.
/// </summary>
public class OtherHomeMenuInfo{
	public class RecentBell{
		public int	user_id;
		public string	user_name;
		public string	time_text;
		public int	total_cnt;
	};
	public class HappyBellInfo{
		public int	point;
		public int	from_you;
		public int
					to_you;
		public RecentBell[]	recent_list;
	};
	public string	name;
	public int platform_id;		// プラットフォームID(MobageのみでGREEはplatform_idが無い)
	public int	rank;
	public int	friend_num;
	public int	friend_max;
	public int	gold;
	public int	my_gold;
	public bool	isfriend;
	public bool	isFriendReq;
	public int	ev_battle_team;	// イベントバトルのチーム番号(取得した時点でイベントバトル外なら0)
	public HomeMenuRankingInfo ev_battle_ranking;	// イベントバトルのランキング情報(取得した時点でイベントバトル外ならnull)
	public HappyBellInfo	bell_info;
}

public class HomeOtherRoot : StateBehaviour
{
	public HomeMonster	HomeMonsterPrefab;	//! ホームモンスタプレハブ
	public HomeOtherMenu	HomeMenuPrefab;		//! ホームメニュープレハブ
	public Camera	MainCamera;			//! メインカメラ
	public Camera	GuiCamera;			//! GUIカメラ

	/// <summary>
	/// Filled only in InitState_Loop, so IsExistHomeMonsterByID needs that state to have started.
	/// </summary>
	private ArrayList	m_MonsterArray = null;
	private AppWeb	m_AppWeb = null;	//! サーバ接続用
	private bool	m_InformationDone = false;	//! インフォメーション取得完了
	private MonsterInfo[]	m_MonsterInfo = null;
	private OtherHomeMenuInfo	m_MenuInfo;
	private CameraFader	m_Fader;
	private int[]	m_LoadID;

	static public HomeOtherRoot instance{
		get{ return s_Instance; }
	}
	static HomeOtherRoot s_Instance = null;
	/// <summary>
	/// Kept as is when Start finds no HomeOtherUserID object.
	/// </summary>
	private int m_UserID = 921;
	private enum State
	{
		MonsterInfo =0,
		UserInfo,
		Loop,
	}
	
	/*--------------------------*/
	// カメラの制御を他のシーンに明け渡すために、メインカメラを無効化する/しない
	/*--------------------------*/
	public void EnableMainCamera(bool flag)
	{
		// Acts on the static instance rather than this object, and does nothing when the instance
		// or its main camera is missing.
		if(null == s_Instance){
			return;
		}
		if(null == s_Instance.MainCamera){
			return;
		}
		s_Instance.MainCamera.enabled = flag;
	}

	public MonsterInfo[] otherHomeMonsterInfo{
		get{ return m_MonsterInfo; }
	}
	
	public int otherHomeUserID{
		get{ return m_UserID; }
	}

	/*--------------------------*/
	// ホーム画面開始
	/*--------------------------*/
	private void Awake()
	{
		m_Fader = gameObject.AddComponent<CameraFader>();
		m_Fader.TargetCam = GuiCamera;
		m_Fader.FadeSec = 0.2f;
		// The GUI camera stays faded out until InitState_Loop starts the fade-in.
		m_Fader.SetOut();	//ひとまず非表示

		s_Instance = this;
		if(MainCamera && null == MainCamera.gameObject.GetComponent<CameraScreenAdj3D>()){
			MainCamera.gameObject.AddComponent<CameraScreenAdj3D>();	// 3D用画面補正
		}
	}
	
	void Start ()
	{
		if(null == HomeMonsterPrefab){
			return;
		}
		HomeOtherUserID	homeOtherUserID = (HomeOtherUserID)GameObject.FindObjectOfType(typeof(HomeOtherUserID));
		if(homeOtherUserID){
			m_UserID = homeOtherUserID.UserID;
			// The carrier object is destroyed once read, so a later FindObjectOfType cannot return
			// it again.
			GameObject.Destroy(homeOtherUserID.gameObject);
		}
		// For the player's own ID, the scene switches to HomeMain before any state is set up.
		if(m_UserID == UserStatus.systemInfo.UserID){
			BMApplication.LoadLevel("HomeMain");	// 預かり所メインへ戻る
			return;
		}
		StageRenderSettings.ReadSettings(StageDefine.Type.Home);
		SetStateFuncs(
			new StateFuncs((int)State.MonsterInfo,	new InitFunc(InitState_MonsterInfo),	new ExecFunc(ExecState_MonsterInfo),	new ExitFunc(ExitState_MonsterInfo)),
			new StateFuncs((int)State.UserInfo,		new InitFunc(InitState_UserInfo),		new ExecFunc(ExecState_UserInfo),		new ExitFunc(ExitState_UserInfo)),
			new StateFuncs((int)State.Loop,			new InitFunc(InitState_Loop),			new ExecFunc(ExecState_Loop),			new ExitFunc(ExitState_Loop))
		);
		InitStateMachine((int)State.MonsterInfo);
	}
	
	void OnDestroy()
	{
		s_Instance = null;
	}

	void Update ()
	{
		UpdateState();
	}

	private void InitState_MonsterInfo()
	{
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if(m_AppWeb){
			m_InformationDone = false;
			m_AppWeb.CodePath = "Game2/Home/GetOtherMonsterList.php";
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("user_id", m_UserID);
			m_AppWeb.SetWWWForm(wwwForm);
			m_AppWeb.ExecRequest(new AppWebBase.CallbackSuccessBase(MonsterInfoSuccess), new AppWebBase.CallbackErrorBase(MonsterInfoError), true);
		}
		// Map loads are queued together with the monster request, and ExecState_UserInfo waits for
		// all of them.
		m_LoadID = new int[HomeRoot.DataTable.Length];
		for (int i = 0; i < HomeRoot.DataTable.Length; i++) {
			string		dataName = HomeRoot.DataTable[i];
			string		rel_path = AssetBundleManager_Local.ConvertMapPath(dataName);	// ローカルのパス
			m_LoadID[i] = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
		}
	}
	
	private void ExecState_MonsterInfo()
	{
		if(false == m_InformationDone){
			return;
		}
		ChangeState((int)State.UserInfo);
	}
	
	private void ExitState_MonsterInfo()
	{
		// Removes the finished request component; UserInfo adds a fresh one.
		GameObject.Destroy(m_AppWeb);
	}
	
	private void InitState_UserInfo()
	{
		if(m_Fader){
			m_Fader.SetOut();	//ひとまず非表示
		}
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if(m_AppWeb){
			m_InformationDone = false;
			m_AppWeb.CodePath = "Game2/Home/GetOtherHomeInfo.php";
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("user_id", m_UserID);
			wwwForm.AddField("pl_user_id", UserStatus.systemInfo.UserID);
			m_AppWeb.SetWWWForm(wwwForm);
			m_AppWeb.ExecRequest(new AppWebBase.CallbackSuccessBase(UserInfoSuccess), new AppWebBase.CallbackErrorBase(UserInfoError), true);
		}
	}
	
	private void ExecState_UserInfo()
	{	// マップモデル準備
		GameObject prefab = null;
		for(int i = 0;i < m_LoadID.Length;++i){
			prefab = AssetBundleManager_Local.instance.GetPrefab(m_LoadID[i]);
			// Returns at the first map prefab still missing, so the state moves on only once every
			// queued asset is loaded and the home info reply has come in.
			if(prefab == null){
				return;
			}
		}
		if(false == m_InformationDone){
			return;
		}
		ChangeState((int)State.Loop);
	}

	private void ExitState_UserInfo()
	{	// マップモデル展開
		GameObject	prefab = null;
		GameObject	obj = null;
		for(int i = 0;i < m_LoadID.Length;++i){
			prefab = AssetBundleManager_Local.instance.GetPrefab(m_LoadID[i]);
			// Each loaded map prefab is instantiated once, as the state is left.
			obj = GameObject.Instantiate(prefab) as GameObject;
		}
		GameObject.Destroy(m_AppWeb);
	}

	private void InitState_Loop()
	{
		//! フェード
		if(m_Fader){
			m_Fader.SetOut();	//ひとまず非表示
			m_Fader.StartFadeIn();
		}
		//! メニュー作成
		if(HomeMenuPrefab){
			HomeOtherMenu	Menu = GameObject.Instantiate(HomeMenuPrefab) as HomeOtherMenu;
			if(Menu){
				Menu.Create(GuiCamera, m_MenuInfo, m_MonsterInfo, m_UserID);
				Menu.transform.parent = transform;
			}
		}
		m_MonsterArray = new ArrayList();
		for (int i = 0; i < m_MonsterInfo.Length; i++) {
			Vector3	basePos;
			Quaternion	baseRot;
			// Each monster takes the slot position and rotation for its index in the filtered
			// list.
			HomeUtil.GetAssignPosRot(i, out basePos, out baseRot);
			
			HomeMonster monster = HomeUtil.CreateHomeMonsterOne(i, m_MonsterInfo[i], basePos, baseRot, HomeMonsterPrefab, null);
			m_MonsterArray.Add(monster);
		}
	}

	private void ExecState_Loop()
	{
	}
	
	private void ExitState_Loop()
	{
	}

	private void MonsterInfoSuccess(string text)
	{
		// Replies shorter than 4 characters count as no placed monsters; otherwise only entries
		// with home_flag 1 are kept, so flags 1, 0, 1 leave two monsters.
		if(4 > text.Length){
			m_MonsterInfo = new MonsterInfo[0];	// 配置モンスターなし
		}else{
			m_MonsterInfo = JsonMapper.ToObject<MonsterInfo[]>(text);
			
			// 配備情報の指定がないモンスターは表示しないようにする
			System.Collections.ArrayList tempMonsterInfo = new System.Collections.ArrayList();
			for(int i = 0, num = m_MonsterInfo.Length; i < num; ++i){
				if(m_MonsterInfo[i].home_flag == 1) {
					tempMonsterInfo.Add(m_MonsterInfo[i]);
				}
			}
			m_MonsterInfo = (MonsterInfo[])tempMonsterInfo.ToArray(typeof(MonsterInfo));
		}
		m_InformationDone = true;
	}
	
	private void MonsterInfoError(int err_no)
	{
		// Only logs; m_InformationDone stays false, so ExecState_MonsterInfo keeps waiting.
		Util.Log(err_no);
	}

	private void UserInfoSuccess(string text)
	{
		m_MenuInfo = JsonMapper.ToObject<OtherHomeMenuInfo>(text);
		m_InformationDone = true;
	}
	
	private void UserInfoError(int err_no)
	{
		// Only logs; the UserInfo state keeps waiting for m_InformationDone.
		Util.Log(err_no);
	}
	
	private bool IsExistHomeMonsterByID(int own_id)
	{	// 画面からモンスターが削除されていないかどうか
		for (int i = 0; i < m_MonsterArray.Count; i++) {
			HomeMonster monster = m_MonsterArray[i] as HomeMonster;
			// Destroyed monsters compare equal to null under Unity's equality and are skipped
			// along with non-HomeMonster entries.
			if(null == monster){
				continue;
			}
			if(monster.OwnID == own_id){
				return true;
			}
		}
		return false;
	}
}
