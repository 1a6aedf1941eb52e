/*
 * Gives game code static calls for BGM, sound effects and battle voices through one live instance
 * of this component, held in s_Instance from Awake until OnDestroy. Two SoundManager objects sit
 * behind it. A local one is created in Start from the inspector prefab and loads its BGM bank. A
 * global one is requested from the asset bundle loader in Start and created by Update once the
 * prefab arrives, and it then loads the Common bank. Each static call does nothing while the
 * instance or its manager is missing. Battle voices need Initialize for the player's type first,
 * then InitializeBattle to load banks and FinalizeBattle to unload them.
 */
using UnityEngine;

/// <summary>
/// サウンドコンポーネント
/// </summary>
public class TansakuSound : MonoBehaviour {
	/// <summary>
	/// プロパティ
	/// </summary>
	//////////////////////////////////////////////////////////////// 変数 ////////////////////////////////////////////////////////////////

	public GameObject LocalSoundManagerPrefab;				//ローカルサウンドマネージャプレファブ
	/// <summary>
	/// Global manager created by Update; it stays null until the bundle prefab has arrived.
	/// </summary>
	private SoundManager m_Snd; 							// サウンド管理(グローバル)
	/// <summary>
	/// Local manager created in Start from LocalSoundManagerPrefab; it holds the BGM bank.
	/// </summary>
	public SoundManager m_SndLocal; 						// サウンド管理(ローカル)

	/// <summary>
	/// Bank numbers come from GetSoundBankNo_Battle; a type with no voice bank gives -1.
	/// </summary>
	private int m_BattleVoBankNo_Player;					// 戦闘ボイスのBank番号(自プレイヤー)
	private int m_BattleVoBankNo_Enemy;						// 戦闘ボイスのBank番号(敵)

	/// <summary>
	/// Handle of the pending bundle load; -1 means nothing is pending, and Update sets it back to
	/// -1 once the prefab has been received.
	/// </summary>
	private int m_SoundManagerLoadID = -1;

	/// <summary>
	/// Values are passed to the global SoundManager as raw bank numbers, so their order matters:
	/// PlayCore's literal 1 and 2 are Common and Battle.
	/// </summary>
	public enum SoundBank		//グローバルサウンドBankとゲーム内Bank名を対応させる
	{
		BGM,					//SDでのBank名を以下に記述
		Common,					//常に鳴らすSE
		Battle,					//戦闘中の共通SE
		BattleVo_BD,			//戦闘中の間の鳴る声(ブレードドラゴン)
		BattleVo_BF,			//戦闘中の間の鳴る声(ブロウナックファイター)
		BattleVo_DR,			//戦闘中の間の鳴る声(ダークソーサラー)
		BattleVo_HR,			//戦闘中の間の鳴る声(ホーリーナイト)
		BattleVo_WO,			//戦闘中の間の鳴る声(ウォリアー)
		BattleVo_WV				//戦闘中の間の鳴る声(ウィンディヴァルキリー)
	}

	public enum SoundBankLocal	//ローカルサウンドBankとゲーム内Bank名を対応させる
	{
		BGM						//SDでのBank名を以下に記述
	}

	public enum BGM				//使用するBGM名
	{
		Irie,					//入江
		Sougen,					//草原
		Desert,					//砂漠
		Snow,					//雪原
		Volcano					//火山
	}

	public enum Common			//使用するSE名
	{
		Btn_QuestInfo,			//ボタン:クエスト情報
		Btn_HealItem,			//ボタン:回復アイテム
		Encount_Zako,			//エンカウント:ザコ敵
		Encount_Boss,			//エンカウント:ボス
		Encount_EventBoss,		//エンカウント:イベントボス
		Get_Food,				//取得:食材
		Get_Material_M,			//取得:素材
		Trap_Thorn,				//トラップ:イバラ
		Trap_Stone,				//トラップ:落石
		Trap_Thunder,			//トラップ:雷撃
		Spring,					//泉
		UseItem,				//アイテム使用
		TapEventPoint,			//ポイント点滅
		EventTreasureBox,		//イベント:特効箱
	}

