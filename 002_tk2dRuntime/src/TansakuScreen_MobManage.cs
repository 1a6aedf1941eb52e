/*
 * Shows and starts all assigned mobs when a shared static flag turns on and hides them when it
 * turns off. SetStart and SetStop only set the flag; each manager applies the change in its next
 * Update, once per transition.
 */
using UnityEngine;

public class TansakuScreen_MobManage : MonoBehaviour
{
    public TansakuScreen_MobChara[] MobChara;

    /// <summary>
    /// Static, so every manager instance follows the same flag.
    /// </summary>
    static bool g_OnFlag = false;

    public static void SetStart()
    {
        g_OnFlag = true;
    }

    public static void SetStop()
    {
        g_OnFlag = false;
    }

    enum eState
    {
        Off,
        On,
    }

    /// <summary>
    /// Starts Off because Start has already hidden the mobs; the first Update with the flag on
    /// shows and starts them.
    /// </summary>
    eState m_State = eState.Off;

    void Start()
    {
        for (int i = 0; i < MobChara.Length; i++)
        {
            MobChara[i].Initialize();
            CommonFunc.SetActive(MobChara[i].gameObject, false);
        }
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.Off: { Exec_Off(); break; }
            case eState.On: { Exec_On(); break; }
        }
    }

    void Exec_Off()
    {
        if (g_OnFlag)
        {
            for (int i = 0; i < MobChara.Length; i++)
            {
                CommonFunc.SetActive(MobChara[i].gameObject, true);
                // Each switch to on calls SetStart again, which restarts path movement with zero
                // wait.
                MobChara[i].SetStart();
            }

            m_State = eState.On;
        }
    }

    void Exec_On()
    {
        if (!g_OnFlag)
        {
            for (int i = 0; i < MobChara.Length; i++)
            {
                CommonFunc.SetActive(MobChara[i].gameObject, false);
            }

            m_State = eState.Off;
        }
    }
}
