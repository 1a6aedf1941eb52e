/*
 * Holds scene names and routes every scene change, recording the previous and target scene,
 * tearing down both asset bundle managers and switching the home loading process on or off.
 * LoadLevel changes scenes at once, while FadeoutLoadLevel and FadeoutReloadLevel hand the change
 * to a BMFadeLevelLoader that waits for a camera fade. It also exposes the cache folder and opens
 * the community page.
 */
using System;
using UnityEngine;

public class BMApplication : MonoBehaviour {
	
	public	const string	SceneName_Home = "HomeMain";					//ホーム画面
	public	const string	SceneName_HomeOther = "HomeOther";			//他人ホーム画面
	public	const string	SceneName_QuestSelect = "QuestSelect";		//クエスト選択画面
	public	const string	SceneName_Tansaku = "TansakuMap01";			//探索画面(北の森)
	public	const string	SceneName_Shop = "ItemShop";				//ショップ
	public	const string	SceneName_Craft = "CraftMain";				//クラフト
	public	const string	SceneName_Fusion = "FusionMain";			//合成
	public	const string	SceneName_Summon = "MonsterSlotSelect";		//モンスター選択
	public	const string	SceneName_SummonMain = "MonsterSlotMain";	//モンスター詳細
	public	const string	SceneName_Storage = "HomeStorage";			//倉庫
	public	const string	SceneName_Battle = "BattleMain";			//戦闘画面
	public	const string	SceneName_EventBattleSetting = "EventBattleSetting";		//イベントバトル設定
	public	const string	SceneName_EventBattleParty = "EventBattleParty";			//イベントバトルパーティ設定
	public	const string	SceneName_TargetAward = "TargetAward";			//イベントバトル報酬
	public	const string	SceneName_Ranking = "Ranking";			//イベントバトルランキング
	public	const string	SceneName_Option = "Option";				//設定画面
	public	const string	SceneName_SpotRanking = "SpotRankingHome";	// スポット戦ランキング
	public  const string    SceneName_ItemExchange = "ItemExchangeMain"; // 交戦履歴リスト
	
	
    public static string temporaryCachePath
    {
        get
        {

            // Passes Unity's temporary cache folder through unchanged; AssetBundleManager keeps
            // downloaded bundles there.
            string path = Application.temporaryCachePath;

            return path;
        }
    }

    static string CommunityURL = "http://sp.mbga.jp/_grp_view?g=32293555";

	public static void	OpenOfficialCommunity() {

		// Opens CommunityURL outside the app with Application.OpenURL.
		Application.OpenURL( CommunityURL );
	}
	
//	Stopボタンを押して返って来て同じシーンが読み込まれても前回のシーンのUpdateを通る不具合がある 
//	次のシーンはなんなのか記録しておく 
//	初期化時には次のシーンは無いので最初だけは一回多い 

	static	string	s_next_lv = string.Empty;
	/// <summary>
	/// s_prev_lv is the scene active when the last change was requested and s_next_lv its target;
	/// LoadPrevLevel and the name getters read them.
	/// </summary>
	static	string	s_prev_lv = string.Empty;

	public static void	AddWWWDestroyBuffer(WWW www){
	    GameGlobalObj.AddWWWDestoryBuffer(www);
	}
		
	//	画面遷移かして次の画面をロードする
	public static void LoadLevel( string lv ){
		// Both names are recorded first, so isNowLoadingLevel stays true until the new scene is
		// live.
		s_prev_lv = GetLoadedLevenName();
		s_next_lv = lv;
		
		AssetBundleManager.ChangeScene();
		AssetBundleManager_Local.ChangeScene();

		// Starts the home loading process when heading home and finishes it otherwise.
		HomeProcess( lv );
        TutorialArrow.Off();
        GameGlobalObj.LoadLevel(lv);
	}
	
	//	読み込まれたシーンを返す 
	public static	string	GetLoadedLevenName(){
		return Application.loadedLevelName;
	}
	
	//	次のシーンに移っているかどうか
	public static	bool	isNowLoadingLevel(){
		// True from a change request until Unity reports the target scene as loaded.
		return s_next_lv != GetLoadedLevenName();
	}
	
	//	ホームに戻る 
	public static	void	ReturnHome(){
		BMApplication.LoadLevel( SceneName_Home );
	}

	//   ログイン画面へ移動
	public static void  ReturnLogin()
    {
		// Sets two login flags before the login scene is loaded.
		MobageLogin.SetForceUpdateAssetBundle();
		MobageLogin.SetSkipTitle();
		BMApplication.LoadLevel("MobageLogin");
	}
	
	
	//	遷移する際にフェードアウトする 
	//	cameraはフェードアウトするカメラ 
	public static void FadeoutLoadLevel( string lv, Camera camera ) {
		//	すでに同じページを遷移しようとしている
		if( s_next_lv == lv ) {
			return;
		}
		s_prev_lv = GetLoadedLevenName();
		s_next_lv = lv;

		GameObject	levelLoader = new GameObject();
		if( null == levelLoader ) {
			return;
		}
        TutorialArrow.Off();
		levelLoader.name = "FaderLevelLoader";
		BMFadeLevelLoader	fader = levelLoader.AddComponent<BMFadeLevelLoader>();
		// The fader does the manager teardown and the actual load once the fade ends, so only the
		// home process is handled here.
		fader.Init( camera, lv );
		HomeProcess( lv );
	}
	
	//  ロードして終了
	public static void FadeoutReloadLevel(Camera camera)
	{
		// 次のシーンに自分のシーンを入力
		s_prev_lv = GetLoadedLevenName();
		// Target and previous both become the current scene, so the fade loader reloads it and
		// LoadPrevLevel would return here.
		s_next_lv = GetLoadedLevenName();

		GameObject	levelLoader = new GameObject();
		if( null == levelLoader )
        {
			return;
		}
        TutorialArrow.Off();
		levelLoader.name = "FaderLevelLoader";
		BMFadeLevelLoader	fader = levelLoader.AddComponent<BMFadeLevelLoader>();
		fader.Init( camera, s_next_lv );
		if(s_next_lv.Equals(SceneName_Home))
		{
			// Home loading is restarted from the beginning, even if it was running.
			HomeLoadingProcess.Finish();
			HomeLoadingProcess.StartProcess();
		}
	}

	public static	void	HomeProcess( string lv ){
		if( lv.Equals( SceneName_Home ) ) {
			if( !HomeLoadingProcess.IsActive() ) {
				HomeLoadingProcess.StartProcess();
			}
		}
		else {
			HomeLoadingProcess.Finish();
		}
	}

	//	戻る用
	//	最後に表示していた1つ前の画面に戻る 
	public static void	LoadPrevLevel() {
		LoadLevel( s_prev_lv );
	}	

	public static	string	GetPrevLevelName(){
		return s_prev_lv;
	}

	public static	string	GetLoadedLevelName(){
		// Returns the requested target, which differs from GetLoadedLevenName while a change is in
		// progress.
		return s_next_lv;
	}

	public static	bool	CheckLoadedLevelName( string n ){
		return s_next_lv == n;
	}

    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void	DeleteHomeGlobalObj(string next_lv){
		// Only a move into a scene whose name starts with TansakuMap removes the object named
		// HomeGlobalObject.
		if( !next_lv.StartsWith( "TansakuMap" ) ){
			return;
		}
		GameObject obj = GameObject.Find( "HomeGlobalObject" );
		if( (bool)obj ){
			GameObject.Destroy( obj );
		}
	}
}
