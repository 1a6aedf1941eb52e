/*
 * Keeps one static instance that starts the home screen's server requests early and holds their
 * results. Creating it makes a GameObject that survives scene loads, adds an AppWebUserOwnMonster
 * that requests the monster list, and adds an AppWeb that posts the user ID to the home info
 * endpoint; both retry on error. The static getters return null before StartProcess and after
 * Finish, and the info response stays empty until the success callback stores its text.
 */
using UnityEngine;

public class HomeLoadingProcess
{
    //シングルトンにします.
    private static HomeLoadingProcess s_Instance = null;

    //--- メンバ変数（取得系）　--- ---
    private string m_HomeMenuInfoResponse = string.Empty;
    private AppWebUserOwnMonster m_OwnMonster = null;
    private AppWeb m_HomeMenuInfo = null;
    private GameObject m_Obj = null;



    //--- メンバ関数 --- --- --- ---
    private HomeLoadingProcess()
    {
        this.m_Obj = new GameObject("HomeLoadingProcess");
        if (null == this.m_Obj)
        {
            return;
        }
        UnityEngine.GameObject.DontDestroyOnLoad(this.m_Obj);

        //モンスターの取得.
        this.m_OwnMonster = this.m_Obj.AddComponent<AppWebUserOwnMonster>();
        this.m_OwnMonster.RequestMonsterList(true);
        this.m_OwnMonster.RetryOnError = true;

        //ホーム画面で必要なものをざっくり取得
        this.m_HomeMenuInfo = this.m_Obj.AddComponent<AppWeb>();
        this.m_HomeMenuInfo.CodePath = "Game2/Home/GetHomeMainInfo.php";
        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("home_main", 1);
        
        this.m_HomeMenuInfo.SetWWWForm(form);
        this.m_HomeMenuInfo.RetryOnError = true;
        // The request completes later; its outcome arrives through HomeMenuInfoSuccess or
        // HomeMenuInfoError on this instance.
        this.m_HomeMenuInfo.ExecRequest(new AppWebBase.CallbackSuccessBase(this.HomeMenuInfoSuccess), new AppWebBase.CallbackErrorBase(this.HomeMenuInfoError), true);

    }

    //Instanceのもろもろを呼びだす場所.
    public static void StartProcess()
    {
        // Ends any earlier instance first, so calling this again restarts both requests instead of
        // adding another object.
        HomeLoadingProcess.Finish();

        HomeLoadingProcess.s_Instance = new HomeLoadingProcess();
    }


    //Instanceが生存してるかどうかを取得.
    public static bool IsActive()
    {
        return (null != HomeLoadingProcess.s_Instance);
    }
    public static void Finish()
    {
        if (HomeLoadingProcess.s_Instance != null)
        {
            HomeLoadingProcess.s_Instance.Clear();
            // Destroying the shared object also removes the request components on it.
            GameObject.Destroy(HomeLoadingProcess.s_Instance.m_Obj);
            HomeLoadingProcess.s_Instance = null;
        }
    }


    public static AppWebUserOwnMonster GetOwnMonster()
    {
        if (HomeLoadingProcess.s_Instance == null)
        {
            return null;
        }

        return HomeLoadingProcess.s_Instance.m_OwnMonster;
    }
    public static void ClearOwnMonster()
    {
        if (HomeLoadingProcess.s_Instance == null)
        {
            return;
        }

        // Only drops the reference; the component stays on the shared object until Finish.
        HomeLoadingProcess.s_Instance.m_OwnMonster = null;
    }
    
    public static AppWeb GetHomeMenuInfo()
    {
        if (HomeLoadingProcess.s_Instance == null)
        {
            return null;
        }
        return HomeLoadingProcess.s_Instance.m_HomeMenuInfo;
    }
    public static string GetHomeMenuInfoResponse()
    {
        if (HomeLoadingProcess.s_Instance == null)
        {
            return null;
        }
        return HomeLoadingProcess.s_Instance.m_HomeMenuInfoResponse;
    }
    //失敗(成功)した時のコールバック.
    private void HomeMenuInfoSuccess(string text)
    {
        this.m_HomeMenuInfoResponse = text;
    }
    private void HomeMenuInfoError(int err_no)
    {
        // Errors are only logged, and the stored response is left as it was.
        Util.Log(err_no);
    }

    //もろもろクリアする時に呼ばれる.
    private void Clear()
    {
        this.m_OwnMonster = null;
        this.m_HomeMenuInfo = null;
        this.m_HomeMenuInfoResponse = null;
    }


}
