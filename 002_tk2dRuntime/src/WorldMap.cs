/*
 * Shows the area-selection world map. It instantiates the map prefab, finds each area's map, pin
 * and touch nodes by name, and lets the player tap the pin of an open area. Make fills the open,
 * pending, new and current-area tables and the GUI camera; Start reads these to build one pin
 * button per touch node and to set up areas that are already open. Update first plays the open
 * effect for each new area, one second apart. It then waits for a pin tap or, with autoEnd, goes
 * straight to the white-mask transition. The transition destroys the map and ends in
 * EWMAP_SelectEnd, which CheckEnd reports.
 */
using UnityEngine;

public class WorldMap : MonoBehaviour
{

	GameObject m_WorldMap;
	public GameObject m_WorldMapPrefab;

	GameObject m_WhiteMask;
	public GameObject m_WhiteMaskPrefab;
	public AnimationClip m_WhiteMaskAnim;
	public AnimationClip m_WhiteMaskAnimOut;

	public AnimationClip m_WorldMapKumo01;
	public AnimationClip m_WorldMapKumo02;
	public AnimationClip m_WorldMapKumo03;
	public AnimationClip m_WorldMapKumo04;

	private enum EWorldMapState
	{
		EWMAP_Wait,//入力待ち
		EWMAP_NewArea,//新規のハテナあり
		EWMAP_OpenWait,//開放エフェクト再生中
		EWMAP_OpenEnd,//終了待ち
		EWMAP_Touch,//タッチされた
		EWMAP_TouchAnimEnd,//タッチのアニメ終了
		EWMAP_WhiteMask,//終了演出ホワイトマスク
		EWMAP_WhiteMaskOut,//終了演出ホワイトマスク　向こう側
		EWMAP_SelectEnd,//完全終了
	}

	EWorldMapState m_state;

	GameObject[] m_MapTbl;
	GameObject[] m_PinTbl;
	GameObject[] m_TouchHani;
	/// <summary>
	/// Every per-area table is sized by this count.
	/// </summary>
	int m_AllArea = 20;


	/// <summary>
	/// Per-area flags filled from Make. A nonzero value means the flag is set.
	/// </summary>
	int[] m_OpenArea;
	int[] m_MadaArea;
	int[] m_NewArea;
	Camera	cam2d;

	int m_TansakuArea;

	//ピンのタッチ
	CommonUIButton[] m_PinButton;


	int m_SelectArea;

	//開けるときウエイト
	float m_OpenTim;
	/// <summary>
	/// Per-area opening step: 0 idle, 1 requested, 2 waiting for the open clip to stop.
	/// </summary>
	int[] m_OpenState;

	bool m_ReqAutoEnd;
	void Awake()
	{
		m_WorldMap = Instantiate(m_WorldMapPrefab) as GameObject;
		m_WorldMap.transform.position = m_WorldMapPrefab.transform.position;
		m_WorldMap.transform.parent = transform;

		Tk2dUtil.SetText(m_WorldMap, "TextTitle", AllText.GetString(AllText.QuestSelectAreaTitle));

		m_SelectArea = 1;

		m_state = EWorldMapState.EWMAP_Wait;

		m_MapTbl = new GameObject[m_AllArea];
		m_PinTbl = new GameObject[m_AllArea];
		m_TouchHani = new GameObject[m_AllArea];

		m_OpenArea = new int[m_AllArea];
		m_MadaArea = new int[m_AllArea];
		m_NewArea = new int[m_AllArea];

		m_OpenState = new int[m_AllArea];

		m_TansakuArea = -1;

		for (int i = 0; i < m_AllArea; i++)
		{
			int n = i + 1;

			string numStr = n.ToString();
			// Pads single-digit numbers. Index 4 gives n = 5 and "05", so the nodes are Map_05 and
			// Touch_Hani05; index 9 gives "10" with no padding.
			if (n / 10 == 0)
			{
				numStr = "0" + numStr;
			}

			string mapNodeName = "Map_" + numStr;
			// Every pin is looked up under its own map node, so all of them share this name.
			string memberNodeName = "Pin01";
			string touchNodeName = "Touch_Hani" + numStr;

			m_MapTbl[i] = CommonFunc.SearchChild(m_WorldMap, mapNodeName);
			m_PinTbl[i] = CommonFunc.SearchChild(m_MapTbl[i], memberNodeName);
			m_TouchHani[i] = CommonFunc.SearchChild(m_WorldMap, touchNodeName);

			m_OpenArea[i] = 0;
			m_MadaArea[i] = 0;
			m_NewArea[i] = 0;

			m_OpenState[i] = 0;
		}
	}
	//---------------------------
	//制御
	//---------------------------
	public void Make(Camera gui, int[] open,int[] mada,int[] newopen,int tansaku,bool autoEnd= false)
	{
		SetOpenArea(open);
		SetMadaArea(mada);
		SetNewArea(newopen);
		SetTansakuChu(tansaku);
		SetGUICamera(gui);
		m_ReqAutoEnd = autoEnd;
	}
	/// <summary>
	/// Each Set method reads the first m_AllArea entries of its array, so shorter arrays throw
	/// IndexOutOfRangeException.
	/// </summary>
	public void SetOpenArea(int[] area)
	{
		for (int i = 0; i < m_AllArea; i++)
		{
			m_OpenArea[i] = area[i];
		}
	}
	public void SetMadaArea(int[] mada)
	{
		for (int i = 0; i < m_AllArea; i++)
		{
			m_MadaArea[i] = mada[i];
		}
	}