	public enum Battle			//戦闘中の共通SE
	{
		AttackBtn,				//攻撃ボタン押下時(決定バイブのみ)
		Damage,					//ダメージ+特効
		Critical				//クリティカル(必要ならつける)
	}

	public enum VoMonsBattle	//戦闘中の間の鳴る声
	{
		Attack,					//モンスターが攻撃するとき
		Dead					//モンスターが死亡するとき
	}


	
	/// <summary>
	/// メソッド
	/// </summary>
	//////////////////////////////////////////////////////////////// メソッド ////////////////////////////////////////////////////////////////


	//
	// サウンド
	//

	// 初期化
	public static void Initialize(eMonsterBaseType playerMonsType) {
		if (s_Instance) {
			s_Instance.SetPlayerMonsType(playerMonsType);
		}
	}

	// BGM再生
	public static void PlayBGM(int bgm) {
		// Bank 0 is SoundBankLocal.BGM, loaded in Start; bgm is the index within it, such as
		// (int)BGM.Snow = 3.
		if ( s_Instance && s_Instance.m_SndLocal )
		{
			// ローカルサウンド
			s_Instance.m_SndLocal.PlayBGM(0, bgm);
		}
	}
	
	// コモンSE再生
	public static void PlaySE_Common(Common se) {
		// Bank 1 is SoundBank.Common, which Update loads when it creates the global manager.
		PlayCore(1, (int)se);
	}

	// サウンド再生(戦闘用)
	public static void PlaySE_Battle(Battle se) {
		// Bank 2 is SoundBank.Battle, which is loaded only between InitializeBattle and
		// FinalizeBattle.
		PlayCore(2, (int)se);
	}
	
	// サウンド再生(バトル中、自プレイヤーの声; 攻撃など)
	public static void PlayVo_BattlePlayer(VoMonsBattle se) {
		if (s_Instance) {
			s_Instance.PlayBattleVo_Player(se);
		}
	}
	
	// サウンド再生(バトル中、敵の声; やられた、など)
	public static void PlayVo_BattleEnemy(VoMonsBattle se) {
		if (s_Instance) {
			s_Instance.PlayBattleVo_Enemy(se);
		}
	}

	// ローカルサウンドの音量調整
	public static void SetBgmRatio( float ratio )
	{
		if ( s_Instance )
		{
			s_Instance.m_SndLocal.SetLocalVolumeBGM( (int)SoundBankLocal.BGM, ratio );
		}
	}

	//
	// バトル開始、終了時の設定
	//
	public static void InitializeBattle(eMonsterBaseType enemyMonsType) {
		if (s_Instance) {
			s_Instance.StartBattle(enemyMonsType);
		}
	}
	
	public static void FinalizeBattle() {
		if (s_Instance) {
			s_Instance.EndBattle();
		}
	}


	//////////////////////////////////////////////////////////////// イベント ////////////////////////////////////////////////////////////////
	
	void Awake()
	{
		// The most recently awakened instance replaces any earlier one.
		s_Instance = this;
	}

	void Start()
	{
		// Requests the global manager prefab without waiting; Update polls the returned ID each
		// frame.
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData("Sound/Adv/SoundManagerAdv.asb", true);

		//サウンドマネージャプレファブをロード
		if (LocalSoundManagerPrefab != null) {
			GameObject obj = Instantiate(LocalSoundManagerPrefab) as GameObject;
			if (obj != null) {
				m_SndLocal = obj.GetComponent<SoundManager>();
				if( m_SndLocal ) {
					m_SndLocal.Init();
					m_SndLocal.Load( (int)SoundBankLocal.BGM );
				}
			}
		}
	}
	
	void OnDestroy()
	{
		if( m_Snd )
		{
			m_Snd.UnLoadAll();
		}
		if( m_SndLocal )
		{
			m_SndLocal.UnLoadAll();
		}
		// Once this is cleared, every static entry point becomes a no-op.
		s_Instance = null;
	}

