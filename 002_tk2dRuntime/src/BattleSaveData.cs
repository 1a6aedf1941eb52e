/*
 * Plain containers for a battle snapshot. Each character gets a current and a base status log,
 * timer states and input cooldowns, while sub characters keep only the status pair.
 */
using UnityEngine;

public class InputSaveData
{
    public int[] m_CoolTime;
    public int[] m_CoolTimeMax;
    public int m_GlobalCoolTime;
    public int m_GlobalCoolTimeMax;
}

public class TimerSaveData
{
    public eStateTimerType m_Type;
    public int m_LoopCount;
    public SkillEffectCalcData m_SkillEffectData;
    public int m_Timer;
}

public class CharaBaseSaveData
{
    public LogStatusData m_Now;
    public LogStatusData m_Base;
}

public class CharaSaveData : CharaBaseSaveData
{
    public TimerSaveData[] m_Timer;
    public InputSaveData m_Input;

    public CharaSaveData()
    {
        // Creates one TimerSaveData per eStateTimerType value below Max. The InputSaveData
        // cooldown arrays stay null.
        m_Timer = new TimerSaveData[ (int)eStateTimerType.Max ];

        for( int i = 0; i < (int)eStateTimerType.Max; ++i )
        {
            m_Timer[ i ] = new TimerSaveData();
        }

        m_Input = new InputSaveData();
    }
}

public class BattleSaveData
{
    public CharaSaveData[] m_Chara;
    public CharaBaseSaveData[] m_SubChara;
}
