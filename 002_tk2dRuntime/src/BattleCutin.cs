/*
 * Prepares and plays the cut-in shown when a player sub-character attacks. Create must run first:
 * it builds a thumbnail manager, requests a thumbnail for each occupied sub slot on a holder
 * object kept under this component, and fills the pictures on the first two sub buttons of the
 * player UI. StartCutIn then instantiates the layout, fills its texts, plays its one-shot
 * animation and moves the slot's holder into the layout. Exec is polled afterwards; once the
 * animation object goes inactive, it hands the holder back and destroys the layout.
 */
using UnityEngine;

public class BattleCutIn : MonoBehaviour
{
    #region 要設定
    /// <summary>
    /// カットインプレハブ
    /// </summary>
    public GameObject BattleCutInPrefab;

    /// <summary>
    /// カットインレイアウト
    /// </summary>
    public GameObject BattleCutInLayoutPrefab;

    /// <summary>
    /// モンスタサムネイル管理
    /// </summary>
    public MonsterThumnailManager MonsterThumnailManagerPrefab;

    #endregion
    /// <summary>
    /// Created in Create. isGenOK reads it directly, so reading isGenOK before Create has run
    /// throws.
    /// </summary>
    MonsterThumnailManager m_MonsterThumnailManager;
    GameObject m_BattleCutin;
    AnimOneShotEnd m_Anim;
    /// <summary>
    /// Indexed by sub slot 0..3. An entry stays null when that slot has no monster (monsterType
    /// &lt; 0). StartCutIn and Exec use the entry for the requested slot without a null check, so
    /// the slot must have been filled here.
    /// </summary>
    GameObject[] m_CutinObj;
    /// <summary>
    /// Slot of the running cut-in, remembered so Exec returns the right holder.
    /// </summary>
    int m_SubNo;

    /// <summary>
    /// Raised at the end of StartCutIn and cleared only by Exec when it tears the layout down.
    /// </summary>
    bool m_isExec;
    public bool isExec
    {
        get { return m_isExec; }
    }

    public bool isGenOK
    {
        get { return m_MonsterThumnailManager.isAllComplete; }
    }

    /// <summary>
    /// バトル開始時の事前生成
    /// </summary>
    public void Create()
    {
        m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
        m_CutinObj = new GameObject[4];

        BattleChara Fgt = BattleCommon.Instance.GetFgt(eBattleSide.eBattleSide_Player);
        for (int i = 0; i < 4; i++)
        {
            BattleSubChara Sub = Fgt.GetStatus().GetSubCharaData(i);

            if (Sub.monsterType < 0)
            {
                continue;
            }

            m_CutinObj[i] = new GameObject();
            // Holders start at y = 20000 and stay parented to this component until StartCutIn
            // moves one into the layout at local position zero.
            m_CutinObj[i].transform.position = new Vector3(0,20000,0);
            m_CutinObj[i].transform.parent = transform;
            // The two true flags differ from the button requests below, which use the manager's
            // defaults.
            m_MonsterThumnailManager.Request(m_CutinObj[i], Sub.monsterType, Sub.equip, true, true);
        }

        BattleUIMain UIMain = BattleCommon.Instance.GetUIMain( eBattleSide.eBattleSide_Player);
        // Only slots 0 and 1 have UI buttons. The button and picture lookups run before the
        // empty-slot check, so both are searched even when a slot is empty.
        for( int i = 0 ; i < 2; i++ )
        {
            BattleSubChara Sub = Fgt.GetStatus().GetSubCharaData(i);
            GameObject SubBtn = null;
            if( i == 0 )
            {
                SubBtn = CommonFunc.SearchChild(UIMain.gameObject, "Btn_Sub01 " );
            }
            else
            {
                SubBtn = CommonFunc.SearchChild(UIMain.gameObject, "Btn_Sub02 " );
            }
            GameObject MonsterPct = CommonFunc.SearchChild(SubBtn, "Base_MonsterBG " );
            if (Sub.monsterType < 0)
            {
                continue;
            }
            m_MonsterThumnailManager.Request(MonsterPct, Sub.monsterType, Sub.equip);
        }
    }

