/*
 * Plays clips from one bank through a fixed pool of SoundPlayer lines. SoundManager.Load calls
 * Create, which binds the parent manager, sizes the pool and, for resource banks, empties the clip
 * array; until then Play, Stop, StopAll and FadeOutAll return early. Play prefers an idle line
 * that last played the same ID, else a free, the oldest idle or the oldest busy line. When the
 * clip is missing, it loads it from an asset bundle first. Update recomputes the bank volume from
 * the manager's master volume and advances every line.
 */
using UnityEngine;
using System.Collections;

public class SoundBank : MonoBehaviour
{
	public AudioClip[]	SoundClips;
	public string		SoundClipsBasePath;
	public string[]		SoundClipsFileName;
	/// <summary>
	/// Number of simultaneous lines; values of 0 or less become 1 in Create.
	/// </summary>
	public int			LineMax = 1;
	public float		BaseVolume = 1.0f;
	
	public bool			IsGlobalObj = false;
	public bool			IsLoadFromResorce = false;
	
	float	m_LocalVolume;
	float	m_BankVolume;
	
	SoundManager	m_ParentManager = null;
	int		m_LineMax;
	
	SoundPlayer[]	m_SoundPlayer;
	
	public void Create( SoundManager parentManager )
	{
		if(IsGlobalObj)
		{
			DontDestroyOnLoad(gameObject);
		}
		
		m_ParentManager = parentManager;
		
		m_LineMax = LineMax;
		if(m_LineMax <= 0)
		{
			m_LineMax = 1;
		}
		
		localVolume = BaseVolume;
		
		// Resource banks start with empty slots, one per file name, which LoadAndPlay fills on
		// demand.
		if(IsLoadFromResorce){
			SoundClips = new AudioClip[SoundClipsFileName.Length];
		}
		
		m_SoundPlayer = new SoundPlayer[m_LineMax];
		for(int index = 0; index < m_LineMax; ++index)
		{
			m_SoundPlayer[index] = new SoundPlayer(this);
		}
	}
	
