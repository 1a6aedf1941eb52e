/*
 * Keeps one static instance that loads a sound manager prefab from an asset bundle and offers a
 * static sound effect call. Start queues the bundle load, and Update polls until the prefab
 * arrives. Update then instantiates the prefab, initializes it, loads all sounds, starts BGM 0 and
 * marks the instance loaded. Until then, PlaySE does nothing because isReady fails.
 */
using UnityEngine;

public class HomeSound : MonoBehaviour
{
	public enum SE
	{
		HappyBell,
		TriangleBtn,
		TutorialComplete,
		LoginStamp,
		LoginItemGet,
	};

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; if several instances exist, the latest Awake wins.
	/// </summary>
	static HomeSound s_Instance = null;
    // SE再生
	public static void PlaySE(SE se)
	{
		// 無効
		if(!isReady()) { return; }

		// 再生
		s_Instance.m_Snd.PlaySE(1, (int)se);
	}

	public static bool isReady()
	{
		// The global no-SE flag blocks sound effects whatever the load state is.
		if(SoundManager.CheckNoSeFlag()) { return false; }

		// インスタンスなし
		if(null == s_Instance) { return false; }
		// SoundManagerはまだ生成されていない
		if(null == s_Instance.m_Snd) { return false; }
		return s_Instance.m_Loaded;
	}

	SoundManager m_Snd;			// サウンド管理クラス
	bool m_Loaded;				// 読み込みが終わった
	/// <summary>
	/// -1 means no load is pending. Update sets it back to -1 once a prefab is returned, even if
	/// instantiating it or finding SoundManager fails, so the load is tried only once.
	/// </summary>
	int m_SoundManagerLoadID = -1;// SE


	// Awake
	void Awake()
	{
		// インスタンスを登録する
		s_Instance = this;
	}

	// 解放
	void OnDestroy()
	{
		// インスタンスを解除する
		s_Instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		m_Loaded = false;

		// 音関係リソースのロード
		string filename = "Sound/Home/SoundManagerHome.asb";
		// ロード
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(filename, true);
	}

	// Update is called once per frame
	void Update ()
	{
		if(0 <= m_SoundManagerLoadID)
		{
			GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if(prefab != null)
			{
				GameObject cloneObject = Instantiate(prefab) as GameObject;

				if(cloneObject != null)
				{
					m_Snd = cloneObject.GetComponent<SoundManager>();
					
					if(m_Snd)
					{
						m_Snd.Init();
						m_Snd.LoadAll();
						m_Snd.PlayBGM(0, 0);
						m_Loaded = true;
					}
				}

				m_SoundManagerLoadID = -1;
			}
		}
	}
}