    /// <summary>
    /// カットイン開始
    /// </summary>
    /// <param name="SubNo"></param>
    public void StartCutIn(int SubNo)
    {
        BattleSubChara Sub = BattleCommon.Instance.GetFgt(eBattleSide.eBattleSide_Player).GetStatus().GetSubCharaData(SubNo);
        // MotionNo is an offset from MOTION_ATTACK_1, so 0, 1 and 2 select voices Attack0, Attack1
        // and Attack2. Any other offset matches no case and plays no voice.
        switch (eMonsterMotion.MOTION_ATTACK_1 + SkillTbl.Instance.GetDataFromIndex(Sub.skillList).MotionNo)
        {
            case eMonsterMotion.MOTION_ATTACK_1:
                BattleCommon.Instance.PlayVoice(Sub.GetMonsterBaseType(), ePlayVoiceType.Attack0);
                break;
            case eMonsterMotion.MOTION_ATTACK_2:
                BattleCommon.Instance.PlayVoice(Sub.GetMonsterBaseType(), ePlayVoiceType.Attack1);
                break;
            case eMonsterMotion.MOTION_ATTACK_3:
                BattleCommon.Instance.PlayVoice(Sub.GetMonsterBaseType(), ePlayVoiceType.Attack2);
                break;
        }

        

        m_BattleCutin = Instantiate( BattleCutInLayoutPrefab ) as GameObject;
        m_BattleCutin.transform.parent = transform;

        // A fresh AnimOneShotEnd is added to the new layout's "Anim " child each time. Exec
        // watches that child's active state to detect the end.
        GameObject Obj = CommonFunc.SearchChild(m_BattleCutin, "Anim ");
        m_Anim = Obj.AddComponent<AnimOneShotEnd>();
        m_Anim.Init();
        m_Anim.PlayAnim();

        // Slots 0 and 1 show an empty friend name, and slots 2 and 3 show the sub's ownerName.
        if (SubNo <= 1)
        {
            Tk2dUtil.SetText(m_BattleCutin, "Text_FriendName", string.Empty);
        }
        else
        {
            Tk2dUtil.SetText(m_BattleCutin, "Text_FriendName", Sub.ownerName);
        }

        // The same monster name and skill name go into both label pairs of the layout.
        Tk2dUtil.SetText(m_BattleCutin, "Text_MonsterName1", MonsterTbl.Instance.GetMonsterName( Sub.monsterType, Sub.headOPName, Sub.tailOPName ) + Sub.fusionOPName );
        Tk2dUtil.SetText(m_BattleCutin, "Text_MonsterName2", MonsterTbl.Instance.GetMonsterName( Sub.monsterType, Sub.headOPName, Sub.tailOPName ) + Sub.fusionOPName );
        Tk2dUtil.SetText(m_BattleCutin, "Text_SkillName1", SkillTbl.Instance.GetDataFromIndex(Sub.skillList).Name);
        Tk2dUtil.SetText(m_BattleCutin, "Text_SkillName2", SkillTbl.Instance.GetDataFromIndex(Sub.skillList).Name);

        CommonFunc.SetActiveRecursively(m_CutinObj[SubNo], true);
        GameObject PctPos = CommonFunc.SearchChild(m_BattleCutin, "MonsterPct");
        CommonFunc.SetActive( PctPos, true);
        // The holder becomes a child of the layout's MonsterPct node at local zero, so it moves
        // with the animated layout.
        m_CutinObj[SubNo].transform.parent = PctPos.transform;
        m_CutinObj[SubNo].transform.localPosition = Vector3.zero;
        

        m_SubNo = SubNo;
        m_isExec = true;
    }

    /// <summary>
    /// Returns true once, on the call that tears the cut-in down. It returns false while no cut-in
    /// exists or while the animation object is still active.
    /// </summary>
    public bool Exec()
    {
        if (m_BattleCutin == null)
        {
            return false;
        }

        if (!CommonFunc.IsActive(m_Anim.gameObject))
        {
            // Reparenting before destroying the layout matters: destroying the layout also
            // destroys its children, which would take the holder and its thumbnail with it and
            // leave nothing for later cut-ins.
            m_CutinObj[m_SubNo].transform.parent = transform;
            CommonFunc.SetActiveRecursively(m_CutinObj[m_SubNo], false);

            Destroy(m_Anim);
            Destroy(m_BattleCutin);
            m_BattleCutin = null;
            m_Anim = null;

            m_isExec = false;
            return true;
        }
        return false;
    }
}
