/*
 * Stores per-item option values in PlayerPrefs under a prefix plus the EItem name, for example
 * "OPTION_RATIO_BgmVolume". The on/off flag is kept as 1 or 0 and defaults to on; the float ratio
 * defaults to 0.5.
 */
using UnityEngine;

public class OptionSettings
{
    public enum EItem
    {
        MasterVolume,   // マスター音量
        BgmVolume,      // BGM音量
        SeVolume,       // SE音量

        DispEquip,

        Num,
        /// <summary>
        /// NumSound equals DispEquip (3), so loops that stop at it cover only the three volume
        /// items.
        /// </summary>
        NumSound = (int)DispEquip,      // 上記、音量周りの数
    };
    
    static private string PREF_KEY_FLAG = "OPTION_FLAG_";
    static private string PREF_KEY_RATIO = "OPTION_RATIO_";

    static float DEFAULT_RATIO = 0.5f;

    // item個別のは一旦PlayerPrefsに突っ込んでおく
    static public bool IsAvailable(EItem in_Item)
    {
        int nFlag = PlayerPrefs.GetInt(PREF_KEY_FLAG + in_Item, 1);
        return (nFlag != 0);
    }
    static public float GetRatio(EItem in_Item)
    {
        return (PlayerPrefs.GetFloat(PREF_KEY_RATIO + in_Item, DEFAULT_RATIO));
    }

    static public void SetAvailable(EItem in_Item, bool in_Flag)
    {
        PlayerPrefs.SetInt(PREF_KEY_FLAG + in_Item, in_Flag ? 1 : 0);
    }
    static public void SetRatio(EItem in_Item, float in_Ratio)
    {
        PlayerPrefs.SetFloat(PREF_KEY_RATIO + in_Item, in_Ratio);
    }
};
