/*
 * A monster on the home screen, wrapping a DeformMonster model. Create instantiates the model; a
 * coroutine then waits for it to be built, parents it, adds a HomeMonsterMove controller and sets
 * up a projector shadow sized by monster type, and isCreate turns true only at the end of that.
 * Equipment loads in a second coroutine one item at a time, tracked by isCreateEquips. After that,
 * Update runs the move controller, and the other methods pass animation, food and ray checks on to
 * the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ホーム上のモンスター
public class HomeMonster : MonoBehaviour
{
	public enum EatReaction
	{
		Happy = 0,
		Hate = 1,
		Full = 2,
		Max = 3,
	};

	public DeformMonster DeformMonsterPrefab;
    private DeformMonster m_Monster;
    private HomeMonsterMove m_MonsterMove;
    private Transform m_Transform;

    public GameObject ShadowPrefab;

	// ホームで使うアニメーションリスト
	private static int[] UseAnimList = new int[]
	{
		0,	// 待機
		12,	// 攻撃（解体）
		14,	// エイミング
		5,	// マグネットspl
		8,	// なでる
		6,	// 撫でられ待機
		7,	// だきつき
		4,	// 発射
		11,	// もちもち
		13,	// もちもち待機
		15,	// ランダム移動
		16,	// ランダム移動終了
	};
    /// <summary>
    /// Indexed by the monster's base type, so base types must lie in 0 to 5.
    /// </summary>
    private static float[] SHADOW_SCALE_TYPE = 
    { 
        0.4f,
        0.7f,
        0.7f,
        0.25f,
        0.5f,
        0.5f
    };

    private bool m_Create;
    private int m_Index;
    private int m_OwnId;
    private bool m_CreateEquips;

    // 作成済み
    public bool isCreate
    {
        get { return m_Create; }
    }

    // 作成済み
    public bool isCreateEquips
    {
        get { return m_CreateEquips; }
    }

    private void Awake()
    {
        m_Create = false;
        m_Transform = this.transform;
    }
    // Use this for initialization
    void Start()
    {
    }

    public int OwnID { get { return m_OwnId; } }

    #region Create of HomeMonster for Load one object.

    public void Create(int index, int monster_type, int own_id, GameObject prefab, int[] useAnimList, float shadow_scl,
                        int[] Equips)
    {
        // m_Create turns true only at the end of CreateMain, so only calls made after creation has
        // finished are ignored.
        if (m_Create)
        {
            return;
        }

        m_Monster = 
            Instantiate(this.DeformMonsterPrefab, m_Transform.position, this.transform.rotation) as DeformMonster;
        if (null == m_Monster)
        {
            return;
        }
        //モーションをXとDEF_Youngからコピってくるので、事前情報を付け足す.
        m_Monster.Create(monster_type, prefab, useAnimList);

        StartCoroutine(this.CreateMain(index, monster_type, own_id, prefab, useAnimList, shadow_scl, Equips));
    }
    private IEnumerator CreateMain(int index, int monster_type, int own_id, GameObject prefab, int[] useAnimList, float shadow_scl,
                           int[] Equips)
    {
        // The model is parented while this scale is one, so restoring scl afterwards scales the
        // model too; e.g. scl 2 draws a unit-scale model at twice its size.
        Vector3 scl = this.transform.localScale;
        this.transform.localScale = Vector3.one;
        while (!m_Monster.isCreate)
        {
            yield return 0;
        }
        // Runs on its own, so isCreate can become true before isCreateEquips.
        StartCoroutine(this.CreateEquips(Equips));

        m_Monster.PlayAnim((int)eDeformMonsterAnim.Wait, true);

        m_Monster.transform.parent = this.transform;
        this.transform.localScale = scl;

        m_Index = index;
        m_OwnId = own_id;

        // 移動コントローラーを追加
        m_MonsterMove = gameObject.AddComponent<HomeMonsterMove>();
        if (null == m_MonsterMove)
        {
            // When this exits early, m_Create is never set.
            yield break;
        }
        m_MonsterMove.Create(m_Index, this);

        //影をセットする.
        // 地面より飛び出ないように調整
        GameObject Shadow = CommonFunc.SearchChild(this.gameObject, "shadow ");
        // An existing shadow child is hidden so that only the projector shadow shows.
        if (Shadow != null)
        {
            CommonFunc.SetActive(Shadow, false);
        }
        if (this.ShadowPrefab != null)
        {
            // Spawned 3 units above the model; the 90-degree x rotation set below turns the
            // projector to face downward.
            Shadow = Instantiate(this.ShadowPrefab, m_Monster.transform.position + new Vector3(0.0f, 3.0f, 0.0f), Quaternion.identity) as GameObject;
            if (Shadow != null)
            {
                //大きさの調整.
                Projector proj = Shadow.GetComponent<Projector>();
                if (proj != null)
                {
                    int base_type = MonsterTbl.Instance.GetData(monster_type).BaseType;
                    // e.g. base type 1, a base ShadowScale of 1.0 and shadow_scl 2 give 0.7 × 1.0
                    // × 2 = 1.4.
                    float ShadowScale = SHADOW_SCALE_TYPE[base_type] * MonsterTbl.Instance.GetBaseData(monster_type).ShadowScale * shadow_scl;
                    proj.orthographicSize = ShadowScale;
                }

                GameObject node = CommonFunc.SearchChild(m_Monster.gameObject, "T ");
                if (node != null)
                {
                    Shadow.gameObject.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
                    // Parenting to the model's node makes the shadow follow it; without that node
                    // the shadow stays where it spawned.
                    Shadow.gameObject.transform.parent = node.transform;
                }

            }

        }

        m_Create = true;
    }
    private IEnumerator CreateEquips(int[] Equips)
    {
        m_CreateEquips = false;
        if (null != Equips)
        {
            for (int i = 0; i < Equips.Length; i++)
            {
                m_Monster.GetMonster().CreateEquip(Equips[i]);
                // Each item must finish loading before the next CreateEquip call starts.
                while (m_Monster.GetMonster().isEquipLoadExec)
                {
                    yield return 0;
                }
            }
        }
        m_CreateEquips = true;
    }

    public void Create(int index, int monster_type, int own_id, GameObject prefab, float shadow_scl,
                        int[] Equips)
    {
        Create(index, monster_type, own_id, prefab, UseAnimList, shadow_scl, Equips);
    }

    #endregion

    // モンスターの口の辺りにおもちゃをアタッチする
    public void AttachFoodObj(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        // Without a food node the object keeps its place and parent; in both cases its local scale
        // ends up as one.
        Transform T = m_Monster.GetFoodNull();
        if (T)
        {
            obj.transform.position = T.position;
            obj.transform.rotation = T.rotation;
            obj.transform.parent = T;
        }
        obj.transform.localScale = Vector3.one;
    }

    // おもちゃオブジェクトを消去
    public void DeleteFoodObj()
    {
        Transform T = m_Monster.GetFoodNull();
        if (null == T)
        {
            return;
        }
        // The break means only the first child is destroyed.
        foreach (Transform Child in T)
        {
            Destroy(Child.gameObject);
            break;
        }
    }

    #region Create of HomeMonster

    // Update is called once per frame
    private void Update()
    {
        if (null != m_MonsterMove)
        {
            m_MonsterMove.Exec();
        }
    }

    #endregion

    public void PlayAnim(int AnimNo, bool Loop)
    {
        PlayAnim(AnimNo, Loop, true);
    }
    public void PlayAnim(int AnimNo, bool Loop, bool CrossFade)
    {
        m_Monster.PlayAnim(AnimNo, Loop, CrossFade);
    }
    public bool IsAnimEnd()
    {
        return m_Monster.IsAnimEnd();
    }
    public int GetAnimNo()
    {
        return m_Monster.GetAnimNo();
    }

    // モンスター食べ終わり
    public void ResetEatTime()
    {
    }

	// モンスターにRay当てたかチェック.
	public bool CheckRayHit(Vector3 screen_pos)
	{
		// Returns false when there is no main camera, when nothing is hit within 100 units, or
		// when the first hit belongs to another transform.
		if( null == Camera.main )
			return(false);
		
		Ray	ray = Camera.main.ScreenPointToRay(screen_pos);
		RaycastHit	hit;
		if (!Physics.Raycast(ray, out hit, 100f))
			return(false);

		if( this.transform != hit.transform )
			return(false);
		
		return(true);
	}
	
	//--- モンスターの動作系取得
	public HomeMonsterMove	GetMove()
	{
		// Null until CreateMain has added the controller.
		return(this.m_MonsterMove);
	}
    public DeformMonster deformMonster
    {
        get
        {
            return this.m_Monster;
        }
    }
}
