/*
 * Positions a Unity camera for an exploration screen in one of five modes: per-frame algorithms
 * from TansakuScreen_CameraAlg (orbit a target, follow at a fixed angle, hold a fixed pose, look
 * at a fixed point), or an Animation mode where clips on this object move the transform and Update
 * does nothing. Awake fetches the Animation and Camera. Initialize then registers clips, picks
 * distances from the main monster's base type and arms the orbit and follow algorithms. Update
 * only runs once Initialize has succeeded. Each Set*Mode method stops any playing clip, configures
 * one algorithm and switches m_Mode. A shake from SetShake is added on top each frame.
 */
using UnityEngine;

///// <summary>
///// カメラ.
///// </summary>
public class TansakuScreen_Camera : MonoBehaviour {

// 定数
public const float CAM_FOV_BIAS_YABAGE = 0.8f;
const float CAM_LEN_NORMAL = 5.0f;	// 通常カメラの長さ.
const float CAM_LEN_LARGE = 6.0f;	// 大型カメラの長さ.
const float CAM_LEN_BATTLE_NORMAL = 5.0f;		// バトルカメラの長さ(通常サイズ)
const float CAM_LEN_BATTLE_BF = 6.0f;			// バトルカメラの長さ(BF)
const float CAM_LEN_BATTLE_BD = 6.5f;			// バトルカメラの長さ(BD)
const float CAM_LEN_BATTLE_DR = 6.5f;			// バトルカメラの長さ(DR)

	/// <summary>
	/// モード.
	/// </summary>
	enum eMode : int 
	{
		Wait = 0,		// 待機.
		Forrow,			// 追跡.
		Animation,		// アニメーション.
		Stare,			// 固定視点.
		StareTgt,		// 固定視点.
	};

	eMode m_Mode;					// モード.
	AnimationClip[] m_AnimList;
	bool	m_Initialize;			// 初期化フラグ.
	int m_IdxPrev;					// アニメーション番号(前回).
	Animation m_Anim;				// アニメーション.
	Camera m_Camera;				// 自身のカメラへの参照.
	float	m_CntShake;				// シェイク用カウンタ.
	BloomAndLensFlares m_ImageEffect;	// image effect.
	/// <summary>
	/// Clip index per flying map: the row is the quest's motif ID and the column is the time zone
	/// cast to int; SetRunMode treats -1 or any index past the clip list as clip 0.
	/// </summary>
	int[,] FlyMapCameraTable = new int[,] {
		{4, 2, -1},	// 0:飛行マップ-0 奥岳		は４、朝昼限定だと２、夜は限定なし番
		{4, 2, -1},	// 1:飛行マップ-1 ドラコラ台地は４、朝昼限定だと２、夜は限定なし番
		{4, 2, -1},	// 2:飛行マップ-2 レネギス湖	は４、朝昼限定だと２、夜は限定なし番
		{4, 2, -1},	// 3:飛行マップ-3 ヴァルミ海	は４、朝昼限定だと２、夜は限定なし番
		{2, 2, -1},	// 4:飛行マップ-4 グレンゴブル山は２番、朝昼夜関係なし
		{4, 2, -1} 	// 5:飛行マップ-5 ナルメティア	は４、朝昼限定だと２、夜は限定なし番
	};

	/// <summary>
	/// Orbit and follow distance handed to the wait and follow algorithms; Initialize replaces it
	/// before they are armed.
	/// </summary>
	float m_Len = CAM_LEN_NORMAL;	// 現在のカメラの長さ.
	/// <summary>
	/// Multiplies m_BattleRelateXZ in SetBattleMode; stays 1.0 if the base type matches no case in
	/// Initialize.
	/// </summary>
	float m_LenBattle = 1.0f;		// 戦闘中のカメラの長さ.
	Vector2 m_BattleRelateXZ = new Vector2(-0.7f, -0.7f);	// 戦闘カメラ視点位置の相対座標(X.Z).
	Vector3 m_BattlePos = new Vector3(-0.38f, 13.0f, -33.8f);	// 戦闘中のカメラ位置(静止).
	Vector3 m_BattleRot = new Vector3(0.0f, 36.1f, 0.0f);		// 戦闘中のカメラ視点(静止).
	Vector3 m_RarePos = new Vector3(-25.3f, 12.34f, 18.0f);	// レアポイントカメラの位置.
	Vector3 m_RareRot = new Vector3(350.0f, 90.0f, 0.0f);	// レアポイントカメラの視線角度.
	float m_FovNormal = 65.0f;					// カメラの視野角度.
	float m_FovRare = 50.0f;					// カメラの視野角度.(レア.)
	float m_FovBattle = 50.0f;				// カメラの視野角度.(固定視点.)
	float m_FovBattleAtk = 65.0f;				// カメラの視野角度.(攻撃カメラ.)

