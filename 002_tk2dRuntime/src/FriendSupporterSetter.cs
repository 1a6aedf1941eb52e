/*
 * Posts the stored owned-monster ID to the server as the user's friend supporter in a single
 * request, then destroys its own GameObject once the request reports success or error.
 */
using UnityEngine;

public class FriendSupporterSetter : MonoBehaviour
{
    int m_MonsterOwnID;
    /// <summary>
    /// Assign this before Start runs, because Start reads the value only once when building the
    /// form.
    /// </summary>
    public int MonsterID
    {
        get{
            return m_MonsterOwnID;
        }
        set {
            m_MonsterOwnID = value;
        }
    }

    AppWeb m_AppWeb;
    // Use this for initialization
    void Start()
    {
        m_AppWeb = gameObject.AddComponent<AppWeb>();
        if(null == m_AppWeb)
        {
            Destroy(gameObject);
            return;
        }

        m_AppWeb.CodePath = "Game2/UserOwnMonster/SetFriendSupporter.php";
        WWWForm form = new WWWForm();
		form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("own_id", m_MonsterOwnID);

        m_AppWeb.SetWWWForm(form);
        m_AppWeb.ExecRequest(
            new AppWebBase.CallbackSuccessBase(SetSupporterSuccess),
            new AppWebBase.CallbackErrorBase(SetSupporterError),true
        );

    }

    void Update()
    {
    }

    void SetSupporterSuccess(string text)
    {
        Destroy(gameObject);
   }
    /// <summary>
    /// Errors are not retried, so a failed request leaves nothing behind.
    /// </summary>
    void SetSupporterError(int err_no)
    {
        Destroy(gameObject);
	}

}
