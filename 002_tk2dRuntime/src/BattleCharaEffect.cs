/*
 * Spawns the visual feedback for one battle character: floating numbers for damage, special states
 * and healing, a ground effect while running, and a shadow. Init must run first, since every
 * method reads the character or the Monster cached there. The three number displays each
 * instantiate the character's DamageDispPrefab and pass it the battle camera and the monster
 * object, differing only in the value, kind code and option they supply.
 */
using UnityEngine;

public class BattleCharaEffect {
    //---------メンバ変数---------

    //ポインタ関連

    BattleChara m_Fgt;
    Monster m_Monster;

    //---------実装---------

    public BattleCharaEffect()
    {

    }
    //-----------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="Fgt"></param>
    public void Init(BattleChara Fgt) {
        m_Fgt = Fgt;
        m_Monster = Fgt.GetMonster();        //モンスター管理クラス取得
    }

    public void CreateDmgDisp(SDmgData Dmg, bool Code)
    {
        // Kind code for DamageDisp.Create: 0 for a normal hit and 1 for a critical one, while the
        // special-state and healing displays use 2 and 3.
        int Type = 0;
        if(Dmg.Critical)
        {
            Type = 1;
        }

        GameObject DmgDispObj = (GameObject)GameObject.Instantiate(m_Fgt.DamageDispPrefab, Vector3.zero, Quaternion.identity);
        DamageDisp DmgDisp = (DamageDisp)DmgDispObj.GetComponent("DamageDisp");
        DmgDisp.Create(BattleCommon.Instance.GetCamera(), m_Monster.gameObject, 9, Dmg.Dmg, Type, Dmg.DmgTypeOpt, false, eNumDispPos.Center, m_Fgt.side, Code);

    }

    public void CreateDmgDispSpl(eDmgDispStateType Type, bool Code)
    {
        int Kind = 2;
        
        // For kind 2, the state's enum value goes where the other displays pass a number, and the
        // option argument is -1.
        int SpTypeIdx = (int)Type;

        GameObject DmgDispObj = (GameObject)GameObject.Instantiate(m_Fgt.DamageDispPrefab, Vector3.zero, Quaternion.identity);
        DamageDisp DmgDisp = (DamageDisp)DmgDispObj.GetComponent("DamageDisp");
        DmgDisp.Create(BattleCommon.Instance.GetCamera(), m_Monster.gameObject, 9, SpTypeIdx, Kind, -1, false, eNumDispPos.Center, m_Fgt.side, Code);

    }

    public void CreateHealHPDisp(int HealHP, bool Code)
    {
        int Kind = 3;

        GameObject DmgDispObj = (GameObject)GameObject.Instantiate(m_Fgt.DamageDispPrefab, Vector3.zero, Quaternion.identity);
        DamageDisp DmgDisp = (DamageDisp)DmgDispObj.GetComponent("DamageDisp");
        DmgDisp.Create(BattleCommon.Instance.GetCamera(), m_Monster.gameObject, 9, HealHP, Kind, -1, false, eNumDispPos.Center, m_Fgt.side, Code);

    }

    /// <summary>
    /// 常時エフェクト生成
    /// </summary>
    public void CreateAlwaysEffect()
    {
    }

    /// <summary>
    /// 移動時エフェクト生成
    /// </summary>
    public void CreateRunEffect()
    {
        // Only the first frame of an animation spawns the effect, rather than every frame of it.
        if(!m_Monster.IsAnimFirstFrame())
        {
            return;
        }

        int BaseType = MonsterTbl.Instance.GetData(m_Fgt.GetMonsterType()).BaseType;
        // Only BaseType 1, 2, 4 and 5 get the effect; 0, 3 and 6 to 11 fall through with nothing.
        switch(BaseType)
        {
            case 1:
            case 2:
            case 4:
            case 5:
    
            BattleEffectManager BtlEff = BattleCommon.Instance.GetBattleEffectManage();
            // Placed at y 0 below the character and given its world scale before parenting, so it
            // moves with the character.
            GameObject EffObj = BtlEff.CreateEffect(new Vector3(m_Fgt.transform.position.x, 0.0f, m_Fgt.transform.position.z), Vector3.zero, eBattleEffect.Ground_01);
            EffObj.transform.localScale = m_Fgt.transform.lossyScale;
            EffObj.transform.parent = m_Fgt.transform;        //親子関係

            break;
        }
    }

    public void CreateShadow(float Scale)
    {
        Vector3 Pos = m_Monster.transform.position;
        Pos.y = 0.0f;

        // Placed at y 0 under the monster with a 270-degree X rotation; Scale sets local X and Y
        // and leaves Z at 1.
        GameObject ShadowObj = (GameObject)GameObject.Instantiate(m_Fgt.ShadowPrefab, Pos, Quaternion.Euler(270.0f, 0.0f, 0.0f));
        ShadowObj.transform.localScale = new Vector3(Scale, Scale, 1.0f);
        ShadowObj.transform.parent = m_Monster.transform;        //親子関係
    }
}
