/*
 * Builds and drives a monster model for the exploration screen. Initialize registers normal and
 * rare path clips on this object's Animation, adds a TansakuScreen_MovePath, spawns the BuddyChara
 * prefab as a child and asks it to build the monster. The InitializeMain coroutine then waits for
 * that build, finds a head node, plays the wait motion, fits the shadow and starts loading
 * equipment before isCreate turns true. The Set* methods pair a motion ID on the model with path
 * clips or MovePath calls. Update watches a falling head to ground the death motion.
 */
using UnityEngine;
using System.Collections;

public class TansakuScreen_Chara : MonoBehaviour {

	/// <summary>
	/// Added to the battle wait height when a height correction is set.
	/// </summary>
	private const float POS_Y_CORRECT = 3.5f;
	public GameObject m_Shadow;			// 影.

	# region クラス宣言.
	BuddyChara m_BuddyChara;			// モンスター.
	TansakuScreen_MovePath m_PathMove;	// パス移動.
	Transform m_TrnsCloseCam;		// 至近距離カメラ視点位置.
	#endregion
	float m_HeightCorrect = 0.0f;		// 高さ補正.
	public bool isCreate{get{ return m_Create; } }

	int m_MonsterID = -1;					// モンスターID.
	eMonsterBaseType m_MonsterBaseType;		// モンスタータイプ.
	Animation m_Anim;						// アニメーションコンポーネント.
	Transform m_TransNode;					// 頭部.
	bool m_Dead = false;					// 死亡フラグ.
	bool m_Create;							// 作成フラグ.
	Quaternion m_NormalRot = Quaternion.identity;			// 通常の向き.
	Quaternion m_RareRot = Quaternion.identity;				// レアの向き.

	/// <summary>
	/// Extra height in the fly-map wait for these base types; others get 0.
	/// </summary>
	static float	FLY_WAIT_OFFSET_BD		= 16.5f;		// BDの高さ調整.
	static float	FLY_WAIT_OFFSET_WV		= 16.5f;		// WVの高さ調整.
	static float	FLY_WAIT_OFFSET_DR		= 14.5f;		// DRの高さ調整.

	/// <summary>
	/// 基本タイプを取得.
	/// </summary>
	public eMonsterBaseType GetBaseType()
	{
		return m_MonsterBaseType;
	}

	/// <summary>
	///	近距離カメラ視点位置オブジェクトを取得 .
	/// ついでに見つからなかったら追加しておく.
	/// </summary>
	public Transform Trans_CloseCamera{
		// Looked up on first access and cached; a null result is retried on the next access.
		get{
			if( null == m_TrnsCloseCam){
				m_TrnsCloseCam = TansakuUtil.GetTrans_CloseCamTgt( gameObject, m_MonsterID);
			}
			return m_TrnsCloseCam;
		}
	}

	/// <summary>アニメーション割り振りリスト/// </summary>
	private static int[] AnimList = {
		1, 		//	待機
		11,		//	攻撃
		16,		//	回避
		2,		//	歩き
		3,		//	走り
		13,		//	死亡
		12,		//	ダメージ
		5,		//	ｶｰﾙ
		0,		//	あくび右
		8,		//	威嚇
		18		//  掘り
	};

