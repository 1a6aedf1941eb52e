/*
 * Calls a callback repeatedly, every m_SetTime seconds, while enabled. The countdown starts at
 * zero, so the first Update after Init with a positive time fires immediately and reloads it.
 */
using UnityEngine;

public class Tansaku_Timer : MonoBehaviour
{
    public delegate void Event();

    float m_Timer = 0;
    float m_SetTime = 0;
    Event m_Func;
    bool m_Enable = true;

    public void Init( int time, Event func )
    {
        // Whole seconds only; Sec can set a fractional value later.
        m_SetTime = time;
        m_Func = func;
    }

    /// <summary>
    /// 使用状態
    /// </summary>
    public bool enable
    {
        get { return m_Enable; }
        set { m_Enable = value; }
    }

    /// <summary>
    /// 設定されている秒数を取得
    /// </summary>
    public float Sec
    {
        get { return m_SetTime; }
        // Affects only the next reload; a countdown already running keeps its current value.
        set { m_SetTime = value; }
    }

    void Update()
    {
        if( m_Func == null || !m_Enable ) return;

        // A zero or negative time pauses the timer without touching the countdown.
        if( m_SetTime <= 0 )
            return;

        m_Timer -= Time.deltaTime;

        if( m_Timer <= 0 )
        {
            m_Func();
            // Reloads to the full period rather than carrying over the overshoot, so each interval
            // runs slightly long by up to a frame.
            m_Timer = m_SetTime;
        }
    }
}
