/*
 * Reports whether the screen counts as small, which happens only on Android when the height is
 * under 600 or the width is under 400 pixels; every other platform gives false.
 */
using UnityEngine;

public class MobageScreen : MonoBehaviour {

    /* 解像度チェック
     */
    public static bool CheckSmallReso()
    {
        bool bCheck = false;
        switch(Application.platform) {
            case RuntimePlatform.Android:
                // Example: 360x640 is small because the width is under 400, while 480x800 is not.
                if( (600 > Screen.height) || (400 > Screen.width) ) {
                    bCheck = true;
                }
                break;
            case RuntimePlatform.IPhonePlayer:
            default:
                break;
        }
        return bCheck; 
    }
}
