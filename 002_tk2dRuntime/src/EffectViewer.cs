/*
 * Previews battle effects one at a time, by index, through an instantiated BattleEffectManager.
 * Start creates the manager and the first effect unless DebugAutoLogin.CheckDebugAutoLogin returns
 * true. The << and >> buttons destroy the current effect, unload its prefab, move m_EffectNo and
 * create the next effect. Creation loads the prefab, then a coroutine polls until the manager
 * returns an object, and m_IsLoading hides the buttons while it waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectViewer : MonoBehaviour
{
    public BattleEffectManager EffectMgrPrefab;

    private int m_EffectNo = 0;
    private BattleEffectManager m_EffMgr;

    private string m_Str;

    private GameObject m_Effect;
    private bool m_IsLoading = false;

    private void Start()
    {
        if (DebugAutoLogin.CheckDebugAutoLogin())
        {
            return;
        }

        m_EffMgr = Instantiate(EffectMgrPrefab) as BattleEffectManager;
        CreateEffect();
    }

    private void OnGUI()
    {
        float height = Screen.height * 0.8f;
        float width = Screen.width * 0.075f;
        float h = Screen.height * 0.1f;
        float margine = Screen.width * 0.05f;

        float sx = Screen.height * 0.2f;
        float sy = Screen.height * 0.9f;

        GUI.Label(new Rect(sx, sy, 300, 30), m_Str);

        // The status label is drawn before this return, so loading progress stays visible while
        // the buttons are hidden.
        if (m_IsLoading)
        {
            return;
        }

        // The range test comes after GUI.Button, so the button is always drawn and a click at
        // index 0 does nothing.
        if (GUI.Button(new Rect(Screen.width * 0.05f, h, width, height), "<<") && 1 <= m_EffectNo)
        {
            DestroyEffect();
            m_EffectNo--;
            CreateEffect();
        }

        if (GUI.Button(new Rect(Screen.width - margine - width, h, width, height), ">>") && m_EffectNo < m_EffMgr.EffectFileName.Length - 1)
        {
            DestroyEffect();
            m_EffectNo++;
            CreateEffect();
        }
    }

    private void CreateEffect()
    {
        if (null == m_EffMgr.EffectFileName[m_EffectNo])
        {
            m_Str = "EffNo:" + m_EffectNo.ToString() + " FileName is NULL";
            return;
        }
        if (string.Empty == m_EffMgr.EffectFileName[m_EffectNo])
        {
            m_Str = "EffNo:" + m_EffectNo.ToString() + " FileName is NULL";
            return;
        }
        
        m_EffMgr.LoadEffectPrefab(m_EffectNo);
        StartCoroutine(CreateEffectMain());
    }

    private IEnumerator CreateEffectMain()
    {
        m_IsLoading = true;
        m_Str = "EffNo:" + m_EffectNo.ToString() + " NowLoading...";
        // The same index selects the file name and, cast to eBattleEffect, the effect to create;
        // the loop retries once per frame until it gets a non-null object.
        while (null == (m_Effect = m_EffMgr.CreateEffect(Vector3.zero, Vector3.zero, (eBattleEffect)m_EffectNo)))
        {
            yield return 0;
        }
        m_Str = "EffNo:" + m_EffectNo.ToString() + " GenOK!";
        m_IsLoading = false;
    }

    private void DestroyEffect()
    {
        Destroy(m_Effect);
        m_EffMgr.UnloadEffectPrefab(m_EffectNo);
    }
}
