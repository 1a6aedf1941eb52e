/*
 * Shows one player entry in a host list. Create instantiates the panel prefab under this object,
 * offsets it by index, hides the monster-related parts, fills the name and rank text, starts a
 * thumbnail download and wires an OK button. Update then drives that button each frame unless
 * SetButtonEnableFlag(false) has paused it. A press sends a friend-add request for the profile's
 * user and passes the user id two levels up the hierarchy as a DecRequest message.
 */
using UnityEngine;

public class HostListPanel : MonoBehaviour
{
    public GameObject PanelPrefab;
    public MobageThumnail MobageThumnailPrefab;
    private GameObject m_UIObj;
    private CommonUIButton m_ReqOKButton;
    private Camera m_Camera;
    private int m_UserID;
    private UserProfile m_Profile;
    private MobageThumnail m_Thumnail;
    private bool m_ButtonEnableFlag = true;

    public void Create(int idx, UserProfile profile, Camera camera)
    {
        m_Camera = camera;
        m_Profile = profile;
		
		m_UIObj = Instantiate(PanelPrefab) as GameObject;
		if (m_UIObj)
		{
            // The panel moves 0.2 lower per index from 0.5 above the prefab position; for example,
            // idx 2 adds 0.1 to y. The next line overwrites x with -0.1, so every row lines up in
            // one column.
            m_UIObj.transform.position += new Vector3(0.0f, 0.5f - ((float)idx * 0.2f), 0.0f);
                m_UIObj.transform.position = new Vector3(-0.1f, m_UIObj.transform.position.y, m_UIObj.transform.position.z);

			m_UIObj.transform.parent = transform;
			// The panel is shared with monster entries, so its monster base, rank, name and frame
			// children are switched off and only player data stays visible.
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChildNameStrict(m_UIObj, "Base_Monster"), false);
            CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Base_Monster_Rank"), false);
            CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Text_MonsterName"), false);
            CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Waku"), false);
			
			// Runs only after m_UIObj exists, because the thumbnail and the button both search its
			// children, and the thumbnail reads m_Camera and m_Profile stored above.
			CreateUserThumnail();
			Tk2dUtil.SetText(m_UIObj, "Text_PCName", profile.name);
			Tk2dUtil.SetText(m_UIObj, "Text_Rank", "" + string.Format(AllText.GetString(AllText.CommonRank), profile.rank));
            CreateReqOKButton();
		}
    }

    private void CreateUserThumnail()
    {
		m_Thumnail = Instantiate(MobageThumnailPrefab) as MobageThumnail;
		if(null == m_Thumnail ) {
			return;
		}
		
		m_Thumnail.GuiCamera = m_Camera;
		
      	GameObject targetObj = CommonFunc.SearchChild(m_UIObj, "Dammy_PC");
		if(null == targetObj) {
			return;
		}
		
		m_Thumnail.StartDownload(m_Profile.user_id, targetObj);
	}

    /// <summary>
    /// 「ＯＫ」ボタン作成処理.
    /// </summary>
    private void CreateReqOKButton()
    {
        m_ReqOKButton = new CommonUIButton();
        if( m_ReqOKButton == null )
        {
            return;
        }
        GameObject btn = CommonFunc.SearchChild(m_UIObj, "Btn_FriendOk");
        if( !m_ReqOKButton.CreateSimple(m_Camera, btn) )
        {
            Util.Log("Button Failed.");
        }
        Tk2dUtil.SetText(btn, "Text_FriendOk", AllText.GetString(AllText.QuestInviteAccept));
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
    void Update()
    {
        if (!m_ButtonEnableFlag)
        {
            return;
        }

        UpdateReqOKButton();
    }

    /// <summary>
    /// 「ＯＫ」ボタン更新処理.
    /// </summary>
    private void UpdateReqOKButton()
    {
        if (m_ReqOKButton == null)
        {
            return;
        }
        m_ReqOKButton.Exec(Time.deltaTime);
        if (m_ReqOKButton.HitCheck(true))
        {
            // A new AppWebFriendList component is added to this object on each accepted press.
            AppWebFriendList friendList = gameObject.AddComponent<AppWebFriendList>();
            if (friendList)
            {
                friendList.RequestAddFriend(m_Profile.user_id);
            }
            CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_UIObj, "Btn_FriendOk"), false);

            // Clearing the button makes the press a one-time action, because UpdateReqOKButton
            // returns early from then on.
            m_ReqOKButton = null;
            //１行上の階層に伝達する
            transform.parent.parent.gameObject.SendMessage("DecRequest", m_Profile.user_id);
        }
    }

    public void SetButtonEnableFlag(bool in_Flag)
    {
        m_ButtonEnableFlag = in_Flag;
    }
}
