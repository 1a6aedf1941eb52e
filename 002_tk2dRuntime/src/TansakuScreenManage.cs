/*
 * Runs the exploration screen's 3D view and its per-frame state machine. Initialize builds a
 * camera and a fader. Update then starts the CreateModels coroutine, which builds the map, motif
 * character, enemy and battle sequence. Update then cycles FadeIn, Exec and FadeOut. Callers post
 * a mode through the ChangeReq_ methods. Exec sees that it differs from the current mode and
 * starts a fade-out, FadeOut adopts the request, and FadeIn sets up the character and camera for
 * it before fading back in. LoadNextMapModel recomputes the map type from the time zone, motif,
 * monster base type and the RareFlag/FlyFlag requests.
 */
using UnityEngine;
using System.Collections;

public class TansakuScreenManage : MonoBehaviour {

	public BuddyChara Prefab_BuddyChara;

	public TansakuScreen_Chara Prefab_TansakuChara; // 探索モチーフモデル
	public TansakuScreen_MapModel Prefab_MapModel;	// マップモデル
	public CameraFader Prefab_Fader;	// マップフェードインアウト用
	public DamageDisp Prefab_DamageDisp;	// ダメージ表示
	public GameObject Prefab_EnemyShadow;	// 影

	public Vector3[] MovePath;	// 移動パス

	public AnimationClip[] CameraAnimList_Fly;	// モチーフカメラ_飛行
	public AnimationClip[] CameraAnimList_Ground;	// モチーフカメラ_地上
	public AnimationClip RareCameraAnim_Fly;	// レアカメラ_飛行
	public AnimationClip RareCameraAnim_Ground;	// レアカメラ_地上

	public AnimationClip MovePathAnim_Fly;	// モチーフ移動_飛行
	public AnimationClip MovePathAnim_Ground;	// モチーフ移動_地上
	public AnimationClip RareMovePathAnim_Fly;	// レアモチーフ移動_飛行
	public AnimationClip RareMovePathAnim_Ground;	// レアモチーフ移動_地上

	public AnimationClip[] WaitCameraAnimList_Fly;

	public Rect CameraRect;		// カメラ描画領域

	public TansakuGui m_GuiManage;	// GUI管理
	public TansakuEffectManager m_EffMgr;	// エフェクト

	// モチーフ関連.
	private TansakuScreen_Chara m_Chara;

	// 敵キャラ関連.
	private TansakuScreen_EnemyChara m_Enmy;
	
	// カメラ関連.
	private TansakuScreen_Camera m_Camera;

	// マップモデル.
	private TansakuScreen_MapModel m_MapModel;

	// 戦闘処理.
	private TansakuScreen_SeqBattle m_SeqBattle;
	
	// フェードイン/アウトマネージャ.
	private CameraFader m_Fader;

	// 使用エフェクト.
	private GameObject m_Effect;

	/// <summary>
	/// When true, the next FadeIn waits for the map model to finish loading and then switches to
	/// it. Initialize and entering Move set it, and it is cleared once the map is used.
	/// </summary>
	private bool m_UpdateMapModelFlag = false;

	/// <summary>
	/// Set by SetDamageMtn. While true outside battle, Exec returns the character to its wait
	/// motion once the current motion ends.
	/// </summary>
	private bool m_MtnOn = false;
	/// <summary>
	/// The character's local Y, saved before Dig moves it to the battle height and restored in
	/// Update_FadeOut.
	/// </summary>
	private float m_CharaOriY;

	// モチーフと敵の発生場所.
	Vector3 m_BattlePos_Ply = new Vector3(6.7f, 11.5f, -27.4f);
	/// <summary>
	/// The enemy spawn point. It is passed with the player point to the enemy's Initialize, and the
	/// player point is also used by BattleInitialize and Dig.
	/// </summary>
	Vector3 m_BattlePos_Enmy = new Vector3(6.7f, 11.5f, -17.8f);

