/*
 * Plays a repeating sound while enabled: after an initial 1.367 s it calls PlaySE every 2 s,
 * alternating the second argument between 0 and 1. Create must be called before playback starts.
 */
using UnityEngine;

public class DwarfSEPlayer : MonoBehaviour
{
	private SoundManager m_CraftSoundManager;
	
	private bool			m_isPlay;
	private float			m_WaitTime;
	private int				m_SeType;
	

	//------------------------------------------
	public void Create( SoundManager CraftSoundManager )
	{
		m_CraftSoundManager = CraftSoundManager;
	}
	
	//------------------------------------------
	public void Play( bool isPlay, bool isInit )
	{
		// Without isInit, a paused player resumes with its remaining wait and next sound.
		m_isPlay = isPlay;
		if( isInit )
		{
			m_WaitTime = 1.367f;
			m_SeType = 0;
		}
	}

	//------------------------------------------
	private void Update()
	{
		if( !m_isPlay )
		{
			return;
		}

		m_WaitTime -= Time.deltaTime;
		if( m_WaitTime <= 0.0f )
		{
			m_CraftSoundManager.PlaySE( 1, m_SeType );
			m_SeType = (m_SeType+1) % 2;
			// The wait is set back to 2 rather than increased by 2, so time past zero in a long
			// frame is dropped.
			m_WaitTime = 2.000f;
		}
	}
	
}
