/*
 * Runs the summon-result scene as a per-frame state machine. Start picks a normal or high-grade
 * effect style, hides the screen and starts two coroutines: ReloadDatas refreshes lot data through
 * a MonsterLotManager, and LoadMap builds the monster or item model, stage, camera and sound. When
 * LoadMap ends it enters Summon_1. Update then calls the handler for m_Mode, and each handler
 * moves through m_Step using m_Time. Summon_2 reveals one result; SummonSet_1 shows a list of
 * several results and, when an entry is picked, goes back through Summon_2 for it. While
 * m_ExecCoroutine is set, Update does nothing, which lets coroutines and confirmation windows own
 * the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterSlotMain : MonoBehaviour
{
	//リソースのハンドル
	//モンスター
	public GameObject BuddyCharaPrefab;	//バディーキャラプレハブ
	/// <summary>
	/// Holds the magician shown before the reveal. It is destroyed at the first reveal and set to
	/// null, and later passes use that null to skip the one-time teardown.
	/// </summary>
	public Magician MagicianObj;
	/// <summary>
	/// Filled by LoadMap from the loaded camera/light prefab; later code adds and plays camera
	/// clips on this object's Animation.
	/// </summary>
	public GameObject CameraObj;					//カメラオブジェクト

	public SummonMainEffect Summon1EffObj;

	public CameraFader Fader;						//カメラフェード

	/// <summary>
	/// Indexed by monster rarity in FlashSummonMonster, and index 3 is used for every item reveal,
	/// so it needs at least four entries and one per rarity that can occur.
	/// </summary>
	public Material[] RarityMat;					//レアリティごとのマテリアル
	public GameObject MonsterBG;
	public Material Black;

	/// <summary>
	/// Indexed by m_SummonEffectType, which is 0 or 1, so it needs two clips.
	/// </summary>
	public AnimationClip[]	SummonCameraAnim;		//カメラアニメ
	/// <summary>
	/// Indexed by the monster's BaseType for rarities below 2; CameraCradAnimR covers rarity 2 and
	/// above the same way.
	/// </summary>
	public AnimationClip[]	CameraCradAnim;			//カメラの客がみアニメ
	public AnimationClip[]	CameraCradAnimR;		//カメラの客がみアニメ 星3
	public AnimationClip	CameraCradAnimBook;		//カメラの客がみアニメ 本

	public MobageCoinButton CoinButtonPrefab;

	//ぱしり召喚結果1体UI
	public GameObject ResultUIPrefab;
	//BOX召喚残り回数UI
	public GameObject ResultUIBoxRemainNumPrefab;
	public GameObject Light1;
	public GameObject Light2;
	public GameObject BookPrefab;
	public GameObject BookHandPrefab;
	public GameObject SummonBtnPrefab;
	public Camera GUICamera;
	public GameObject ButtonBrefab;

	//共通メッセージウィンドウ
	public GameObject CommonMesWindowPrefab;

	//メンター
	public SetSummonResultUI SetSummonResultUIPrefab;
	public MentorWindow MentorWindowPrefab;
	public TutorialArrow TutorialArrowPrefab;

	// 召喚SE
	public static string[] DataTable = new string[]{
		"mpsh/sh_02",
		"mpsh/sh_01cameraLight",
	};
	/// <summary>
	/// Loaded in order by LoadMap when m_SummonEffectType is 1. Every name except the camera/light
	/// one is parented under m_Room, so all of it is torn down together at the reveal.
	/// </summary>
	public static string[] DataTable_High = new string[]{
		"mpsh/sh_01",
		"mpsh/sh_01_Flame1",
		"mpsh/sh_01_Flame2",
		"mpsh/sh_01_Flame3",
		"mpsh/sh_01_Flame4",
		"mpsh/sh_01cameraLight",
	};

	//内部変数
	AnimCharacter	m_Monster;			//モンスターのハンドル
	/// <summary>
	/// The wrapper that built m_Monster; Summon2Exec plays the appear animation (15) through it,
	/// and that is why LoadMap requests animations 0 and 15.
	/// </summary>
	BuddyChara		m_MonsterBuddyChara;
	/// <summary>
	/// Holds an eMode value cast to int that CommonWindowExec switches to when Yes is pressed. -1
	/// means Yes only closes the window.
	/// </summary>
	int				m_CommonWindowYesState = -1;//共通ウィンドウ Yesが押された時の遷移先

	//バトルの動作モード
	private eMode	m_Mode;
	/// <summary>
	/// Each handler treats m_Step as its own sub-state, and ChangeMode sets it back to 0. Values 6
	/// and above in Summon_2 are handed to the end handlers.
	/// </summary>
	private int		m_Step;				//ステップ
	/// <summary>
	/// Update adds deltaTime after the handler runs, so a handler that clears it still sees one
	/// frame of time on the next call.
	/// </summary>
	private float	m_Time;				//時間のカウンター

	/// <summary>
	/// The values index m_Button. SetListView and SetOnemore reuse 0 and 1, and Max (4) sizes the
	/// array. In the set-summon result, index 0 is the return-to-list button and index 1 is
	/// once-again, so Summon2SetEnd reads eButton.Onemore and eButton.Use with those meanings.
	/// </summary>
	public enum eButton
	{
		Onemore = 0,		//もう一回
		Use,				//つかう
		Sale,				//売る
		Return,				//戻る
		Max,
		SetListView = 0,	//一覧表示
		SetOnemore,			//もう一回
		/// <summary>
		/// Returned by InputCheck when no live button was hit this frame.
		/// </summary>
		Undef = -1,
	}

	/// <summary>
	/// The integer value is also what CallCommonWindow stores as the Yes target, so the order must
	/// not change. Update has no case for SummonSet_2.
	/// </summary>
	private enum eMode
	{
		Summon_1 = 0,
		Summon_2,
		SummonSet_1,
		SummonSet_2,
		Onemore,
		Sale,
		Return,
		Error,
	}

	//
	private MonsterLotData					m_LotData;
	/// <summary>
	/// One array per skinned renderer, holding that renderer's real materials. It is saved when the
	/// model is blacked out and put back by index in FlashSummonMonster, which relies on the
	/// renderer search returning the same objects in the same order.
	/// </summary>
	private Material[][]					m_MatBuf;
	/// <summary>
	/// Parent for every loaded stage prefab except the camera/light one, so one Destroy removes the
	/// whole stage.
	/// </summary>
	private GameObject						m_Room;
	private CommonUIAnim					m_Btn;		//召喚ボタン
	/// <summary>
	/// Length eButton.Max. A null entry is a dimmed or absent button; both Update's Exec loop and
	/// InputCheck skip it.
	/// </summary>
	private CommonUIButton[]				m_Button;	//結果ボタン
	/// <summary>
	/// True while LoadMap or a common window runs. Update returns at once while it is set.
	/// </summary>
	private bool							m_ExecCoroutine;
	EventBattleCommonWindow					m_CommonWindow;	//共通ウィンドウ
	private MonsterLotManager				m_Manager;
	MonsterSlotResultUI						m_ResultUI = null;
	/// <summary>
	/// 0 for the normal and normal-combo summons, 1 for everything else. It chooses the data table,
	/// camera clip, opening BGM and magician animation.
	/// </summary>
	int										m_SummonEffectType = 0;// CommonDefineLot.SummonEffectType

	/// <summary>
	/// Created lazily and reused by CreateBtn_Coin. Cleared before going back to the list or into a
	/// reveal, so a stale button does not stay on screen.
	/// </summary>
	MobageCoinButton						m_CoinBtn = null;

	//シーン遷移を補完するために追加するインスタンス
	private CameraFader						m_InitFader;
	
	/// <summary>
	/// Null until LoadMap has instantiated the sound bundle prefab. Every BGM or SE call comes
	/// after that point.
	/// </summary>
	private SoundManager					SummonSoundManager = null;	// サウンド管理クラス
	/// <summary>
	/// Load id queued in Awake and polled at the end of LoadMap.
	/// </summary>
	private int								m_SoundManagerLoadID = -1;

	/// <summary>
	/// True while ReloadDatas is still talking to the manager. The single-result end waits on it
	/// before taking input, and the set flow shows a busy indicator until it clears.
	/// </summary>
	public bool m_IsReloadData = false;

	void Awake()
	{
		// 召喚SEの読み込み
		string path = "Sound/Summon/SoundManagerSummon.asb";
		// Queued in Awake so the sound bundle can load while Start and LoadMap set up the rest.
		m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(path, true);
	}

	// Use this for initialization
	void Start() 
	{
		// The effect type depends only on whether the selected lot is one of the two normal
		// summons. Any other lot ID, including special or box summons, gets the high-grade effect.
		if(MonsterLotManager.selectType == MonsterLotManager.lotTbl.GetNormalSummon().ID ||
		   MonsterLotManager.selectType == MonsterLotManager.lotTbl.GetNormalComboSummon().ID)
		{
			m_SummonEffectType = 0;//通常
		}
		else
		{
			m_SummonEffectType = 1;//高難度
		}

		// 召喚開始のフェードイン演出追加
		GameObject cfp = new GameObject();
		cfp.transform.parent = this.transform;
		this.m_InitFader = cfp.AddComponent<CameraFader>();
		this.m_InitFader.TargetCam = this.GUICamera;
		this.m_InitFader.FadeSec = 0.01f;
		this.m_InitFader.StartFadeOut();

		// StartCoroutine runs ReloadDatas up to its first yield right here, so m_Manager is
		// already attached before Update first touches it.
		StartCoroutine( ReloadDatas() );

		m_Button = new CommonUIButton[(int)eButton.Max];

		m_Room = new GameObject();
		m_Room.name = "Room";
		m_Room.transform.parent = this.transform;

		// Normally the result comes from the manager's top-rarity data. In debug mode a fake lot
		// is built by copying the player's first owned monster and overriding its type and name
		// parts with debug values; id -1 marks it as not owned.
		if(!MonsterSlotDebug.isDebug)
		{
			m_LotData = MonsterLotManager.monsterLotTopRarityData;//論理的には0個目固定まあ一応
		}
		else
		{
			m_LotData = new MonsterLotData();
			m_LotData.isMonster = MonsterSlotDebug.isMonster;
			m_LotData.ID		= MonsterSlotDebug.monsterID;
			m_LotData.MonsterData				= new MonsterInfo(UserStatus.gameInfo.GetOwnMonsterInfo(0));
			m_LotData.MonsterData.id			= -1;
			m_LotData.MonsterData.type			= MonsterSlotDebug.monsterID;
			m_LotData.MonsterData.op_name_head  = MonsterSlotDebug.headOPNameID;
			m_LotData.MonsterData.op_name_tail	= MonsterSlotDebug.tailOPNameID;
		}

		// LoadMap sets m_ExecCoroutine before its first yield, so Update stays idle from the first
		// frame until the summon sequence is ready.
		if( m_SummonEffectType == 0 )
		{
			StartCoroutine( LoadMap(DataTable) );
		}
		else
		{
			StartCoroutine( LoadMap(DataTable_High) );
		}

	}

	private IEnumerator ReloadDatas()
	{
		// Two server round trips run in sequence, each polled once per frame until isExec clears:
		// a user state update, then a data download.
		this.m_IsReloadData = true;

		this.m_Manager = this.gameObject.AddComponent<MonsterLotManager>();
		this.m_Manager.UserStateUpdate();
		while (this.m_Manager.isExec)
		{
			yield return 0;
		}

		this.m_Manager.RequestDownload();
		while (this.m_Manager.isExec)
		{
			yield return 0;
		}

		this.m_IsReloadData = false;
	}

	private bool m_isRecreateMonster = false;
	private SetSummonResultUI m_SetSummonResultUI;
	private GameObject m_LegalButtonObj;

	public GameObject LegalButtonPrefab;

	/// <summary>
	/// モンスターを再作成(GC対策のため、敢えてシーン遷移しない)
	/// </summary>
	private IEnumerator RecreateMonster()
	{
		// Rebuilds the model for the list entry chosen in the set-summon list without reloading
		// the scene. m_isRecreateMonster stays true until this finishes, and SummonSet1Exec step 5
		// waits on it.
		this.m_isRecreateMonster = true;

		if (this.m_Monster != null)
		{
			Destroy(this.m_Monster.gameObject);
			this.m_Monster = null;
		}

		if (m_LotData.isMonster)
		{
			// Same build as in LoadMap: a buddy wrapper with animations 0 and 15, waited on until
			// isCreate, then blacked out with the real materials saved in m_MatBuf so the reveal
			// can restore them.
			GameObject Obj		= Instantiate( BuddyCharaPrefab , new Vector3(0.0f,-2.3f,0.0f), Quaternion.Euler(270.0f,0.0f,0.0f) ) as GameObject;
			BuddyChara chara	= Obj.GetComponent<BuddyChara>();
			int[] AnimList		= { 0, 15 };
			chara.Create(this.m_LotData.ID, -1, true, null, AnimList);
			while(chara.isCreate == false)
			{
				yield return 0;
			}
			chara.PlayAnim(0,true);

			this.m_Monster			= chara.GetMonster();
			m_MonsterBuddyChara		= chara;
			
			GameObject[] ModelArr	= CommonFunc.SearchSkinnedMeshRendererGameObject(this.m_Monster.gameObject);
			m_MatBuf = new Material[ModelArr.Length][];
			for(int i= 0;i < ModelArr.Length;++i)
			{
				m_MatBuf[i] = new Material[ModelArr[i].GetComponent<Renderer>().materials.Length];
				Material[]	 setMat	= new Material[ModelArr[i].GetComponent<Renderer>().materials.Length];
				for(int j = 0;j < ModelArr[i].GetComponent<Renderer>().materials.Length;++j)
				{
					m_MatBuf[i][j] = ModelArr[i].GetComponent<Renderer>().materials[j];
					setMat[j] = Black;
				}
				ModelArr[i].GetComponent<Renderer>().materials = setMat;

			}
			// Rate 1 places the model at its final height and scale straight away, because the
			// rising animation of Summon1Exec does not run again.
			SetMonsterPos(1.0f);
		}
		else
		{
			CreateSummonItem();
			// Puts an item back at height 1.0 after CreateSummonItem. For a skill book that
			// overrides the 1.6 set in CreateItemModel.
			this.m_Monster.transform.position = new Vector3(0.0f , 1.0f , 0.0f);
		}

		this.m_isRecreateMonster = false;
	}

	/// <summary>
	/// Builds the result model first and leaves it at rate 0, below the view. It then loads each
	/// stage prefab in order, then the sound manager, starts BGM, fades in and enters Summon_1.
	/// </summary>
	private IEnumerator LoadMap(string[] in_DataTable )
	{
		m_ExecCoroutine = true;
		if(m_LotData.isMonster)
		{
			//BuddyChara
			GameObject Obj		= Instantiate( BuddyCharaPrefab , new Vector3(0.0f,-2.3f,0.0f), Quaternion.Euler(270.0f,0.0f,0.0f) ) as GameObject;
			BuddyChara chara	= Obj.GetComponent<BuddyChara>();
			int[] AnimList		= { 0, 15 };
			chara.Create(this.m_LotData.ID, -1, true, null, AnimList);
			while(chara.isCreate == false)
			{
				yield return 0;
			}
			chara.PlayAnim(0,true);

			this.m_Monster				= chara.GetMonster();
			m_MonsterBuddyChara			= chara;

			GameObject[] ModelArr	= CommonFunc.SearchSkinnedMeshRendererGameObject(this.m_Monster.gameObject);
			m_MatBuf = new Material[ModelArr.Length][];
			for(int i= 0;i < ModelArr.Length;++i)
			{
				m_MatBuf[i] = new Material[ModelArr[i].GetComponent<Renderer>().materials.Length];
				Material[]	 setMat	= new Material[ModelArr[i].GetComponent<Renderer>().materials.Length];
				for(int j = 0;j < ModelArr[i].GetComponent<Renderer>().materials.Length;++j)
				{
					m_MatBuf[i][j] = ModelArr[i].GetComponent<Renderer>().materials[j];
					setMat[j] = Black;
				}
				ModelArr[i].GetComponent<Renderer>().materials = setMat;

			}
			SetMonsterPos(0.0f);
		}
		else
		{
			//アイテム
			CreateSummonItem();
			SetMonsterPos(0.0f);
		}

		for(int i=0; i < in_DataTable.Length; i++)
		{	
			// Each entry is converted to a bundle path and queued, then polled once per frame
			// until GetPrefab returns it. Loading is therefore one prefab after another, never in
			// parallel.
			string data_name = in_DataTable[i];
			string rel_path = AssetBundleManager_Local.ConvertMapPath(data_name);
			int id = AssetBundleManager_Local.instance.AddLoadData(rel_path, true);

			GameObject prefab = null;
			while(true)
			{
				yield return null;
				prefab = AssetBundleManager_Local.instance.GetPrefab(id);
				if (prefab == null)
				{
					continue;
				}
				GameObject obj = Instantiate( prefab ) as GameObject;
				
				// Only the camera/light prefab provides CameraObj and Light1, so both stay at
				// their inspector values until it has loaded.
				if(in_DataTable[i] == "mpsh/sh_01cameraLight")
				{
					CameraObj = CommonFunc.SearchChild(obj,"Camera ");
					Camera cam = CameraObj.GetComponent<Camera>();
					CommonFunc.SetActiveRecursively( CameraObj,true );
					// The clip for the effect type is registered under a fixed name and played at
					// once, and it drives the opening camera move.
					CameraObj.GetComponent<Animation>().AddClip(this.SummonCameraAnim[this.m_SummonEffectType], "SmnAnim");
					CameraObj.GetComponent<Animation>().Play("SmnAnim");

					// フェード用のカメラ
					GameObject cfp = new GameObject();
					cfp.transform.parent = this.transform;

					Light1 = CommonFunc.SearchChild(obj,"Point light");
					// Removes the GUI layer from this camera's culling mask, leaving GUI drawing
					// to GUICamera. The & 31 keeps the shift within 0..31; if the layer name is
					// missing, NameToLayer gives -1 and bit 31 is cleared.
					cam.cullingMask &= ~( 1 << ( LayerMask.NameToLayer("GUI") & 31));

					obj.transform.parent = this.transform;
					obj.transform.position = Vector3.zero;
				}
				else
				{
					// Stage pieces go under m_Room so Summon2Exec or SummonSet1Exec can remove
					// them with one Destroy.
					obj.transform.parent = m_Room.transform;
				}
				break;
			}
		}

		while(true)
		{
			yield return 0;
			// Waits for the sound bundle queued in Awake, then initialises the manager and loads
			// all of its sounds before any BGM is played.
			GameObject prefab = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
			if (prefab == null)
			{
				continue;
			}

			GameObject obj = Instantiate( prefab ) as GameObject;
			if(obj != null)
			{
				this.SummonSoundManager = obj.GetComponent<SoundManager>();
				if(this.SummonSoundManager)
				{
					this.SummonSoundManager.Init();
					this.SummonSoundManager.LoadAll();
				}
			}
			break;
		}

		// BGM読み込み
		if( m_SummonEffectType == 0 )
		{
			// BGM index 0 for the normal effect and 3 for the high-grade one, both in group 0.
			this.SummonSoundManager.PlayBGM(0, 0, false, false, 0.0f, 1.0f);
		}
		else
		{
			this.SummonSoundManager.PlayBGM(0, 3, false, false, 0.0f, 1.0f);
		}

		// Reveals the scene hidden by Start. After this the magician starts the animation that
		// matches the effect type.
		this.m_InitFader.StartFadeIn();
		this.MagicianObj.Create();
		this.MagicianObj.PlayAnim(this.m_SummonEffectType);

		ChangeMode(eMode.Summon_1);
		// Cleared last, so Update starts running Summon_1 only once everything above is in place.
		m_ExecCoroutine = false;
	}
	
	// Update is called once per frame
	void FixedUpdate() 
	{
		// 背景の背景だけ回しとく
		this.MonsterBG.transform.Rotate(0.0f,0.25f * Time.fixedDeltaTime / GameDefine.FrameLen,0.0f);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Blocks all mode handling, button ticks and the m_Time count while a coroutine owns the
		// scene.
		if( m_ExecCoroutine )
		{
			return;
		}

		for(int i=0;i<(int)eButton.Max;++i)
		{
			if( m_Button[i] == null )
			{
				continue;
			}
			m_Button[i].Exec(Time.deltaTime);
		}
		switch( m_Mode )
		{
		case eMode.Summon_1:	Summon1Exec();		break;
		case eMode.Summon_2:	Summon2Exec();		break;
		case eMode.SummonSet_1:	SummonSet1Exec();	break;
		// Onemore and Sale wait for any pending manager request before running their steps, and
		// they return before m_Time is added. Their handlers can therefore assume each request has
		// finished on their next step.
		case eMode.Onemore:		if(m_Manager.isExec){ return; } OnemoreExec();	break;
		case eMode.Sale:		if(m_Manager.isExec){ return; } SaleExec();break;
		// Error and Return both go back to the summon select scene.
		case eMode.Error:		BMApplication.FadeoutLoadLevel("MonsterSlotSelect", this.GUICamera);break;
		case eMode.Return:		BMApplication.FadeoutLoadLevel("MonsterSlotSelect", this.GUICamera);break;
		}
		this.m_Time += Time.deltaTime;
	}

	/// <summary>
	/// Every mode change starts the new mode at step 0 with its timer at zero. Code that increments
	/// m_Step just before calling this has no lasting effect.
	/// </summary>
	private void ChangeMode(eMode Mode)
	{
		m_Mode = Mode;
		m_Step = 0;
		m_Time = 0.0f;
	}

	/// <summary>
	/// Builds the pre-reveal item model with the hand attached. A non-skill-book item keeps its
	/// materials and has its animation frozen at speed 0; a skill book keeps its animation but
	/// every renderer material is swapped for Black.
	/// </summary>
	private void CreateSummonItem()
	{
		GameObject BookObj = Instantiate( BookPrefab ) as GameObject;
		m_Monster = CreateItemModel(BookObj,true);

		ItemData data = ItemTbl.GetData(m_LotData.ID);//後より詳細な情報を返す名前変えろ
		bool isBook = false;
		if(data != null && ItemTbl.IsSkillBook(m_LotData.ID))
		{
			isBook = true;
		}

		//本以外なら真っ黒
		if(isBook == false)
		{
			m_Monster.SetAnimationSpeed(0.0f);
			return;
		}

		//これでいいのか？
		GameObject[] MOdelList	= CommonFunc.SearchRendererGameObject(this.m_Monster.gameObject);
		for(int i= 0;i < MOdelList.Length;++i)
		{
			Material[]	 setMat	= new Material[MOdelList[i].GetComponent<Renderer>().materials.Length];
			for(int j = 0;j < MOdelList[i].GetComponent<Renderer>().materials.Length;++j)
			{
				setMat[j] = this.Black;
			}
			MOdelList[i].GetComponent<Renderer>().materials = setMat;
		}
	}

	/// <summary>
	/// Places and builds the item model. A skill book sits at y 1.6, pitched 250°, using the model
	/// index stored in its item data's Other.Opt3, and gets the hand only when is_hand is true. Any
	/// other item sits at y 1.0, uses the last entry of ModelList and plays animation 0 once.
	/// Returns the object's AnimCharacter.
	/// </summary>
	private AnimCharacter CreateItemModel(GameObject Obj,bool is_hand=false)
	{
		AnimCharacter Ret = Obj.GetComponent<AnimCharacter>();

		ItemData data = ItemTbl.GetData(m_LotData.ID);//後より詳細な情報を返す名前変えろ
		if(data != null && ItemTbl.IsSkillBook(m_LotData.ID) )
		{
			Obj.transform.position 	= new Vector3(0.0f , 1.6f , 0.0f);
			Obj.transform.rotation	= Quaternion.Euler(250.0f,0.0f,0.0f);
			Ret.CreateModel(data.Other.Opt3);

			if(is_hand)
			{
				GameObject HandObj = Instantiate( BookHandPrefab ) as GameObject;
				HandObj.transform.parent = Obj.transform;
				HandObj.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			Obj.transform.position 	= new Vector3(0.0f , 1.0f , 0.0f);
			Obj.transform.rotation	= Quaternion.Euler(270.0f,-10.0f,0.0f);
			Ret.CreateModel(Ret.ModelList.Length-1);
			Ret.PlayAnim(0,false,false);
		}

		return Ret;
	}


	/// <summary>
	/// Reveals a monster: plays the flip camera clip for its rarity group and BaseType, restores
	/// the saved materials and sets the background material for its rarity.
	/// </summary>
	private void FlashSummonMonster()
	{
		MonsterData data = MonsterTbl.Instance.GetData(m_LotData.ID);
		// Rarity 2 and above uses the CameraCradAnimR set; rarities 0 and 1 use CameraCradAnim.
		if(2 <= data.Rarity)
		{
			this.CameraObj.GetComponent<Animation>().AddClip(this.CameraCradAnimR[data.BaseType],"CamAnimCard");
		}
		else
		{
			this.CameraObj.GetComponent<Animation>().AddClip(this.CameraCradAnim[data.BaseType],"CamAnimCard");
		}
		this.CameraObj.GetComponent<Animation>().Play("CamAnimCard");

		// ブラインド	
		float val = Blind.GetToDefaultRate();
		Camera sch_cam = this.CameraObj.GetComponent<Camera>();
		// The camera rect is changed only when the blind rate is below 1.
		if( sch_cam != null && val < 1.0f )
		{
			sch_cam.rect = Blind.CalcAspect();
		}

		GameObject[] ModelArr	= CommonFunc.SearchSkinnedMeshRendererGameObject(this.m_Monster.gameObject);
		for(int i= 0;i< ModelArr.Length;++i)
		{
			ModelArr[i].GetComponent<Renderer>().materials = m_MatBuf[i];
		}

		// RarityMat is indexed by rarity directly, so rarity 4 needs five materials.
		this.MonsterBG.GetComponent<Renderer>().material = RarityMat[data.Rarity];		
	
	}

	/// <summary>
	/// Runs the summon opening. At 2.333 s the summon effect appears. m_Time is not reset there, so
	/// step 1 waits until 5 s after the mode began and then zeroes the timer. Step 2 raises the
	/// model for 3 s, then the contract button appears and waits for a tap.
	/// </summary>
	private void Summon1Exec()
	{
		float SummonRate = this.m_Time / 3.0f;
		switch(this.m_Step)
		{
		case 0:
			if(this.m_Time < 2.333f)
			{
				return;
			}
			this.Summon1EffObj.Create();
			
			this.m_Step++;
			
			break;
		case 1:
			if(this.m_Time < 5.0f)
			{
				 return;
			}
			this.m_Step++;

			this.m_Time = 0.0f;
			break;
		case 2:
			// SummonRate is m_Time / 3, so at 1.5 s the rate is 0.5 and the model is halfway up.
			// Once past 3 s it is clamped to 1 to finish exactly at the final position.
			if(3.0f < this.m_Time)
			{
				SummonRate = 1.0f;
				++this.m_Step;
			}
			
			SetMonsterPos(SummonRate);
			
			break;
		case 3:// 「契約する」ウィンドウ
			// The button object is the child found by name, and CommonUIAnim is added to that
			// child, not to the prefab root.
			GameObject BtnObj = Instantiate( SummonBtnPrefab ) as GameObject;
			BtnObj = CommonFunc.SearchChild(BtnObj,"KeiyakuBtn ");
			m_Btn = BtnObj.AddComponent<CommonUIAnim>();
			m_Btn.Init();

			m_Btn.PlayAnim(0,false);
			++m_Step;
			break;
		case 4:
			// Animation 0 is the entrance, played once. When it ends, animation 1 loops until
			// input arrives.
			if(m_Btn.IsAnimPlaying() == false)
			{	
				m_Btn.PlayAnim(1, true);
			}

			// Any Fire1 press anywhere on the game layer counts; there is no hit test against the
			// button.
			if(GameInput.GetButtonDown("Fire1", GameInput.Layer.GAME) == false)
			{
				return;
			}

			GameGlobalObj.PlayCommonSE(eCommonSE.Contract);

			m_Btn.PlayAnim(2, false);
			m_Step++;

			// A lot with SummonNum 1 goes straight to the single reveal; any other count opens the
			// set-summon list first.
			LotTblData Data = MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType);
			if( Data.SummonNum == 1)
			{
				ChangeMode(eMode.Summon_2);
			}
			else
			{	
				ChangeMode(eMode.SummonSet_1);
			}
			break;
		}

	}
	/// <summary>
	/// Rate 0 puts the model below its final spot and rate 1 puts it on the spot. Each base type
	/// has its own drop and scale. A dragon-type example: y = 1.5 − 7.8 × (1 − Rate), so 0 gives
	/// −6.3, 0.5 gives −2.4 and 1 gives 1.5. The default branch leaves scale unchanged.
	/// </summary>
	private void SetMonsterPos(float Rate)
	{
		// Items drop 1.8 units. A skill book ends at y 1.0 and any other item at y 0.
		if(m_LotData.isMonster == false)
		{
			if(ItemTbl.IsSkillBook(m_LotData.ID))
			{
				this.m_Monster.transform.position = new Vector3(0.0f , 1.0f - 1.8f * (1.0f - Rate) , 0.0f );
			}
			else
			{
				this.m_Monster.transform.position = new Vector3(0.0f , 0.0f - 1.8f * (1.0f - Rate) , 0.0f );
			}
			return;
		}

		MonsterData data = MonsterTbl.Instance.GetData(m_LotData.ID);
		switch(data.BaseType)
		{
		case (int)eMonsterBaseType.DR	:
			this.m_Monster.transform.position 	= new Vector3(0.0f , 1.5f - 7.8f * (1.0f - Rate) , 0.0f );
			this.m_Monster.transform.localScale	= new Vector3(0.75f,0.75f,0.75f);
			break;
		case (int)eMonsterBaseType.WV	:
			this.m_Monster.transform.position 	= new Vector3(0.0f , -3.3f * (1.0f - Rate) , 0.0f );
			this.m_Monster.transform.localScale	= new Vector3(0.5f,0.5f,0.5f);
			break;
		case (int)eMonsterBaseType.WO	:
			this.m_Monster.transform.position 	= new Vector3(0.0f , 1.5f - 6.0f * (1.0f - Rate) , 0.0f );
			this.m_Monster.transform.localScale	= new Vector3(0.75f,0.75f,0.75f);
			break;
		case (int)eMonsterBaseType.BD	:
			this.m_Monster.transform.position 	= new Vector3(0.0f , -3.8f * (1.0f - Rate) , 0.0f );
			this.m_Monster.transform.localScale	= new Vector3(1.0f,1.0f,1.0f);
			break;
		default:
			this.m_Monster.transform.position 	= new Vector3(0.0f , -3.8f * (1.0f - Rate) , 0.0f );
			break;
		}

	}

	/// <summary>
	/// Single reveal: white-out, swap the scene to the result, fade back in, play the appear
	/// animation, then hand steps 6 and above to the end handler. In the set flow this runs once
	/// for each entry the player opens from the list.
	/// </summary>
	private void Summon2Exec()
	{
		MonsterData data = MonsterTbl.Instance.GetData(m_LotData.ID);
		switch(this.m_Step)
		{
		case 0:
			// After step 2 has destroyed the effect, Unity's overloaded null check makes this skip
			// on later passes.
			if(this.Summon1EffObj != null)
			{
				this.Summon1EffObj.PlayAnim(2,false,false);
			}

			m_Time = 0.0f;
			// A 1 s fade to white. It reuses the start fader after switching its colour.
			this.m_InitFader.FadeSec = 1.0f;
			this.m_InitFader.FadeColor = Color.white;
			this.m_InitFader.ChangeFadeColor();
			this.m_InitFader.StartFadeOut();
			++this.m_Step;
			break;

		case 1:
			if(this.m_InitFader.CheckFadeEnd() == false)
			{
				return;
			}

			m_Time = 0.0f;
			this.m_Step++;
			break;

		case 2:// モンスターを登場させて、中央にスライドする
			if(this.m_Time < 0.5f)//0.5秒まって
			{
				return;
			}
			// Also waits for the manager, so a request still in flight delays the reveal.
			if(m_Manager.isExec)
			{
				return;
			}
			
			if(m_LotData.isMonster == true)
			{
				// モンスター用BGM
				switch(data.Rarity)
				{
				// Rarities 0–1 use BGM 4, rarity 2 uses BGM 2, and rarities 3–4 use BGM 5. Any
				// other rarity keeps the current BGM; items always get BGM 2.
				case 0:
				case 1:
					this.SummonSoundManager.PlayBGM(0, 4, false, false, 0.0f, 1.0f);
					break;
				case 2:
					this.SummonSoundManager.PlayBGM(0, 2, false, false, 0.0f, 1.0f);
					break;
				case 3:
				case 4:
					this.SummonSoundManager.PlayBGM(0, 5, false, false, 0.0f, 1.0f);
					break;
				}
				// モンスター用BGM
			}
			else
			{
				//アイテム用BGM
				this.SummonSoundManager.PlayBGM(0, 2, false, false, 0.0f, 1.0f);
			}
			
			m_Time = 0.0f;
			++this.m_Step;
			
			//カードをめくるように客がみる
			if(m_LotData.isMonster == true)
			{
				//モンスターの場合
				FlashSummonMonster();
			}
			else
			{
				//アイテム・本の場合
				this.CameraObj.GetComponent<Animation>().AddClip(this.CameraCradAnimBook,"CamAnimCard");
				// The pre-reveal item model is destroyed and rebuilt without the hand. A skill
				// book rebuilt this way keeps its real materials, because only CreateSummonItem
				// blacks it out.
				this.CameraObj.GetComponent<Animation>().Play("CamAnimCard");
				Destroy(m_Monster.gameObject);
				GameObject BookObj	= Instantiate( BookPrefab ) as GameObject;
				m_Monster = CreateItemModel(BookObj);//false call
				// Items always use the fourth rarity material for the background.
				this.MonsterBG.GetComponent<Renderer>().material = RarityMat[3];
			}

			CommonFunc.SetActive(MonsterBG,true);

			// Teardown of the magician, the effect and the stage runs only once. MagicianObj is
			// set to null, so later reveals in the set flow skip it.
			if(this.MagicianObj != null)
			{
				Destroy(this.MagicianObj.gameObject);
				Destroy(this.Summon1EffObj.gameObject);
				Destroy(this.m_Room);

				this.MagicianObj = null;
			}
			CommonFunc.SetActive(Light1,false);
			CommonFunc.SetActive(Light2,true);

			// Builds the single-result panel. That also destroys any set-summon list panel and
			// legal button, so the list is recreated when the player returns to it.
			CreateResultUI();

			this.m_InitFader.StartFadeIn();
			break;

		case 3:
			if(this.m_InitFader.CheckFadeEnd() == false)
			{
				return;
			}

			this.m_Time = 0.0f;
			this.m_Step++;
			break;

		case 4:
			// The SE is chosen by base type in group 1, and animation 15 is played once through
			// the buddy wrapper.
			if(m_LotData.isMonster == true)
			{
				SummonSoundManager.PlaySE(1, data.BaseType);
				m_MonsterBuddyChara.PlayAnim(15,false,true);
			}
			m_Time = 0.0f;
			m_Step++;
			break;
		case 5:
			// Items wait 3.2 s after the fade-in ends. Monsters move on once the appear animation
			// stops, then switch to a looping idle and looping BGM 1.
			if(m_LotData.isMonster == false && m_Time < 3.2f) //アイテム・本は待ってから
			{
				return;
			}
			if(m_Monster.IsAnimPlaying() == false)
			{
				if(m_LotData.isMonster == true)
				{
					m_Monster.PlayAnim(0,true,true);
					SummonSoundManager.PlayBGM(0, 1, true, true, 1.0f, 1.0f);
				}
				m_Step++;
			}

			break;
		default:
			// Decided by SummonNum again, but this time read from selectTblData.
			if(MonsterLotManager.selectTblData.SummonNum == 1)
			{
				Summon2NormalEnd();
			}
			else
			{
				Summon2SetEnd();
			}
			break;
		}

	}

	/// <summary>
	/// Exists only during the tutorial intro. Step 8 polls it and destroys it when its last page is
	/// done.
	/// </summary>
	private MentorWindow m_MentorWindow = null;
	

	/// <summary>
	/// Handles steps 6 and above of a single-summon reveal. It waits for a tap and the data reload,
	/// sends the summon log, then builds the four result buttons and maps presses to actions.
	/// </summary>
	private void Summon2NormalEnd()
	{
		MonsterData data = MonsterTbl.Instance.GetData(m_LotData.ID);
		switch(this.m_Step)
		{
		case 6://入力待ち
			// Taps are ignored until ReloadDatas has finished.
			if (this.m_IsReloadData == true)
			{
				return;
			}

			if (GameInput.GetButtonDown("Fire1", GameInput.Layer.GAME) == true)
			{
				//召喚ログ送信
				if (m_LotData.isMonster == true)
				{
					// The log sends the monster's own_id for a monster, or the lot ID for an item.
					m_Manager.RequestSummonLogCheck(true, m_LotData.MonsterData.own_id, -1);
				}
				else
				{
					m_Manager.RequestSummonLogCheck(false, -1, m_LotData.ID);
				}
				CircleIndicator.SetEnable(true);
				++this.m_Step;
			}
			break;

		case 7:
			if (m_Manager.isExec)
			{
				return;
			}

			// In the tutorial intro a mentor window replaces the normal buttons.
			if (MonsterLotManager.isIntro == true)
			{
				this.m_MentorWindow = Instantiate( MentorWindowPrefab ) as MentorWindow;
				this.m_MentorWindow.Create( this.GUICamera , IntroText.GetString(IntroText.Intro_Summon_01_B) );
				this.m_MentorWindow.ChangeChara_Summon();
				this.m_MentorWindow.SetWindowPos_Center();
			}

			CircleIndicator.SetEnable(false);
			++this.m_Step;

			break;

		case 8:
			// Step 8 stays put while the mentor pages are read, then the scene goes straight to
			// home.
			if(MonsterLotManager.isIntro)// メンター用(そのままホーム)
			{
				if ((this.m_MentorWindow != null) && this.m_MentorWindow.IsPageEnd() == true)
				{
					Destroy(this.m_MentorWindow.gameObject);
					this.m_MentorWindow = null;

					BMApplication.FadeoutLoadLevel("HomeMain", this.GUICamera);
				}
				break;
			}

			// 結果UIを見えなくする
			this.m_ResultUI.DispMask(true);

			//ボタン
			GameObject btnObj = Instantiate( ButtonBrefab ) as GameObject;
			// A child name is looked up with a trailing space, as in the prefab, and the press
			// sprite is found and deactivated.
			GameObject scrObj = CommonFunc.SearchChild( btnObj , "Btn_01 " );
			GameObject btn    = CommonFunc.SearchChildAndActive( scrObj , "Btn_Push" , false );
			// When another draw is not allowed, the button is drawn at alpha 80/255 (about 31%)
			// and no CommonUIButton is created, so InputCheck can never return it.
			if(m_Manager.CanLot(MonsterLotManager.selectType))
			{
				m_Button[0] = new CommonUIButton();
				m_Button[0].Create( GUICamera , btn , null , scrObj );
				Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultOnceAgain) );
			}
			else
			{				
				Color col = new Color(1.0f, 1.0f, 1.0f, 80.0f / 255.0f);

				tk2dSprite sprite = scrObj.GetComponent<tk2dSprite>();
				sprite.color = col;

				Tk2dUtil.SetTextAndColor(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultOnceAgain) , col);
			}
			scrObj = CommonFunc.SearchChild( btnObj , "Btn_02 " );
			btn    = CommonFunc.SearchChildAndActive( scrObj , "Btn_Push" , false );
			m_Button[1] = new CommonUIButton();
			// For an item, Use is live only for skill books. For a monster the same slot shows
			// monster info.
			if(m_LotData.isMonster == false)
			{
				if(ItemTbl.IsSkillBook(m_LotData.ID))
				{
					m_Button[1].Create( GUICamera , btn , null , scrObj );
					Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultUse) );
				}
				else
				{
					Color col = new Color(1.0f, 1.0f, 1.0f, 80.0f / 255.0f);

					tk2dSprite sprite = scrObj.GetComponent<tk2dSprite>();
					sprite.color = col;

					Tk2dUtil.SetTextAndColor(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultUse) , col);
				}
			}
			else
			{
				m_Button[1].Create( GUICamera , btn , null , scrObj );
				Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultMonsterInfo) );
			}
			scrObj = CommonFunc.SearchChild(  btnObj , "Btn_03 " );
			btn    = CommonFunc.SearchChildAndActive( scrObj , "Btn_Push" , false );
			// Selling is offered only for monsters; the button is dimmed for items.
			if(m_LotData.isMonster == false)
			{					
				Color col = new Color(1.0f, 1.0f, 1.0f, 80.0f / 255.0f);

				tk2dSprite sprite = scrObj.GetComponent<tk2dSprite>();
				sprite.color = col;

				Tk2dUtil.SetTextAndColor(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultSell) , col);
			}
			else
			{
				m_Button[2] = new CommonUIButton();
				m_Button[2].Create( GUICamera , btn , null , scrObj );
				Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultSell) );
			}

			// Cost type 1 adds the legal button and the coin button. On a 1280×640 screen the coin
			// position is x ≈ 418, y 2.
			if( MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).CostType == 1 )
			{
				//ガチャ確認ボタンを作成
				this.CreateBtn_Legal();
				//コインボタンの作成
				this.CreateBtn_Coin(Screen.height * 0.003125f, Screen.width * 0.3265625f, -3.5f);
			}

			scrObj = CommonFunc.SearchChild(  btnObj , "Btn_04 " );
			btn    = CommonFunc.SearchChild( scrObj , "Btn_Push");
			m_Button[3] = new CommonUIButton();
			m_Button[3].Create( GUICamera , btn , null , scrObj );
			Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultBack) );
			// Clears the heading text on the button panel.
			Tk2dUtil.SetText(btnObj , "Text_00" , "");

			// 壺召喚の場合は残り回数を表示する
			this.CreateResultUI_BoxSummonRemainNum(this.m_ResultUI.gameObject);

			++this.m_Step;
			break;

		default:
			// In debug mode any button leaves for the viewer scene.
			if(MonsterSlotDebug.isDebug)
			{
				if(InputCheck() != eButton.Undef)
				{
					BMApplication.FadeoutLoadLevel("SlotViewer", this.GUICamera);
				}
				return;
			}

			switch(InputCheck())
			{
			case eButton.Onemore://もう一回
				// When storage is full, only a close window is shown and the confirmation never
				// opens. A Yes on the confirmation moves to Onemore mode.
				if (MonsterLotManager.isStorageOver == true)
				{// 保管数が容量オーバー
					string strArr = string.Format(AllText.GetString(AllText.SummonStorageOver),
				                              MonsterLotManager.summonExecItemMax);
					CallCommonWindow( strArr , new string[]{AllText.GetString(AllText.CommonClose)},-1);
					return;
				}

				CallCommonWindow( MonsterLotManager.selectTblData.GetMes() ,
				                 new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)},(int)eMode.Onemore, MonsterLotManager.selectTblData.isBigMes);

				break;
				
			case eButton.Use://つかう
				if(m_LotData.isMonster == true)//モンスター
				{	
					// Opens storage with this monster preselected by its id.
					StorageRoot.forceSelectMonsterOwnID = m_LotData.MonsterData.id;
					BMApplication.FadeoutLoadLevel("HomeStorage", GUICamera);
				}
				else//アイテム
				{	
					// An item cannot be used while a suspended quest exists; an OK-only window
					// explains this.
					if(QuestResumeData.CheckValid() == true)//途中で止めたクエストが有るかチェック
					{
						CallCommonWindow(AllText.GetString(AllText.SummonResultUseError) , new string[]{"OK"},-1);
					}
					else
					{
						StorageRoot.forceSelectItemID = m_LotData.ID;
						BMApplication.FadeoutLoadLevel("HomeStorage", GUICamera);
					}
				}
				break;
			case eButton.Sale://売る
				string mes = MonsterTbl.Instance.GetMonsterName(m_LotData.MonsterData.type, m_LotData.MonsterData.op_name_head , m_LotData.MonsterData.op_name_tail);
				mes += "\n";
				mes += data.SalePrice.ToString();
				// The sell prompt is name, a line break, the sale price followed by J, then the
				// confirmation text. Yes moves to Sale mode.
				mes += "J\n";
				mes += AllText.GetString(AllText.SummonResultSellCheck);
				CallCommonWindow( mes , new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)},(int)eMode.Sale);
				break;
			case eButton.Return://もどる
				BMApplication.FadeoutLoadLevel("MonsterSlotSelect", GUICamera);
				break;
			}

			break;
		}

	}

	/// <summary>
	/// Handles steps 6 and above when the reveal is part of a set summon. The button panel is
	/// parented under the result UI, and Onemore/Use take on list and again meanings.
	/// </summary>
	private void Summon2SetEnd()
	{
		switch(this.m_Step)
		{
		case 6://入力待ち
			if (GameInput.GetButtonDown("Fire1", GameInput.Layer.GAME) == true)
			{
				++m_Step;
			}
			break;
		case 7:
			// Waits for any manager request before building the buttons.
			if(m_Manager.isExec){ return; }
			
			++m_Step;
			break;
			//この場合は、裏にある一列表示を元に作り直す
		case 8:
			// 結果UIを見えなくする
			this.m_ResultUI.DispMask(true);

			//ボタン
			GameObject btnObj = Instantiate( ButtonBrefab ) as GameObject;
			// Parenting the panel to the result UI means destroying the result UI in
			// SummonSet1Exec removes these buttons too.
			btnObj.transform.parent = this.m_ResultUI.gameObject.transform;
			GameObject scrObj = CommonFunc.SearchChild( btnObj , "Btn_02 " );
			GameObject btn    = CommonFunc.SearchChildAndActive( scrObj , "Btn_Push" , false );
			// Here Btn_02 fills index 1 and means once again. It is dimmed and left null when no
			// further draw is allowed.
			if(m_Manager.CanLot(MonsterLotManager.selectType))
			{
				m_Button[1] = new CommonUIButton();
				m_Button[1].Create( GUICamera , btn , null , scrObj );
				Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultOnceAgain) );
			}
			else
			{
				Color col = new Color(1.0f, 1.0f, 1.0f, 80.0f / 255.0f);

				tk2dSprite sprite = scrObj.GetComponent<tk2dSprite>();
				sprite.color = col;

				Tk2dUtil.SetTextAndColor(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultOnceAgain) , col);
			}
			scrObj = CommonFunc.SearchChild( btnObj , "Btn_01 " );
			btn    = CommonFunc.SearchChild( scrObj , "Btn_Push");
			m_Button[0] = new CommonUIButton();
			m_Button[0].Create( GUICamera , btn , null , scrObj );
			Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultReturnList) );
			scrObj = CommonFunc.SearchChild(  btnObj , "Btn_03 " );
			// The sell slot is hidden entirely in set results.
			CommonFunc.SetActiveRecursively( scrObj, false );

			//スマートティング用に追加
			if( MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).CostType == 1 )
			{
				//ガチャ確認ボタンを作成
				this.CreateBtn_Legal();
				//コインボタンの作成
				this.CreateBtn_Coin(Screen.height * 0.092708334f, Screen.width * 0.0140625f, -3.5f);
			}

			scrObj = CommonFunc.SearchChild(  btnObj , "Btn_04 " );
			btn    = CommonFunc.SearchChild( scrObj , "Btn_Push");
			m_Button[3] = new CommonUIButton();
			m_Button[3].Create( GUICamera , btn , null , scrObj );
			Tk2dUtil.SetText(scrObj , "Text_Btn" , AllText.GetString(AllText.SummonResultBack) );
			Tk2dUtil.SetText(btnObj , "Text_00" , "");



			++this.m_Step;
			break;
		default:
			if(MonsterSlotDebug.isDebug)
			{
				if(InputCheck() != eButton.Undef)
				{
					BMApplication.FadeoutLoadLevel("SlotViewer", this.GUICamera);
				}
				return;
			}

			switch(InputCheck())
			{	
			// もう一回
			case eButton.Use:
				// Index 1 (eButton.Use) is once again here, with the same storage check and
				// confirmation as the single flow.
				if (MonsterLotManager.isStorageOver == true)
				{// 保管数が容量オーバー
					string strArr = string.Format(AllText.GetString(AllText.SummonStorageOver),
				                              MonsterLotManager.summonExecItemMax);
					CallCommonWindow( strArr , new string[]{AllText.GetString(AllText.CommonClose)},-1);
					return;
				}

				CallCommonWindow( MonsterLotManager.selectTblData.GetMes() ,
				                 new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)},(int)eMode.Onemore, MonsterLotManager.selectTblData.isBigMes);

				break;
			// Index 0 (eButton.Onemore) returns to the list. SummonSet_1 restarts from the white
			// fade and rebuilds the list panel.
			case eButton.Onemore://一覧に戻る
				//コインボタンを削除する
				if (m_CoinBtn != null)
				{
					Destroy(m_CoinBtn.gameObject);
					m_CoinBtn = null;
				}

				ChangeMode(eMode.SummonSet_1);
				break;
			case eButton.Return:
				BMApplication.FadeoutLoadLevel("MonsterSlotSelect", GUICamera);
				break;
			}

			break;
		}

	}

	/// <summary>
	/// Shows the list of all results from a multi-summon and waits for the player to open one
	/// entry, retry, go home or go back.
	/// </summary>
	private void SummonSet1Exec()
	{
		switch(this.m_Step)
		{
		case 0:
			// Same white-out as Summon2Exec step 0. On a return from a single reveal the effect is
			// already gone, so only the fade runs.
			if(this.Summon1EffObj != null)
			{
				this.Summon1EffObj.PlayAnim(2,false,false);
			}

			m_Time = 0.0f;
			this.m_InitFader.FadeColor = Color.white;
			this.m_InitFader.ChangeFadeColor();
			this.m_InitFader.FadeSec = 1.0f;
			this.m_InitFader.StartFadeOut();
			++this.m_Step;
			break;
		case 1:
			if(this.m_InitFader.CheckFadeEnd() == false)
			{
				return;
			}

			// Shows the busy indicator until ReloadDatas finishes.
			if (this.m_IsReloadData == true)
			{
				CircleIndicator.SetEnable(true);
				return;
			}
			CircleIndicator.SetEnable(false);

			m_Time = 0.0f;
			this.m_Step++;
			break;
			
		case 2:// モンスターを登場させて、中央にスライドする
			// Waits 0.25 s after the fade plus any manager request, then swaps the stage for the
			// list, once.
			if(this.m_Time < 0.25f)//0.25秒まって
			{
				return;
			}
			if(m_Manager.isExec)
			{
				return;
			}
			
			// On the first pass this destroys the magician and the stage, the same as Summon2Exec;
			// later returns to the list skip it.
			if(this.MagicianObj != null)
			{
				Destroy(this.MagicianObj.gameObject);
				Destroy(this.Summon1EffObj.gameObject);
				Destroy(this.m_Room);
				
				this.MagicianObj = null;
			}
			CommonFunc.SetActive(Light1,false);
			CommonFunc.SetActive(Light2,true);
			
			
			this.m_InitFader.StartFadeIn();
			
			// The single-result panel and its legal button from a previous reveal are removed
			// before the list is shown.
			if(this.m_ResultUI != null)
			{
				Destroy(this.m_ResultUI.gameObject);
				this.m_ResultUI = null;
			}
			
			if(this.m_LegalButtonObj != null)
			{
				Destroy(this.m_LegalButtonObj);
				this.m_LegalButtonObj = null;
			}
			
			// 新規作成
			if( this.m_SetSummonResultUI == null )
			{
				// The list panel is created only when none exists; CreateResultUI destroys it, so
				// every return from a reveal creates a fresh one.
				this.m_SetSummonResultUI = Instantiate( SetSummonResultUIPrefab ) as SetSummonResultUI;
				this.m_SetSummonResultUI.Create(this.GUICamera);
				this.CreateResultUI_BoxSummonRemainNum(this.m_SetSummonResultUI.gameObject);
			}
			
			// Cost type 1 adds a legal button from its own prefab plus the coin button. Its world
			// position is saved and restored around Create.
			if( MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).CostType == 1 )
			{
				//ガチャ確認ボタンを作成
				GameObject legalObj = Instantiate( LegalButtonPrefab ) as GameObject;
				Vector3 buf = legalObj.transform.position;
				
				this.m_LegalButtonObj = legalObj;
				
				// The legal button component is added to this scene object, not to the button.
				MobageLegalButton legalBtn      = gameObject.AddComponent<MobageLegalButton>();
				legalBtn.Create(legalObj ,this.GUICamera , true);
				legalObj.transform.position = buf;
				
				//コインボタンの作成
				this.CreateBtn_Coin(Screen.height * 0.003125f, Screen.width * 0.3265625f, -3.5f);
			}
			
			//ローテ開始ログ送信
			m_Manager.RequestSetSummonLogCheck(MonsterLotManager.selectTblData.ID);
			CircleIndicator.SetEnable(true);
			
			++this.m_Step;
			break;
		case 3:
			// The indicator stays until the rotation log request completes, and then the step also
			// waits for the fade-in.
			if(m_Manager.isExec)
			{
				return;
			}
			
			CircleIndicator.SetEnable(false);
			
			if(this.m_InitFader.CheckFadeEnd() == false)
			{
				return;
			}
			
			this.SummonSoundManager.PlayBGM(0, 1, true, true, 1.0f, 1.0f);
			
			++this.m_Step;
			break;
		case 4:
			// Checks run in order: retry, home, back, then list selection. Retry with full storage
			// shows only a close window.
			if( this.m_SetSummonResultUI.isRetryCheck() == true )
			{
				// 保管数が容量オーバーしている場合はダイアログを開く
				if (MonsterLotManager.isStorageOver == true)
				{
					string strArr = string.Format(AllText.GetString(AllText.SummonStorageOver),
					                              MonsterLotManager.summonExecItemMax);
					CallCommonWindow( strArr , new string[]{AllText.GetString(AllText.CommonClose)},-1);
					return;
				}

				CallCommonWindow( MonsterLotManager.selectTblData.GetMes() ,
				                 new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)},(int)eMode.Onemore, MonsterLotManager.selectTblData.isBigMes);
				return;
			}

			// もどる
			if( this.m_SetSummonResultUI.isReturnHome() == true )
			{// ホームに戻る
				BMApplication.FadeoutLoadLevel("HomeMain", this.GUICamera);
				// Setting the step to -1 leaves no case to match, so later frames do nothing while
				// the scene fades out.
				this.m_Step = -1;
				return;
			}

			// 戻る
			if( this.m_SetSummonResultUI.isBackSelectSummon() == true )
			{	
				BMApplication.FadeoutLoadLevel("MonsterSlotSelect", this.GUICamera);
				this.m_Step = -1;
				return;
			}

			// 3D上のボタンをタッチしたらモンスターを入替える
			int idx = this.m_SetSummonResultUI.ListInputCheck();
			// A negative index means no list entry was touched this frame.
			if( idx < 0 )
			{
				return;
			}

			// The chosen entry replaces m_LotData, so the next reveal, the log calls and the
			// buttons all refer to it.
			this.m_LotData = MonsterLotManager.monsterLotDataArr[ idx ];

			// モンスターを再作成
			StartCoroutine(RecreateMonster());

			++this.m_Step;
			break;
			
		case 5:
			// Waits for RecreateMonster, then removes the coin button and runs the single reveal
			// for the chosen entry.
			if (m_isRecreateMonster == true)
			{
				return;
			}

			//コインボタンを削除する
			if (m_CoinBtn != null)
			{
				Destroy(m_CoinBtn.gameObject);
				m_CoinBtn = null;
			}

			// Summon_2 starts at step 0 with another white fade, so the model swap happens behind
			// it.
			ChangeMode(eMode.Summon_2);
			break;
		}
		
	}

	private void CreateResultUI()
	{
		//モンスターを並び替えたら、UI再作成
		if(this.m_SetSummonResultUI != null)
		{
			// The list panel and the legal button must not stay behind the single-result panel.
			Destroy(this.m_SetSummonResultUI.gameObject);
			this.m_SetSummonResultUI = null;
		}
		if(this.m_LegalButtonObj != null)
		{
			Destroy(this.m_LegalButtonObj);
			this.m_LegalButtonObj = null;
		}

		GameObject ResultObj	= Instantiate( ResultUIPrefab ) as GameObject;
		m_ResultUI				= ResultObj.GetComponent<MonsterSlotResultUI>();

		// Fills the panel from the current m_LotData. DispMask(false) shows it; the end handlers
		// call DispMask(true) before adding buttons.
		m_ResultUI.Create(m_LotData);
		m_ResultUI.DispMask(false);

		// 特商法ボタンを消す
		GameObject tkhbtn = CommonFunc.SearchChild( ResultObj , "Btn_Tokusyouhou" );
		// The legal button built into the panel starts hidden. CreateBtn_Legal shows it again for
		// cost-type-1 lots.
		if( null != tkhbtn )
		{
			CommonFunc.SetActiveRecursively(tkhbtn , false);
		}

	}

	/// <summary>
	/// BOX召喚残り回数表示UIを作成する(召喚結果1体UIと同じ階層に作成)
	/// </summary>
	/// <param name="parent"></param>
	private void CreateResultUI_BoxSummonRemainNum(GameObject parent)
	{
		// Does nothing for lots that are not box summons.
		if (LotTbl.IsBoxSummonTbl(MonsterLotManager.selectType) == false)
		{
			return;
		}

		GameObject obj = Instantiate(this.ResultUIBoxRemainNumPrefab) as GameObject;
		obj.transform.parent = parent.transform;

		LotBoxSummon tbl;
		// Uses the regular box table when it holds the selected type, otherwise the ticket box
		// table, and shows its remaining count.
		if (MonsterLotManager.lotBoxSummon.SearchData(MonsterLotManager.selectType) != null)
		{
			tbl = MonsterLotManager.lotBoxSummon;
		}
		else
		{// 福引券
			tbl = MonsterLotManager.lotBoxSummon_Ticket;
		}
		GameObject text = CommonFunc.SearchChild(obj , "Text_01");
		Tk2dUtil.SetText(text, string.Format(AllText.GetString(AllText.SummonBoxText_RemainNum), tbl.GetRemainNum()));
	}

	private void OnemoreExec()
	{
		switch(this.m_Step)
		{
		case 0:
			// Requests another draw for the same lot. Update blocks step 1 until the request
			// finishes.
			this.m_Manager.RequestSendData();
			this.m_Step++;
			break;
		case 1:
		{
			// The result ID tells how the draw ended. -10000 goes back to the select scene through
			// Return mode. Any other negative value is an error; for the special summon it leaves
			// silently, otherwise it shows an error window with the code whose button leads to
			// Error mode. A valid result reloads this scene to play the new draw.
			if(MonsterLotManager.monsterLotData.ID == -10000)
			{
				++m_Step;
				ChangeMode(eMode.Return);
				return;
			}else if(MonsterLotManager.monsterLotData.ID < 0)
			{
				if(MonsterLotManager.selectType == MonsterLotManager.lotTbl.GetSplSummon().ID)
				{
					BMApplication.FadeoutLoadLevel("MonsterSlotSelect", this.GUICamera);
					++this.m_Step;
					return;
				}
				string mes = string.Format( AllText.GetString(AllText.CommonServerErrorMsg) , MonsterLotManager.monsterLotData.ID);
				this.CallCommonWindow( mes , new string[1]{AllText.GetString(AllText.SummonResultBack)} , (int)eMode.Error );
				break;
			}

			// Reloading the whole scene restarts Awake and Start with the new top-rarity result.
			BMApplication.FadeoutReloadLevel(this.GUICamera);
			this.m_Step++;
			break;
		}
		}
	}

	//ボタンを非表示にする
	private void DestroyButton(int btn)
	{
		// Dims the button's sprite and text, then nulls the slot so Update and InputCheck skip it
		// from now on.
		if(m_Button[btn] != null)//売るなので0
		{	
			// The tk2dSprite found on the object from GetJDGObj(0) is dimmed, and so is its
			// Text_Btn child.
			tk2dSprite sprite = this.m_Button[btn].GetJDGObj(0).GetComponent<tk2dSprite>();
			Color col = new Color(1.0f,1.0f,1.0f,80.0f / 255.0f);
			sprite.color = col;
			Tk2dUtil.SetTextColor(CommonFunc.SearchChild(sprite.gameObject,"Text_Btn") , col);
			
			m_Button[btn]  = null;
		}
	}

	private void SaleExec()
	{
		switch(this.m_Step)
		{
		case 0:
			// Sells the monster by own_id. Update waits for the manager before step 1, so the sale
			// has finished when step 1 runs.
			CircleIndicator.SetEnable(true);
			//売る
			m_Manager.SaleMonster(m_LotData.MonsterData.own_id);
			this.m_Step++;
			break;
		case 1:
			// After a sale, Use and Sale are disabled and a done message names the sold monster.
			CircleIndicator.SetEnable(false);
			//ボタンの削除
			DestroyButton((int)eButton.Use);
			DestroyButton((int)eButton.Sale);

			this.CallCommonWindow( string.Format(AllText.GetString(AllText.SummonSellDone) , 
			                                     MonsterTbl.Instance.GetMonsterName(m_LotData.MonsterData.type, m_LotData.MonsterData.op_name_head , m_LotData.MonsterData.op_name_tail)) , 
			                      new string[1]{"OK"} , -1 );
			this.m_Step++;

			break;
		default:

			// Only once-again and back remain live after a sale.
			switch(InputCheck())
			{
			case eButton.Onemore://もう一回
				if (MonsterLotManager.isStorageOver == true)
				{// 保管数が容量オーバー
					string strArr = string.Format(AllText.GetString(AllText.SummonStorageOver),
				                              MonsterLotManager.summonExecItemMax);
					CallCommonWindow( strArr , new string[]{AllText.GetString(AllText.CommonClose)},-1);
					return;
				}

				CallCommonWindow( MonsterLotManager.selectTblData.GetMes() ,
				                 new string[]{AllText.GetString(AllText.CommonYes),AllText.GetString(AllText.CommonNo)},(int)eMode.Onemore, MonsterLotManager.selectTblData.isBigMes);

				break;
			case eButton.Return://もどる
				BMApplication.FadeoutLoadLevel("MonsterSlotSelect", GUICamera);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// 入力チェック関数
	/// </summary>
	public eButton InputCheck()
	{
		// Checks buttons in index order and returns the first one hit, so at most one button
		// counts per frame. Null slots are never reported.
		for(int i=0;i<(int)eButton.Max;++i)
		{
			if(m_Button[i] == null)
			{
				continue;
			}
			if( m_Button[i].HitCheck(true) == false)
			{
				continue;
			}

			return (eButton)i;
		}
		return eButton.Undef;
	}

	// 共通ウィンドウ出現
	private void CallCommonWindow( string Mes , string[] BtnMes , int NextState)
	{
		// Same as the four-argument form with the normal window size.
		CallCommonWindow(Mes, BtnMes, NextState, false);
	}

	// 共通ウィンドウ出現
	private void CallCommonWindow( string Mes , string[] BtnMes , int NextState , bool isBig)
	{
		// Stores the Yes target, shows the window in front of the scene under this object, and
		// sets m_ExecCoroutine so Update pauses until the window closes.
		m_CommonWindowYesState = NextState;

		GameObject ewObj = Instantiate( CommonMesWindowPrefab ) as GameObject;
		m_CommonWindow = ewObj.GetComponent<EventBattleCommonWindow>();
		m_CommonWindow.Create(Mes,BtnMes,this.GUICamera,isBig);
		m_CommonWindow.transform.localPosition = new Vector3(0,0,-3.0f);
		m_CommonWindow.transform.parent = this.transform;
		// Update is paused from this frame; CommonWindowExec releases it after Yes or No.
		m_ExecCoroutine = true;
		StartCoroutine( CommonWindowExec() );
	}

	private IEnumerator CommonWindowExec()
	{
		// Skips the first frame so the tap that opened the window is not read as a press inside
		// it.
		yield return 0;

		bool isEnd = false;
		while(isEnd == false)
		{
			// ウィンドウ内の入力チェック
			m_CommonWindow.InputCheck();
			if( m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.Yes) == true )
			{
				isEnd = true;
				// Yes with a target of 0 or more switches mode, whose step then runs once Update
				// resumes. Yes with -1 behaves like No and only closes.
				if(0 <= m_CommonWindowYesState)
				{
					ChangeMode((eMode)this.m_CommonWindowYesState);
				}
			}
			else if(m_CommonWindow.IsButtonDown(EventBattleCommonWindow.eButton.No) == true)
			{
				isEnd = true;
			}
			else{
				yield return 0;
			}

		}
		// Resets the target so a later window without one cannot reuse it.
		m_CommonWindowYesState = -1;

		// 終了
		Destroy(m_CommonWindow.gameObject);
		m_CommonWindow = null;

		// Cleared last, after the window is destroyed, so Update resumes in the new mode.
		m_ExecCoroutine = false;
	}

	/// <summary>
	/// ガチャ確認ボタンを作る
	/// </summary>
	private void CreateBtn_Legal()
	{
		// Looks for the legal button inside the single-result panel and does nothing if it is
		// absent. It is re-shown because CreateResultUI hid it.
		GameObject parent             = this.m_ResultUI.gameObject;
		GameObject legalObj			  = CommonFunc.SearchChild( parent , "Btn_Tokusyouhou" );
		if(legalObj == null)
		{
			return;
		}
		CommonFunc.SetActiveRecursively( legalObj , true);
		// The world position is saved before Create and restored after it, so the button stays
		// where the prefab placed it whatever Create does to it.
		Vector3 buf = legalObj.transform.position;

		MobageLegalButton legalBtn    = parent.AddComponent<MobageLegalButton>();
		legalBtn.Create(legalObj ,this.GUICamera , true);
		// The button object is stored so CreateResultUI and SummonSet1Exec can destroy it when
		// panels are swapped.
		legalObj.transform.position = buf;

		this.m_LegalButtonObj = legalObj;
	}

	/// <summary>
	/// コインボタンを作る
	/// </summary>
	/// <param name="pos_y_top">pos_y_top</param>
	/// <param name="pos_x_left">pos_x_left</param>
	/// <param name="pos_z"></param>
	private void CreateBtn_Coin(float pos_y_top, float pos_x_left, float pos_z = 0.0f)
	{
		//コインボタンがnullだったら
		if (this.m_CoinBtn == null)
		{
			//コインボタンプレハブをインスタンス
			this.m_CoinBtn = Instantiate( this.CoinButtonPrefab ) as MobageCoinButton;
		}
		
		//コインボタンのnullチェック
		if (this.m_CoinBtn != null)
		{
			//今いるカメラ・Y座標の上部・X座標の左・Z座標を指定
			this.m_CoinBtn.Show(
				this.GUICamera,		//カメラ
				pos_y_top,			//Y座標の上部
				pos_x_left,			//X座標の左
				pos_z);				//Z座標
			//コインボタンの親オブジェクトを移す先の指定とか
			this.m_CoinBtn.transform.parent = this.gameObject.transform;
		}
	}
}