	public void SetNewArea(int[] area)
	{
		for (int i = 0; i < m_AllArea; i++)
		{
			m_NewArea[i] = area[i];
		}

		// This always switches to EWMAP_NewArea. An all-zero table still passes through
		// CheckOpenArea, which finds nothing and goes to EWMAP_OpenEnd.
		m_state = EWorldMapState.EWMAP_NewArea;
	}

	public void SetTansakuChu(int tansaku)
	{
		// -1 means no current area, and InitTansakuChu then does nothing.
		m_TansakuArea = tansaku;
	}
	//選ばれたエリア番号
	public int GetSelectMap()
	{
		return m_SelectArea;
	}

	public void SetGUICamera(Camera cam)
	{
		cam2d = cam;
	}

	public bool CheckEnd()
	{
		return m_state == EWorldMapState.EWMAP_SelectEnd;
	}

	public bool CheckTouchEnable()
	{
		return ( ( m_state == EWorldMapState.EWMAP_Touch )
			||   ( m_state == EWorldMapState.EWMAP_TouchAnimEnd ) );
	}
	// Use this for initialization
	void Start()
	{

		m_OpenTim = 0.0f;

		m_PinButton = new CommonUIButton[m_AllArea];

		for (int i = 0; i < m_AllArea; i++)
		{
			m_PinButton[i] = new CommonUIButton();

			// Each touch node serves as the button object and its hit area, using the camera set
			// by Make.
			m_PinButton[i].Create(cam2d, m_TouchHani[i], null, m_TouchHani[i]);

		}

		InitOpenArea();
		InitTansakuChu();
	}

