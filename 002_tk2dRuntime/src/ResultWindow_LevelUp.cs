/*
 * Plays a level-up banner as a state machine advanced once per frame by Update. SetStart stores
 * the stat gains and arms the Start state only while Off, and CheckEnd reports true once the cycle
 * has returned to Off. The next frame fills the text, plays the opening clip and the level-up
 * sound, and raises the layout by m_OffSetY. The following Update puts it back and waits for the
 * opening clip to end before looping, a tap plays the closing clip, and when that ends the layout
 * is hidden.
 */
using UnityEngine;

public class ResultWindow_LevelUp : MonoBehaviour {
    private GameObject m_Layout;
    private Animation  m_Animation;
    private tk2dTextMesh m_TextMesh;

    private enum eMode : int {
        Off = 0,
        Start,
        Appear,
        Disp,
        Disappear,
    }

    private enum eAnim : int {
        Start = 0,
        Loop,
        Close,
    }

    /// <summary>
    /// Indexed by eAnim, so the clip order must match that enum.
    /// </summary>
    private string[] AnimNameTbl = new string[] {
        "LevelUp01", 
        "LevelUp02", 
        "LevelUp03"
    };

    private eMode           m_Mode;
    private LevelUpInfo.AddVal m_Lvinfo;
    /// <summary>
    /// Layout position saved in SetStartAnim and written back on every Appear frame, so the raise
    /// lasts a single frame.
    /// </summary>
    private Vector3         m_orgpos;
    private float           m_OffSetY = 200f;

    // UI入力
    private bool            m_EnableInput = true;

	#region property
    public bool EnableFlag_Input {
        set {
            m_EnableInput = value;
        }
    }
	#endregion

    /// <summary>
    /// A missing Animation or text mesh does not fail here; SetStart refuses to start until they
    /// exist.
    /// </summary>
    public bool Initialize(GameObject prefab) {
        if (prefab == null) { return false; }

        m_Layout = Instantiate(prefab) as GameObject;
        if (m_Layout == null) { return false; }

        m_Layout.transform.parent = transform;
        m_Layout.transform.localPosition = new Vector3(0f, 0f, 0f);

        m_Animation = m_Layout.GetComponent<Animation>();
        m_TextMesh = TansakuUtil.SearchChildTextMesh(m_Layout, "Text_LevelUp");
        CommonFunc.SetActive(m_Layout, false);
        
        return true;
    }

    public bool SetStart(LevelUpInfo.AddVal addVal) {
        // A second request while a banner is still running is refused rather than restarting it.
        if (m_Mode != eMode.Off) { return false; }
        if (m_Layout == null || m_TextMesh == null || m_Animation == null) {
            Util.Log("inst is null"); return false;
        }

        m_Lvinfo = addVal;
        m_Mode = eMode.Start;

        return true;
    }

    public bool CheckEnd() {
        return (m_Mode == eMode.Off);
    }
    
    private void Update() {
        if (m_Layout == null) { return; }

        switch(m_Mode) {
        case eMode.Off: 
            break;
        case eMode.Start: 
            SetStartAnim();
            break;
        case eMode.Appear: 
            //座標戻し
            m_Layout.transform.localPosition = m_orgpos;
            Exec_Appear();
            break;
        case eMode.Disp:
            Exec_Disp();
            break;
        case eMode.Disappear:
            Exec_Disappear();
            break;
        }
    }
    
    private void SetStartAnim() {
        CommonFunc.SetActive(m_Layout, true);

        // Level stays 0 if the main owned monster is not found; it is read when the banner starts,
        // not when SetStart was called.
        int level = 0;
        MonsterInfo mons = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
        if (mons != null) {
            level = mons.level;
        }
        string text = CreateText(m_Lvinfo, level);
        TansakuUtil.ChangeTextMeshText(m_TextMesh, text);

        m_Animation.Play(AnimNameTbl[(int)eAnim.Start]);
        ResultSound.PlaySE(ResultSound.Se.LevelUp);//「レベルアップ」表示の際に音

        //表示前に表示位置をずらす
        Vector3 localPos = m_Layout.transform.localPosition;
        m_orgpos = localPos;
        
        localPos.y += m_OffSetY;
        m_Layout.transform.localPosition = localPos;
        
        m_Mode = eMode.Appear;
    }
    
    private void Exec_Appear() {
        if (!m_Animation.IsPlaying(AnimNameTbl[(int)eAnim.Start])) {
            CommonFunc.SetActive(m_TextMesh.gameObject, true);
            m_Animation.Play(AnimNameTbl[(int)eAnim.Loop]);
            // Sample applies the new clip's first frame at once instead of waiting for the next
            // animation update.
            m_Animation.Sample();
            m_Mode = eMode.Disp;
        }
    }

    private void Exec_Disp() {
        if (GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME)) {
            // A click that arrives while input is disabled is simply dropped; the banner stays up
            // until a later click.
            if (m_EnableInput == false) return;
            m_Animation.Play(AnimNameTbl[(int)eAnim.Close]);
            m_Animation.Sample();
            m_Mode = eMode.Disappear;
        }
    }
    
    private void Exec_Disappear() {
        // Hiding waits until the closing clip has finished, and only then can CheckEnd report
        // true.
        if (!m_Animation.IsPlaying(AnimNameTbl[(int)eAnim.Close])) {
            m_Animation.Stop();
            CommonFunc.SetActive(m_Layout, false);
            m_Mode = eMode.Off;
        }
    }

    /// <summary>
    /// Always writes the level line and the recover line, with a line for each stat only if its
    /// gain is positive; gains of HP 5, Attack 0 and Guard 2 give four lines in all.
    /// </summary>
    private string CreateText(LevelUpInfo.AddVal addVal, int level) {
        string ret = string.Format(AllText.GetString(AllText.QuestLevelUpLevel), level) + "\n"; 

        if (addVal.HP > 0)       { ret += string.Format(AllText.GetString(AllText.QuestLevelUpHP),     addVal.HP)       + "\n";}
        if (addVal.Attack > 0)   { ret += string.Format(AllText.GetString(AllText.QuestLevelUpAttack), addVal.Attack)   + "\n";}
        if (addVal.Guard > 0)    { ret += string.Format(AllText.GetString(AllText.QuestLevelUpGuard),  addVal.Guard)    + "\n";}
        if (addVal.Speed > 0)    { ret += string.Format(AllText.GetString(AllText.QuestLevelUpSpeed),  addVal.Speed)    + "\n";}
        if (addVal.Critical > 0) { ret += string.Format(AllText.GetString(AllText.QuestLevelUpCritical), addVal.Critical) + "\n";}

        ret += AllText.GetString(AllText.QuestLevelUpRecover);
        
        return ret;
    }
}