	/// <summary>アニメーション割り振りリスト飛び版/// </summary>
	private static int[] AnimListFly = {
		1, 		//	待機
		11,		//	攻撃
		16,		//	回避
		2,		//	歩き
		3,		//	走り
		13,		//	死亡
		12,		//	ダメージ
		5,		//	ｶｰﾙ
		0,		//	あくび右
		8,		//	威嚇
		17,		//	飛び待機.
		18		//  掘り
	};

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public bool Initialize(BuddyChara BuddyCharaPrefab,int monsterID,float heightCorrect,Vector3[] pathTbl,float speed,AnimationClip pathAnimClip,AnimationClip rarePathAnimClip)
	{
		// Clips on this Animation move the whole object along the run path; the model's own
		// motions go through BuddyChara.
		gameObject.AddComponent<Animation>();
		m_Anim = GetComponent<Animation>();
		if( m_Anim == null)
		{
			return false;
		}

		int idx = 0;
		// Registered as "0" (normal path) and "1" (rare path), the names SetRun plays.
		m_Anim.AddClip(pathAnimClip,idx.ToString());
		idx = 1;
		m_Anim.AddClip(rarePathAnimClip,idx.ToString());

		m_PathMove = gameObject.AddComponent<TansakuScreen_MovePath>();
		if (null == m_PathMove)
		{
			return false;
		}
		// Any failure returns false before InitializeMain starts, so isCreate stays false.
		if (!m_PathMove.Initialize(pathTbl,speed))
		{
			return false;
		}

		// Model rotation is this object's rotation times a 270° turn about X. It becomes
		// m_NormalRot and also m_RareRot, unless the rare clip's name starts with
		// "WV@sky_move_rare", which uses identity instead.
		Quaternion adjust = Quaternion.Euler(270,0,0);
		adjust = this.transform.rotation * adjust;
		m_NormalRot = adjust;
		if (rarePathAnimClip.ToString().StartsWith("WV@sky_move_rare") == true)
		{
			m_RareRot = Quaternion.Euler(0, 0, 0);
		}
		else
		{
			m_RareRot = adjust;
		}

		m_BuddyChara = Instantiate(BuddyCharaPrefab,this.transform.position,adjust) as BuddyChara;

		if( null == m_BuddyChara)
		{
			return false;
		}
		// Parented so the path clips and MovePath on this object carry the model.
		m_BuddyChara.transform.parent = transform;
		m_HeightCorrect = heightCorrect;
		m_MonsterID = monsterID;
		m_MonsterBaseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(m_MonsterID).BaseType;
		m_Dead = false;
		m_TransNode = null;

		// BF and BD get the list that includes motion 17, which Update plays when they die.
		if (m_MonsterBaseType == eMonsterBaseType.BF || m_MonsterBaseType == eMonsterBaseType.BD)
		{
			m_BuddyChara.Create(monsterID,0,UserStatus.systemInfo.isMale,null,AnimListFly);
		}
		else
		{
			m_BuddyChara.Create(monsterID,0,UserStatus.systemInfo.isMale,null,AnimList);
		}
		StartCoroutine(InitializeMain());
		return true;
	}

	IEnumerator InitializeMain()
	{
		// Polls once per frame until BuddyChara reports its creation is done.
		while( ! m_BuddyChara.isCreate)
		{
			yield return 0;
		}

		if( m_MonsterBaseType == eMonsterBaseType.BF || m_MonsterBaseType == eMonsterBaseType.BD)
		{
			// Head node is searched by exact name, trailing space included; other base types keep
			// m_TransNode null, so Update's death check returns early for them.
			string node_name = "T ";
			if (m_MonsterBaseType == eMonsterBaseType.BD)
			{
				node_name = "AM_atama";
			}
			GameObject temp = CommonFunc.SearchChild(m_BuddyChara.gameObject, node_name);
			if (temp != null)
			{
				m_TransNode = temp.transform;
			}
		}

		// 待機.
		m_BuddyChara.PlayAnim(0,true);

		if( m_Shadow == null)
		{
			m_Shadow = CommonFunc.SearchChild( gameObject, "Blob Shadow Projector");
		}
		if( m_Shadow != null)
		{
			Projector proj = m_Shadow.GetComponent<Projector>();
			if( proj != null)
			{
				float ShadowScale = MonsterTbl.Instance.GetBaseData(m_MonsterID).ShadowScale;
				// Scaled once here by the table's ShadowScale for this monster.
				proj.orthographicSize *= ShadowScale;
			}
			GameObject	node = CommonFunc.SearchChild(m_BuddyChara.gameObject, "T ");
			if (node != null)
			{
				// Reparented under the model's "T " node so the shadow moves with it.
				m_Shadow.gameObject.transform.parent = node.transform;
			}
		}

		// Loading starts before m_Create is set, so isCreate can be true while equipment is still
		// loading.
		StartCoroutine(CreateEquips());

		m_Create = true;
	}

