/*
 * Spawns one enemy model as a child of this object, sets it up over several frames, and plays its
 * motions on request. Initialize replaces any previous model and starts a coroutine that waits for
 * the model's own creation, then places this object, attaches a shadow and turns isCreate true, so
 * callers poll isCreate before relying on the model. For the WV and BD base types a body node is
 * tracked so that, after SetDead, Update drops the model to a fixed height and plays the extra
 * motion 17.
 */
using UnityEngine;

public class TansakuScreen_EnemyChara : MonoBehaviour {
    /// <summary>
    /// Added to the target position's y for WV and BD types, so a y of 10 becomes 13.5.
    /// </summary>
    const float POS_Y_CORRECT = 3.5f;
    BuddyChara m_BuddyChara;
    Transform m_TrnsCloseCam;
    Transform m_TransNode;
    bool m_Dead;
    bool m_Create;

    /// <summary>
    /// Motion ids handed to the model's Create; they are the ids SetMotion is called with in this
    /// class, and the fly list adds 17, which only Update plays.
    /// </summary>
    static int[] AnimList = { 0, 13, 16, 12, 11 };
    static int[] AnimListFly = { 0, 13, 16, 12, 11, 17 };

    public bool isCreate { get { return m_Create; } }

    public Transform Trans_CloseCamera { get { return m_TrnsCloseCam; } }

    public bool Initialize(BuddyChara prefab, Vector3 pos, Vector3 tgtPos, int monsterId, GameObject shadow) {
        DeleteModel();

        return InitializeModel(prefab, pos, tgtPos, monsterId, shadow);
    }

    public void DeleteModel() {
        if (m_BuddyChara != null) {
            Destroy(m_BuddyChara.gameObject);
            m_BuddyChara = null;
        }
    }

    public void SetBattleWait() {
        SetMotion(0, true, true);
    }

    public void SetAttack() {
        SetMotion(11, false, false);
    }

    public void SetDamage() {
        SetMotion(12, false, false);
    }

    public void SetAvoid() {
        SetMotion(16, false, false);
    }

    public void SetDead() {
        m_Dead = true;
        SetMotion(13, false, false);
    }

    /// <summary>
    /// Unlike SetMotion this does not check for a missing model, so call it only after Initialize
    /// has succeeded.
    /// </summary>
    public bool CheckMtnEnd() {
        return m_BuddyChara.IsMonsterAnimEnd();
    }


    void Update() {
        // m_Dead stays set until the tracked node falls below 11.8, and for types without a node
        // it is not cleared here. Example: a node at (2, 11.6, 5) moves the model to (2, 11.5, 5)
        // and plays motion 17 once.
        if (m_Dead) {
            if (m_TransNode == null) {
                return;
            }

            Vector3 litera = m_TransNode.transform.position;

            if (litera.y < 11.8f) {
                litera.y = 11.5f;
                m_BuddyChara.transform.position = litera;
                SetMotion(17, false, false);
                m_Dead = false;
            }
        }
    }

    /// <summary>
    /// Returns true once creation has begun, not finished; the rest runs in InitializeModelMain. A
    /// false return leaves no model.
    /// </summary>
    bool InitializeModel(BuddyChara prefab, Vector3 pos, Vector3 tgtPos, int monsterId, GameObject shadow) {
        if (prefab == null) {
            Util.Log("prefab is null");
            return false;
        }

		int monster_id = monsterId;
		if ( MonsterTbl.Instance == null ) {
			Util.Log("MonsterTbl error");
		}

        // The model is tilted 270 degrees about X relative to this object's rotation and created
        // at the origin; its local position is reset to zero once creation ends.
        Quaternion rot = Quaternion.Euler(270.0f, 0, 0) ;
        rot = transform.rotation * rot;
        m_BuddyChara = Instantiate(prefab,  Vector3.zero, rot ) as BuddyChara;
        if (null == m_BuddyChara) {
            return false;
        }

        m_BuddyChara.transform.parent = transform;
        Vector3 temp_pos = pos;

        // Cleared here so a death state or node from an earlier model is not carried over to the
        // new one.
        m_Dead = false;
        m_TransNode = null;
		// Picks the motion list by base type. WV and BD need the extra motion 17.
		eMonsterBaseType BaseType = (eMonsterBaseType)MonsterTbl.Instance.GetData( monster_id ).BaseType;
        if (BaseType == eMonsterBaseType.WV || BaseType ==  eMonsterBaseType.BD ) {
			m_BuddyChara.Create(monster_id, -1, true, null, AnimListFly);
        }
        else {
            m_BuddyChara.Create(monster_id, -1, true, null, AnimList);
        }

        StartCoroutine(InitializeModelMain(temp_pos, monster_id, shadow));

        return true;
    }

    System.Collections.IEnumerator InitializeModelMain(Vector3 temp_pos, int monster_id, GameObject shadow) {
        m_Create = false;
        // The coroutine runs synchronously up to its first yield, so m_Create is already false
        // when Initialize returns unless the model finished creating at once.
        while (m_BuddyChara.isCreate == false) {
            yield return 0;
        }

		eMonsterBaseType base_type = (eMonsterBaseType)MonsterTbl.Instance.GetData( monster_id ).BaseType;

		if ( base_type == eMonsterBaseType.WV || base_type == eMonsterBaseType.BD ) {
			temp_pos.y += POS_Y_CORRECT;

			// WV tracks the node named "T " and BD tracks "AM_atama"; if the node is not found
			// m_TransNode stays null and the post-death drop in Update does not run.
			string node_name = "T ";
			if ( base_type == eMonsterBaseType.BD ) {
				node_name = "AM_atama";
			}

			GameObject temp = CommonFunc.SearchChild( m_BuddyChara.gameObject, node_name );
			if ( temp != null ) {
				m_TransNode = temp.transform;
			}
		}

        SetMotion(0, true, true);

		transform.position = temp_pos;

		transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

        m_TrnsCloseCam = TansakuUtil.GetTrans_CloseCamTgt(gameObject, monster_id);

        m_BuddyChara.transform.localPosition = Vector3.zero;

        GameObject shadow_inst = Instantiate(shadow) as GameObject;
        // The shadow goes under the "T " node when the model has one, otherwise under the model
        // root, placed five units along that transform's up vector.
        GameObject t = CommonFunc.SearchChild(m_BuddyChara.gameObject, "T ");
        Transform shadow_base_trans = m_BuddyChara.transform;
        if (t != null) {
            shadow_base_trans = t.transform;
        }

        if (shadow_inst != null) {
            shadow_inst.transform.parent = shadow_base_trans;
            shadow_inst.transform.localPosition = shadow_base_trans.up * 5;
        }

        // Set last so isCreate reports true only after position, facing, camera target and shadow
        // are in place.
        m_Create = true;
    }

    /// <summary>
    /// Does nothing when no model exists, so the public motion setters have no effect before
    /// Initialize or after DeleteModel.
    /// </summary>
    void SetMotion(int mtnId, bool loop, bool crossFade) {
        if (m_BuddyChara == null) {
            return;
        }

        m_BuddyChara.PlayAnim(mtnId, loop, crossFade);
    }
}
