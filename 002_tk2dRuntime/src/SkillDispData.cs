/// <summary>
/// Display record for one skill, built either from a passive calc entry (first constructor) or from
/// an attack skill with a single level (second constructor). m_IsAttack and m_IsBattle decide
/// whether SkillTbl, PassiveBtlTbl or PassiveAdvTbl supplies the name, info and icon.
/// </summary>
public class SkillDispData
{
    public bool m_IsAttack;
    public bool m_IsBattle;
    public int m_Type;
    public int m_SkillID;
    public int m_LV;
    public int m_BaseLV;

    public SkillDispData(bool isBattle, int SkillID, int LV, int BaseLV)
    {
        m_IsAttack = false;
        m_IsBattle = isBattle;
        m_SkillID = SkillID;
        m_LV = LV;
        m_BaseLV = BaseLV;
    }

    public SkillDispData(int SkillID, int LV)
    {
        m_IsAttack = true;
        m_IsBattle = true;
        m_SkillID = SkillID;
        m_LV = LV;
        // The base level equals the level, so the non-base part computed in GetSkillName is 0.
        m_BaseLV = LV;
    }

    public string IconName()
    {
        if (m_IsAttack)
        {
			switch( SkillTbl.Instance.GetData( m_SkillID ).Category )
            {
			// Only attack skills with category 0 to 2 get an icon name; everything else returns an
			// empty string.
			case 0: return "Icon_Skill01";
			case 1: return "Icon_Skill02";
			case 2: return "Icon_Skill03";
            }
        }
        return string.Empty;
    }

    public string GetSkillName()
    {
        // The part of the level not added as base; m_LV 5 and m_BaseLV 2 give 3. Attack skills
        // show only m_LV.
        int LV = m_LV - m_BaseLV;

        if(m_IsAttack)
        {
            SSkillData Data = SkillTbl.Instance.GetData(m_SkillID);
            string desc = Data.Name + " Lv." + m_LV.ToString();
            return desc;
        }

        if(m_IsBattle)
        {
            PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID);
            return string.Format(AllText.GetString(AllText.BattleSkillName), Data.Name, m_LV, m_BaseLV, LV);
        }

        PassiveAdvSkillData AdvData = PassiveAdvTbl.GetData(m_SkillID);
        return string.Format(AllText.GetString(AllText.BattleSkillName), AdvData.Name, m_LV, m_BaseLV , LV);
    }

    public string GetSkillInfo()
    {
        if(m_IsAttack)
        {
            SSkillData Data = SkillTbl.Instance.GetData(m_SkillID);
            return Data.Info;
        }
        
        if(m_IsBattle)
        {
            PassiveBtlSkillData Data = PassiveBtlTbl.GetData(m_SkillID);
            return Data.Info;
        }

        PassiveAdvSkillData AdvData = PassiveAdvTbl.GetData(m_SkillID);
        return AdvData.Info;
    }
}