	void Update ()
	{
		if( 0 <= m_SoundManagerLoadID ) {
			GameObject prefab = (GameObject)AssetBundleManager_Local.instance.GetPrefab( m_SoundManagerLoadID );
			// Polling goes on until GetPrefab returns a prefab; the ID is cleared even if
			// instantiation or the component lookup fails, so no retry follows.
			if (prefab != null) {
				GameObject obj = Instantiate(prefab) as GameObject;
				if (obj != null) {
					m_Snd = obj.GetComponent<SoundManager>();
					if (m_Snd) {
						m_Snd.Init();
						m_Snd.Load( (int)SoundBank.Common );
					}
				}
				m_SoundManagerLoadID = -1;
			}
		}
	}

	// 基本再生
	static void PlayCore(int type, int se) {
		// Sounds requested before Update has created the global manager are dropped silently.
		if (null == s_Instance)
		{
			return;
		}
		if (null == s_Instance.m_Snd)
		{
			return;
		}
		s_Instance.m_Snd.PlaySE(type, se);
	}

	//
	// 戦闘
	//

	private void SetPlayerMonsType(eMonsterBaseType monsBaseType) {
		m_BattleVoBankNo_Player = GetSoundBankNo_Battle(monsBaseType);
	}

	private void StartBattle(eMonsterBaseType enemyMonsType) {
		// Loads the shared battle bank and the player's and enemy's voice banks; nothing is loaded
		// while m_Snd is still missing.
		m_BattleVoBankNo_Enemy = GetSoundBankNo_Battle(enemyMonsType);
		if (m_Snd) {
			m_Snd.Load((int)SoundBank.Battle);
			m_Snd.Load(m_BattleVoBankNo_Player);
			m_Snd.Load(m_BattleVoBankNo_Enemy);
		}
	}

	private void EndBattle() {
		if (m_Snd) {
			// Unloads the three banks StartBattle loaded; the player bank number is read again
			// here, so calling Initialize in between changes which bank is unloaded.
			m_Snd.UnLoad((int)SoundBank.Battle);
			m_Snd.UnLoad(m_BattleVoBankNo_Player);
			m_Snd.UnLoad(m_BattleVoBankNo_Enemy);
		}
	}

	/// <summary>
	/// Like PlayCore, this does nothing until Update has created the global manager.
	/// </summary>
	private void PlayBattleVo_Player(VoMonsBattle seIdx) {
		if (null == m_Snd) {
			return;
		}
		m_Snd.PlaySE(m_BattleVoBankNo_Player, (int)seIdx);
	}

	/// <summary>
	/// Plays from the enemy bank chosen by the last StartBattle.
	/// </summary>
	private void PlayBattleVo_Enemy(VoMonsBattle seIdx) {
		if (null == m_Snd) {
			return;
		}
		m_Snd.PlaySE(m_BattleVoBankNo_Enemy, (int)seIdx);
	}

	// モンスタータイプからサウンドバンク番号を返す
	private int GetSoundBankNo_Battle(eMonsterBaseType monsBaseType) {
		// Maps each of the six base types to its voice bank; any other value gives -1, which
		// callers then use as a bank number.
		switch (monsBaseType) {
			case eMonsterBaseType.BD: return (int)SoundBank.BattleVo_BD;
			case eMonsterBaseType.BF: return (int)SoundBank.BattleVo_BF;
			case eMonsterBaseType.DR: return (int)SoundBank.BattleVo_DR;
			case eMonsterBaseType.HR: return (int)SoundBank.BattleVo_HR;
			case eMonsterBaseType.WO: return (int)SoundBank.BattleVo_WO;
			case eMonsterBaseType.WV: return (int)SoundBank.BattleVo_WV;
			default: break;
		}
		
		return -1;
	}

	private static TansakuSound s_Instance = null;
}