	/// <summary>
	/// Added to every path point's Y for the WV and BD base types, and passed to the character as
	/// its height correction.
	/// </summary>
	static float FLYING_MONSTER_OFFSET = 5.0f;


	/// <summary>
	/// Becomes true when CreateModels finishes, whether it built everything or stopped early.
	/// </summary>
	public bool isCreateModelEnd { get { return m_CreateModelEnd; } }

	// 動作関連.
	private eMode m_Mode = eMode.None;
	/// <summary>
	/// The requested mode. Whenever it differs from m_Mode, Exec starts a fade-out/fade-in
	/// transition.
	/// </summary>
	private eMode m_ModeReq = eMode.None;

	// 内部状態.
	private eState m_State = eState.None;

	private bool m_ReqRare = false;
	public bool RareFlag {
		get { return m_ReqRare; }
		set { m_ReqRare = value; }
	}

	private bool m_ReqFly = false;
	public bool FlyFlag {
		get { return m_ReqFly; }
		set { m_ReqFly = value; }
	}

	/// <summary>
	/// Written only by CalcMapType, so it stays Normal until LoadNextMapModel runs.
	/// </summary>
	private eMapType m_MapType = eMapType.Normal;

	public enum eMapType {
		Normal,	// 通常.
		Fly,	// 飛行キャラ.
		Rare,	// レアモーション.
	}
	private int m_MonsterID;

	/**
	 * 初期化.
	 */
	public bool Initialize(int monsterID)
	{
		m_MonsterID = monsterID;

		// Init creates only the camera and the fader. The map, characters and battle sequence are
		// built later by CreateModels, started from Update.
		if (!Init(monsterID)) {
			return false;
		}

		// モードリクエストセッティング.
		m_Mode = eMode.Wait;
		// Setting mode and request to the same value means Exec sees no pending change until a
		// request arrives.
		m_ModeReq = eMode.Wait;

		m_UpdateMapModelFlag = true;
		
		// The next Update fades to black and starts building the models.
		m_State = eState.First;

		return true;
	}

	/**
	 * ロード(モンス生成)待ち
	 */
	public bool IsEnemyLoadingWait()
	{
		// Returns false before CreateModels has created the enemy, so callers do not wait on an
		// enemy that does not exist yet.
		if (m_Enmy == null) return false;
		return !m_Enmy.isCreate;
	}

	/**
	 * 移動リクエスト.
	 */
	public void ChangeReq_Move()
	{
		// Dereferences the enemy, so it must be called only after isCreateModelEnd is true.
		m_Enmy.DeleteModel();
		m_ModeReq = eMode.Move;
	}

	/**
	 * 待機リクエスト.
	 */
	public void ChangeReq_Wait()
	{
		m_Enmy.DeleteModel();
		m_ModeReq = eMode.Wait;
	}

	/**
	 * バトルリクエスト.
	 */
	public bool ChangeReq_Battle(int monsterId)
	{
		// The enemy is set up before the request is stored. If setup fails, the mode request is
		// left unchanged and false is returned.
		if(!m_Enmy.Initialize(Prefab_BuddyChara, m_BattlePos_Enmy, m_BattlePos_Ply, monsterId, Prefab_EnemyShadow)) {
			return false;
		}
		m_ModeReq = eMode.Battle;
		return true;
	}

	/**
	 * 掘るリクエスト.
	 */
	public void ChangeReq_Dig()
	{
		m_ModeReq = eMode.Dig;
	}

	/**
	 * マップフェードアウトリクエスト.
	 */
	public void ChangeReq_FadeOut() {
		// Requesting None fades out. FadeIn then copies the None request each frame and never
		// fades in, so the screen stays dark until another request arrives.
		m_ModeReq = eMode.None;
	}

	/**
	 * ダメージ動作リクエスト.
	 */
	public void SetDamageMtn() {
		m_Chara.SetDamage();
		// Update_Exec watches this flag to restore the wait motion once the damage motion ends.
		m_MtnOn = true;
	}

