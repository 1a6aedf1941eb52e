/*
 * Turns the Escape key into either registered callbacks or a quit confirmation. With no callback
 * registered, a press starts a 0.8 s countdown. CheckPush returns true and clears that countdown
 * while it runs; if no one calls it, the countdown runs out and a cancelable dialog opens. OK in
 * that dialog quits the application; Cancel or another Escape closes it.
 */
using UnityEngine;

public class EscapeButton : MonoBehaviour
{
    public delegate void OnPush();

    private static OnPush s_OnPushFunc = null;

    /// <summary>
    /// Negative means idle; a positive value is the seconds left before the dialog opens.
    /// </summary>
    private static float s_Cnt = -1;

    // プッシュされてるか
    public static bool CheckPush()
    {
        if(s_Cnt < 0 ) 
		{
			return false;
		}
        
        // 初期化処理
        s_Cnt = -1;
        return true;
    }

    // プッシュ時のコールバックを登録
    public static void SetOnPush(OnPush push_callback)
    {
        s_OnPushFunc += push_callback;
    }
    // プッシュ時のコールバックを解除
    public static void DelOnPush(OnPush push_callback)
    {
        s_OnPushFunc -= push_callback;
    }

    private bool m_DialogOpen = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_DialogOpen)
        {
            SystemDialog.RESULT result = SystemDialog.GetResult();
            // Escape pressed while the dialog shows no result counts as cancel.
            if (result == SystemDialog.RESULT.NONE && CheckKeyDown())
            {
                result = SystemDialog.RESULT.CANCEL;
            }
            switch (result)
            {
                case SystemDialog.RESULT.OK:
                    Application.Quit();
                    break;
                case SystemDialog.RESULT.CANCEL:
                    m_DialogOpen = false;
                    break;
            }
            return;
        }

        if (s_Cnt < 0)
        {
            if (CheckKeyDown())
            {
                // Registered callbacks take the press, and no countdown starts.
                if (s_OnPushFunc != null && 0 < s_OnPushFunc.GetInvocationList().GetLength(0))
                {
                    s_OnPushFunc();
                    return;
                }

                s_Cnt = 0.8f;
            }
        }
        else
        {
            s_Cnt -= Time.deltaTime;
            if (s_Cnt <= 0)
            {
                // From here on, Update only polls the dialog until it returns a result.
                m_DialogOpen = true;
			    SystemDialog.OpenCancelable(AllText.GetString(AllText.DialogueInfo), AllText.GetString(AllText.DialogueExit));
            }
        }
    }

    private bool CheckKeyDown()
    {
		// Escape is ignored until IntroSequence reports that it has finished.
		if (!IntroSequence.CheckFinish ()) {
			return false;
		}

        return Input.GetKeyDown(KeyCode.Escape);
    }
}
