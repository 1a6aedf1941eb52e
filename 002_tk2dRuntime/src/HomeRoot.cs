/*
 * Builds the player's own home scene. Start creates the menu, fades the GUI camera out, and runs
 * two coroutines. One loads and instantiates the DataTable map prefabs; the other waits for the
 * owned-monster request and then sizes the per-slot tables. Each Update creates any slot not yet
 * created and marks loading done once the first slot's monster reports isCreate or nobody is
 * owned. It also builds thumbnails when the menu is ready and fades in once monsters, map and menu
 * are done. ReloadMonsterAsset resizes the tables so only changed slots are rebuilt.
 */
using UnityEngine;
using System.Collections;
using LitJson;

//////////////////////////////////////////////////////////////////////////////
// @brief 預かり所のルートオブジェクト
//
//////////////////////////////////////////////////////////////////////////////
public class HomeRoot : MonoBehaviour
{
	
	//////////////////////////////////////////////////////////////////////////////
	// @brief ホーム画面のパブリック変数:起動前に値を決める
	//
	//////////////////////////////////////////////////////////////////////////////
	public HomeMonster	HomeMonsterPrefab;	//! ホームモンスタプレハブ
	public HomeMenu	HomeMenuPrefab;		//! ホームメニュープレハブ
	public Camera	MainCamera;			//! メインカメラ
	public Camera	GuiCamera;			//! GUIカメラ

	/// <summary>
	/// Indexed by slot and created in LoadMonsterAsset, so DeleteHomeMenu and ReloadMonsterAsset
	/// need that to have run.
	/// </summary>
	private ArrayList	m_MonsterArray = null;
	
	// 一匹ずつロードするのに使用
	private static HomeRoot		s_Instance = null;
	/// <summary>
	/// Per-slot flags with the same length as m_LoadInfoList; a false entry makes UpdateMonsterLoad
	/// build that slot on its next run.
	/// </summary>
	private bool[]	m_CreateTbl = null;
	private bool[]	m_CreateThumnailTbl = null;	// サムネイルの作成したか
	/// <summary>
	/// Only its length drives the per-slot loops; null means the monster info has not arrived yet.
	/// </summary>
	private string[]	m_ResNameTbl = null;
	private MonsterInfo[]	m_LoadInfoList = null;
	
	private bool	m_LoadEnd = false;	//!< ロードしたか
	private bool	m_IsMapLoaded = false;
	private bool	m_FadeInDone = false;
	
	//HomeMenu
	private HomeMenu	m_Menu = null;	//! ホームメニュー
	private CameraFader	m_Fader;

/*! ロードデータテーブル */
	public static string[] DataTable=new string[]{
		"mp00/hm00_01",				//! ホームマップ
		"mp00/hm00_01_Dlight",		//! ホームマップディレクショナルライト
	};

	//////////////////////////////////////////////////////////////////////////////
	// @brief アクセス関数
	//////////////////////////////////////////////////////////////////////////////
	static public HomeRoot instance{
		get{ return s_Instance; }
	}

	public CameraFader fader{
		get{ return m_Fader; }
	}

	/*--------------------------*/
	// カメラの制御を他のシーンに明け渡すために、メインカメラを無効化する/しない
	/*--------------------------*/
	public void EnableMainCamera(bool flag)
	{
		// Acts on the static instance and does nothing when it or its main camera is missing.
		if(null == s_Instance){
			return;
		}
		if(null == s_Instance.MainCamera){
			return;
		}
		s_Instance.MainCamera.enabled = flag;
	}
	
	/*--------------------------*/
	// ホーム画面開始
	/*--------------------------*/
	public void Awake()
	{
		s_Instance = this;
	}
	
	void OnDestroy()
	{
		s_Instance = null;
	}
	
	public void Start() 
	{
		if(null == HomeMonsterPrefab){
			return;
		}
		StageRenderSettings.ReadSettings(StageDefine.Type.Home);
		//! メニュー作成
		if(HomeMenuPrefab){
			m_Menu = GameObject.Instantiate(HomeMenuPrefab) as HomeMenu;
			if(m_Menu){
				m_Menu.Create(GuiCamera);
				m_Menu.transform.parent = transform;
			}
		}
		// Runs before the coroutines start, so the screen stays faded out while they load.
		InitCamera();	// フェードイン前に初期化
		StartCoroutine(MapLoadAndCreate()); //マップ読込開始
		StartCoroutine(MonsterInfoUpdateAssetBundle());	//! モンスター情報読込開始
	}

	public void DeleteHomeMenu()
	{
		if(null == m_Menu){
			return;
		}
		// Also destroys every spawned monster, but the array keeps the destroyed entries; with
		// m_Menu null, later slot creation and thumbnails stop.
		GameObject.Destroy(m_Menu.gameObject);
		m_Menu = null;
		//! メニューを破棄したら、同時にモンスタも削除する
		for (int i = 0; i < m_MonsterArray.Count; i++) {
			HomeMonster monster = m_MonsterArray[i] as HomeMonster;
			if(null == monster){
				continue;
			}
			GameObject.Destroy(monster.gameObject);
		}
	}
	