	/**
	 * 掘る動作の開始.
	 */
	public void StartDigMotion() {
		m_Chara.SetDig();
	}

	/**
	 * バトルリクエスト.攻撃行動(モチーフ側)
	 */
	public bool SetBattleAct_PlyrAtck(int damage, bool critical, bool dead)
	{
		// Rejected unless the current mode is Battle and the battle sequence exists. The same
		// guard is used by the other battle calls below.
		if (m_Mode != eMode.Battle || m_SeqBattle == null) {
			return false;
		}
		return m_SeqBattle.SetAct_PlyrAtck(damage, critical, dead);
	}

	/**
	 * バトルリクエスト.攻撃行動(敵側)
	 */
	public bool SetBattleAct_EnmyAtck(int damage, bool critical, bool dead)
	{
		if (m_Mode != eMode.Battle || m_SeqBattle == null) {
			return false;
		}
		return m_SeqBattle.SetAct_EnmyAtck(damage, critical, dead);
	}

	/**
	 * バトルリクエスト.シーケンス強制遷移
	 */
	public void SetBattleAct_ForceNext()
	{
		if (m_Mode != eMode.Battle || m_SeqBattle == null) {
			return;
		}
		m_SeqBattle.SetForceNext();
	}

	/**
	 * モデル描画オン・オフ
	 */
	public void SetModelDrawFlag(bool flag) 
	{
		if (m_Chara != null) {
			CommonFunc.SetActive(m_Chara.gameObject, flag);
		}
		if (m_Enmy != null) {
			CommonFunc.SetActive(m_Enmy.gameObject, flag);
		}
	}

	public void DeleteEnemyModel() 
	{
		m_Enmy.DeleteModel();
	}




	public bool CheckState_FadeIn()
	{
		return (m_State == eState.FadeIn);
	}

	public bool CheckState_FadeOut()
	{
		return (m_State == eState.FadeOut);
	}

	public bool CheckState_Exec()
	{
		return (m_State == eState.Exec);
	}

	public bool CheckMode_Move()
	{
		return (m_Mode == eMode.Move);
	}
	
	/**
	 * バトル中のモチーフ待ち、か
	 */
	public bool CheckBattleMode_Wait()
	{
		if (m_Mode != eMode.Battle) {
			return false;
		}
		if (m_SeqBattle == null) {
			return false;
		}
		
		return m_SeqBattle.CheckState_Wait();
	}

	/**
	 * バトル中の攻撃モーション、か
	 */
	public bool CheckBattleMode_Attack()
	{
		if (m_Mode != eMode.Battle) {
			return false;
		}
		if (m_SeqBattle == null) {
			return false;
		}
		
		return m_SeqBattle.CheckState_Attack();
	}

	/**
	 * バトル中のダメージモーション、か
	 */
	public bool CheckBattleMode_Damage()
	{
		if (m_Mode != eMode.Battle) {
			return false;
		}
		if (m_SeqBattle == null) {
			return false;
		}
		
		return m_SeqBattle.CheckState_Damage();
	}

	/**
	 * バトル中の気絶モーション、か
	 */
	public bool CheckBattleMode_Dead()
	{
		if (m_Mode != eMode.Battle) {
			return false;
		}
		if (m_SeqBattle == null) {
			return false;
		}
		
		return m_SeqBattle.CheckState_Dead();
	}
	
	/// <summary>
	/// Returns true outside battle so that callers waiting for the defeat sequence do not stall.
	/// </summary>
	public bool CheckEnd_Dead()
	{
		// バトルモードでない場合も描画終了とばす.
		if (m_Mode != eMode.Battle) {
			return true;
		}
		if (m_SeqBattle == null) {
			return false;
		}
		
		return m_SeqBattle.CheckState_End();
	}


	public void LoadNextMapModel() {
		// The map type is computed for the current time zone, and the next map is then loaded with
		// that same zone.
		CalcMapType(m_MapModel.GetTimeZone());
		m_MapModel.LoadNext(m_MapType, m_MapModel.GetTimeZone());
	}