	// アルゴリズム.
	TansakuScreen_CameraAlg.Wait_Nrm		m_CamAlg_WaitNrm;
	TansakuScreen_CameraAlg.Forrow			m_CamAlg_Forrow;
	TansakuScreen_CameraAlg.Stare			m_CamAlg_Stare;
	TansakuScreen_CameraAlg.StareTgt		m_CamAlg_StareTgt;

	/// <summary>
	/// 初期化.
	/// </summary>
	public bool Initialize(AnimationClip[] animList, AnimationClip[] flyWaitAnim, AnimationClip rareAnim, Transform tgtTrans)
	{
		// Each failed check returns false before m_Initialize is set, so Update keeps doing
		// nothing.
		if (null == animList)
		{
			return false;
		}
		if (animList.Length <= 0)
		{
			return false;
		}
		if (null == tgtTrans)
		{
			return false;
		}
		m_AnimList = animList;
		// Clips are registered under their index as a string ("0", "1", ...), the names SetRunMode
		// later plays; m_Anim must already have been set by Awake.
		for (int i = 0; i < m_AnimList.Length; ++i)
		{
			m_Anim.AddClip(m_AnimList[i], i.ToString());
		}
		for (int i = 0; i < flyWaitAnim.Length; ++i)
		{
			// Fly wait clips loop, so they keep playing until another mode stops them.
			flyWaitAnim[i].wrapMode = WrapMode.Loop;
			m_Anim.AddClip(flyWaitAnim[i], "fly_wait" + i);
		}
		m_Anim.AddClip(rareAnim, "rare");
		m_Initialize = true;

		// Distances depend on the main owned monster's base type; a type with no case keeps m_Len
		// at 5.0 and m_LenBattle at 1.0.
		MonsterInfo		info = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
		int	monsterID = info.type;
		eMonsterBaseType baseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(monsterID).BaseType;
		switch (baseType)
		{
		case eMonsterBaseType.WO:
		case eMonsterBaseType.HR:
			m_Len = CAM_LEN_NORMAL;
			m_LenBattle = CAM_LEN_BATTLE_NORMAL;
			break;
		case eMonsterBaseType.BD:
			m_Len = CAM_LEN_NORMAL;
			m_LenBattle = CAM_LEN_BATTLE_BD;
			break;
		case eMonsterBaseType.BF:
			m_Len = CAM_LEN_LARGE;
			m_LenBattle = CAM_LEN_BATTLE_BF;
			break;
		case eMonsterBaseType.WV:
		case eMonsterBaseType.DR:
			m_Len = CAM_LEN_LARGE;
			m_LenBattle = CAM_LEN_BATTLE_DR;
			break;
		}


		// アルゴリズムの初期化.
		m_CamAlg_WaitNrm = new TansakuScreen_CameraAlg.Wait_Nrm();	// 待機(徘徊).
		if (null != m_CamAlg_WaitNrm)
		{
			// m_Len must be final by now because Init copies it into the algorithm.
			m_CamAlg_WaitNrm.Init(tgtTrans, m_FovNormal, m_Len);
		}
		m_CamAlg_Forrow = new TansakuScreen_CameraAlg.Forrow();	// 歩行.
		if (null != m_CamAlg_Forrow)
		{
			m_CamAlg_Forrow.Init(tgtTrans, m_FovNormal, m_Len);
		}
		// Stare and StareTgt get their pose later from the Set*Mode methods, not here.
		m_CamAlg_Stare = new TansakuScreen_CameraAlg.Stare();	// 固定視点.
		m_CamAlg_StareTgt = new TansakuScreen_CameraAlg.StareTgt();	// 固定視点.

		return true;
	}

