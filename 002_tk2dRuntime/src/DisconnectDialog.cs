/*
 * Shows a network error dialog no more than once every five seconds, and only one at a time.
 * ShowReq creates a persistent host object holding this component on first use, checks the
 * Unix-time throttle, sets flag_open and opens SystemDialog. Update on the host clears flag_open
 * once the dialog reports a result, and restarts the throttle timer from that moment.
 */
using UnityEngine;

public class DisconnectDialog : MonoBehaviour {


    /// <summary>
    /// -1 means no dialog has been shown yet.
    /// </summary>
    private static long prev_disp_time = -1;
    private static bool flag_open = false;

    public enum MsgType {
        Disconnection,
        Timeout,
        TimeoutRetry,
        ErrorRetry,
    }
    static private DisconnectDialog s_Instance = null;

    /// <summary>
    /// The order must match MsgType, because ShowReq indexes this table with (int)msg_type.
    /// </summary>
    static private string[] s_MsgTbl =
    {
        AllText.GetString(AllText.NetworkDisconnection),
        AllText.GetString(AllText.NetworkTimeout),
        AllText.GetString(AllText.NetworkTimeoutRetry),
        AllText.GetString(AllText.NetworkErrorRetry)
    };


    static public void ShowReq(DisconnectDialog.MsgType msg_type) {
        if(flag_open) return;

        if(null == s_Instance) {
            GameObject obj = new GameObject("DisconnectDialog");

            GameObject.DontDestroyOnLoad(obj);

            s_Instance = obj.AddComponent<DisconnectDialog>();
        }

        bool flag = false;
        if(0 > prev_disp_time) {
            flag = true;

            prev_disp_time = CommonFunc.UnixEpochTimeNow();
        }
        else {
            long cur_time = CommonFunc.UnixEpochTimeNow();
            // The gap must be strictly more than five seconds. After a display at 100, a request
            // at 105 is dropped and one at 106 is shown.
            if(5 < cur_time - prev_disp_time) {
                flag = true;

                prev_disp_time = cur_time;
            }
        }

        if(!flag) return; 


        flag_open = true;

        SystemDialog.Open("エラー", s_MsgTbl[(int)msg_type]);
    }

    static public bool IsClose() {
        return !flag_open;
    }

    
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update () {
        if( ! flag_open) return;

        if(SystemDialog.RESULT.NONE != SystemDialog.GetResult()) {
            // Restarting the timer at close means the next dialog can appear only more than five
            // seconds after the user dismisses this one.
            prev_disp_time = CommonFunc.UnixEpochTimeNow();

            flag_open = false;
        }
    }
}