	/**
	 * 次のモデルをロードし終わったか、か
	 */
	public bool CheckMapLoaded() {
		return m_MapModel.IsLoadMapDone();
	}

	public void UnloadMapData() {
		m_MapModel.Unload();
	}

	void Update() {
		
		switch (m_State)
		{
		case eState.First:
			// The fader is set to fully out at once, so the models are built behind a dark screen.
			m_Fader.SetOut();
			StartCoroutine(CreateModels());
			m_State = eState.ResourceLoad;
			break;

		case eState.ResourceLoad:
			// Waits here until the coroutine ends, including when it ends early because of a
			// failure.
			if(m_CreateModelEnd)
				m_State = eState.FadeIn;
			break;
			
		case eState.FadeIn:
			Update_FadeIn();
			break;
			
		case eState.Exec:
			Update_Exec();
			break;
			
		case eState.FadeOut:
			Update_FadeOut();
			break;
		}
	}

	/**
	 * フェードイン状態.
	 */
	void Update_FadeIn()
	{
		// モードがリクエストと同じであるが、
		// 最初の瞬間だって同じ値なので、１影響でフラグを弄る.
		bool oneFlagOn = false;

		// When a map reload is pending, this returns every frame until loading is done, which
		// delays both the mode setup and the fade-in.
		if (m_UpdateMapModelFlag == true && m_Mode != eMode.None) {
			if (!m_MapModel.IsLoadMapDone()) {
				return;
			}

			// The GUI buttons are re-enabled for every mode except Battle.
			if (m_GuiManage != null && m_Mode != eMode.Battle) {
				m_GuiManage.SetButtonEnable();
			}

			m_MapModel.UseMap();
			m_MapModel.UpdateTimeZone();
			m_UpdateMapModelFlag = false;
		}

		switch (m_Mode)
		{
		case eMode.Wait:
			m_Chara.SetWait(m_MapType);

			// The camera order index for fly maps is picked from the name of the displayed fly
			// model. Names outside the two listed pairs keep 0.
			int orderID = 0;

			if (m_MapType == eMapType.Fly ) {
				int motifID = QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo);

				int id = m_MapModel.GetDispIdx();
				string battleModelName = TansakuScreen_MapModel.FlyMapModelTable[motifID][id];
				if (battleModelName == "mpfly/hiko_01" || battleModelName == "mpfly/hiko_02" ) {
					orderID = 0;
				}
				if (battleModelName == "mpfly/hiko_03" || battleModelName == "mpfly/hiko_04" ) {
					orderID = 1;
				}
			}
			
			if (m_MapType == eMapType.Rare) {
				int motifID = QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo);
				// Motif 3 uses the Normal wait camera, and motif 0 uses a rare wait orbit with
				// fixed offsets and speed. Any other motif passes Rare through.
				if (motifID == 3) {
					m_Camera.SetWaitMode(eMapType.Normal, orderID);
				} else if (motifID == 0) {
					Vector3 focusPointOffset = new Vector3(15.0f, 14.0f, 20.0f);
					Vector3 camPosOffset = new Vector3(-10.0f, -80.0f, 0.0f);
					float movePosSpeed = 70.0f;
					m_Camera.SetRareWaitMode(focusPointOffset, camPosOffset, movePosSpeed);
				} else {
					m_Camera.SetWaitMode(m_MapType, orderID);
				}
			}
			else {
				m_Camera.SetWaitMode(m_MapType, orderID);
			}

			// Bloom and lens flare are turned on only for rare maps.
			m_Camera.SetFlag_BloomAndLensFlare(m_MapType == eMapType.Rare);

			break;

		case eMode.Move:

			// The generator is seeded from the whole-second part of Time.time before a single
			// draw.
			Random.seed = (int)Time.time;

