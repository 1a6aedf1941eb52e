/*
 * Loads and plays sounds for the quest selection screen through a single static instance set in
 * Awake. Start queues an asset bundle load, and Update polls it until the prefab is ready. It then
 * instantiates the prefab, initializes the SoundManager, loads the BGM and SE banks and starts the
 * Normal BGM. PlaySE forwards to that manager, and OnDestroy unloads everything and clears the
 * instance.
 */
using UnityEngine;

public class QuestSelectSound : MonoBehaviour {
	public enum BGM
	{
		Normal
	};
	
	public enum SE
	{
		QuestStart	,
		RecoverStanima,
	}

	public enum SoundBank
	{
		BGM			,
		SE			,
	};
	
	/// サウンドマネージャ.
	private SoundManager m_Snd  = null;
	/// 読み込み時のロードデータ番号.
	private int m_SoundManagerLoadID = -1;
	
	// ------------------------------------------
	// インスタンス
	// ------------------------------------------
	
	private static QuestSelectSound s_Instance = null;
	
	// 選んだシーンの決定音を鳴らすためのもの.
	public static void PlaySE(QuestSelectSound.SE se)
	{
		PlayCore((int)QuestSelectSound.SoundBank.SE, (int)se);
	}
			
	// ------------------------------------------
	// コールバック
	// ------------------------------------------
	
	void Awake()
	{
		// インスタンスを設定
		s_Instance = this;
	}
	
	// 開始時に呼ばれる.
	void Start ()
	{
		// サウンドロードしておく
		string asbName = "Sound/Adv/SoundManagerQuestSelect.asb";
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(asbName, true);
	}	
	
	// 破棄されるときに呼ばれる.
	void OnDestroy()
	{
		// サウンドマネージャー解放
		if(m_Snd) {
			m_Snd.UnLoadAll();
		}
		
		// インスタンス消去
		s_Instance = null;
	}
	
	void Update()
	{
		// サウンドマネージャーの読み込みが完了していれば.
		if(0 <= m_SoundManagerLoadID)
		{
			GameObject objSoundMgr = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if(null != objSoundMgr) {
				// サウンド用のゲームオブジェクトを作る.
				GameObject objSound = Instantiate(objSoundMgr) as GameObject;
				if(objSound!=null) {
					// サウンドマネージャを取得する.
					m_Snd = objSound.GetComponent<SoundManager>();
					
					if(m_Snd) {
						// 親子付け
						m_Snd.transform.parent = transform;
						m_Snd.Init();
						
						// サウンドを読み込む.
						m_Snd.Load((int)QuestSelectSound.SoundBank.BGM);		// bgm.
						m_Snd.Load((int)QuestSelectSound.SoundBank.SE);			// se.
						
						m_Snd.PlayBGM((int)QuestSelectSound.BGM.Normal, 0);
					}
				}
				
				// Cleared as soon as the prefab arrives, even if instantiation or the SoundManager
				// lookup failed, so the setup runs at most once.
				m_SoundManagerLoadID = -1;
			}
		}
	}
	
	// ------------------------------------------
	// プライベート
	// ------------------------------------------	
	static void PlayCore(int type, int se) {
		// Calls to PlaySE before Awake, after OnDestroy, or before the manager has loaded are
		// dropped without any sound.
		if(null == s_Instance) {
			return;
		}
		if(null == s_Instance.m_Snd) {
			return;
		}
		
		s_Instance.m_Snd.PlaySE(type, se);
	}
}