	/// <summary>
	/// 待機をセットする.
	/// </summary>
	public bool SetWait(TansakuScreenManage.eMapType mapType)
	{
		float posCorrect = 0.0f;

		m_Anim.Stop();
		if (null != m_BuddyChara)
		{
			if (mapType == TansakuScreenManage.eMapType.Fly)
			{
				// Fly map: motion 1 plus a per-type height offset; types other than BD, WV and DR
				// get none.
				m_BuddyChara.PlayAnim(1, true);
				switch( m_MonsterBaseType)
				{
				case eMonsterBaseType.BD:
					posCorrect = FLY_WAIT_OFFSET_BD;
					break;
				case eMonsterBaseType.WV:
					posCorrect = FLY_WAIT_OFFSET_WV;
					break;
				case eMonsterBaseType.DR:
					posCorrect = FLY_WAIT_OFFSET_DR;
					break;
				}
			}
			else if (mapType == TansakuScreenManage.eMapType.Rare)
			{
				m_BuddyChara.PlayAnim(1, true);
				posCorrect = m_HeightCorrect;
			}
			else
			{
				// 水増し用.
				Random.seed = (int)Time.time;
				// The seed set above is whole seconds of play time, so calls within the same
				// second draw the same value. Above 0.66 plays motion 1 with the height
				// correction, above 0.33 motion 2, otherwise motion 3.
				float rnd = UnityEngine.Random.value;
				if (rnd > 0.66f)
				{
					m_BuddyChara.PlayAnim(1, true);
					posCorrect = m_HeightCorrect;
				}
				else if(rnd > 0.33f)
				{
					m_BuddyChara.PlayAnim(2, true);
				}
				else
				{
					m_BuddyChara.PlayAnim(3, true);
				}
			}
		}

		m_Anim.Stop();
		// Returns false only after the motion has already started.
		if (null == m_PathMove)
		{
			return false;
		}

		// posCorrect stays 0 for fly types without an offset and for normal-map motions 2 and 3.
		m_PathMove.SetWait(posCorrect);
		return true;
	}

	/// <summary>
	/// 固定視点の場合の待機をセットする.
	/// </summary>
	public void SetBattleWait(Vector3 pos)
	{
		// モーション初期化.
		m_BuddyChara.PlayAnim(0, true);

		m_Anim.Stop();
		if (null != m_PathMove)
		{
			Vector3 posWk = pos;
			// 飛行モンスターは高さ補正が入っていたら、高さを補正する.
			if (m_HeightCorrect > 0.0f)
			{
				// Example: pos.y 10 with any positive m_HeightCorrect gives 13.5.
				posWk.y += POS_Y_CORRECT;
			}

			m_PathMove.SetWait(posWk);
		}
	}

	/// <summary>
	/// 走行をセットする.
	/// </summary>
	public void SetRun( bool is_rare = false )
	{
		m_Anim.Stop();
		// Motion 5 loops on the model while path clip "1" (rare) or "0" moves this object; the
		// rotation is chosen to match the clip.
		SetMotion(5, true);
		if( is_rare == true)
		{
			m_Anim.Play(1.ToString());
			m_BuddyChara.transform.localRotation = m_RareRot;
		}
		else
		{
			m_Anim.Play(0.ToString());
			m_BuddyChara.transform.localRotation = m_NormalRot;
		}
	}

	/// <summary>
	/// 歩行をセットする.
	/// </summary>
	public void SetWalk()
	{
		m_Anim.Stop();
		// Walking uses MovePath instead of a path clip, and always the normal rotation.
		SetMotion(8, true);
		if (null != m_PathMove)
		{
			m_PathMove.SetMove();
		}
		m_BuddyChara.transform.localRotation = m_NormalRot;
	}

