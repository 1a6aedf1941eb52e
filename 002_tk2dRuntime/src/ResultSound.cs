/*
 * Plays the result screen's sound effects and voices through one live instance that the static
 * entry points forward to, and they do nothing while no instance exists. Start queues an asset
 * bundle load, and Update polls it each frame until the sound manager prefab arrives, then
 * instantiates it under this object. SetStart looks up the main quest monster's base type and
 * loads the common bank plus that type's voice bank. SetEnd unloads the voice bank, and OnDestroy
 * unloads everything.
 */
using UnityEngine;

public class ResultSound : MonoBehaviour {
    private SoundManager  m_Snd;

    private int m_SoundManagerLoadID = -1;
    private int m_ResultVoBankNo = -1;

    public enum SoundBank : int
    {
        Common = 0,
        /// <summary>
        /// Bank numbers passed straight to the sound manager; the voice banks follow Common in
        /// declaration order.
        /// </summary>
        ResultVo_BD,
        ResultVo_BF,
        ResultVo_DR,
        ResultVo_HR,
        ResultVo_WO,
        ResultVo_WV,
    }
	
	/// <summary>
	/// Each value is cast to int and used as the cue index inside the Common bank.
	/// </summary>
	public enum Se : int {
		Food, 
		GoodJob, 
		LevelUp
	}
	
	/// <summary>
	/// Each value is cast to int and used as the cue index inside the voice bank picked for the
	/// monster type.
	/// </summary>
	public enum Vo : int {
		Favorite, 
		Hate
	}

    private static ResultSound s_Instance = null;

    public static void SetStart() {
        MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
        // When the main owned monster is not found, the monster ID is taken from battle data slot
        // 0 instead.
        int monsType = (info != null) ? info.type : BattleSetting.GetBattleData(0).m_MonsterID;
        eMonsterBaseType monsBaseType = (eMonsterBaseType)MonsterTbl.Instance.GetData(monsType).BaseType;
        // Unity's bool conversion is false for a null or destroyed component, so a call made with
        // no live instance is dropped.
        if (s_Instance) {
            s_Instance.StartResult(monsBaseType);
        }
    }

    public static void SetEnd() {
        if (s_Instance) {
            s_Instance.EndResult();
        }
    }

    public static void PlaySE(Se se) {
        if (null == s_Instance) {
            return;
        }
        s_Instance.PlaySoundEffect((int)se);
    }

    public static void PlayVo(Vo vo) {
        if(null == s_Instance) {
            return;
        }
        s_Instance.PlayVoice((int)vo);
    }

    //MonoBehaviour-->
    private void Awake() {
        // Awake runs before any Start, so the static calls reach this object as soon as it exists.
        s_Instance = this;
    }
    
    private void Start() {
        string prefabPath = "Sound/Adv/SoundManageResult.asb"; 
        m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(prefabPath, true);//バンドルファイルからのローダ？
    }

    private void OnDestroy() {
        if (m_Snd) {
            m_Snd.UnLoadAll();
        }
        s_Instance = null;
    }

    private void Update() {
        // A non-negative ID means a load is pending; it is reset to -1 once the prefab is
        // returned, even when instantiation fails, so polling happens only until then.
        if (0 <= m_SoundManagerLoadID) {
            GameObject soundManager_Ref = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);//prefabに書いてあるもの
            if (soundManager_Ref != null) {
                GameObject soundManager_Instance = Instantiate(soundManager_Ref) as GameObject;//prefabをつくる
                if (soundManager_Instance != null) {
                    m_Snd = soundManager_Instance.GetComponent<SoundManager>();//オーディオリソースをもつもの、つまりオーディオソースマネージャがくる
                    if (m_Snd) {
                        // Parenting puts the sound manager under this object, so it is destroyed
                        // along with it.
                        m_Snd.transform.parent = transform;
                    }
                }
                m_SoundManagerLoadID = -1;
            }
        }
    }
    //-- MonoBehaviour
    
    private void StartResult(eMonsterBaseType playerMonsType) {
        // Types outside the six mapped ones give -1, which EndResult treats as nothing to unload.
        m_ResultVoBankNo = GetSoundBankNo(playerMonsType);
        
        // If the sound manager has not arrived yet, the bank number is still recorded but no bank
        // is loaded.
        if (m_Snd) {
            m_Snd.Init();
            m_Snd.Load((int)SoundBank.Common);
            m_Snd.Load(m_ResultVoBankNo);//プレイヤーモンスorリンクモンスのバンクNo.ロード
        }
    }
    
    private void EndResult() {
        if (m_Snd && (0 <= m_ResultVoBankNo)) {
            m_Snd.UnLoad(m_ResultVoBankNo);
        }
    }

    private void PlaySoundEffect(int seIdx) {
        PlaySound((int)SoundBank.Common, seIdx);
    }

    private void PlayVoice(int seIdx) {
        PlaySound(m_ResultVoBankNo, seIdx);
    }

    private void PlaySound(int bankNo, int seIdx) {
        if (m_Snd != null) {
            m_Snd.PlaySE(bankNo, seIdx);
        }
    }

    private int GetSoundBankNo(eMonsterBaseType monsBaseType) {
        switch (monsBaseType) {
                case eMonsterBaseType.BD: return (int)SoundBank.ResultVo_BD;
                case eMonsterBaseType.BF: return (int)SoundBank.ResultVo_BF;
                case eMonsterBaseType.DR: return (int)SoundBank.ResultVo_DR;
                case eMonsterBaseType.HR: return (int)SoundBank.ResultVo_HR;
                case eMonsterBaseType.WO: return (int)SoundBank.ResultVo_WO;
                case eMonsterBaseType.WV: return (int)SoundBank.ResultVo_WV;
                default: return -1;
        }
    }
}