			// Non-Normal maps always run. On Normal maps the draw chooses run or walk with roughly
			// even odds.
			if (Random.value > 0.5f || m_MapType != eMapType.Normal) {
				m_Chara.SetRun(m_MapType == eMapType.Rare);
				m_Camera.SetRunMode(m_MapType, m_MapModel.GetTimeZone_Prev());
			} else {
				m_Chara.SetWalk();
				m_Camera.SetWalkMode();
			}

			if (m_GuiManage != null) {
				m_GuiManage.SetButtonDisable();
			}

			// Makes the next FadeIn wait for the new map and switch to it before showing the
			// screen.
			m_UpdateMapModelFlag = true;
			break;

		case eMode.Battle:
			m_SeqBattle.BattleInitialize(m_BattlePos_Ply);
			break;

		case eMode.Dig:
			// Dig moves the character to the battle Y and saves the old Y so FadeOut can restore
			// it.
			m_CharaOriY = m_Chara.transform.localPosition.y;

			Vector3 pos = m_Chara.transform.localPosition;
			pos.y = m_BattlePos_Ply.y;
			m_Chara.transform.localPosition = pos;

			// The dig effect is chosen by using the character's base type as an index into
			// DigEffectArr.
			m_Effect = m_EffMgr.CreateEffect(m_Chara.transform.position, 
			                                 m_Chara.GetMonsterEulerAngles(),
			                                 TansakuManage.DigEffectArr[(int)m_Chara.GetBaseType()]);

			ParticleSystem effectComp = m_Effect.GetComponent<ParticleSystem>();
			if (effectComp != null) {
				// Looping keeps the effect playing until Update_FadeOut destroys it.
				effectComp.loop = true;
			}

			StartDigMotion();
			break;

		case eMode.None:
			// A None mode takes the request without a fade-in. The setup for the new mode runs on
			// the next frame.
			m_Mode = m_ModeReq;

