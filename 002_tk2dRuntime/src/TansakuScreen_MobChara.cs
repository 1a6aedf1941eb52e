/*
 * Places one mob model under this object and moves it either along a path or around a circle.
 * Initialize picks path movement when Path has points, otherwise circular movement with moveRad
 * and roundSec, and creates the model only after the mover has been set up; SetStart then begins
 * path movement and the wait animation.
 */
using UnityEngine;

public class TansakuScreen_MobChara : MonoBehaviour
{
	public BuddyChara BuddyCharaPrefab; //モブのモデルデータ
    public eMonsterType monsterType;    //モブのモンスタータイプ
	public GameObject[] Path;			//移動するネットワークポイント
	public float moveSpeed;				//移動速度
	public float moveRad;				//移動する円の半径
	public float roundSec;				//一周するのに掛かる秒数

	BuddyChara m_BuddyChara;				//モブのインスタンス
	TansakuScreen_MovePath m_PathMove;		//パスによる移動
	TansakuScreen_MoveRound m_RoundMove;	//円周移動
	Vector3 m_Pos;							//表示位置

	/// <summary>
	/// 初期化.
	/// </summary>
	public bool  Initialize() {
		// Any previous mover components are destroyed before a new one is added.
		Destroy(m_PathMove);
		Destroy(m_RoundMove);

		if (Path.Length > 0) {
			return Init_MovePath(Path, moveSpeed);
		}
		else {
			return Init_MoveRound(moveRad, roundSec);
		}
	}

	/// <summary>
	/// 移動開始.
	/// </summary>
	public void SetStart() {
		// Only path movement is started here; with circular movement m_PathMove is null and the
		// call returns at once.
		if (m_PathMove == null) {
			return;
		}

		m_PathMove.SetWait(0.0f);
		m_PathMove.SetMove();

		if (m_BuddyChara) {
			m_BuddyChara.PlayAnim((int)eBuddyCharaAnim.AdventureWait, true);
		}
	}

	/// <summary>
	/// モデル初期化処理.
	/// </summary>
	bool InitializeModel() {
        Quaternion rot = Quaternion.Euler(270.0f, 0, 0) ;
        rot = transform.rotation * rot;
        m_BuddyChara = Instantiate(BuddyCharaPrefab, transform.position, rot ) as BuddyChara;
		if (null == m_BuddyChara) {
			return false;
		}

		m_BuddyChara.transform.parent = transform;
		m_BuddyChara.Create((int)monsterType, 0, true, null);
		m_BuddyChara.PlayAnim((int)eBuddyCharaAnim.AdventureWait, true);

		return true;
	}

	/// <summary>
	/// パスによる移動初期化.
	/// </summary>
	bool Init_MovePath(GameObject[] pathTbl, float speed) {

		Destroy(m_PathMove);
		Destroy(m_RoundMove);

		Vector3[] pathArray = new Vector3[pathTbl.Length];
		// Positions are copied once, so moving the path objects afterwards does not change the
		// route.
		for (int i = 0; i < pathTbl.Length; i++) {
			pathArray[i] = pathTbl[i].transform.position;
		}

		m_PathMove = gameObject.AddComponent<TansakuScreen_MovePath>();
		if (m_PathMove == null) {
			return false;
		}
		// When the mover fails to initialize, no model is created and Initialize returns false.
		if (!m_PathMove.Initialize(pathArray, speed)) {
			return false;
		}

		return InitializeModel();
	}
	
	/// <summary>
	/// 円周移動初期化.
	/// </summary>
	bool Init_MoveRound(float rad, float roundSec) {

		Destroy(m_PathMove);
		Destroy(m_RoundMove);

		m_RoundMove = gameObject.AddComponent<TansakuScreen_MoveRound>();
		if (m_RoundMove == null) {
			return false;
		}
		if (!m_RoundMove.Initialize(rad, roundSec)) {
			return false;
		}

		return InitializeModel();
	}
}