	/// <summary>
	/// 待機モードの設定.
	/// </summary>
	public void SetWaitMode(TansakuScreenManage.eMapType mapType, int motionIndex)
	{
		m_Anim.Stop();

		// Any other map type only stops the clip and leaves the mode as it was.
		switch (mapType)
		{
		case TansakuScreenManage.eMapType.Normal:
			if (null != m_CamAlg_WaitNrm)
			{
				// Re-rolls the orbit's random start angles and turning direction.
				m_CamAlg_WaitNrm.Init();
			}
			m_Mode = eMode.Wait;
			break;
		case TansakuScreenManage.eMapType.Fly:
			// Plays the looping clip registered as "fly_wait" plus motionIndex; in Animation mode
			// the clip alone drives the transform.
			m_Anim.Play("fly_wait" + motionIndex);
			m_Mode = eMode.Animation;
			break;
		case TansakuScreenManage.eMapType.Rare:
			if (null != m_CamAlg_Stare)
			{
				m_CamAlg_Stare.Init(m_RarePos, m_RareRot, m_FovRare);
			}
			m_Mode = eMode.Stare;
			break;
		}
		
	}
	/// <summary>
	/// Also stores the pose, so a later SetWaitMode with the Rare map type returns to it, though
	/// with m_FovRare rather than in_Fov.
	/// </summary>
	public void SetRareWaitMode(Vector3 in_Pos, Vector3 in_Rot, float in_Fov)
	{
		m_Anim.Stop();
		if (null != m_CamAlg_Stare)
		{
			m_CamAlg_Stare.Init(in_Pos, in_Rot, in_Fov);
		}
		m_RarePos = in_Pos;
		m_RareRot = in_Rot;
		m_Mode = eMode.Stare;
	}

	/// <summary>
	/// 歩行モードの設定.
	/// </summary>
	public void SetWalkMode()
	{
		m_Anim.Stop();
		if (null != m_CamAlg_Forrow)
		{
			m_CamAlg_Forrow.Init();
		}
		m_Mode = eMode.Forrow;
	}

	/// <summary>
	/// 走行モードの設定.
	/// </summary>
	public void SetRunMode(TansakuScreenManage.eMapType mapType, TansakuScreen_MapModel.eTimeZone timeZone)
	{
		m_Anim.Stop();

		// Fov 初期化.
		if (null == m_Camera)
		{
			return;
		}
		// Set directly without CalcFOV, since Animation mode runs no algorithm to correct it; with
		// no Camera the method returns and the old mode stays.
		m_Camera.fieldOfView = m_FovNormal;

		// カメラプランが取れないとき.
		if (null == m_Anim)
		{
			return;
		}

		if (mapType == TansakuScreenManage.eMapType.Rare)
		{
			m_Anim.Play("rare");
			m_Mode = eMode.Animation;
			return;
		}

		// 飛行マップだったら.
		if (mapType == TansakuScreenManage.eMapType.Fly)
		{
			// Example: a motif ID of 4 gives 2 in every column, so clip "2" plays; a -1 entry
			// falls back to clip 0.
			int index = FlyMapCameraTable[QuestDataTbl.Instance.GetMotifID(QuestMapManage.QuestNo), (int)timeZone];
			if (index >= m_AnimList.Length || index < 0 )
			{
				index = 0;
			}

			if (null != m_AnimList[index])
			{
				m_Anim.Play(index.ToString());
				m_IdxPrev = index;
			}
			m_Mode = eMode.Animation;
			return;
		}

		// Random.Range with ints excludes the upper bound, so idx is 0 to Length-1.
		int idx = Random.Range(0, m_AnimList.Length);

		// 前回と同じモーションを指定しないようにする.
		if (idx == m_IdxPrev)
		{
			// Stepping forward and wrapping avoids a repeat: with 5 clips and m_IdxPrev 4, idx 4
			// becomes 5 and then 0. With a single clip the same one plays again.
			idx++;
		}
		if (idx >= m_AnimList.Length || idx < 0)
		{
			idx = 0;
		}

		// m_IdxPrev changes only when a clip is actually played.
		if (null != m_AnimList[idx])
		{
			m_Anim.Play(idx.ToString());
			m_IdxPrev = idx;
		}
		m_Mode = eMode.Animation;
	}

	///<summary>
	/// Bloom and Lens Flaresフラグを使用する.
	///</summary>
	public void SetFlag_BloomAndLensFlare(bool flag)
	{
		if (null != m_ImageEffect)
		{
			m_ImageEffect.enabled = flag; // 倒した時にぼやけるのを防止
		}
	}

