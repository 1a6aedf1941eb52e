/*
 * Requests an asset bundle on start and polls it each frame until its prefab is ready, then
 * instantiates it, initialises its SoundManager, loads every bank and plays the chosen BGM once.
 */
using UnityEngine;

public class BGMPlayer : MonoBehaviour
{
	public string	asbPath;
	public int		bankNo;
	public int		soundID;
	
	int				m_SoundManagerLoadID = -1;
	
	// Use this for initialization
	void Start ()
	{
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(asbPath, true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( 0 > m_SoundManagerLoadID ){
			return;
		}
		GameObject gobj = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
		if(gobj != null){
			GameObject instance = GameObject.Instantiate(gobj) as GameObject;
			if(instance != null)
			{
				SoundManager soundManager = instance.GetComponent<SoundManager>();
				if(soundManager)
				{
					soundManager.Init();
					soundManager.LoadAll();
					soundManager.PlayBGM(bankNo, soundID);
				}
			}
			// Set to -1 so later frames stop polling, even when no SoundManager was found on the
			// instance.
			m_SoundManagerLoadID = -1;
		}
	}
}