	void Update()
	{
		if(m_ParentManager == null)
		{
			return;
		}
		
		// Recomputed each frame, so a value set through bankVolume lasts only until the next
		// Update. For example, master 0.8 and local 0.75 give 0.6.
		m_BankVolume = m_ParentManager.masterVolume * m_LocalVolume;
		
		if(m_SoundPlayer == null)
		{
			return;
		}
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] != null)
			{
				m_SoundPlayer[index].Exec();
			}
		}
	}
	
	/// <summary>
	/// Stops any playing lines when the bank object is destroyed, for example by
	/// SoundManager.UnLoad.
	/// </summary>
	void OnDestroy()
	{
		StopAll();
	}
	
	public float localVolume{ 
		set{ 
			m_LocalVolume = value;
			
			// Clamped to 0..1, so 1.3 is stored as 1 and -0.2 as 0.
			if(m_LocalVolume < 0.0f){
				m_LocalVolume = 0.0f;
			}
			if(1.0f < m_LocalVolume){
				m_LocalVolume = 1.0f;
			}
		}
		get{ return (m_LocalVolume); }
	}
	public float bankVolume{
		set{ m_BankVolume = value;}
		get{ return (m_BankVolume); }
	}
	
	/// <summary>
	/// Reuses an idle line that already holds this ID, so its clip need not be reassigned.
	/// </summary>
	SoundPlayer GetRecyclePlayer(int soundID)
	{
		if(m_ParentManager == null)
		{
			return null;
		}
		
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			if(m_SoundPlayer[index].soundID != soundID)
			{
				continue;
			}
			if(!m_SoundPlayer[index].isPlaying())
			{
				return m_SoundPlayer[index];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Picks a line in three tiers: one never used (negative soundID), else the idle one with the
	/// lowest lastUseTime, else the oldest line even if it is still playing, which cuts that sound
	/// off.
	/// </summary>
	SoundPlayer GetUsablePlayer()
	{
		if(m_ParentManager == null)
		{
			return null;
		}
		
		// 最初から使われていないやつを使う
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].soundID < 0)
			{
				return m_SoundPlayer[index];
			}
		}
		
		// 再生していない中で一番古いやつを使う
		int selectIndex = -1;
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(!m_SoundPlayer[index].isPlaying())
			{
				if(selectIndex < 0)
				{
					selectIndex = index;
				}
				else
				{
					if(m_SoundPlayer[index].lastUseTime < m_SoundPlayer[selectIndex].lastUseTime)
					{
						selectIndex = index;
					}
				}
			}
		}
		if(0 <= selectIndex)
		{
			return m_SoundPlayer[selectIndex];
		}
		
		// 仕方ないのですでに使っているやつらの中で
		selectIndex = 0;
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].lastUseTime < m_SoundPlayer[selectIndex].lastUseTime)
			{
				selectIndex = index;
			}
		}
		
		return m_SoundPlayer[selectIndex];
	}
	
	public bool Play(int soundID, bool isLoop, bool isFadeIn, float fadeSec, float pitch)
	{
		if(m_ParentManager == null)
		{
			return false;
		}
		
		if(SoundClips == null){
			return false;
		}
		
		// Out-of-range IDs fail before any loading starts.
		if(soundID < 0 || SoundClips.Length <= soundID)
		{
			return false;
		}
		
		if(SoundClips[soundID] == null)
		{
			// A missing clip in a resource bank starts an async load and returns true at once,
			// before anything plays; non-resource banks fail instead.
			if(IsLoadFromResorce)
			{
				if(SoundClipsFileName == null){
					return false;
				}
				if(SoundClipsFileName[soundID] != null)
				{
					StartCoroutine(LoadAndPlay(soundID, isLoop, isFadeIn, fadeSec, pitch));
					return true;
				}
			}
			else
			{
				return false;
			}
		}
		
		// The recycled line keeps its clip, so only the playback options are passed.
		SoundPlayer	recycleSoundPlayer = GetRecyclePlayer(soundID);
		if(null != recycleSoundPlayer)
		{
			return recycleSoundPlayer.Play(isLoop, isFadeIn, fadeSec, pitch);
		}
		
		SoundPlayer	newSoundPlayer = GetUsablePlayer();
		if(newSoundPlayer == null)
		{
			return false;
		}
		return newSoundPlayer.Play(soundID, SoundClips[soundID], isLoop, isFadeIn, fadeSec, pitch);
	}
	
	IEnumerator LoadAndPlay(int soundID, bool isLoop, bool isFadeIn, float fadeSec, float pitch){
		// The bundle path is Sound/ plus the base path plus the file name plus .asb.
		string rel_path = "Sound/" + SoundClipsBasePath + SoundClipsFileName[soundID] + ".asb";
		int id = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
		AudioClip prefab = null;
		// Polls once per frame until the clip arrives, caches it, then calls Play again, which now
		// finds the clip.
		while(true){
			yield return null;
			prefab = AssetBundleManager_Local.instance.GetAudioClip(id);
			if(prefab == null){
				continue;
			}
			
			SoundClips[soundID] = prefab;
			if(SoundClips[soundID] != null)
			{
				Play(soundID, isLoop, isFadeIn, fadeSec, pitch);
			}
			break;
		}
	}
						
	public void Stop(int soundID)
	{
		if(m_ParentManager == null)
		{
			return;
		}
		
		
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].soundID != soundID)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].isPlaying())
			{
				// Stops every playing line with this ID at once, without a fade.
				m_SoundPlayer[index].Stop(false, 0.0f, false);
			}
		}
	}
	
	public void StopAll()
	{
		if(m_ParentManager == null)
		{
			return;
		}
		
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].isPlaying())
			{
				m_SoundPlayer[index].Stop(false, 0.0f, false);
			}
		}
	}
	
	public void FadeOutAll(float fadeSec)
	{
		if(m_ParentManager == null)
		{
			return;
		}
		
		for(int index = 0; index < m_LineMax; ++index)
		{
			if(m_SoundPlayer[index] == null)
			{
				continue;
			}
			
			if(m_SoundPlayer[index].isPlaying())
			{
				// Fades rather than stops, so a new BGM can start while these lines fade out.
				m_SoundPlayer[index].Stop(true, fadeSec, false);
			}
		}
	}
	
	public void DeleteSource(AudioSource source)
	{
		Destroy(source);
	}
}
