/**
 *	仲間キャラ ※一部モンスター版です
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Builds a monster from the prefab matching its base type and waits for it to finish creating. It
/// can optionally build a player, attach it to the monster's attach transform, and play both with
/// matching animation names.
/// </summary>
public class BuddyChara : MonoBehaviour
{
	/// <summary>
	/// MonsterPrefab and MonsterScale are both indexed by the monster's BaseType from MonsterTbl.
	/// </summary>
	public GameObject[]			MonsterPrefab;
	public GameObject			PlayerPrefab;
	public float[]				MonsterScale;

	private GameObject			m_PlayerObj;
	private GameObject			m_MonsterObj;
	private Player				m_Player;
	private Monster				m_Monster;

	private bool				m_Create;
	private int					m_Anim;

	private int					m_MonsterType;

	private bool				m_Viewer;

	/// <summary>
	/// The index into this list is the animation number PlayAnim takes; for example 13 is
	/// "an0301_xx_dead", 17 is "an0301_1x_dead" and 18 is "an0401_xx_dig".
	/// </summary>
	private string[] BuddyCharaBaseAnimList = new string[]{
		"an0000_xx_idle"
		,"an0001_xx_idle"
		,"an0002_xx_buddy"
		,"an0003_xx_buddy"
		,"an0004_xx_idleBAD"
		,"an0100_xx_move"
		,"an0110_xx_turnL"
		,"an0110_xx_turnR"
		,"an0120_xx_walk"
		,"an0200_xx_attack"
		,"an0201_xx_attack"
		,"an0202_xx_attack"
		,"an0300_xx_damage"
		,"an0301_xx_dead"
		,"an0101_xx_stop"
		,"an0400_xx_appear"
		,"an0302_xx_avoid"
		,"an0301_1x_dead"
		,"an0401_xx_dig"
	};

	// ギミックモンスター用アニメリスト
	private string[] BuddyCharaBaseAnimListGnd = new string[]{
		"an0000_xx_idle"
		,"an0001_xx_idle"
		,"an0002_xx_buddy"
		,"an0003_xx_buddy"
		,"an0004_xx_idleBAD"
		,"an0100_xx_move"
		,"an0110_xx_turnL"
		,"an0110_xx_turnR"
		,"an0120_xx_walk"
		,"an0200_xx_attack"
		,"an0201_xx_attack"
		,"an0202_xx_attack"
		,"an0300_xx_damage"
		,"an0301_xx_dead"
		,"an0101_xx_stop"
		,"an0400_xx_appear"
		,"an0302_xx_avoid"
		,"an0401_xx_dig"
	};

	//----------------------------------------------------------------------
	//関数名：BuddyChara
	//	引　数：なし
	//	戻り値：なし
	//  関　数：コンストラクタ
	//----------------------------------------------------------------------
	public BuddyChara()
	{
		m_Create = false;
	}
	
	//----------------------------------------------------------------------
	//関数名：isCreate
	//	引　数：なし
	//	戻り値：なし
	//  関　数：生成済みかどうか
	//----------------------------------------------------------------------
	public bool isCreate{
		get{
			return m_Create;
		}
	}
	
	//----------------------------------------------------------------------
	//関数名：anim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーションの番号
	//----------------------------------------------------------------------
	public int	anim{
		get{
			return m_Anim;
		}
	}
	
	//----------------------------------------------------------------------
	//関数名：monsterType
	//	引　数：なし
	//	戻り値：なし
	//  関　数：モンスタータイプ
	//----------------------------------------------------------------------
	public int	monsterType{
		get{
			return m_MonsterType;
		}
	}


	//----------------------------------------------------------------------
	//関数名：viewer_mode
	//	引　数：なし
	//	戻り値：なし
	//  関　数：ビュワーモードかどうか
	//----------------------------------------------------------------------
	public bool viewer_mode{
		get{
			return m_Viewer;
		}
		set{
			m_Viewer = value;
		}
	}
	
	
	//----------------------------------------------------------------------
	//関数名：Awake
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アウェイク
	//----------------------------------------------------------------------
	public void Awake ()
	{
		// viewer_mode is read synchronously inside Create, before the coroutine first yields, so
		// it must be set after Awake and before Create.
		m_Create = false;
		m_Viewer = false;
	}
	
	//----------------------------------------------------------------------
	//関数名：Create
	//	引　数：なし
	//	戻り値：なし
	//  関　数：生成
	//----------------------------------------------------------------------
	public void Create( int MonsterType, int PlayerType, bool PlayerIsMale, GameObject prefab)
	{
		int BaseType = MonsterTbl.Instance.GetData( MonsterType).BaseType;
		// Base types 0, 3, 6 and 9 get the full list. All others get the list without
		// "an0301_1x_dead", so from position 17 on it is shifted by one.
		switch (BaseType)
		{
		case 0:
		case 3:
		case 6:
		case 9:
			StartCoroutine( CreateMain( MonsterType, PlayerType, PlayerIsMale, prefab, BuddyCharaBaseAnimList));
			break;
		default:
			StartCoroutine( CreateMain( MonsterType, PlayerType, PlayerIsMale, prefab, BuddyCharaBaseAnimListGnd));
			break;
		}
	}

	public void Create( int MonsterType, int PlayerType, bool PlayerIsMale, GameObject prefab, int[] UseAnimList)
	{
		string[] AnimList = new string[UseAnimList.Length];
		for( int i = 0; i < UseAnimList.Length; i++)
		{
			// Each entry is an index into BuddyCharaBaseAnimList; an out-of-range number throws
			// before the coroutine starts.
			AnimList[i] = BuddyCharaBaseAnimList[ (int)UseAnimList[i]];
		}
		StartCoroutine( CreateMain( MonsterType, PlayerType, PlayerIsMale, prefab, AnimList));
	}
	
	//----------------------------------------------------------------------
	//関数名：Create( メイン
	//	引　数：なし
	//	戻り値：なし
	//  関　数：生成
	//----------------------------------------------------------------------
	private IEnumerator CreateMain( int MonsterType, int PlayerType, bool PlayerIsMale, GameObject prefab, string[] UseAnimList)
	{
		m_MonsterType = MonsterType;
		// Once a build has completed, any further Create call ends here.
		if( m_Create == true)
		{
			yield break;
		}
		int BaseType = MonsterTbl.Instance.GetData( MonsterType).BaseType;

		m_MonsterObj = Instantiate( MonsterPrefab[BaseType], transform.position, transform.rotation) as GameObject;
		m_MonsterObj.transform.parent = transform;
		m_Monster = m_MonsterObj.GetComponent( "Monster") as Monster;
		if( viewer_mode){
			m_Monster.CreateForViewer( MonsterType, prefab, UseAnimList);
		} else {
			m_Monster.Create( MonsterType, prefab, UseAnimList);
		}
		// Yields one frame at a time until the Monster reports isCreate.
		while( !m_Monster.isCreate)
		{
			yield return 0;
		}
		
		// Multiplies onto the prefab's existing local scale rather than replacing it.
		m_Monster.transform.localScale *= MonsterScale[MonsterTbl.Instance.GetData( MonsterType).BaseType];

		// playerが入っていなければここまで。
		if( 0 <= PlayerType)
		{
			m_PlayerObj = Instantiate( PlayerPrefab, transform.position, transform.rotation) as GameObject;
			m_Player = m_PlayerObj.GetComponent("Player") as Player;
			// The player receives the monster's BaseType and the same animation name list the
			// monster received.
			m_Player.Create( PlayerType, PlayerIsMale, BaseType, UseAnimList);
			while( !m_Player.isCreate)
			{
				yield return 0;
			}

			m_PlayerObj.transform.parent = m_Monster.GetCharacterAttachTransform();
		}
		// Set only after the monster and any player exist, so callers must wait for isCreate
		// before PlayAnim, which uses m_Monster directly.
		m_Create = true;
	}

	//----------------------------------------------------------------------
	//関数名：PlayAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーション再生
	//----------------------------------------------------------------------
	public void PlayAnim( int AnimNo, bool Loop)
	{
		PlayAnim( AnimNo, Loop, true, 1.0f);
	}
	
	public void PlayAnim( int AnimNo, bool Loop, bool CrossFade)
	{
		this.PlayAnim( AnimNo, Loop, CrossFade, 1.0f);
	}
	
	//----------------------------------------------------------------------
	//関数名：PlayAnim
	//	引　数：なし
	//	戻り値：なし
	//  関　数：アニメーション再生
	//----------------------------------------------------------------------
	public void PlayAnim( int AnimNo, bool Loop, bool CrossFade, float Speed)
	{
		// For base types other than 0, 3, 6 and 9, number 17 becomes 13 before anything is played.
		int BaseType = MonsterTbl.Instance.GetData( m_MonsterType).BaseType;
		switch (BaseType)
		{
		case 0:
		case 3:
		case 6:
		case 9:
			break;
		default:
			//	an0301_1x_dead は an0301_xx_dead に置き換え
			if (AnimNo == 17)
			{
				AnimNo = 13;
			}
			break;
		}
		
		m_Anim = AnimNo;
		m_Monster.SetAnimationSpeed( Speed);
		// Names always come from the full list here, whichever list the model was created with.
		m_Monster.PlayAnim( BuddyCharaBaseAnimList[AnimNo], Loop, CrossFade);
	
		if( null == m_Player) { return; }
		// For 2, 3 and 18, the monster is sampled and the player is parented to this root instead
		// of the attach bone. In every other case, the player and its "T" child are zeroed in
		// world space, then parented to the attach transform.
		switch( AnimNo) {
		case 2:	// チビロン座りモーション
		case 3:	// アンニ座りモーション
		case 18:	// 掘るモーション
			m_Monster.SampleAnim();
			m_Player.transform.parent = transform; 
			break;
		default:
			m_Player.transform.position = Vector3.zero;
			m_Player.transform.rotation = Quaternion.identity;
			CommonFunc.SearchChild( m_PlayerObj, "T").transform.position = Vector3.zero;
			CommonFunc.SearchChild( m_PlayerObj, "T").transform.rotation = Quaternion.identity;
			
			m_PlayerObj.transform.parent = m_Monster.GetCharacterAttachTransform();
			break;
		}
		// In both branches, the player then snaps to the attach transform's current world position
		// and rotation. Under the root, it stays at that spot while the monster animates.
		m_Player.transform.position = m_Monster.GetCharacterAttachTransform().position;
		m_Player.transform.rotation = m_Monster.GetCharacterAttachTransform().rotation;
		m_Player.SetAnimationSpeed( Speed);
		m_Player.PlayAnim( BuddyCharaBaseAnimList[AnimNo], Loop, CrossFade);

	}

	//----------------------------------------------------------------------
	//関数名：IsMonsterAnimEnd
	//	引　数：なし
	//	戻り値：なし
	//  関　数：モンスターのアニメーションが終了したかどうか
	//----------------------------------------------------------------------
	public bool	IsMonsterAnimEnd()
	{
		// Reflects only the monster's clip; the player's animation is not consulted.
		return !(m_Monster.IsAnimPlaying());
	}

	//	プレイヤーの取得
	public	Player	GetPlayer() { return m_Player; }
	
	//	モンスターの取得
	public	Monster	GetMonster() { return m_Monster; }
}