	/// <summary>
	/// Places a fixed battle camera beside the player at a base-type-dependent offset, at height
	/// 13, with the stored rotation.
	/// </summary>
	public void SetBattleMode(Vector3 playerPos)
	{
		m_Anim.Stop();
		// The Vector2 converts to (x, y, 0), so relatePos.y serves as the Z offset. Example:
		// m_LenBattle 6.5 gives (-4.55, -4.55); a player at (10, 0, 20) puts the camera at (5.45,
		// 13, 15.45).
		Vector3 relatePos = m_BattleRelateXZ * m_LenBattle;
		m_BattlePos.x = playerPos.x + relatePos.x;
		m_BattlePos.y = 13.0f;
		m_BattlePos.z = playerPos.z + relatePos.y;
		if (null != m_CamAlg_Stare)
		{
			m_CamAlg_Stare.Init(m_BattlePos, m_BattleRot, m_FovBattle);
		}
		m_Mode = eMode.Stare;
	}

	/// <summary>
	/// Attack and damage views differ only in FOV: 65 here, 50 in SetBattleDmgMode.
	/// </summary>
	public void SetBattleAtkMode(Vector3 camPos, Vector3 tgtPos)
	{
		m_Anim.Stop();
		if (null != m_CamAlg_StareTgt)
		{
			m_CamAlg_StareTgt.Init(camPos, tgtPos, m_FovBattleAtk);
		}
		m_Mode = eMode.StareTgt;
	}

	public void SetBattleDmgMode(Vector3 camPos, Vector3 tgtPos)
	{
		m_Anim.Stop();
		if (null != m_CamAlg_StareTgt)
		{
			m_CamAlg_StareTgt.Init(camPos, tgtPos, m_FovBattle);
		}
		m_Mode = eMode.StareTgt;
	}

	/// <summary>
	/// シェイクをセットする.
	/// </summary>
	public void SetShake()
	{
		// Seconds of shake; Exec_Shake counts it down by frame time.
		m_CntShake = 0.2f;
	}

	//------------ MonoBehaviour関数.------------//
	void Awake()
	{
		// Adds an Animation if absent, so Initialize and the Set*Mode calls always have one.
		m_Anim = GetComponent<Animation>();
		if (null == m_Anim)
		{
			m_Anim = gameObject.AddComponent<Animation>();
		}

		// May be null; the algorithms then return without moving anything.
		m_Camera = GetComponent<Camera>();
	}

	void Update()
	{
		if (!m_Initialize)
		{
			return;
		}

		switch (m_Mode)
		{
// 待機.
		case eMode.Wait:
			if (null != m_CamAlg_WaitNrm)
			{
				m_CamAlg_WaitNrm.Exec(m_Camera);
			}
			break;
// 歩行.
		case eMode.Forrow:
			if (null != m_CamAlg_Forrow)
			{
				m_CamAlg_Forrow.Exec(m_Camera);
			}
			break;
// アニメーション再生中.
		case eMode.Animation:
			// The clip started by SetWaitMode or SetRunMode moves the camera; nothing is done
			// here.
			break;
//固定視点.
		case eMode.Stare:
			if (null != m_CamAlg_Stare)
			{
				m_CamAlg_Stare.Exec(m_Camera);
			}
			break;
//固定視点.
		case eMode.StareTgt:
			if (null != m_CamAlg_StareTgt)
			{
				m_CamAlg_StareTgt.Exec(m_Camera);
			}
			break;
		default:
			break;
		}

		// Runs after the mode algorithm so the jitter lands on this frame's computed position.
		Exec_Shake();
	}

	/// <summary>
	/// シェイク制御.
	/// </summary>
	void Exec_Shake()
	{
		if (m_CntShake > 0.0f)
		{
			m_CntShake -= Time.deltaTime;
			Vector3 pos = transform.position;
			// Each frame adds a random offset of up to 0.15 units; at 60 fps the 0.2 s counter
			// lasts about 12 frames. The algorithm modes rewrite the position every frame, so
			// there the offsets do not build up.
			pos += Random.insideUnitSphere * 0.15f;
			transform.position = pos;
		}
	}

	/// <summary>
	/// カメラのFOV を変更する.
	/// </summary>
	void ChangeCamFov(float fov)
	{
		// Sets the FOV as given, without the CalcFOV aspect correction.
		if (null == m_Camera)
		{
			return;
		}
		m_Camera.fieldOfView = fov;
	}
}