	// Update is called once per frame
	void Update()
	{
		InputCheck();

		switch (m_state)
		{
			case EWorldMapState.EWMAP_Wait:

				m_SelectArea = CheckPinTouch();
				if (m_SelectArea != -1)
				{
					m_state = EWorldMapState.EWMAP_Touch;
				}

				break;
			case EWorldMapState.EWMAP_NewArea:
			{
				// Opens one new area per pass. OpenReq clears its new flag, so the next pass finds
				// the next one. For example, new areas 2 and 5 start one second apart, and then
				// the state goes to EWMAP_OpenEnd.
				int res = CheckOpenArea();
				if (res == -1)
				{

					m_state = EWorldMapState.EWMAP_OpenEnd;

				}
				else
				{
					m_OpenTim = 0.0f;
					OpenReq(res);

					m_state = EWorldMapState.EWMAP_OpenWait;
				}
			}
			break;

			case EWorldMapState.EWMAP_OpenWait:
				m_OpenTim += Time.deltaTime;

				if (m_OpenTim >= 1.0f)
				{
					m_state = EWorldMapState.EWMAP_NewArea;
				}
				break;

			case EWorldMapState.EWMAP_OpenEnd:

				// Waits until every area's opening step is back to 0.
				if (IsAllOpenAnimEnd())
				{
					if (m_ReqAutoEnd)
					{
						m_WhiteMask = Instantiate(m_WhiteMaskPrefab) as GameObject;
						m_WhiteMask.transform.position = m_WhiteMaskPrefab.transform.position;
						m_WhiteMask.transform.parent = transform;
						Animation anim = m_WhiteMask.GetComponent<Animation>();
						anim.clip = m_WhiteMaskAnim;
						anim.Play();
						m_state = EWorldMapState.EWMAP_WhiteMask;
					}
					else
					{
						m_state = EWorldMapState.EWMAP_Wait;
					}
				}

				break;
			//ピンに触った
			case EWorldMapState.EWMAP_Touch:

				SetPinTouchAnim(m_SelectArea);
				m_state = EWorldMapState.EWMAP_TouchAnimEnd;
				break;
			//ピンに触ったアニメ
			case EWorldMapState.EWMAP_TouchAnimEnd:
				// IsPinTouchAnimEnd returns whether the map animation is still playing, so the
				// mask starts once that animation has stopped.
				if (!IsPinTouchAnimEnd(m_SelectArea))
				{
					//ホワイトマスク開始
					m_WhiteMask = Instantiate(m_WhiteMaskPrefab) as GameObject;
					m_WhiteMask.transform.position = m_WhiteMaskPrefab.transform.position;
					m_WhiteMask.transform.parent = transform;
					Animation anim = m_WhiteMask.GetComponent<Animation>();
					anim.clip = m_WhiteMaskAnim;
					anim.Play();
					m_state = EWorldMapState.EWMAP_WhiteMask;
				}

				break;
			//ホワイるマスク演出
			case EWorldMapState.EWMAP_WhiteMask:
			{
				// IsFadeEnd is true while the first mask clip plays. Once that clip stops, the map
				// is destroyed behind the mask and the second clip plays.
				if (!IsFadeEnd())
				{
					//ワールドマップ解放
					Destroy(m_WorldMap.gameObject);
					m_WorldMap = null;

					//　裏側にしまうアニメ開始
					Animation anim = m_WhiteMask.GetComponent<Animation>();
					anim.clip = m_WhiteMaskAnimOut;
					anim.Play();

					m_state = EWorldMapState.EWMAP_WhiteMaskOut;
				}
			}
			break;
			//ホワイるマスク演出　アニメ終了
			case EWorldMapState.EWMAP_WhiteMaskOut:
				// Ends once the second mask clip named WorldMap_WhiteMask02 is no longer playing.
				if (!IsFadeInEnd())
				{
					m_state = EWorldMapState.EWMAP_SelectEnd;
				}
				break;
			//終了
			case EWorldMapState.EWMAP_SelectEnd:

				break;

		}


		// Runs after the state switch on every frame, so an OpenReq made this frame starts its
		// clip in the same frame.
		OpenExec();
	}
	void OnDestroy()
	{
		// The map may already be null after the mask transition destroyed it.
		if (m_WorldMap != null)
		{
			Destroy(m_WorldMap.gameObject);
			m_WorldMap = null;
		}
		if (m_WhiteMask != null)
		{
			Destroy(m_WhiteMask.gameObject);
			m_WhiteMask = null;
		}
	}
	void InitOpenArea()
	{
		for (int i = 0; i < m_AllArea; i++)
		{

			// New areas are skipped because their open animation reveals them. Closed areas are
			// skipped too. Open areas have their Kumo child nodes hidden and play the fourth map
			// clip.
			if (m_NewArea[i] != 0)
			{
				continue;
			}
			if (m_OpenArea[i] == 0)
			{
				continue;
			}

			Transform[] trans = m_MapTbl[i].GetComponentsInChildren<Transform>();
			foreach (Transform t in trans)
			{
				if (t.gameObject.name.IndexOf("Kumo") >= 0)
				{
					CommonFunc.SetActive(t.gameObject, false);
				}
			}

			Animation anim = m_MapTbl[i].GetComponent<Animation>();
			anim.clip = m_WorldMapKumo04;
			anim.Play();

			CommonFunc.SetActive(m_PinTbl[i], true);

			//採取中じゃないところは「!」を消す
			if (m_MadaArea[i] == 0)
			{
				Transform[] tran = m_PinTbl[i].GetComponentsInChildren<Transform>();
				foreach (Transform t in tran)
				{
					if (t.gameObject.name.CompareTo("Icon_01") == 0)
					{
						CommonFunc.SetActive(t.gameObject, false);
					}
				}
			}
		}
	}