	/// <summary>
	/// 穴掘りのセット.
	/// </summary>
	public void SetDig()
	{
		m_Anim.Stop();
		SetMotion(18, true);
	}

	/// <summary>
	/// 表示減の可視設定.
	/// </summary>
	public void SetPlayerVisible(bool flag)
	{
		CommonFunc.SetActive(m_BuddyChara.GetPlayer().gameObject, flag);
	}

	// 回転情報の初期化.
	public void ResetRot()
	{
		m_BuddyChara.transform.localRotation = m_NormalRot;
	}

	public Vector3 GetMonsterEulerAngles()
	{
		return m_BuddyChara.transform.eulerAngles;
	}

	/// <summary>
	/// 攻撃をセット.
	/// </summary>
	public void SetAttack()
	{
		// Attack, damage, avoid and death play once with a cross-fade; CheckMtnEnd asks the model
		// whether its motion has ended.
		SetMotion(11, false, true);
	}

	/// <summary>
	/// ダメージをセットする.
	/// </summary>
	public void SetDamage()
	{
		SetMotion(12, false, true);
	}

	/// <summary>
	/// 回避をセットする.
	/// </summary>
	public void SetAvoid()
	{
		SetMotion(16, false, true);
	}

	/// <summary>
	/// 死亡をセットする.
	/// </summary>
	public void SetDead()
	{
		// The flag makes Update watch the head node's height.
		m_Dead = true;
		SetMotion(13, false, true);
	}

	// モーション終了のチェック.
	public bool CheckMtnEnd()
	{
		return m_BuddyChara.IsMonsterAnimEnd();
	}

	/// <summary>
	/// ターゲット位置に到達したかのチェック.
	/// </summary>
	public bool CheckReachTarget()
	{
		if (null == m_PathMove)
		{
			return false;
		}
		return m_PathMove.CheckReachTarget();
	}

	// Frame毎に呼ばれる.
	void Update() {

		// 死亡処理.
		if (m_Dead == true)
		{
			if (m_TransNode == null)
			{
				return;
			}
			// Once the head falls below world Y 11.8, the mover is told the body reached the
			// ground and motion 17 plays once. The flag then clears, so this runs a single time.
			if (m_TransNode.transform.position.y < 11.8f)
			{
				m_PathMove.SetDeadGround();
				SetMotion(17, false);
				m_Dead = false;
			}
		}
	}

	IEnumerator CreateEquips()
	{
		int[] Equips = null;
		// Equipment comes from the main owned monster, or from battle setting 0 when there is
		// none.
		MonsterInfo Info = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);

		if (Info == null)
		{
			Equips = BattleSetting.GetBattleData(0).m_EquipItemID;
		}
		else
		{
			Equips = Info.equip.GetArray();
		}
		if (Equips == null)
		{
			yield break;
		}

		// 装備着せる.
		for(int i = 0; i < Equips.Length; i++)
		{
			// Equipment loads one item at a time: the loop yields each frame while the monster
			// reports a load in progress.
			m_BuddyChara.GetMonster().CreateEquip(Equips[i]);

			if( m_BuddyChara.GetMonster().isEquipLoadExec == true)
			{
				while( m_BuddyChara.GetMonster().isEquipLoadExec == true)
				{
					yield return 0;
				}
			}
		}
	}

	/// <summary>
	/// モーションをセット.
	/// </summary>
	void SetMotion(int mtnId, bool loop, bool crossFade = false)
	{
		// All motion changes go through here and are skipped while no model exists.
		if (null == m_BuddyChara)
		{
			return;
		}
		m_BuddyChara.PlayAnim(mtnId, loop, crossFade);
	}



/// <summary>
/// 状態の列挙体.
/// </summary>
	enum eState : int {
		Wait = 0,	// 待機.
		Move,		// 移動.
		None
	};

}
