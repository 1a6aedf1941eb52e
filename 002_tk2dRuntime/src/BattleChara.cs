/*
 * Drives one fighter in a two-character battle. Create starts CreateMain, which builds the
 * condition, move and status helpers before its first yield and waits until the model reports it
 * is created. It then attaches player or AI input according to ControlType, starts equipment
 * loading and creates the shadow before setting the created flag. Each turn Exec updates status
 * and, unless the fighter is stopped or not yet created, runs cooldowns, the condition machine,
 * movement and head turning, and releases the opponent's attack stop. SetEnemy must be called
 * before the turn loop, because movement, head turning and the stop check all read the opponent.
 * SetDmg scales incoming damage, lowers HP and switches the condition to defeat or to a hit
 * reaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 戦闘中キャラを管理するクラス
/// </summary>
public class BattleChara : MonoBehaviour
{
	//!< モンスターモデルへの参照
	private BuddyChara m_BuddyChara;
	//!< プレイヤーへの参照
	private Player m_Player;
	//!< モンスターへの参照
	private Monster m_Monster;
	//!< バトルインプットへの参照
	private BattleInput m_Input;
	//!< 操作タイプ（プレイヤー操作か否か。 0:プレイヤー操作 1:AI操作）
	private int m_ControlType;
	//!< コンディション管理クラス（キャラの挙動状態）
	private BattleCharaCond m_Cond;
	//!< ステータス管理クラス
	private BattleCharaStatus m_StatusNow;
	//!< キャラモデルプレハブ
	public GameObject BuddyCharaPrefab;
	//!< 戦闘キャラクターのモデル生成が終了しているか否か
	private bool m_Create;
	//!< 対戦相手キャラクターへの参照
	private BattleChara m_Enemy;
	//!< 移動管理クラス
	private BattleCharaMove m_Move;
	//!< エフェクト管理クラス
	private BattleCharaEffect m_CharaEffect;
	//!< バトル入力プレハブ
	public GameObject BattleInputCharaPrefab;
	//!< 影プレハブ
	public GameObject ShadowPrefab;
	//!< ダメージの数値プレハブ
	public GameObject DamageDispPrefab;
	// 各アニメーション番号の格納先
	private int[] BattleCharaAnim = new int[] { 0, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14, 15 };
	/// <summary>
	/// Animation numbers handed to the model in CreateMain: this list is the one above plus one
	/// more entry and is used for the WV, BD, BOSS_WV and BOSS_BD base types, while the shorter
	/// list serves every other type.
	/// </summary>
	private int[] BattleCharaAnimSky = new int[] { 0, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14, 15, 17 };
	private int m_MonsterType;
	private int m_PlayerType;
	private int m_FgtNo;
	/// <summary>
	/// Multiplier for positive incoming damage in SetDmg; at the default 1.0 damage passes
	/// unchanged until SetDamageUpRate replaces it.
	/// </summary>
	private float m_DmgUpRate = 1.0f;
	public BattleChara()
	{
		// Stays false until CreateMain reaches its end; while it is false, Exec stops after the
		// status update and WinnerExec does nothing.
		m_Create = false;
	}
	/// <summary>
	/// 自分の陣営
	/// </summary>
	public int side{get{int Num=0; if(ControlType!=0){Num=1;} return Num;}}
	/// <summary>
	/// モデルが生成済みかどうか
	/// </summary>
	public bool isCreate
	{
		get{ return m_Create; }
	}
	/// <summary>
	/// モンスターモデルへの参照
	/// </summary>
	/// <returns></returns>
	public Monster GetMonster()
	{
		return m_Monster;
	}
	/// <summary>
	/// プレイヤーモデルへの参照
	/// </summary>
	/// <returns></returns>
	public Player GetPlayer()
	{
		return m_Player;
	}
	/// <summary>
	/// ターン更新処理
	/// </summary>
	public void Exec()
	{
		// 自分のステータスの更新
		m_StatusNow.Exec();
		// 移動処理やアニメーションの処理は最低限行っておくように
		if(m_StatusNow.CheckStop()) 
		{
			// A stopped character still had its status updated above, but it skips cooldowns,
			// condition, movement, head turning and the stop release for this turn.
			return;
		}
		// Before CreateMain finishes, m_Monster, m_Input and the effect manager are still unset,
		// so nothing below may run.
		if(!m_Create) return;

		// The cooldown countdown depends on the condition as it stands before CondExec runs this
		// turn.
		if(m_Cond.CondIsCoolTimeCalc())
		{
			//--------------------------------------------
			// 移動時間
			//--------------------------------------------
			// クールタイムの減少
			m_Input.CoolTimeUpdate();
		}

		//--------------------------------------------
		// 動作コンディション
		//--------------------------------------------
		m_Cond.CondExec();
		
		//--------------------------------------------
		//	コリジョン処理（プレイヤー）
		//--------------------------------------------
		//原則、キャラ入力制御は無効化しておく（スキルに記載した場合のみ移動制御を行う事が出来る）
		
		MoveExec();
		MonsterHeadRot();
		// Runs after CondExec so that the attack check sees the condition chosen this turn.
		CheckEnemyStop();
	}
	//--------------------------------------------------------
	/// <summary>
	/// ターン更新処理（バトル決着後に相手が行動終了したら行う行動）
	/// </summary>
	public void WinnerExec()
	{
		// Unlike Exec, there is no status update, stop check, cooldown or stop release here; only
		// condition, movement and head turning continue.
		if(!m_Create) return;


		//--------------------------------------------
		// 動作コンディション
		//--------------------------------------------
		m_Cond.CondExec();
		
		//--------------------------------------------
		//	コリジョン処理（プレイヤー）
		//--------------------------------------------
		
		MoveExec();
		MonsterHeadRot();
	}

	/// <summary>
	/// 敵モンスターがストップしてるかどうか
	/// </summary>
	private void CheckEnemyStop()
	{
		BattleChara Enemy = GetEnemy();
		// The opponent's EnemyAtk stop is lifted once this character has no HP left, or when it is
		// neither in an attack condition nor under a running cut-in; otherwise the flag stays set.
		if(Enemy.GetStatus().StopFlag(eBattleCharaStopType.EnemyAtk))
		{
			if(GetStatus().HP <= 0)
			{
				Enemy.GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk , false);
			}
			else if(!m_Cond.CondIsAtk() && !BattleCommon.Instance.GetCutIn().isExec)	//攻撃開始モーション中・カットイン中はストップしない
			{
				Enemy.GetStatus().SetStopFgt(eBattleCharaStopType.EnemyAtk , false);
			}
		}
	}

	//--------------------------------------------------------

	private IEnumerator CreateMain( int MonsterType, int PlayerType , bool PlayerIsMale , int ControlType , int EnemyLevel , int MotifID)
	{
		// Everything before the wait loop runs inside StartCoroutine before Create returns, so
		// m_Cond, m_Move, m_StatusNow and m_BuddyChara exist at once, while m_Monster, m_Input and
		// m_CharaEffect appear only after the model finishes.
		m_ControlType = ControlType;
		m_MonsterType = MonsterType;
		m_PlayerType = PlayerType;
		m_Cond = new BattleCharaCond(this);
		
		m_Move = new BattleCharaMove();
		// Radius of the circle that MoveExec places the player on.
		m_Move.Radius = MonsterTbl.Instance.GetBaseData(m_MonsterType).PlayerRadius;

		m_StatusNow = gameObject.AddComponent<BattleCharaStatus>();
		m_StatusNow.Create(this);
		// Create(this) must come before SetData, which receives EnemyLevel and MotifID exactly as
		// they were passed to Create.
		m_StatusNow.SetData(EnemyLevel,MotifID);
		
		//--------------------------------------------
		//	キャラモデル
		//--------------------------------------------
		GameObject BuddyCharaObj = Instantiate(BuddyCharaPrefab , transform.position , transform.rotation) as GameObject;
		// Parenting makes the model follow this object's position, which is set later in
		// CreateMain and again in MoveExec.
		BuddyCharaObj.transform.parent = transform;
		m_BuddyChara = BuddyCharaObj.GetComponent<BuddyChara>();
		// 単一アニメーションの属性だったら
		switch(GetMonsterBaseType())
		{
		// These four base types get the longer animation list; the base type is looked up from
		// m_MonsterType, which was set at the top.
		case (int)eMonsterBaseType.WV:
		case (int)eMonsterBaseType.BD:
		case (int)eMonsterBaseType.BOSS_WV :
		case (int)eMonsterBaseType.BOSS_BD :
			// ストップモーションの入った配列を使う
			m_BuddyChara.Create(MonsterType, PlayerType, PlayerIsMale , null , BattleCharaAnimSky);
			break;
		default:
			// 通常配列を使う
			m_BuddyChara.Create(MonsterType, PlayerType, PlayerIsMale , null , BattleCharaAnim);
			break;
		}
		while(m_BuddyChara.isCreate == false)yield return 0;
		// The loop above yields once per frame, so m_Monster is read only after the model reports
		// isCreate.
		m_Monster = m_BuddyChara.GetMonster();
		
		// Player-side height and shadow scale; the AI branch replaces both with the enemy values.
		float BaseY = MonsterTbl.Instance.GetBaseData(MonsterType).BaseY;
		float ShadowScale = MonsterTbl.Instance.GetBaseData(MonsterType).ShadowScale;

		//--------------------------------------------
		//	キャラコントロール
		//--------------------------------------------
		if(ControlType==0)
		{
			m_Player = m_BuddyChara.GetPlayer();
			
			// Player input lives on a child object instantiated from the prefab, while AI input is
			// a component added to this object.
			GameObject Obj = Instantiate(BattleInputCharaPrefab) as GameObject;
			Obj.transform.parent = transform;
			m_Input = Obj.GetComponent<BattleInputChara>();
			m_Input.Create(this);
		}
		else
		{
			BaseY = MonsterTbl.Instance.GetBaseData(MonsterType).EnemyBaseY;
			ShadowScale = MonsterTbl.Instance.GetBaseData(MonsterType).EnemyShadowScale;
			gameObject.AddComponent<BattleInputAI>();
			m_Input = gameObject.GetComponent<BattleInputAI>();
			m_Input.Create(this);
			// Turns the AI monster half a turn about its local Z axis; charaFrontRot reports this
			// Z angle for side 1.
			m_Monster.transform.Rotate(0.0f , 0.0f , 180.0f);
			
			float EnemyScale = MonsterTbl.Instance.GetBaseData(MonsterType).EnemyScale;
			// Uniform enemy scale, with the effects on the monster scaled by the same factor.
			m_Monster.transform.localScale = new Vector3(EnemyScale , EnemyScale , EnemyScale);
			EffectdAjuster.SetEffectScale(m_Monster.gameObject , EnemyScale);
		}
		// Not awaited, so m_Create can become true while equipment is still loading.
		StartCoroutine(CreateEquips());	// 子コルーチン（装備作成）
		// X and Z are zeroed here; afterward MoveExec moves only the player onto its circle.
		transform.position = Vector3.up * BaseY;
		
		//--------------------------------------------
		//	エフェクト管理クラス
		//--------------------------------------------
		m_CharaEffect = new BattleCharaEffect();
		m_CharaEffect.Init(this);
		
		m_CharaEffect.CreateShadow(ShadowScale);
		
		// Set last, once input and the effect manager exist.
		m_Create = true;
	}
	// 子コルーチン
	// キャラの装備作成
	private IEnumerator CreateEquips()
	{
		// side selects slot 0 for the player and slot 1 for the AI; a null list, as
		// SetEventBattleSettingData stores for bosses, loads nothing.
		int[] Equips = BattleSetting.GetBattleData(side).m_EquipItemID;
		if(Equips==null){ yield break;}
		for(int i=0;i<Equips.Length;++i)
		{
			m_Monster.CreateEquip(Equips[i]);
			// Equipment loads one piece at a time: the next CreateEquip starts only after the
			// monster's load flag clears.
			while(m_Monster.isEquipLoadExec)
			{
				yield return 0;
			}
		}
		yield break;
	}

	/// <summary>
	/// キャラバトル用初期化
	/// </summary>
	public void Create( int MonsterType, int PlayerType , bool PlayerIsMale , int ControlType , int EnemyLevel , int MotifID)
	{
		// Returns before the model is ready; callers check isCreate.
		StartCoroutine(CreateMain(MonsterType, PlayerType , PlayerIsMale , ControlType , EnemyLevel , MotifID));
	}
	public void SetDamageUpRate(float val)
	{
		m_DmgUpRate = val;
	}
	
	//--------------------------------------------------------

	/// <summary>
	/// 対戦相手キャラクターをセット
	/// </summary>
	public void SetEnemy(BattleChara Enemy)
	{
		// Must be set before Exec or WinnerExec, since MoveExec, MonsterHeadRot and CheckEnemyStop
		// read the opponent's transform and status.
		m_Enemy = Enemy;
	}
	/// <summary>
	/// 対戦相手キャラクターの参照（キャッシュ）を取得
	/// </summary>
	/// <returns></returns>
	public BattleChara GetEnemy()
	{
		return m_Enemy;
	}
	/// <summary>
	/// 自分のモデルが相手の方向を向く
	/// </summary>
	/// <param name="target"></param>
	public void TargetLookAt(Transform target)
	{
		transform.LookAt(target);
		// Rotates about local X so that the X euler angle ends at 270 while the yaw from LookAt
		// stays; for example, an X of 10 after LookAt gets a further 260.
		transform.Rotate(270.0f-transform.eulerAngles.x,0,0);
	}
	public BattleCharaMove GetMove()
	{
		return m_Move;
	}
	
	//--------------------------------------------------------
	public int GetMonsterType()
	{
		return m_MonsterType;
	}
	public int GetMonsterGroup()
	{
		return MonsterTbl.Instance.GetData(m_MonsterType).MonsterGroup;
	}
	public int GetMonsterBaseType()
	{
		return MonsterTbl.Instance.GetData(m_MonsterType).BaseType;
	}
	public int GetPlayerType()
	{
		return m_PlayerType;
	}
	public BattleCharaCond GetCond()
	{
		return m_Cond;
	}
	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="AnimNo"></param>
	/// <param name="Loop"></param>
	/// <returns></returns>
	public bool PlayAnim(int AnimNo , bool Loop)
	{
		// Defaults to crossfade on and speed 1.
		return PlayAnim(AnimNo , Loop , true , 1f);
	}
	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="AnimNo"></param>
	/// <param name="Loop"></param>
	/// <returns></returns>
	public bool PlayAnim(int AnimNo , bool Loop , bool CrossFade)
	{
		return PlayAnim(AnimNo , Loop , CrossFade , 1f);
	}
	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="AnimNo"></param>
	/// <param name="Loop"></param>
	/// <returns></returns>
	public bool PlayAnim(int AnimNo , bool Loop , bool CrossFade , float Speed)
	{
		// While continuumCount is above zero and the requested number equals the monster's current
		// animNo, crossfade is forced off for the repeat.
		if((0<GetCond().continuumCount)&&(AnimNo == m_BuddyChara.GetMonster().animNo)){CrossFade=false;}
		m_BuddyChara.PlayAnim(AnimNo , Loop , CrossFade , Speed);
		// Always reports true; nothing here checks whether the model played the animation.
		return true;
	}
	/// <summary>
	/// 移動・回転止めて、モンスターの回転を正面にしちゃったりなど
	/// </summary>
	/// <returns></returns>
	public bool ClearRotIsPC()
	{
		// Zeroes all move values and the Z rotation speed on both sides.
		m_Move.SetMove(0f , 0f , 0f , 0f);
		m_Move.SetMoveRotZ(0f);
		if(m_ControlType==0)
		{
			// Only the player's monster is squared to its front, by zeroing local Z; X and Y are
			// kept.
			m_Monster.transform.localEulerAngles = new Vector3(m_Monster.transform.localEulerAngles.x , m_Monster.transform.localEulerAngles.y , 0f);
		}
		return true;
	}
	/// <summary>
	/// モーション終了
	/// </summary>
	/// <returns></returns>
	public bool AnimEnd()
	{
		// Gives the same result as IsAnimEnd: true once the monster reports that no animation is
		// playing.
		return !m_Monster.IsAnimPlaying();
	}
	/// <summary>
	/// モーション終了フラグ
	/// </summary>
	/// <returns></returns>
	public bool IsAnimEnd()
	{
		return !m_Monster.IsAnimPlaying();
	}
	/// <summary>
	/// 入力受付
	/// </summary>
	/// <param name="CheckButton"></param>
	public void InputExec(bool CheckButton)
	{
		// m_Input is set only after CreateMain passes the model wait, so earlier calls are
		// ignored.
		if(m_Input == null)
		{
			return;
		}
		m_Input.InputUpdate(CheckButton);
	}
	//--------------------------------------------------------

	
	/// <summary>
	/// 移動処理
	/// </summary>
	private void MoveExec()
	{
		//-----------------------
		// Calc 移動
		//-----------------------
		m_Move.MoveExec();

		// Rotation per turn is scaled by the elapsed frame count, so a turn covering two frames
		// turns twice as far.
		m_Monster.transform.Rotate(m_Move.RotD * m_Move.GetDir(true) * GameDefine.ElapsedFrame);
		
		// Only the player is repositioned. It sits on a circle of radius Radius at angle -Move
		// degrees, with 0.017453292 converting degrees to radians: Radius 10 and Move 90 give x =
		// -10, z = 0, and Move 0 gives x = 0, z = 10. It then faces the enemy.
		if(m_ControlType==0)
		{
			//-----------------------
			// Position
			//-----------------------
			transform.position = new Vector3(
				m_Move.Radius*Mathf.Sin(0.017453292f*-m_Move.Move),
				transform.position.y,
				m_Move.Radius*Mathf.Cos(0.017453292f*-m_Move.Move)
			);
			//-----------------------
			// Direction
			//-----------------------
			TargetLookAt(m_Enemy.transform);
		}
	}

	/// <summary>
	/// プレイヤーの首をターゲット方向に向かせる
	/// </summary>
	public void PlayerLockAtEnemy()
	{
		if(m_ControlType==0)
		{
			// The player's head follows the monster's local Z angle only while the condition
			// allows it; otherwise the head is reset.
			if(m_Cond.CondIsHeadRot())
			{
				m_Player.SetHeadRot(m_Monster.transform.localEulerAngles.z);
			}
			else
			{
				m_Player.ClearHeadRot();
			}
		}
	}
	/// <summary>
	/// モンスターの顔を向かせる
	/// </summary>
	public void MonsterHeadRot()
	{
		if(m_ControlType==0)
		{
			return;
		}

		// The AI monster turns its head only in condition 0; any other condition recentres the
		// head.
		if(m_Cond.Cond==0)
		{
			Vector3 Euler = m_Monster.transform.rotation.eulerAngles;
			float PreY = BattleCommonFunc.AdjustRot(m_Monster.transform.eulerAngles.y);
			// LookAt is used only to measure the yaw toward the enemy; the rotation saved above is
			// restored two lines down, so the body does not turn.
			m_Monster.transform.LookAt(m_Enemy.transform);
			float NewY = BattleCommonFunc.AdjustRot(m_Monster.transform.eulerAngles.y);
			m_Monster.transform.rotation = Quaternion.Euler(Euler);

			float AngleDiff = BattleCommonFunc.GetAngleDiff(PreY,NewY);
			// The head takes the negated yaw difference between the current facing and the facing
			// toward the enemy.
			m_Monster.SetHeadRot(-AngleDiff);
		}
		else
		{
			m_Monster.SetHeadRot(0.0f);
		}
	}
	/// <summary>
	/// 現在のスキルデータを返す
	/// </summary>
	/// <returns></returns>
	public SSkillData GetNowAtkData()
	{
		return m_Cond.nowAtkData;
	}
	/// <summary>
	/// ステータス管理クラスの参照を返す
	/// </summary>
	/// <returns></returns>
	public BattleCharaStatus GetStatus()
	{
		return m_StatusNow;
	}
	
	/// <summary>
	/// ダメージを受けた時の処理
	/// </summary>
	/// <param name="DmgData"></param>
	public void SetDmg(SDmgData DmgData , SkillEffectCalcData SkillEffectData)
	{
		// ダメージが0を超えているならダメージ
		if(0<DmgData.Dmg)
		{
			// 倍率適用
			long TempDmg = DmgData.Dmg;
			// Scaled in float and held in long so that large products can be clamped: 1000 at rate
			// 1.5 gives 1500, and 800000000 at rate 2 gives 1.6e9, which is clamped to 999999999
			// below.
			TempDmg = (long)((float)TempDmg * m_DmgUpRate);
			if(999999999 <= TempDmg)
			{
				DmgData.Dmg=999999999;
			}
			else
			if(TempDmg <= 0)
			{
				// Reached when scaling truncates to zero, for example damage 1 at rate 0.5.
				DmgData.Dmg=0;
			}
			else
			{
				DmgData.Dmg=(int)TempDmg;
			}
			
			// HP is reduced by the clamped value, which is also the value the damage display
			// shows.
			m_StatusNow.AddHP(-DmgData.Dmg);
			// ダメージ表示だけは行う
			m_CharaEffect.CreateDmgDisp(DmgData , DmgData.DmgOfTime);
			// 0を下回ったら死亡する(負定数値を扱ってるのでHP項目終了後に行う)
		}

		// The critical sound plays even when no positive damage was applied.
		if(DmgData.Critical)
		{
			BattleCommon.Instance.PlaySE(eBattleSE.PlayerCrit);
		}

		//----------------------------------------------
		// 倒されていたらそのまま殺して
		//----------------------------------------------
		if(m_StatusNow.HP <= 0)
		{
			// Checked even when the damage was zero, so a character already at or below 0 HP also
			// takes this path.
			BattleCommon.Instance.PlayVoice(GetMonsterBaseType() ,ePlayVoiceType.Last);
			ClearRotIsPC();
			CondStepCommon.CreateHitEffect(SkillEffectData);
			m_StatusNow.ClearStateTimer();
			// Condition 9 is the one entered here for a defeated character; the return skips the
			// hit reaction below.
			m_Cond.ChangeCond(9);
			return;
		}
		//----------------------------------------------
		// 連続ヒット中じゃなく、ダメージ時ボイスではない
		//----------------------------------------------
		if((0<=DmgData.DmgCond)&&(!DmgData.DmgOfTime))
		{
			// 被スキルボイス
			BattleCommon.Instance.PlayVoice(GetMonsterBaseType() ,ePlayVoiceType.Damage);

			// 案外・・・硬直を解除しないと、ダウンで書き換えると１テンポ動いてしまうのか。
			if(!GetCond().CondIsAtk())
			{
				// Reached only for a DmgCond of 0 or more that is not damage over time. Outside an
				// attack, the hit reaction replaces the condition and ends any continuation;
				// during an attack, only the hit effect is shown and the attack goes on.
				m_Cond.isContinuum=false;
				m_Cond.ChangeCond(DmgData.DmgCond,SkillEffectData);
			}
			else
			{
				CondStepCommon.CreateHitEffect(SkillEffectData);
			}
		}		
	}
	/// <summary>
	/// サキュバスの状態異常をかけるチェック
	/// </summary>
	/// <param name="DmgData"></param>
	private bool CheckSplDmgEffect(SDmgData DmgData)
	{
		return false;
	}
	
	public int FgtNo
	{
		get{return m_FgtNo;}
		set{m_FgtNo=value;}
	}
	public int ControlType{get{return m_ControlType;}}
	public BattleInput GetBattleInput()
	{
		return m_Input;
	}

	public BattleCharaEffect EffectMgr
	{
		get{ return m_CharaEffect; }
	}
	public float charaFrontRot
	{
		get
		{
			if(side == 0)
			{
				// The player's front is its angle on the movement circle; the AI's front is the Z
				// angle of its monster.
				return m_Move.Move;
			}
			return m_BuddyChara.GetMonster().transform.localRotation.eulerAngles.z;
		}
	}
}