	void InitTansakuChu()
	{
		if (m_TansakuArea == -1)
		{
			return;
		}

		tk2dSprite spr = m_PinTbl[m_TansakuArea].GetComponent<tk2dSprite>();
		// Swaps the sprite on the pin of the area passed to SetTansakuChu, which must be an index
		// from 0 to m_AllArea - 1.
		spr.spriteId = 5;

	}
	void InputCheck()
	{
		for (int i = 0; i < m_AllArea; i++)
		{
			m_PinButton[i].Exec(Time.deltaTime);
		}
	}

	int CheckPinTouch()
	{
		int ret = -1;

		for (int i = 0; i < m_AllArea; i++)
		{
			// Only pins of open areas respond, and the first hit in index order wins.
			if (m_OpenArea[i] != 0)
			{
				if (m_PinButton[i].HitCheck(true, true))
				{
					ret = i;
					break;
				}
			}
		}

		return ret;
	}
	//開放エリアチェック
	int CheckOpenArea()
	{
		int ret = -1;

		for (int i = 0; i < m_AllArea; i++)
		{
			if (m_NewArea[i] != 0)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}
	//エリア開放
	void OpenReq(int no)
	{
		m_NewArea[no] = 0;
		// Step 1 is picked up by OpenSubState on the next OpenExec call, which starts the open
		// clip.
		m_OpenState[no] = 1;
	}

	void OpenExec()
	{
		for (int i = 0; i < m_AllArea; i++)
		{
			OpenSubState(i);
		}

	}

	void OpenSubState(int no)
	{
		switch (m_OpenState[no])
		{
			case 1://請求
				SetOpenAnim(no);
				m_OpenState[no]++;
				break;

			case 2://アニメ待ち
				// Step 2 returns to 0 once IsOpneAnimEnd reports that the clip is no longer
				// playing.
				if (!IsOpneAnimEnd(no))
				{
					m_OpenState[no] = 0;
				}
				break;

		}
	}

	void SetOpenAnim(int no)
	{
		Animation anim = m_MapTbl[no].GetComponent<Animation>();
		anim.clip = m_WorldMapKumo02;
		anim.Play();
	}

	bool IsOpneAnimEnd(int no)
	{
		Animation anim = m_MapTbl[no].GetComponent<Animation>();
		// The check goes by clip name, so it depends on the clip assigned to m_WorldMapKumo02
		// being named WorldMapKumo02.
		bool ret = anim.IsPlaying("WorldMapKumo02");


		return ret;
	}

	bool IsAllOpenAnimEnd()
	{
		bool ret = true;

		for (int i = 0; i < m_AllArea; i++)
		{
			if (m_OpenState[i] != 0)
			{
				ret = false;
				break;
			}
		}

		return ret;
	}

	void SetPinTouchAnim(int index)
	{
		Animation anim = m_MapTbl[index].GetComponent<Animation>();
		anim.clip = m_WorldMapKumo03;
		anim.Play();
	}
	bool IsPinTouchAnimEnd(int index)
	{
		Animation anim = m_MapTbl[index].GetComponent<Animation>();

		bool ret = false;

		ret = anim.isPlaying;


		return ret;
	}

	bool IsFadeEnd()
	{
		Animation anim = m_WhiteMask.GetComponent<Animation>();
		bool ret = anim.IsPlaying("WorldMap_WhiteMask01");

		return ret;
	}

	bool IsFadeInEnd()
	{
		Animation anim = m_WhiteMask.GetComponent<Animation>();
		bool ret = anim.IsPlaying("WorldMap_WhiteMask02");


		return ret;
	}
}
