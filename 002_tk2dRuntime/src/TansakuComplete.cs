/*
 * Runs the quest-completion result screen as a state machine. It reports the completed quest to
 * the server and, for some results, shows the battle result window first. It then plays the
 * completion animation, fills the rank gauge and reward texts, and waits for the home button. If
 * the server response lists friends to invite, an invite flow runs before the end flag is set.
 * Init must register the state table before UpdateState does anything. Web callbacks only store
 * the response or error in fields, and the Exec functions poll those fields each frame. The owner
 * polls IsEnd, GetWebErrorNo and GetBgmRatio.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class TansakuComplete : StateBehaviour
{
    /// <summary>
    /// -1 means no error. Any value of 0 or more is an error number from InfoError or
    /// InviteSelectError, or 0 when the AppWeb component could not be added. The Exec functions
    /// poll it to leave their waiting state.
    /// </summary>
    private int m_WebErrorNo = -1;
    /// <summary>
    /// Holds the user id chosen in the host list, which is sent as from_user_id. It stays -1 until
    /// a choice is made.
    /// </summary>
    private int m_InviteFromUserID = -1;

    /// <summary>
    /// Each value indexes m_Button, ButtonJdjName and ButtonFlashName. Num sizes the button array.
    /// </summary>
    public enum EButton
    {
        Home = 0,

        Num,
    };

    /// <summary>
    /// Each value indexes m_TextMesh and TextMeshName in the same order, so a new entry needs a
    /// name at the matching position in TextMeshName.
    /// </summary>
    public enum ETextMesh
    {
        Condition = 0,
        Reward,
        CapacityFullMsg,
        QuestName,
        TreasurePoint,
        Info,
        Level,

        Num,
    }

    /// <summary>
    /// These ids are passed to SoundManager Load, PlaySE and UnLoad.
    /// </summary>
    private enum SE
    {
        Complete = 0,
        RankUp,
    }

	public GameObject ResultQuestCompAnimPrefab;
	public GameObject ResultWindowPrefab;
	public GameObject ResultCompPrefab;
	public GameObject ResultRankupPrefab;
    public HostList HostListPrefab;
    public WindowManage WindowManagePrefab;

    private GameObject m_ResultQuestCompAnimUI;
    private GameObject m_ResultWindowUI;
    private GameObject m_ResultCompUI;
	/// <summary>
	/// Set only when the rank rose. While it plays, ExecState_ExpAnim holds the state.
	/// </summary>
	public  Animation  m_ResultRankup;

    private HostList m_HostList = null;

    private CommonUIButton[] m_Button;
    private tk2dTextMesh[] m_TextMesh;
    private Animation m_Anim;

    private string[] ButtonJdjName = {"Btn_01"};
    private string[] ButtonFlashName= {"Btn_Push"};
    /// <summary>
    /// The order must follow ETextMesh, because InitState_ExpAnim looks up child i by
    /// TextMeshName[i].
    /// </summary>
    private string[] TextMeshName = {
       "Text_A02",
       "Text_A04",
       "Text_A05",		 
       "Text_QuestName",
       "Text_01",
       "Text_02",
       "Text_Level",
    };

    /// <summary>
    /// Passed in through Init and used for the buttons, the tutorial window, the host list and the
    /// invite dialog.
    /// </summary>
    private Camera GuiCamera;

    enum State
    {
        WaitWeb,
        ErrorWeb,
        BattleResult,
		InAnim,
		ExpAnim,
        Wait,
        End,
        InviteSelect,
        InviteSelectWait,
        InviteComplete,
    };

    public enum Type
    {
        CallInBattle,
        CallInQuestMap,
    }

    /// <summary>
    /// m_GaugeTimer counts seconds spent in ExpAnim and is reset on entry to that state.
    /// </summary>
    private ActionPointGage m_Gauge;
    private float m_GaugeTimer = 0;

    /// <summary>
    /// Makes Init run only once, so the state table is registered a single time.
    /// </summary>
    private bool m_InitFlag = false;
    private bool m_EndFlag = false;
    private QuestResultInfo m_ResultInfo;
    private InviteSelectInfo m_SelectInfo;
    private AppWeb m_AppWeb;
    private string m_InviteMsg;

    private SoundManager m_Snd;
    /// <summary>
    /// Holds the bundle load id, and -1 once no load is pending. ExecState_WaitWeb will not leave
    /// its state while this is 0 or more.
    /// </summary>
    private int m_SoundManagerLoadID = -1;

    private MentorWindow m_MentorWindowPrefab;
    private MentorWindow m_MentorWindow;

	/// <summary>
	/// WindowManage is needed later because InitState_InviteComplete uses its static dialog
	/// methods. The sound bundle load is only queued here; Update picks up the prefab when it is
	/// ready.
	/// </summary>
	public void Start()
	{
        // ヒエラルキーにWindowMnageがなければ用意
        if (GameObject.Find("WindowManage") == null)
        {
            Instantiate(WindowManagePrefab, Vector3.zero, Quaternion.identity);
        }
        
        string bundlePath = "Sound/Adv/SoundManage_QuestComplete.asb";
        m_SoundManagerLoadID = AssetBundleManager_Local.instance.AddLoadData(bundlePath, true);

        // ホームメニュー用空き容量問い合わせを設定
        HomeMenu.SetCheckStorageSizeOnOpen();
    }

    //セットアップ
    public void Init(Type type, Camera in_GuiCamera, MentorWindow MentorWindowPrefab)
    {
        // A second call does nothing, so the state table and camera keep the values from the first
        // call.
        if (m_InitFlag)
            return;
        m_InitFlag = true;

        m_MentorWindowPrefab = MentorWindowPrefab;
        GuiCamera            = in_GuiCamera;

        // Each entry pairs a state id with its init, exec and exit callbacks, and null means no
        // callback. ErrorWeb's exec is empty, so the machine stays there until the owner reacts
        // through GetWebErrorNo.
        StateFuncs[] state_funcs = {
            new StateFuncs((int)State.WaitWeb, InitState_WaitWeb, ExecState_WaitWeb, ExitState_WaitWeb),
            new StateFuncs((int)State.ErrorWeb, null, ExecState_ErrorWeb, null),
            new StateFuncs((int)State.BattleResult, InitBattleResult, UpdateBattleResult, null),
            new StateFuncs((int)State.InAnim, InitState_InAnim, ExecState_InAnim, ExitState_InAnim),
            new StateFuncs((int)State.ExpAnim, InitState_ExpAnim, ExecState_ExpAnim, ExitState_ExpAnim),
            new StateFuncs((int)State.Wait, InitState_Wait, ExecState_Wait, ExitState_Wait),
            new StateFuncs((int)State.End, InitState_End, ExecState_End, ExitState_End),
            new StateFuncs((int)State.InviteSelect, InitState_InviteSelect, ExecState_InviteSelect, null),
            new StateFuncs((int)State.InviteSelectWait, InitState_InviteSelectWait, ExecState_InviteSelectWait, ExitState_InviteSelectWait),
            new StateFuncs((int)State.InviteComplete, InitState_InviteComplete, ExecState_InviteComplete, ExitState_InviteComplete),
        };

        SetStateFuncs(state_funcs);
    }

    public bool IsEnd()
    {
        return m_EndFlag;
    }
    
    public int GetWebErrorNo()
    {
        // Returns -1 unless the machine is in ErrorWeb. A failure in InviteSelectWait moves to End
        // instead, so it is never reported here.
        if (m_State != (int)State.ErrorWeb) return -1;
        return m_WebErrorNo;
    }

    /// <summary>
    /// Stays at 1.0 except while FadeBgm runs during the completion animation. Read by the owner
    /// through GetBgmRatio.
    /// </summary>
    private float m_BgmRatio = 1.0f;
    public float GetBgmRatio()
    {
        return m_BgmRatio;
    }

    void Update()
    {
        // サウンドマネージャー
        if (0 <= m_SoundManagerLoadID)
        {
            // GetPrefab gives null while the bundle is still loading, so this is polled every
            // frame.
            GameObject pre = AssetBundleManager_Local.instance.GetPrefab(m_SoundManagerLoadID);
            if (pre != null )
            {
                GameObject obj = Instantiate(pre) as GameObject;
                if (obj != null)
                {
                    m_Snd = obj.GetComponent<SoundManager>();
                    if (m_Snd)
                    {
                        m_Snd.gameObject.transform.parent = gameObject.transform;
                        m_Snd.Init();
                        m_Snd.Load((int)SE.Complete);
                    }
                }
                // Cleared once the prefab arrives, even if instantiation or the component lookup
                // failed. This also releases the wait in ExecState_WaitWeb.
                m_SoundManagerLoadID = -1;
            }
        }

        UpdateState();
    }

    void OnDestroy()
    {
        if( m_Snd != null )
        {
            m_Snd.UnLoad( (int)SE.Complete );
        }
    }
    //-------------------------------------------------------------------

    public void InitState_WaitWeb()
    {
        // If the component cannot be added, the error number 0 makes the next ExecState_WaitWeb
        // switch to ErrorWeb.
        m_AppWeb = gameObject.AddComponent<AppWeb>();
        if (null == m_AppWeb)
        {
            m_WebErrorNo = 0;
            return;
        }

        // 情報の初期化
        m_ResultInfo = null;
        // Clears any earlier error so the poll in ExecState_WaitWeb starts clean.
        m_WebErrorNo = -1;

        // URL
        m_AppWeb.CodePath = "Game2/Quest/AchieveQuest.php";

        // POST
        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);

        bool enemy_HP_use = false;

        // The real HP of the Com fighter is sent only from the BattleMain level outside event
        // battles; otherwise the server receives -1.
        if(BMApplication.GetLoadedLevenName() == "BattleMain" && !BattleSetting.isEventBattle )
        {
            enemy_HP_use = true;
        }

        if( !enemy_HP_use ) form.AddField( "quest_monster_hp", -1);
        else                form.AddField( "quest_monster_hp", BattleCommon.Instance.GetFgt((int)eFgt.Com).GetStatus().HP );
        m_AppWeb.SetWWWForm(form);

        // リクエスト
        m_AppWeb.ExecRequest(InfoSuccess, InfoError, true );

        // Turned off again in InfoSuccess or InfoError.
        CircleIndicator.SetEnable(true);
    }

    public void ExecState_WaitWeb()
    {
        // エラーの処理
        if (0 <= m_WebErrorNo)
        {
            ChangeState((int)State.ErrorWeb);
            return;
        }

        // Waits for the sound manager, so the completion SE can play on entry to InAnim.
        if (0 <= m_SoundManagerLoadID)
            return;

		// WEB_API応答待ち
        if (m_ResultInfo != null)
        {
			// 取得完了
			if(m_ResultInfo.battle_result.LvUpNum_Main<0) {
				// A negative LvUpNum_Main skips the battle result window and goes straight to the
				// completion animation. For example, -1 goes to InAnim, while 0 shows BattleResult
				// first.
				ChangeState((int)State.InAnim);			
			} else {
	            ChangeState((int)State.BattleResult);
			}
        }
    }

    public void ExitState_WaitWeb()
    {
        // Removes the request component. This runs whenever the machine leaves WaitWeb, for
        // success or error.
        Destroy(m_AppWeb);
    }

    void InfoSuccess(string text)
    {
        // The parsed result drives every later state. Status fields that are null are skipped, and
        // both updates happen inside one BeginEdit/EndEdit pair.
        m_ResultInfo = JsonMapper.ToObject<QuestResultInfo>(text);

		UserStatus.BeginEdit();

		if(m_ResultInfo.status_now != null)
        UserStatus.gameInfo.SetStatusNow(m_ResultInfo.status_now);

		if(m_ResultInfo.status_max != null)
		UserStatus.gameInfo.SetStatusMax(m_ResultInfo.status_max);

		UserStatus.EndEdit();
        
        if (BMApplication.GetLoadedLevenName() == "BattleMain" && !BattleSetting.isEventBattle)
        {
            // The battle save is deleted only after the server accepted the result, under the same
            // level and event check used for the HP field.
            BattleSave.DeleteSaveFile();
        }
        
        CircleIndicator.SetEnable(false);
    }

    void InfoError(int err_no)
    {
        // Only the number is stored here. ExecState_WaitWeb sees it on its next run and switches
        // to ErrorWeb.
        m_WebErrorNo = err_no;

        CircleIndicator.SetEnable(false);
    }

    public void ExecState_ErrorWeb()
    {
    }

    /// <summary>
    /// Each of the two tutorial battles hides one result button and sets the arrow on another
    /// before the window opens.
    /// </summary>
    void InitBattleResult()
    {
        if(BattleSetting.battleType == eBattleType.TutorialBattle_01)
        {
            ResultManage.SetDispFlag_BtnPraise(false);
            ResultManage.SetArrowGoodJob();
        }
        else if(BattleSetting.battleType == eBattleType.TutorialBattle_02)
        {
            ResultManage.SetDispFlag_BtnGoodJob(false);
            ResultManage.SetArrowFood();
        }

        // The Com fighter's current HP is passed to the result window together with the server's
        // battle_result.
        int hp = (int)BattleCommon.Instance.GetFgt((int)eFgt.Com).GetStatus().HP;
        ResultManage.ReqOpen(
            hp
            ,m_ResultInfo.battle_result
            , true);
        
        //チュートリアルの　隼人君のメッセージボックスを出す
        if(BattleSetting.battleType == eBattleType.TutorialBattle_02)
        {
            //メッセージボックスの生成
            m_MentorWindow = Instantiate(m_MentorWindowPrefab) as MentorWindow;
            m_MentorWindow.Create( ResultManage.GetGUICamera() , IntroText.GetString( IntroText.Intro_Battle_02_C ) );
            m_MentorWindow.SetActiveNextButton(false);

            // Places the tutorial window in front of the result window's camera. It uses the
            // prefab's own x/y as an offset and adds 4 to z.
            Vector3 pos = ResultManage.GetGUICamera().transform.position;
            pos.x += m_MentorWindowPrefab.transform.position.x;
            pos.y += m_MentorWindowPrefab.transform.position.y;
            pos.z += 4.0f;

            m_MentorWindow.transform.position = pos;
        }
    }

    void UpdateBattleResult()
    {
        //BattleSetting.battleType == eBattleType.TutorialBattle_02 のときの入力されたら　説明ウィンドウをデリートする
        if( m_MentorWindow != null && ResultManage.isOpenFoodSelect )
        {
            Destroy( m_MentorWindow.gameObject );
            m_MentorWindow = null;
        }
        
        // 閉じられたら
        if (ResultManage.CheckClose())
        {

        	if(BattleSetting.isTutorialBattle)
        	{
            	TutorialArrow.Off();
        	}

            ChangeState((int)State.InAnim);			
        }
    }

	public void InitState_InAnim()
	{
		m_ResultQuestCompAnimUI = Instantiate( ResultQuestCompAnimPrefab ) as GameObject;
		// Parented to this object, so it is also removed if this object is destroyed before
		// ExitState_InAnim.
		m_ResultQuestCompAnimUI.transform.parent = this.gameObject.transform;

        m_Anim = m_ResultQuestCompAnimUI.GetComponent<Animation>();
        m_Anim.Play("ResultComp_01");
        // The second clip is queued after the first. ExecState_InAnim waits until isPlaying is
        // false, which is after both clips.
        m_Anim.PlayQueued("ResultComp_02");
        
        if (m_Snd)
        {
            m_Snd.PlaySE(0, (int)SE.Complete);
        }

        // The coroutine runs on its own timer, independent of the state changes.
        StartCoroutine(FadeBgm());
	}

    /// <summary>
    /// Over 6.5 s the ratio falls from 1.0 to 0.2 in the first 0.3 s, holds 0.2 until 6.2 s, then
    /// rises back to 1.0. For example, at t=0.15 it is Lerp(1, 0.2, 0.5) = 0.6, and at t=6.35 the
    /// factor is (6.5-6.35)/0.3 = 0.5, which also gives 0.6.
    /// </summary>
    IEnumerator FadeBgm()
    {
        const float FadeTime = 0.3f;
        const float TotalTime = 6.5f;
        const float MaxRatio = 1.0f;
        const float MinRatio = 0.2f;

        float t = 0;

        while (t < TotalTime)
        {
            // Yields before adding deltaTime, so the first change happens one frame after the
            // coroutine starts.
            yield return null;
            t += Time.deltaTime;
            if (t < FadeTime)
            {
                m_BgmRatio = Mathf.Lerp(MaxRatio, MinRatio, t / FadeTime);
            }
            else if (t < TotalTime - FadeTime)
            {
                m_BgmRatio = MinRatio;
            }
            else
            {
                m_BgmRatio = Mathf.Lerp(MaxRatio, MinRatio, (TotalTime - t) / FadeTime);
            }
        }
        // The last frame inside the loop can leave the ratio just under 1.0, so it is set back to
        // exactly 1.0.
        m_BgmRatio = 1.0f;
    }

	public void ExecState_InAnim()
	{
		if( !m_Anim.isPlaying )
		{
		    ChangeState((int)State.ExpAnim);
		}
	}

	public void ExitState_InAnim()
	{
        Destroy(m_ResultQuestCompAnimUI);
	}

	public void InitState_ExpAnim()
	{
		m_ResultCompUI = Instantiate( ResultCompPrefab ) as GameObject;
        m_ResultCompUI.transform.parent = this.gameObject.transform;

		m_ResultWindowUI = Instantiate( ResultWindowPrefab ) as GameObject;
        m_ResultWindowUI.transform.parent = this.gameObject.transform;

        // クエスト完了！
        Tk2dUtil.SetText( m_ResultCompUI, "Text_A ", AllText.GetString(AllText.QuestCompleteTitle1) );
        Tk2dUtil.SetText( m_ResultCompUI, "Text_A00", AllText.GetString(AllText.QuestCompleteTitle2) );
        Tk2dUtil.SetText( m_ResultCompUI, "Text_A01", AllText.GetString(AllText.QuestCompleteLabelCond) );
        Tk2dUtil.SetText( m_ResultCompUI, "Text_A03", AllText.GetString(AllText.QuestCompleteLabelReward) );
        Tk2dUtil.SetText( m_ResultCompUI, "Text_Btn", AllText.GetString(AllText.QuestCompleteBackHome) );

        // ボタンスケールを消すし z 値を０に直して位置を強制決定
        Vector3 v = m_ResultCompUI.transform.localPosition;
        v.z = 0.0f;
        m_ResultCompUI.transform.localPosition = v;

        v = m_ResultWindowUI.transform.localPosition;
        v.z = 0.0f;
        m_ResultWindowUI.transform.localPosition = v;

        // The home button is scaled to zero while the gauge animates. ExitState_ExpAnim sets it
        // back to scale one and makes it clickable.
        for( int i = 0; i < 1;i++ )
        {
            GameObject jdj = CommonFunc.SearchChildAndActive(m_ResultCompUI, ButtonJdjName[i], true );
            jdj.transform.localScale = Vector3.zero;
        }

        m_TextMesh = new tk2dTextMesh[(int)ETextMesh.Num];
        for( int i = 0; i < (int)ETextMesh.Num;i++ )
        {
            m_TextMesh[i] = CommonFunc.SearchChild(m_ResultCompUI, TextMeshName[i]).GetComponent<tk2dTextMesh>();
        }

        m_GaugeTimer = 0;

		m_Gauge = m_ResultCompUI.AddComponent<ActionPointGage>();
		m_Gauge.SetUpH(m_ResultCompUI, "ShinAi_bar02", "ShinAi_bar01","ShinAi_bar01", "light01", string.Empty, string.Empty );

        // The gauge value is measured in ranks: the whole part counts ranks gained and the
        // fraction is progress within a rank.
        m_Gauge.ValMax = 1.0f;

        //レベルアップのバーをする
        if(m_ResultInfo.old_rank < m_ResultInfo.rank)
        {
            //古いのをつくる
            float cur = 1.0f-(float)m_ResultInfo.old_for_next_rank_exp/(float)m_ResultInfo.old_rank_need_exp;

            float tgt = (float)(m_ResultInfo.rank-m_ResultInfo.old_rank);
            tgt += 1.0f - (float)m_ResultInfo.for_next_rank_exp/(float)m_ResultInfo.rank_need_exp;
            
            m_Gauge.Val = cur;

            m_Gauge.SetTgtVal(tgt, 2.0f );
        }
        else
        {
            // Without a rank-up both values use the current rank_need_exp. Example: need 200, 120
            // left before and 80 left now, so the gauge goes from 0.4 to 0.6.
            float cur = 1.0f-(float)m_ResultInfo.old_for_next_rank_exp/(float)m_ResultInfo.rank_need_exp;
            float tgt = 1.0f-(float)m_ResultInfo.for_next_rank_exp/(float)m_ResultInfo.rank_need_exp;
            m_Gauge.Val = cur;
            m_Gauge.SetTgtVal(tgt, 1.0f );
        }

		//ガウジ周りを丸める
		m_Gauge.SetUseRound(true);

        m_Gauge.InitDisp();

        int QuestNo = QuestMapManage.QuestNo;
        int QuestDifficulty = QuestMapManage.QuestDifficulty;

        // Quest Information
        string quest_name = QuestDataTbl.Instance.GetQuestName( QuestNo );
        string quest_condition = QuestClearConditionTextTbl.GetTextLight(QuestNo);
        int rcv = TansakuUtil.CalcQuestReward(QuestNo, QuestDifficulty);
        string quest_reward = rcv.ToString() + AllText.GetString(AllText.CommonMoneyName);

        // ConvertString joins with a newline, so each text gets a trailing line break. For
        // example, {"Win", ""} becomes "Win\n".
        string[] conditions = {quest_condition, string.Empty};
        string[] rewards = {quest_reward, string.Empty};

        // Effect用バグ修正
        bool capacity_full_message = false;

        for (int i = 0; i < (int)ETextMesh.Num; i++)
        {
            string targetText = string.Empty;

            switch ((ETextMesh)i)
            {
            case ETextMesh.Condition:
                targetText = ConvertString(conditions);
                break;

            case ETextMesh.Reward:
                targetText = ConvertString(rewards);
                break;

            case ETextMesh.CapacityFullMsg:
                // Effect用バグ修正
                if (capacity_full_message)
                {
                    targetText = m_TextMesh[i].text;
                }
                else
                {
                    targetText = string.Empty;
                }
                break;

            case ETextMesh.QuestName:
                targetText = quest_name;
                break;

            case ETextMesh.TreasurePoint:
                //"{0}TP獲得"
                targetText = string.Format(AllText.GetString(AllText.QuestCompleteGetPlayerPoint), m_ResultInfo.bonus_exp );
                break;

            case ETextMesh.Info:
                targetText = GetString_Info();
                break;

            case ETextMesh.Level:
                targetText = string.Format(AllText.GetString(AllText.CommonRank), m_ResultInfo.rank );
                break;
            }
            TansakuUtil.ChangeTextMeshText(m_TextMesh[i], targetText);
        }
        
        // 最大難易度確認
        GameObject diff_obj = CommonFunc.SearchChild(m_ResultCompUI, "Icon_01");
        // The icon is shown only when the current quest is at maximum difficulty; a missing child
        // is skipped.
        if (diff_obj != null) 
        {
            bool d_max = QuestMapManage.isDifficultyMax();
            CommonFunc.SetActive( diff_obj, d_max);
        }



        // On a rank-up, the rank SE plays and the rank-up animation starts. ExecState_ExpAnim
        // waits for that animation.
        if (m_ResultInfo.old_rank<m_ResultInfo.rank)
		{
            if (m_Snd)
            {
                m_Snd.PlaySE(0, (int)SE.RankUp);
            }
			GameObject ResultRankupObj = Instantiate( ResultRankupPrefab ) as GameObject;
			m_ResultRankup = ResultRankupObj.GetComponent<Animation>();
			if( m_ResultRankup != null )
			{
				m_ResultRankup.Play("RankUP01");
				m_ResultRankup.PlayQueued("RankUP02");
			}
		}
	}

    public void ExecState_ExpAnim()
    {
        // The timer keeps counting during the rank-up animation. The state leaves after max(3 s,
        // end of that animation).
        m_GaugeTimer += Time.deltaTime;

        // レベルアップアニメ中は飛ばす
        if (m_ResultRankup != null && m_ResultRankup.isPlaying)
        {
            return;
        }

        const float delay = 3.0f;

        if (delay <= m_GaugeTimer)
        {
            ChangeState((int)State.Wait);
        }
    }

    public void ExitState_ExpAnim()
    {
        // Buttons are built on leaving ExpAnim, before InitState_Wait runs, because InitState_Wait
        // disables the Home button in the first tutorial.
        m_Button = new CommonUIButton[(int)EButton.Num];
        for (int i = 0; i < 1; i++)
        {
            GameObject jdj = CommonFunc.SearchChildAndActive(m_ResultCompUI, ButtonJdjName[i], true);
            GameObject button = CommonFunc.SearchChild(jdj, ButtonFlashName[i]);
            jdj.transform.localScale = Vector3.one;
            m_Button[i] = new CommonUIButton();
            m_Button[i].Create(GuiCamera, button, null, jdj);
        }
    }

    public void InitState_Wait()
    {
        //チュートリアル用の説明ウィンドウを生成する
        if( BattleSetting.battleType == eBattleType.TutorialBattle_01 )
        {
            //メッセージボックスの生成
            m_MentorWindow = Instantiate(m_MentorWindowPrefab) as MentorWindow;
            m_MentorWindow.Create( GuiCamera , IntroText.GetString( IntroText.Intro_Battle_01_C ) );
        
            //ボタンの操作不能
            m_Button[ (int)EButton.Home ].Disable();
        }

        //矢印の初期位置の設定
        if(BattleSetting.isTutorialBattle)
        {
            // The tutorial arrow's default position and offset are reset. The second tutorial
            // shows it at once; the first waits until its window closes.
            Vector3 defPos = new Vector3( 0.0f,0.0f,-1.0f );
            TutorialArrow.defPos = defPos;

            TutorialArrow.LocalPosClear();
            if(BattleSetting.battleType == eBattleType.TutorialBattle_02 )
                TutorialArrow.On( m_ResultCompUI );
        }
    }

    public void ExecState_Wait()
    {
        //メッセージがニコロジックがある場合はユーザー処理はスキップ
        if( m_MentorWindow != null )
        {
            if( m_MentorWindow.IsPageEnd() )
            {
                Destroy( m_MentorWindow.gameObject );
                m_MentorWindow = null;
                TutorialArrow.On( m_ResultCompUI );

                //ボタンの操作可能化
                m_Button[ (int)EButton.Home ].Enable();
            }
            return;
        }

        for (int i = 0; i < 1; i++)
        {
            if (m_Button[i] == null)
            {
                continue;
            }

            m_Button[i].Exec(Time.deltaTime);

            // 押された
            if (m_Button[i].HitCheck(true))
            {
                switch ((EButton)i)
                {
                case EButton.Home:
                    // 招待するユーザーがいない
                    if (m_ResultInfo.invite_friend_list.Length == 0)
                    {
                        ChangeState((int)State.End);
                    }
                    // 招待ユーザーいるが、一人
                    else if (m_ResultInfo.invite_friend_list.Length == 1)
                    {
                        m_InviteMsg = m_ResultInfo.invite_msg;
                        ChangeState((int)State.InviteComplete);
                    }
                    // 複数に招待
                    else
                    {
                        ChangeState((int)State.InviteSelect);
                    }
                    break;
                }
            }
        }
        
    }

    public void ExitState_Wait()
    {
        //解説ウィンドウが開いていたら　閉じておく
        if( null != m_MentorWindow )
        {
            Destroy( m_MentorWindow.gameObject );
            m_MentorWindow = null;
        }
    }

    public void InitState_End()
    {
        if (m_Snd != null )
        {
            m_Snd.UnLoad( (int)SE.Complete );
        }
        
        m_EndFlag = true;
    }

    public void ExecState_End()
    {
    }

    public void ExitState_End()
    {
    }

    public void InitState_InviteSelect()
    {
        // The profiles load in a coroutine, so m_HostList stays null and ExecState_InviteSelect
        // waits until the list exists.
        StartCoroutine( SetupHostList() );
    }

    /// <summary>
    /// Fetches the profiles for every id in invite_friend_list and polls IsDone once a frame. Then
    /// it builds the host list from the returned array.
    /// </summary>
    IEnumerator SetupHostList()
    {
            // プロフィールを取得
            AppWebUserProfile app_web = gameObject.AddComponent<AppWebUserProfile>();
            if (null == app_web)
            {
                yield break;
            }
            app_web.RequestGetProfileArray( m_ResultInfo.invite_friend_list );
            
            while (!app_web.IsDone())
            {
                yield return 0;
            }

            // 招待相手の選択
            m_HostList = Instantiate(HostListPrefab) as HostList;
            m_HostList.gameObject.transform.parent = this.transform;
            m_HostList.Init(GuiCamera, app_web.GetProfileArray() );
    }

    public void ExecState_InviteSelect()
    {
        if (m_HostList != null)
        {
            // 招待していいよ
            if (0 <= m_HostList.GetResultUserID())
            {
                // 招待相手確定
                m_InviteFromUserID = m_HostList.GetResultUserID();
                ChangeState((int)State.InviteSelectWait);
            }
        }
    }

    public void InitState_InviteSelectWait()
    {
        // Works like InitState_WaitWeb, but posts the chosen from_user_id to the invite endpoint.
        // An AppWeb that cannot be added gives error 0.
        m_AppWeb = gameObject.AddComponent<AppWeb>();
        if (null == m_AppWeb)
        {
            m_WebErrorNo = 0;
            return;
        }
        
        // エラー番号初期化
        m_WebErrorNo = -1;

        // URL
        m_AppWeb.CodePath = "Game2/Invite/InviteSelect.php";

        // POST
        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("from_user_id", m_InviteFromUserID );
        m_AppWeb.SetWWWForm(form);

        // リクエスト
        m_AppWeb.ExecRequest(InviteSelectSuccess, InviteSelectError, true);

        CircleIndicator.SetEnable(true);
    }

    public void ExecState_InviteSelectWait()
    {
        // An invite error ends the screen by going to End, not ErrorWeb.
        if (0 <= m_WebErrorNo)
        {
            ChangeState((int)State.End);
            return;
        }

        // The dialog message comes from the select response here, instead of from the first
        // result.
        if (m_SelectInfo != null)
        {
            m_InviteMsg = m_SelectInfo.invite_msg;
            ChangeState((int)State.InviteComplete);
        }
    }

    public void ExitState_InviteSelectWait()
    {
    }

    void InviteSelectSuccess(string text)
    {
        // ExecState_InviteSelectWait sees the parsed object on its next poll and moves on.
        m_SelectInfo = JsonMapper.ToObject<InviteSelectInfo>(text);

        CircleIndicator.SetEnable(false);
    }
    
    void InviteSelectError(int err_no)
    {
        m_WebErrorNo = err_no;
        CircleIndicator.SetEnable(false);
    }

    public void InitState_InviteComplete()
    {
        // Uses the WindowManage that Start makes sure exists.
        WindowManage.SetText_OK(m_InviteMsg, GuiCamera, false);
        WindowManage.ReqOpen();
    }

    public void ExecState_InviteComplete()
    {
        // CheckBtnOn stays negative until a dialog button is pressed.
        if (0 <= WindowManage.CheckBtnOn())
        {
            ChangeState((int)State.End);
        }
    }

    public void ExitState_InviteComplete()
    {
    }

    /// <summary>
    /// The array must have at least one element. For example, {"a","b","c"} gives "a\nb\nc".
    /// </summary>
    string ConvertString(string[] inStr)
    {
        string text = inStr[0];
        for (int i = 1; i < inStr.Length; i++)
        {
            text = text + "\n" + inStr[i];
        }
        return text;
    }

    /// <summary>
    /// On a rank-up this lists the new rank and each capacity that rose, then the recovery text. A
    /// bonus summon point line is added in every case when it is above zero.
    /// </summary>
    string GetString_Info()
    {
        string info = string.Empty;

        if (m_ResultInfo.old_rank < m_ResultInfo.rank)
        {
            // ランクが上がった
            info += string.Format(AllText.GetString(AllText.QuestCompleteInfoRank), m_ResultInfo.rank);
            info += "\n\n";
            // スタミナが上昇した
            if (0 < m_ResultInfo.act_point_gain )
            {
                info += string.Format(AllText.GetString(AllText.QuestCompleteInfoStamina), m_ResultInfo.act_point_gain, m_ResultInfo.act_point_max);
                info += "\n";
            }
            // 出陣要員が上昇した
            if (0 < m_ResultInfo.home_capacity_gain )
            {
                info += string.Format(AllText.GetString(AllText.QuestCompleteInfoCost), m_ResultInfo.home_capacity_gain, m_ResultInfo.home_capacity_max);
                info += "\n";
            }
            // 秘蔵空きが上昇した
            if (0 < m_ResultInfo.storage_gain )
            {
                info += string.Format(AllText.GetString(AllText.QuestCompleteInfoStorage), m_ResultInfo.storage_gain, m_ResultInfo.storage_max);
                info += "\n";
            }
            // フレンド上限
            if (0 < m_ResultInfo.friend_gain )
            {
                info += string.Format(AllText.GetString(AllText.QuestCompleteInfoFriend), m_ResultInfo.friend_gain, m_ResultInfo.friend_max);
                info += "\n";
            }
            info += AllText.GetString(AllText.QuestCompleteRecover);
        }

        if (0 < m_ResultInfo.bonus_summon_pt )
        {
            info += string.Format(AllText.GetString(AllText.QuestCompleteGetSummonPoint), m_ResultInfo.bonus_summon_pt);
            info += "\n";
        }

        return info;
    }

    /// <summary>
    /// Turns total experience into a fractional rank. The first rank costs 100 and each later step
    /// costs 4, 8, 12 and so on more than the one before. Example: 250 → 150 left at Acc 2, cost
    /// 104 → 46 left at Acc 3, cost 112 → 3 + 46/112 ≈ 3.41.
    /// </summary>
    private float CalcPlayerFloatRank(float exp)
    {
        float ExpMax = 100f;
        float Acc = 1f;
        while (ExpMax <= exp)
        {
            exp -= ExpMax;
            ExpMax += 4*Acc;
            Acc+=1f;
        }
        Acc += exp / ExpMax;
        return Acc;
    }
}
