/*
 * Requests battle data from the server and caches each parsed JSON reply in a field behind a
 * read-only property. Each request method builds a form holding the user ID, sets CodePath and
 * FormInfo, then calls ExecRequest with a success handler that logs the text and deserializes it
 * with JsonMapper. Every failure goes to CommonCallbackErrorToReturnHome. The cached fields stay
 * null until their handler runs, so callers can poll isExecRequest before reading them.
 */
using UnityEngine;
using LitJson;

public class ContinueData
{
    /// <summary>
    /// Raw integer mapped from the JSON key of the same name; isContinue treats any nonzero value
    /// as true, for example 2 or -1.
    /// </summary>
    public int IsContinue = 0;
    public bool isContinue
    {
        get
        {
            return (IsContinue != 0);
        }
    }
}


public class AppWebBattle : AppWeb
{
    public class StateCorrectionData
    {
        public double AtkRate;
        public double GrdRate;
        public double SpdRate;
        public double CriRate;
    }

    public class BattleMonsterData
    {
        public int BattleCalcVer;
        public QuestUserStatus NowState;
        public MonsterInfo[] Monster;
        public string[] Owner;
        public string LogServer;
        public SSkillData[] SkillData;
        public PassiveBtlSkillData[] PassiveSkillData;
        public StateCorrectionData CorrectionData;
    }

    public class BattleKeyData
    {
        public int SaveKey;
        public int LoadKey;
    }

    /// <summary>
    /// All three stay null until the matching success handler has run at least once.
    /// </summary>
    BattleMonsterData m_BattleMonster;
    ContinueData m_ContinueData;
    BattleKeyData m_BattleKeyData;
    public AppWebBattle()
        : base()
    {
    }

    //--------------------------------------------------

    public bool isExecRequest
    {
        get { return IsExecRequest(); }
    }

    /// <summary>
    /// ゲットしたキャラクターデータ取得用
    /// </summary>
    public BattleMonsterData battleMonsterData
    {
        get { return m_BattleMonster; }
    }

    public ContinueData continueData 
    {
        get{ return m_ContinueData; }
    }

    public uint saveKey
    {
        get
        {
            // Reads as 0 until GetBattleKey succeeds. The int-to-uint cast wraps negatives, so a
            // SaveKey of -1 comes out as 4294967295.
            if(m_BattleKeyData == null)
            {
                return ((uint)0);
            }
            return ((uint)m_BattleKeyData.SaveKey);
        }
    }

    public uint loadKey
    {
        get
        {
            if (m_BattleKeyData == null)
            {
                return ((uint)0);
            }
            return ((uint)m_BattleKeyData.LoadKey);
        }
    }
    //------------------------------

    public void GetBattleMonsterData()
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);

        CodePath = "Game2/Battle/GetMonsterData.php";
        FormInfo = form;

        ExecRequest(GetBattleMonsterDataSuccess, CommonCallbackErrorToReturnHome, true);
    }

    public void GetEventBattleMonsterData()
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);

        CodePath = "Game2/Battle/GetEventBattleMonster.php";
        FormInfo = form;

        // Both fetch methods share GetBattleMonsterDataSuccess, so normal and event monster data
        // land in the same field, and the later reply replaces the earlier one.
        ExecRequest(GetBattleMonsterDataSuccess, CommonCallbackErrorToReturnHome, true);
    }

    public void GetBattleMonsterDataSuccess(string text)
    {
        Util.Log(text);

        m_BattleMonster = JsonMapper.ToObject< BattleMonsterData >(text);
    }

    public void CheckContinue(bool isBattle)
    {
        // The form carries the flag as an integer: true is sent as 1 and false as 0.
        int isBattleNum = (isBattle)?(1):(0);
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);
        form.AddField("IsBattle", isBattleNum);

        CodePath = "Game2/Battle/CheckContinue.php";
        FormInfo = form;

        ExecRequest(CheckContinueSuccess, CommonCallbackErrorToReturnHome, true);
    }

    public void CheckContinueSuccess(string text)
    {
        Util.Log(text);

        m_ContinueData = JsonMapper.ToObject<ContinueData>(text);
    }
    public void GetBattleKey()
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID",UserStatus.systemInfo.UserID);

        CodePath = "Game2/Battle/GetBattleKey.php";
        FormInfo = form;

        ExecRequest(GetBattleKeySuccess,CommonCallbackErrorToReturnHome,true);
    }
    public void GetBattleKeySuccess(string text)
    {
        Util.Log(text);

        // From here on, saveKey and loadKey return the server's values instead of 0.
        m_BattleKeyData = JsonMapper.ToObject<BattleKeyData>(text);
    }

    public void DeleteBattleKey()
    {
        WWWForm form = new WWWForm();
        form.AddField("UserID", UserStatus.systemInfo.UserID);

        CodePath = "Game2/Battle/DeleteBattleKey.php";
        FormInfo = form;

        ExecRequest(DeleteBattleKeySuccess,CommonCallbackErrorToReturnHome,true);
    }

    /// <summary>
    /// Only logs the reply. m_BattleKeyData is not cleared, so saveKey and loadKey keep returning
    /// the deleted keys.
    /// </summary>
    public void DeleteBattleKeySuccess(string text)
    {
        Util.Log(text);
    }
}
