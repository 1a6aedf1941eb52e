/*
 * Runs the intro scene as a state machine: load a sound manager bundle, show a slide show, let the
 * player select a monster, then fade into the HomeMain level. Start registers the four states with
 * StateBehaviour, enters LoadSound, and starts a coroutine that loads and instantiates each map in
 * HomeRoot.DataTable, running alongside the states. The slide show is left only when it has ended
 * and that map loading has finished. A fader on the GUI camera is made at start in the faded-out
 * state and passed on to the monster selection screen.
 */
using UnityEngine;
using System.Collections;

//=================================================================================
// メインステートマシン
//=================================================================================
public class HomeIntroRoot : StateBehaviour
{
	private enum State
	{
        LoadSound,
		SlideShow,
	    SelectMonster,
		End,
	}

    public HomeIntro HomeIntroPrefab;
    public HomeIntroSelectMonster HomeIntroSelectMonsterPrefab;

    private HomeIntro m_HomeIntro;
    private HomeIntroSelectMonster m_HomeIntroSelectMonster;

    private SoundManager m_Snd;
    private int m_SoundManagerLoadID = -1;

    public Camera MainCamera;
    public Camera GuiCamera;
    private bool m_LoadMapFlag = false;

    private CameraFader m_Fader;

    public void Awake()
    {
        // Adds the screen-adjust component to the main camera only if it is not there already.
        if (this.MainCamera)
        {
            if (this.MainCamera.gameObject.GetComponent<CameraScreenAdj3D>() == null)
            {
                this.MainCamera.gameObject.AddComponent<CameraScreenAdj3D>();
            }
        }
    }

    //====================================================
    // 初期化
    //====================================================
    public void Start()
    {
        InitCamera();

        // LoadSound has no exit step, and End has only an init, which starts the level load.
        StateFuncs[] funcs = {
                              new StateFuncs((int)State.LoadSound, InitState_LoadSound, ExecState_LoadSound, null),
							  new StateFuncs((int)State.SlideShow, InitState_SlideShow, ExecState_SlideShow, ExitState_SlideShow ),
							  new StateFuncs((int)State.SelectMonster, InitState_SelectMonster, ExecState_SelectMonster, ExitState_SelectMonster ),
							  new StateFuncs((int)State.End, InitState_End, null, null )
						  };
		SetStateFuncs( funcs, (int)State.LoadSound );		
        StartCoroutine(LoadMap());
    }


    private IEnumerator LoadMap()
    {
        this.m_LoadMapFlag = false;
        // Maps load one at a time: each request waits at least one frame and is polled until its
        // prefab arrives before the next request is made.
        for (int i = 0; i < HomeRoot.DataTable.Length; ++i)
        {
            string data_name = HomeRoot.DataTable[i];
            string rel_path = AssetBundleManager_Local.ConvertMapPath(data_name);
            int id = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);
            GameObject prefab = null;
            while (true)
            {
                yield return null;

                prefab = AssetBundleManager_Local.instance.GetPrefab(id);
                //割り込みRequestの為詰まるかもしれないので、一応.
                if (prefab == null)
                {
                    continue;
                }

                Instantiate(prefab);
                break;
            }
        }

        // ExecState_SlideShow waits for this flag.
        this.m_LoadMapFlag = true;
    }



    //====================================================
    // 毎フレーム実行
    //====================================================
    private void Update()
    {
		UpdateState();
    }

    //========================================
    // サウンドのロード
    //========================================
    private void InitState_LoadSound()
    {
        string prefab_path = "Sound/Title/SoundManagerTitle.asb";
        m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(prefab_path, true);
    }
    private void ExecState_LoadSound()
    {
        // Polled every frame; the state advances once the prefab is ready, even if no SoundManager
        // is found on it.
        GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
        if (prefab != null)
        {
            GameObject SoundManagerObj = Instantiate(prefab) as GameObject;
            if (SoundManagerObj != null)
            {
                m_Snd = SoundManagerObj.GetComponent<SoundManager>();
            }

            ChangeState((int)State.SlideShow);
        }
    }

    private void InitState_SlideShow()
    {
        m_HomeIntro = Instantiate(HomeIntroPrefab) as HomeIntro;
        m_HomeIntro.transform.parent = transform;

        // m_Snd stays null when the loaded object had no SoundManager, and then all sound setup is
        // skipped.
        if (m_Snd)
        {
            m_Snd.Init();
            m_Snd.LoadAll();

            m_Snd.PlayBGM((int)BGM_ID.Main, 0);
        }
    }
    private void ExecState_SlideShow()
    {
        // Both checks are needed, so a short slide show waits for the maps to finish loading.
        if (m_HomeIntro.IsEnd() && this.m_LoadMapFlag)
        {
            ChangeState((int)State.SelectMonster);
        }
    }
    private void ExitState_SlideShow()
    {
        if (m_Snd) m_Snd.PlayBGM((int)BGM_ID.Main, 1);

        Destroy(m_HomeIntro.gameObject);
    }

    private void InitState_SelectMonster()
    {
        m_HomeIntroSelectMonster = Instantiate(HomeIntroSelectMonsterPrefab) as HomeIntroSelectMonster;

        // Hands over the fader made in InitCamera, which starts faded out.
        m_HomeIntroSelectMonster.fader = m_Fader; 
    }
    private void ExecState_SelectMonster()
    {
        if (m_HomeIntroSelectMonster.IsEnd())
        {
            ChangeState((int)State.End);
        }
    }
    private void ExitState_SelectMonster()
    {
        Destroy(m_HomeIntroSelectMonster.gameObject);
    }

    private void InitState_End()
    {
        // Requires m_Snd to be set by the sound loading state.
        m_Snd.UnLoadAll();
        Destroy(m_Snd);
        BMApplication.FadeoutLoadLevel("HomeMain", this.MainCamera);
    }

	private void InitCamera()
	{
        // The fader sits on its own new GameObject and fades the GUI camera over 0.2 seconds.
        GameObject obj = new GameObject("Fader");
		m_Fader = obj.AddComponent<CameraFader>();
        m_Fader.TargetCam = GuiCamera;
		m_Fader.FadeSec = 0.2f;
		
        // IOS作った場合はチラつくので、start時点で設定する.
        m_Fader.SetOut();
	}
	
	private void FadeInCamera()
	{
		m_Fader.StartFadeIn();
	}

}
