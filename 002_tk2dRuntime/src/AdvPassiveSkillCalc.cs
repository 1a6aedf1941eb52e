/*
 * Accumulates passive skill levels in three parallel 40-slot arrays, of which the first m_Num
 * entries are live. AddSkill merges a repeated ID by adding to its level, and it tracks the part
 * added with isBase separately. GetDispData copies the live entries into display records marked as
 * non-battle, or returns null when there are none.
 */
using UnityEngine;

public class AdvPassiveSkillCalc
{
    const int c_SkillMax = 40;

    private int[] m_SkillID;
    private int[] m_Level;
	private int[] m_BaseLevel;
	private int m_Num;

	public AdvPassiveSkillCalc() { m_Num = 0; m_SkillID = new int[ c_SkillMax ]; m_Level = new int[ c_SkillMax ]; m_BaseLevel = new int[ c_SkillMax ]; }

    // 画面表示用のデータを取得
    public SkillDispData[] GetDispData()
    {
        if(m_Num <= 0)
        {
            return null;
        }

        SkillDispData[] Data = new SkillDispData[m_Num];

        for(int i=0;i<m_Num;i++)
        {
            Data[i] = new SkillDispData(false,m_SkillID[i], m_Level[i],m_BaseLevel[i]);
        }

        return Data;
    }

    // 積む
    public void AddSkill(int SkillID, int Level, bool isBase)
    {
        // A negative ID or a level of zero or less is ignored.
        if( SkillID < 0 || Level <= 0 )
        {
            return;
        }

        // This only logs. An existing ID can still stack when the arrays are full.
        if( c_SkillMax <= m_Num )
        {
            Util.Log("PassiveSkillCalc Memory Over!!");
        }

        // 同一IDが無いか探す
        for(int i=0;i<m_Num;i++)
        {
            // IDが有ったら強化
            if( m_SkillID[i] == SkillID )
            {
                // Stacking example: AddSkill(5, 2, true) then AddSkill(5, 3, false) leaves level 5
                // and base level 2.
                m_Level[i] += Level;

                if(isBase == true)
                {
                    m_BaseLevel[i] += Level;
                }
                return;
            }
        }

        if( c_SkillMax <= m_Num )
        {
            return;
        }

        // 新規追加
        m_SkillID[m_Num] = SkillID;
        m_Level[m_Num] = Level;

        if(isBase == true)
        {
            m_BaseLevel[m_Num] = Level;
        }

        // カウントアップ
        ++m_Num;
    }
}