	void Update ()
	{
		UpdateMonsterLoad();
		UpdateCheckCameraFadeIn();
	}
	
	private void UpdateCheckCameraFadeIn()
	{
		if(m_FadeInDone){
			return;
		}
		if(!m_LoadEnd || !m_IsMapLoaded){
			return;
		}
		if(null == m_Menu){
			return;
		}
		// Monster creation, map loading and the menu's own update must all be done; m_FadeInDone
		// makes the fade-in happen once.
		if(false == m_Menu.updateMenuDone){
			return;
		}
		//全ての条件が達成したので、フェードインして表示をさせる
		FadeInCamera();
	}

	//////////////////////////////////////////////////////////////////////////////
	// @brief モンスターデータの準備
	//     作成と、サムネイルの作成
	//////////////////////////////////////////////////////////////////////////////
	private void UpdateMonsterLoad() 
	{
		//! モンスターデータが読み込まれていない
		if(null == m_ResNameTbl){
			return;
		}
		// With no owned monsters there is nothing to wait for, so loading counts as done.
		if(0>=m_ResNameTbl.Length){
			//! モンスターが保有されていない。
			m_LoadEnd = true;
		}
		
		for (int i = 0; i < m_ResNameTbl.Length; i++) {
			if(m_CreateTbl[i]){
				continue;
			}
			// Each slot is tried once; its flag is set even when creation returns early.
			CreateHomeMonsterFromAsset(i);
			m_CreateTbl[i] = true;
		}
		
		for (int i = 0; i < m_MonsterArray.Count; i++) {
			HomeMonster monster = m_MonsterArray[i] as HomeMonster;
			if(null == monster){
				continue;
			}
			// Loading counts as done as soon as the first slot's monster reports isCreate, not
			// every slot's.
			if(monster.isCreate && 0 == i && false == m_LoadEnd ){
				m_LoadEnd = true;
			}
		}
		
		//! サムネールの作成
		for (int i = 0; i < m_ResNameTbl.Length; i++) {
			if(m_CreateThumnailTbl[i]){
				continue;
			}
			// Leaves the whole update when the menu cannot take thumbnails yet; the remaining
			// slots are tried on the next frame.
			if(null == m_Menu || false == m_Menu.IsReadyCreateThumnail()){
				return;
			}
			m_Menu.CreateMonsterThumnail(i, m_LoadInfoList[i]);
			m_CreateThumnailTbl[i] = true;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// @brief 3Dのマップ作成
	//////////////////////////////////////////////////////////////////////////////
	private IEnumerator MapLoadAndCreate()
	{
		if(false == m_IsMapLoaded){
			for (int i = 0; i < DataTable.Length; i++) {
				string		dataName = DataTable[i];
				string		rel_path = AssetBundleManager_Local.ConvertMapPath(dataName);	// ローカルのパス
				int			id = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
				GameObject	prefab = null;
				// Polls once per frame until the prefab is ready, so entries load in order and
				// each costs at least one frame.
				while(true){
	 				yield return null;	// 1frame後から処理再開
					prefab = AssetBundleManager_Local.instance.GetPrefab(id);
					if(prefab == null){
						continue;
					}
					break;
				};
				GameObject.Instantiate(prefab);
			}
			m_IsMapLoaded = true;	//! ロード完了
		}
	}
	
	//
	// 所持モンスター情報の取得完了を待ってからモンスター情報を読み込む
	//
	private IEnumerator MonsterInfoUpdateAssetBundle()
	{	
		AppWebUserOwnMonster	OwnMonster = HomeLoadingProcess.GetOwnMonster();
		// Without a request object, or when the request fails, the level reloads with a fade
		// instead of showing the home.
		if(null == OwnMonster){
			BMApplication.FadeoutReloadLevel(GuiCamera);
			yield break; 
		}
		while(false == OwnMonster.IsDone()){
			yield return null;
		}
		if(OwnMonster.IsError()){
			BMApplication.FadeoutReloadLevel(GuiCamera);
			yield break;
		}
		LoadMonsterAsset();
	}

	public void ReloadMonsterAsset()
	{
		// Does nothing before the first LoadMonsterAsset.
		if(null == m_LoadInfoList){
			return;
		}
		m_LoadEnd = false;
		MonsterInfo[]	LoadInfoList = HomeUtil.GetHomeMonsterInfo();
		bool[]			CreateTbl = new bool[LoadInfoList.Length];
		bool[]			CreateThumnailTbl = new bool[LoadInfoList.Length];
		string[]		ResNameTbl = new string[LoadInfoList.Length];
		for (int i = 0; i < LoadInfoList.Length; i++) {
			CreateTbl[i] = false;
			if(m_LoadInfoList.Length <= i){
				continue;
			}
			// A slot keeps its created flag, thumbnail flag and name only when own_id and equip
			// both match at the same index; changed and new slots start false and are rebuilt.
			if(m_LoadInfoList[i].own_id == LoadInfoList[i].own_id
			&& m_LoadInfoList[i].equip == LoadInfoList[i].equip){
				CreateTbl[i] = m_CreateTbl[i];
				CreateThumnailTbl[i] = m_CreateThumnailTbl[i];
				ResNameTbl[i] = m_ResNameTbl[i];
			}
		}
		// Walks down from the old end so RemoveAt never shifts a slot still to be checked. Going
		// from 3 monsters to 2, slot 2 loses its monster and its thumbnail is cleared with null.
		for (int i = m_LoadInfoList.Length-1; 0 <= i; i--) {
			if(LoadInfoList.Length <= i){
				HomeMonster monster = m_MonsterArray[i] as HomeMonster;
				if(null != monster){
					GameObject.Destroy(monster.gameObject);
				}
				m_MonsterArray.RemoveAt(i);
				m_Menu.CreateMonsterThumnail(i,null);
			}
		}
		m_LoadInfoList = LoadInfoList;
		m_CreateTbl = CreateTbl;
		m_CreateThumnailTbl = CreateThumnailTbl;
		m_ResNameTbl = ResNameTbl;
	}

	//////////////////////////////////////////////////////////////////////////////
	// @brief ロードデータPath作成
	//////////////////////////////////////////////////////////////////////////////
	private void LoadMonsterAsset()
	{
		// Without the menu the tables stay null, so UpdateMonsterLoad never proceeds and the scene
		// never fades in.
		if(null == m_Menu){
			return;
		}
		
		m_LoadEnd = false;
		m_LoadInfoList = HomeUtil.GetHomeMonsterInfo();
		m_CreateTbl = new bool[m_LoadInfoList.Length];
		m_CreateThumnailTbl = new bool[m_LoadInfoList.Length];
		m_ResNameTbl = new string[m_LoadInfoList.Length];
		for (int i = 0; i < m_LoadInfoList.Length; i++) {
			m_CreateTbl[i] = false;
			m_CreateThumnailTbl[i] = false;
		}
		m_MonsterArray = new ArrayList();
	}
	
	private void CreateHomeMonsterFromAsset(int index)
	{
		if(null == m_Menu){
			return;
		}
		Vector3 	basePos;
		Quaternion 	baseRot;
		HomeUtil.GetAssignPosRot(index, out basePos, out baseRot);
		if(null == HomeMonsterPrefab){
			Util.Log("HomeMonsterPrefab is null ");
			return;
		}
		if(null == m_LoadInfoList){
			Util.Log("LoadInfoList is null");
			return;
		}
		HomeMonster	monster = HomeUtil.CreateHomeMonsterOne(index,
			m_LoadInfoList[index], basePos, baseRot, HomeMonsterPrefab);
		if(null == monster){
			Util.Log("monster is null ");
			return;
		}
		if(null == m_MonsterArray){
			Util.Log("m_MonsterArray is null ");
			return;
		}
		// An existing slot is replaced and its old monster destroyed, as after ReloadMonsterAsset
		// clears its flag; otherwise the monster is appended, which lands at its index when
		// earlier slots were added in ascending order.
		if(index < m_MonsterArray.Count) {
			HomeMonster target = m_MonsterArray[index] as HomeMonster;
			if(null != target){
				GameObject.Destroy(target.gameObject);
			}
			m_MonsterArray[index] = monster;
		} else {
			m_MonsterArray.Add(monster);
		}
	}
	
	private void InitCamera() 
	{
		if(null == m_Fader){
			// A separate Fader object is created only on the first call; later calls just reset it
			// to faded out.
			GameObject	obj = new GameObject("Fader");
			m_Fader = obj.AddComponent<CameraFader>();
			m_Fader.TargetCam = GuiCamera;
			CommonFunc.SetActive(GuiCamera.gameObject, true);
		}
		m_Fader.FadeSec = 0.2f;
		m_Fader.SetOut();	//ひとまず非表示
		m_FadeInDone=false;
		CommonFunc.SetActive(MainCamera.gameObject, true);
		if(null == MainCamera.gameObject.GetComponent<CameraScreenAdj3D>()){
			MainCamera.gameObject.AddComponent<CameraScreenAdj3D>();	// 3D用画面補正
		}
	}
	
	private void FadeInCamera() 
	{
		// Called once from UpdateCheckCameraFadeIn; it activates both cameras before starting the
		// fade-in.
		BMLoadingObj.SetEnableDestroy(true);
		CommonFunc.SetActive(MainCamera.gameObject, true);
		CommonFunc.SetActive(GuiCamera.gameObject, true);
		m_Fader.StartFadeIn();
		m_FadeInDone=true;
	}
}