			oneFlagOn = true;
			break;
		}

		// Skips the fade-in and the switch to Exec for this frame.
		if (oneFlagOn) {
			return;
		}

		m_Fader.StartFadeIn();
		
		m_State = eState.Exec;
	}
	
	/* 実行状態. */
	void Update_Exec()
	{
		// The fade-out starts, but this frame's battle or motion update still runs below.
		if (m_ModeReq != m_Mode) {
			m_Fader.StartFadeOut();
			m_State = eState.FadeOut;
		}

		if (m_Mode == eMode.Battle) {
			m_SeqBattle.Exec();
		}
		else if (m_MtnOn) {
			if (m_Chara.CheckMtnEnd()) {
				m_Chara.SetWait(m_MapType);
				m_MtnOn = false;
			}
		}
	}

	/* フェードアウト状態. */
	void Update_FadeOut()
	{
		// Waits for the fade to finish before removing the dig state and adopting the requested
		// mode.
		if (!m_Fader.CheckFadeEnd()) {
			return;
		}

		if (m_Mode == eMode.Dig) {
			GameObject.Destroy(m_Effect);

			Vector3 pos = m_Chara.transform.localPosition;
			pos.y = m_CharaOriY;
			m_Chara.transform.localPosition = pos;
			
		}

		// Clears any rotation left by the previous mode before the next mode is set up.
		m_Chara.ResetRot();

		m_Mode = m_ModeReq;
		m_State = eState.FadeIn;
	}



	
	/* 初期化. */
	bool Init(int monsterID) {
		if (Prefab_TansakuChara == null ||
		    Prefab_MapModel == null ||
		    Prefab_Fader == null) {
			return false;
		}
		
		// Removes any objects left from an earlier Initialize. Each failure below also removes
		// what was partly built.
		DestroyAll();
		
		// カメラ.
		m_Camera = Create_ScreenCam();
		if (m_Camera == null) { DestroyAll(); return false; }
		
		// フェードマネージャ.
		m_Fader = Create_CameraFader( m_Camera.gameObject.GetComponent<Camera>() );
		if (m_Fader == null) { DestroyAll(); return false; }
		
		
		return true;
	}
	
	
	/* 探索モチーフ作成. */

	TansakuScreen_Chara Create_Chara(int monsterID, Vector3[] pathList, AnimationClip movePathAnim, AnimationClip rareMovePathAnim, float pathMoveSpd, float heightCorrect)
	{
		TansakuScreen_Chara chara = null;
		
		// インスタンス作成.
		chara = Instantiate(Prefab_TansakuChara, Vector3.zero, Quaternion.identity) as TansakuScreen_Chara;
		if (chara == null) {
			return null;
		}
		
		// Parented under this manager, so DestroyAll and the hierarchy own it.
		chara.transform.parent = transform;
		chara.Initialize(Prefab_BuddyChara, monsterID, heightCorrect, pathList, pathMoveSpd, movePathAnim, rareMovePathAnim);
		return chara;
	}
	
	/* カメラ作成. */
	TansakuScreen_Camera Create_ScreenCam()
	{
		// GameObject作成.
		GameObject camObj = null;
		Camera cam = null;
		TansakuScreen_Camera camComp = null;
		
		camObj = new GameObject("TansakuCamera");
		if (camObj == null) {
			return null;
		}
		camObj.name = "TansakuCamera";
		camObj.transform.parent = transform;
		
		cam = camObj.AddComponent<Camera>();
		if (cam == null) {
			return null;
		}

		cam.rect = CameraRect;

		// GUI表示を消す.
		cam.cullingMask &= ~(1 << LayerMask.NameToLayer("GUI"));


		// 画面のアスペクト比補正
		Rect rect = cam.rect;

		// 設置物のモデルの描画幅比
		const float KD_BASE_X_Y_RATIO = 1.5f;

		// The viewport is stretched downward only when height/width exceeds 1.5. For 1080x1920,
		// camRatio is 1.778, invAspct is 0.156 and amount is 0.078, so y drops and height grows by
		// 0.078. For a 1920x1080 screen, amount is negative and is clamped to 0.
		float camRatio = (float)Screen.height / Screen.width;
		float invAspct = (1.0f - KD_BASE_X_Y_RATIO/camRatio);
		float amount = invAspct * 0.5f;

		if (amount < 0) amount = 0;
		rect.y -= amount;
		rect.height += amount;
		cam.rect = rect;

		// Uses the adjusted rect.y, so the reported height grows by the stretched amount.
		TansakuScreen_CameraAlg.SetCamSize(Screen.width*1.0f, Screen.height*(1.0f-rect.y));

		// カメラ制御コンポーネント追加.
		camComp = camObj.AddComponent<TansakuScreen_Camera>();
		if (camComp == null) {
			return null;
		}
		
		return camComp;
	}
	
	/* フェードアウト専用カメラ. */
	CameraFader Create_CameraFader(Camera tgtCam)
	{
		CameraFader camFade = null;
		
		camFade = Instantiate(Prefab_Fader) as CameraFader;
		if (camFade == null) {
			return null;
		}
		
		camFade.transform.parent = transform;
		// The fader acts on the screen camera built just before it.
		camFade.TargetCam = tgtCam;
		return camFade;
	}
	
	/* マップ作成. */
	TansakuScreen_MapModel Create_MapModel()
	{
		TansakuScreen_MapModel map = null;
		
		map = Instantiate(Prefab_MapModel) as TansakuScreen_MapModel;
		if (map == null) {
			return null;
		}

		map.transform.parent = transform;
		DisableThumnailLayerLight.DisableRecursively(map.gameObject);
		
		return map;
	}

	/* エネミー作成. */
	TansakuScreen_EnemyChara Create_Enemy()
	{
		GameObject enemyObj = new GameObject("EnemyChara");
		if (enemyObj == null) {
			return null;
		}

		enemyObj.transform.parent = transform;
		TansakuScreen_EnemyChara chara = enemyObj.AddComponent<TansakuScreen_EnemyChara>();

		return chara;
	}

	/* すべて削除.*/
	void DestroyAll() {
		if (m_Fader != null) Destroy(m_Fader.gameObject);
		if (m_Camera != null) Destroy(m_Camera.gameObject);
		if (m_Chara != null) Destroy(m_Chara.gameObject);
		if (m_Enmy != null) Destroy(m_Enmy.gameObject);
		if (m_MapModel != null) Destroy(m_MapModel.gameObject);
	}

	bool m_CreateModelEnd = false;

	IEnumerator CreateModels() {
		// Every exit path below sets this back to true, so ResourceLoad is always released.
		m_CreateModelEnd = false;
		// マップ作成.
		m_MapModel = Create_MapModel();
		if (m_MapModel == null) {
			m_CreateModelEnd = true;
			yield break;
		}

		// The base type selects the fly or ground animation set, the path speed and the height
		// offset.
		eMonsterBaseType baseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(m_MonsterID).BaseType;

		float pathMoveSpd = 0.0f;
		float heightCorrect = 0.0f;
		Vector3[] pathList = MovePath;

		AnimationClip[] camAnimList = null;
		AnimationClip rareCamAnim = null;
		AnimationClip movePathAnim = null;
		AnimationClip rareMovePathAnim = null;

		switch (baseType) {

		case eMonsterBaseType.WV:
		case eMonsterBaseType.BD:
			camAnimList = CameraAnimList_Fly;
			rareCamAnim = RareCameraAnim_Fly;
			movePathAnim = MovePathAnim_Fly;
			rareMovePathAnim = RareMovePathAnim_Fly;
			
			pathMoveSpd = 3.0f;
			heightCorrect = FLYING_MONSTER_OFFSET;
			
			// Cloned so that the offset does not change the shared MovePath array.
			pathList = (Vector3[])pathList.Clone();
			for (int i = 0; i < pathList.Length; i++) {
				Vector3 pos = pathList[i];
				pos.y += heightCorrect;
				pathList[i] = pos;
			}
			
			break;
			
		// DR uses the fly animations and speed, but heightCorrect stays 0, so the path Y values
		// are unchanged.
		case eMonsterBaseType.DR:
			camAnimList = CameraAnimList_Fly;
			rareCamAnim = RareCameraAnim_Fly;
			movePathAnim = MovePathAnim_Fly;
			rareMovePathAnim = RareMovePathAnim_Fly;
			
			pathMoveSpd = 3.0f;
			
			for (int i = 0; i < pathList.Length; i++) {
				Vector3 pos = pathList[i];
				pos.y += heightCorrect;
				pathList[i] = pos;
			}
			
			break;
			
		default:
			camAnimList = CameraAnimList_Ground;
			rareCamAnim = RareCameraAnim_Ground;
			movePathAnim = MovePathAnim_Ground;
			rareMovePathAnim = RareMovePathAnim_Ground;
			
			pathMoveSpd = 1.5f;
			break;
		}


		// ノーマルモチーフ.
		if (
			QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo) == 3
			){
			// Motifs 3 and 0 replace the rare camera with entry 2 or 4 of the normal list and
			// reuse the normal path animation. This needs those list entries to exist.
			rareCamAnim = camAnimList[2];
			rareMovePathAnim = movePathAnim;
		}
		
		// Ember Focus.
		if (
			QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo) == 0
			){
			rareCamAnim = camAnimList[4];
			rareMovePathAnim = movePathAnim;
		}

		// モチーフ作成.
		m_Chara = Create_Chara(m_MonsterID, pathList, movePathAnim, rareMovePathAnim, pathMoveSpd, heightCorrect);
		if (m_Chara == null) {
			DestroyAll();
			m_CreateModelEnd = true;
			yield break;
		}

		// Yields one frame at a time until the character reports that it has been created, then
		// builds the enemy.
		while (!m_Chara.isCreate) {
			yield return 0;
		}
		
		// 敵作成.
		m_Enmy = Create_Enemy();
		if (m_Enmy == null) {
			DestroyAll();
			m_CreateModelEnd = true;
			yield break;
		}

		m_Camera.Initialize(camAnimList, WaitCameraAnimList_Fly, rareCamAnim, m_Chara.transform);
		// The map type here is still its initial value unless LoadNextMapModel has already run.
		m_Camera.SetWaitMode(m_MapType, 0);

		// 戦闘処理.
		m_SeqBattle = new TansakuScreen_SeqBattle();
		if (m_SeqBattle == null) {
			DestroyAll();
			m_CreateModelEnd = true;
			yield break;
		}
		// The battle sequence shares the character, enemy and camera with this manager, and uses
		// the damage-display prefab.
		if (!m_SeqBattle.Initialize(m_Chara, m_Enmy, m_Camera, Prefab_DamageDisp)) {
			DestroyAll();
			m_CreateModelEnd = true;
			yield break;
		}

		m_CreateModelEnd = true;
	}

	/// <summary>
	/// Rare wins when the time zone matches the motif's rare zone and RareFlag is set. Otherwise
	/// Fly is chosen at Noon or Evening for a flying base type with FlyFlag set, and anything else
	/// is Normal. Example: motif 1 at Evening with RareFlag gives Rare. Without RareFlag, a BD
	/// monster with FlyFlag gives Fly. At Night the same BD monster gives Normal.
	/// </summary>
	void CalcMapType(TansakuScreen_MapModel.eTimeZone timeZone) {
		// レア判定.
		bool rareFlag = false;
		// Motif IDs not listed leave rareFlag false.
		switch(QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo)) {
		case 3:	// ノーマルモチーフ
			rareFlag = (timeZone == TansakuScreen_MapModel.eTimeZone.Noon);
			break;
		case 1:	// ブロッサム
		case 2:	// Sweet
			rareFlag = (timeZone == TansakuScreen_MapModel.eTimeZone.Evening);
			break;
		case 0:	// Ember
		case 4:	// Cureege
			rareFlag = (timeZone == TansakuScreen_MapModel.eTimeZone.Night);
			break;
		case 5:	// フェローモチーフ.
			rareFlag = false;
			break;
		}

		if (rareFlag && m_ReqRare) {
			m_MapType = eMapType.Rare;
			return;
		}

		// 昼・夕方飛行系判定.
		bool eveFlyFlag = false;
		switch (timeZone) {
		case TansakuScreen_MapModel.eTimeZone.Noon:
			eveFlyFlag = true;
			break;

		case TansakuScreen_MapModel.eTimeZone.Evening:
			eveFlyFlag = true;
			break;

		case TansakuScreen_MapModel.eTimeZone.Night:
			eveFlyFlag = false;
			break;
		}

		// 飛行系移動体の場合.
		bool mobFlyFlag = false;
		eMonsterBaseType baseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(m_MonsterID).BaseType;
		switch (baseType) {
		case eMonsterBaseType.WV:
		case eMonsterBaseType.BD:
		case eMonsterBaseType.DR:
			mobFlyFlag = true;
			break;
		}


		// All three conditions must hold. A flying monster without FlyFlag gets a Normal map.
		if (eveFlyFlag && mobFlyFlag && m_ReqFly) {
			m_MapType = eMapType.Fly;
			return;
		}

		// それ以外.
		m_MapType = eMapType.Normal;
	}



	// 動作モード.
	private enum eMode {
		Wait,		// 待機(ポジション移動なし).
		Move,		// 移動中.
		Battle,		// 戦闘シーケンス中.
		Dig,		// 掘ってる最中.
		None,
	}

	// 状態列挙.
	private enum eState {
		/// <summary>
		/// Entered from Initialize. The next Update fades out and starts CreateModels.
		/// </summary>
		First,
		ResourceLoad,
		FadeIn,
		Exec,
		FadeOut,
		/// <summary>
		/// The initial state, in which Update does nothing until Initialize runs.
		/// </summary>
		None,
	}
}
