/*
 * Owns one SoundBank per prefab slot and routes play, stop and volume calls to them by bank
 * number. Init must run first: it sizes the bank array once, and Load or LoadAll then instantiates
 * each bank as a child and calls its Create. PlaySE and PlayBGM set the bank's local volume from
 * option ratios before playing, and each bank multiplies that by masterVolume every frame. A
 * static flag makes PlaySE refuse to play on every instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	public float	BaseVolumeSE = 1.0f;
	public float	BaseVolumeBGM = 0.75f;
	
	public GameObject[]	SoundBankPrefab = null;
	public bool			IsGlobalObj = false;
	
	SoundBank[]	m_SoundBank = null;
	int			m_BankMax = 0;
	bool		m_Init = false;
	
	static bool s_NoSeFlag = false;//ボストーク 水中 クエスト　1-4等で出力しないように
	public static void SetNoSeFlag(bool flag)
	{
		s_NoSeFlag = flag;
	}
	public static bool CheckNoSeFlag()
	{
		return(s_NoSeFlag);
	}
	
	public void Init()
	{
		// Runs once; later calls and a null prefab array leave the state unchanged.
		if(m_Init)
		{
			return;
		}
		
		if(SoundBankPrefab == null)
		{
			return;
		}
		
		if(IsGlobalObj)
		{
			DontDestroyOnLoad(gameObject);
		}
		
		m_BankMax = SoundBankPrefab.Length;
		m_SoundBank = new SoundBank[SoundBankPrefab.Length];
		
		m_Init = true;
	}
	
	public void Load(int bankNo)
	{
		if(!m_Init)
		{
			return;
		}
		
		if( bankNo < 0 || m_BankMax <= bankNo)
		{
			return;
		}
		
		// Already-loaded banks are kept, so repeated LoadAll calls only fill empty slots.
		if(m_SoundBank[bankNo] != null){
			return;
		}
		
		GameObject bankObj = GameObject.Instantiate(SoundBankPrefab[bankNo], Vector3.zero, Quaternion.identity) as GameObject;
		if(bankObj == null)
		{
			return;
		}
		
		m_SoundBank[bankNo] = bankObj.GetComponent<SoundBank>();
		
		// A prefab without a SoundBank is destroyed, and the slot stays empty.
		if(m_SoundBank[bankNo] == null)
		{
			Destroy(bankObj);
			return;
		}
		
		bankObj.transform.parent = this.transform;
		// Create binds the bank to this manager; without it the bank ignores play calls.
		m_SoundBank[bankNo].Create(this);
	}
	
	public void UnLoad(int bankNo)
	{
		if(!m_Init)
		{
			return;
		}

		if( bankNo < 0 || m_BankMax <= bankNo)
		{
			return;
		}
		
		if(m_SoundBank[bankNo] == null)
		{
			return;
		}
		
		// Destroys the SoundBank's whole GameObject.
		Destroy(m_SoundBank[bankNo].gameObject);
		m_SoundBank[bankNo] = null;
	}
	
	public void LoadAll()
	{
		if(!m_Init)
		{
			return;
		}
		
		for(int bankNo = 0; bankNo < m_BankMax; ++bankNo)
		{
			Load(bankNo);
		}
	}
	
	public void UnLoadAll()
	{
		if(!m_Init)
		{
			return;
		}
		
		for(int bankNo = 0; bankNo < m_BankMax; ++bankNo)
		{
			UnLoad(bankNo);
		}
	}
	
	public bool PlaySE(int bankNo, int soundID)
	{
		if(s_NoSeFlag)
		{
			return false;
		}
		
		SetLocalVolumeSE(bankNo);
		return Play(bankNo, soundID, false, false, 0.0f, 1.0f);
	}
	/// <summary>
	/// The option ratio times BaseVolumeSE, or 0 when the option is unavailable; for example, 0.5
	/// times 1.0 gives 0.5.
	/// </summary>
	public float seVolume{get{ return OptionSettings.IsAvailable(OptionSettings.EItem.SeVolume) ? OptionSettings.GetRatio(OptionSettings.EItem.SeVolume) * BaseVolumeSE : 0f; }}
	
	public bool PlayBGM(int bankNo, int soundID)
	{
		return PlayBGM(bankNo, soundID, true, false, 0.0f, 1.0f);
	}
	
	public bool PlayBGM(int bankNo, int soundID, bool isLoop, bool isCrossFade, float fadeSec, float pitch)
	{
		if(!m_Init)
		{
			return false;
		}
		if(m_SoundBank[bankNo] == null)
		{
			return false;
		}
		
		// A cross-fade fades out the bank's current lines and fades the new one in over the same
		// fadeSec; otherwise the current lines stop at once.
		if(isCrossFade)
		{
			m_SoundBank[bankNo].FadeOutAll(fadeSec);
		}
		else
		{
			m_SoundBank[bankNo].StopAll();
		}
		
		SetLocalVolumeBGM(bankNo);
		return Play(bankNo, soundID, isLoop, isCrossFade, fadeSec, pitch);
	}
	/// <summary>
	/// For example, ratio 0.8 times BaseVolumeBGM 0.75 gives 0.6.
	/// </summary>
	public float bgmVolume{ get{ return OptionSettings.IsAvailable(OptionSettings.EItem.BgmVolume) ? OptionSettings.GetRatio(OptionSettings.EItem.BgmVolume) * BaseVolumeBGM: 0f; } }
	
	
	public bool Play(int bankNo, int soundID, bool isLoop, bool isFadeIn, float fadeSec, float pitch)
	{
		if(!m_Init)
		{
			return false;
		}
		
		if(m_SoundBank[bankNo] == null)
		{
			return false;
		}
		
		return m_SoundBank[bankNo].Play(soundID, isLoop, isFadeIn, fadeSec, pitch);
	}
	
	public void Stop(int bankNo, int soundID)
	{
		if(!m_Init)
		{
			return;
		}
		if(m_SoundBank[bankNo] == null)
		{
			return;
		}
		
		m_SoundBank[bankNo].Stop(soundID);
	}
	
	public void SetBankVolume(int bankNo, float volume)
	{
		if(!m_Init)
		{
			return;
		}
		if(m_SoundBank[bankNo] == null)
		{
			return;
		}
		
		m_SoundBank[bankNo].bankVolume = volume;
	}
	/// <summary>
	/// Each SoundBank reads this every frame to form its bank volume.
	/// </summary>
	public float masterVolume{
		get{
			return OptionSettings.IsAvailable(OptionSettings.EItem.MasterVolume) ? OptionSettings.GetRatio(OptionSettings.EItem.MasterVolume) : 0f;
		}
	}
	
	public void SetLocalVolumeSE(int bankNo)
	{
		if(m_SoundBank[bankNo] != null)
		{
			m_SoundBank[bankNo].localVolume = seVolume;
		}
	}
	
	public void SetLocalVolumeBGM(int bankNo)
	{
		if(m_SoundBank[bankNo] != null)
		{
			m_SoundBank[bankNo].localVolume = bgmVolume;
		}
	}
	
	public void SetLocalVolumeBGM(int bankNo, float ratio)
	{
		if(m_SoundBank[bankNo] != null)
		{
			// The extra ratio scales the BGM level, so 0.6 times 0.5 gives 0.3; the bank clamps
			// the result to 0..1.
			m_SoundBank[bankNo].localVolume = bgmVolume * ratio;
		}
	}
	
}
