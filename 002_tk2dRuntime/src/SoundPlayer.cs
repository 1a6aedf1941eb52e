/*
 * Plays one clip through an AudioSource that it adds to its parent SoundBank's GameObject. A small
 * mode machine drives it: Play sets Play or FadeIn, Stop sets Wait, FadeOut or FadeOutDelete, and
 * the owner must call Exec every frame so that fades advance and volume follows the bank. The
 * player releases its AudioSource back through the bank's DeleteSource whenever it is reset.
 */
using UnityEngine;
using System;

public class SoundPlayer {
  
	enum eMode {
		Wait,
		Play,
		FadeIn,
		FadeOut,
		FadeOutDelete,
	}
	
	eMode m_Mode;
	SoundBank m_ParentBank;
	AudioSource m_Source;
	int m_SoundID;
	long m_LastUseTime;
	bool m_IsLoop;
	float m_LocalVolume;
	float m_Pitch;
	float m_FadeSpeed;
	
	
	//----------------
	// methods
	//----------------

	SoundPlayer(){}

	public SoundPlayer(SoundBank parentBank){
		m_ParentBank = parentBank;
		InitPlayer();
	}
	
	/// <summary>
	/// Gives a used AudioSource back to the bank before dropping it, so that repeated Play calls do
	/// not pile up components; the sound ID then reads -1 until the next Play.
	/// </summary>
	void InitPlayer(){
		if(m_Source != null){
			m_ParentBank.DeleteSource(m_Source);
			m_Source = null;
		}
		m_SoundID = -1;
		m_LastUseTime = 0;
		InitStatus();
	}
	
	void InitStatus(){
		m_Mode = eMode.Wait;    
		m_IsLoop = false;
		m_LocalVolume = 1f;
		m_Pitch = 1f;
		m_FadeSpeed = 0f;
	}
	
	public bool Play(int id, AudioClip clip, bool isLoop, bool isFadeIn, float fadeSec, float pitch){	
		InitPlayer();
		
		if(clip == null) return false;
		// Each new clip gets a fresh AudioSource, because InitPlayer has just released the old
		// one.
		m_Source = m_ParentBank.gameObject.AddComponent<AudioSource>() as AudioSource;
		if(m_Source == null) return false;

		m_SoundID = id;		
		m_Source.clip = clip;
		
		return Play(isLoop, isFadeIn, fadeSec, pitch);
	}
	
	public bool Play(bool isLoop, bool isFadeIn, float fadeSec, float pitch){

		if(m_Source == null) return false;
		
		InitStatus();
		
		m_Mode = eMode.Play;
		m_IsLoop = isLoop;
		m_Pitch = pitch;
		if(isFadeIn && fadeSec != 0f){
			m_LocalVolume = 0f;
			// Gives the volume change per second. For example, fadeSec 2 gives 0.5, so the local
			// volume climbs from 0 to 1 over about two seconds of deltaTime.
			m_FadeSpeed = 1f / fadeSec;
			m_Mode = m_Mode = eMode.FadeIn;
		}
		UpdateVolume();
		m_Source.pitch = m_Pitch;
		m_Source.loop = m_IsLoop;
		
		m_Source.Play();
		
		// Stored in DateTime ticks (100 ns units) and exposed through lastUseTime.
		m_LastUseTime = DateTime.Now.Ticks;
		return true;
	}
	
	public void Stop(bool isFadeOut, float fadeSec, bool isDelete){
		
		if(m_Source == null) return;
		
		if(!isFadeOut || fadeSec == 0f){
			m_Mode = eMode.Wait;
			m_Source.Stop();
		
			if(isDelete){
				InitPlayer();
			}

		}else{
			// The fade-out runs in Exec; the source keeps playing until the local volume drops
			// below zero or the clip ends.
			m_FadeSpeed = 1f / fadeSec;
			if(isDelete){
				m_Mode = eMode.FadeOutDelete;
			}else{
				m_Mode = eMode.FadeOut;
			}
			
		}
		
	}
	
	void UpdateVolume(){
		if(m_Source == null) return;
		
		// Recomputed every frame from PlayExec, so a change to the bank volume reaches sounds that
		// are already playing.
		m_Source.volume = m_ParentBank.bankVolume * m_LocalVolume;
		
	}
	
	public void Exec(){
		if(m_ParentBank == null) return;
		
		switch(m_Mode){
		case eMode.Play:
			PlayExec();
			break;
		
		case eMode.FadeIn:
			FadeInExec();
			break;
		case eMode.FadeOut:
		case eMode.FadeOutDelete:
			FadeOutExec();
			break;
		}
	}
	
	void PlayExec(){
		
		// 再生不能だったら消す
		if(m_Source == null){
			InitPlayer();
			return;
		}
		
		// 再生終了したらモードを元に戻す
		if(!isPlaying()){
			m_Mode = eMode.Wait;
			return;
		}

		UpdateVolume();
	}
	
	void FadeInExec(){
		
		// 再生不能だったら消す
		if(m_Source == null){
			InitPlayer();
			return;
		}

		m_LocalVolume += Time.deltaTime * Mathf.Abs(m_FadeSpeed);
		if(1f < m_LocalVolume) m_Mode = eMode.Play;

		PlayExec();
	}
	
	void FadeOutExec(){
		
		// 再生不能だったら消す
		if(m_Source == null){
			InitPlayer();
			return;
		}
		
		m_LocalVolume -= Time.deltaTime * Mathf.Abs(m_FadeSpeed);
		if(m_LocalVolume < 0f || !isPlaying()){
			// An immediate stop; if the mode was FadeOutDelete, this also resets the player and
			// releases its source.
			Stop(false, 0f, m_Mode == eMode.FadeOutDelete);
			return;
		}
		
		PlayExec();
	}
	
	public int soundID{
		get{ return m_SoundID; }
	}
	
	public long lastUseTime{
		get{ return m_LastUseTime; }
	}
	
	public bool isPlaying(){
		if(m_Source == null) return false;
		// A source that is paused partway through a clip has a nonzero time, so it still counts as
		// playing here.
		return (m_Source.time != 0f || m_Source.isPlaying) ? true : false;
	}
		
}
