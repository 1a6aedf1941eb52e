/*
 * Shows and edits a three-member party plus a friend supporter: after fetching the party's own IDs
 * from the server it builds four monster cards and the stat rows, then each frame handles taps
 * either on the main screen or, while a FilterMonsterSelect list is open, on that list. The party
 * itself lives in the shared QuestMonsterOwnID.Data, which list taps, swaps and clears write to
 * directly, while the m_Param* arrays cache the stats drawn on screen. Closing a list always goes
 * through DestroyMonsterSelect, which compares the party with the m_old_* snapshot and, only if
 * something differs, runs a coroutine that may strip equipment, posts the party to the server,
 * reloads owned monsters and redraws. m_NetworkProcess blocks all per-frame input while that
 * upload runs, and Init must have been called before Start's coroutine reaches Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomePartyUI : MonoBehaviour
{
    // ボタンの定義.
    private enum eButton
    {
        /// <summary>
        /// Values 0 to 2 are the party slots and index m_MonsterInfoCard, the m_Param* arrays and
        /// m_OwnIDArr; m_ListIndex also holds one of these values to say which slot the open list
        /// edits.
        /// </summary>
        Monster1 = 0,
        Monster2,
        Monster3,
        /// <summary>
        /// Index 3 is the friend supporter card; it has a card and cached stats but is left out of
        /// every stat row, total and cost sum.
        /// </summary>
        MonsterFriendSupporter,
        /// <summary>
        /// Count of slots, used as the loop bound when checking card taps in Update_Main.
        /// </summary>
        Num,
    };

    /// <summary>
    /// Chooses how leaving the screen behaves in SaveAndExitCore: Home hands control back to the
    /// parent HomeMenu, EventBattle only raises the flag read by IsEnd.
    /// </summary>
    public enum eCallScene
    {
        Home = 0,
        EventBattle,
    };

    public GameObject PartyUiPrefab;
    public CommonHomeButton HomeButtonPrefab;
    public FilterMonsterSelect MonsterSelectPrefab;
    public MonsterPortrait MonsterPortraitPrefab;
    public GameObject MonsterSlotPrefab;
    public MonsterThumnailManager MonsterThumnailManagerPrefab;
    public FriendSupporterSetter FriendSupporterSetterPrefab;
    public GameObject ArrowPrefab;

    /// <summary>
    /// Root of the instantiated party layout; every SearchChild in Refresh and HPRefresh looks
    /// under it, and CreateMonsterSelect moves it aside while a list is open.
    /// </summary>
    private GameObject m_UI = null;
    private CommonHomeButton m_HomeBtn = null;            // ホーム戻るボタン.
    /// <summary>
    /// Built by CreateUI from the "Btn_Party" child and only polled in Update_Main once the intro
    /// sequence has finished.
    /// </summary>
    private CommonUIButton m_TansakuParty = null;         // 探索開始ボタン.
    /// <summary>
    /// Four cards in eButton order; stays null until CreateUI runs, which is what Update_Main
    /// checks to skip frames before the UI exists.
    /// </summary>
    private MonsterInfoCard[] m_MonsterInfoCard = null;
    /// <summary>
    /// Non-null exactly while a selection list is open; Update uses this to choose between
    /// Update_Main and Update_List.
    /// </summary>
    private FilterMonsterSelect m_MonsterSelect = null;
    /// <summary>
    /// Local position of m_UI saved when a list opens, so DestroyMonsterSelect can put the layout
    /// back.
    /// </summary>
    private Vector3 m_RootLocalPosition = Vector3.zero;
    private Camera m_GuiCamera = null;
    /// <summary>
    /// Per-slot stat caches sized 4 by Init; Refresh fills all four from MonsterInfo, HPRefresh
    /// updates only the HP pair for set slots.
    /// </summary>
    private int[] m_ParamHP = null;
    private int[] m_ParamHPMax = null;
    private int[] m_ParamAttack = null;
    private int[] m_ParamDefence = null;
    private int[] m_ParamSpeed = null;
    private int[] m_ParamCritical = null;
    /// <summary>
    /// Per-slot home cost; CreateMonsterSelect sums entries 0 to 2, skipping the slot being edited,
    /// for the cost message.
    /// </summary>
    private int[] m_ParamCost = null;
    /// <summary>
    /// Which eButton slot the open list is editing, set by CreateMonsterSelect and read by every
    /// branch of Update_List.
    /// </summary>
    private int m_ListIndex = 0;
    /// <summary>
    /// Set while a popup or exchange dialog coroutine runs so Update_List ignores list input until
    /// the dialog closes.
    /// </summary>
    private bool m_NoInputFlag = false;
    /// <summary>
    /// Only set in EventBattle mode; the caller polls it through IsEnd.
    /// </summary>
    private bool m_EndFlag = false;
    private bool m_NetworkProcess = false;  // ネットワーク処理フラグ.
    /// <summary>
    /// Own IDs of Main, Sub_A and Sub_B in slot order, rebuilt by Refresh; a negative entry marks
    /// an empty slot.
    /// </summary>
    private int[] m_OwnIDArr = null;     // OwnIDの配列.
    /// <summary>
    /// The m_old_* values are the party as last loaded or uploaded; UploadPartyData compares
    /// against them to decide whether to post anything.
    /// </summary>
    private int m_old_Main = 0;          // 1つ前のメイン.
    private int m_old_Sub_A = 0;         // 1つ前のサブA.
    private int m_old_Sub_B = 0;         // 1つ前のサブB.
    /// <summary>
    /// Stays -1 until LoadAndCreateUI reads the stored supporter; a list tap on the supporter card
    /// overwrites it.
    /// </summary>
    private int m_FriendSupporterID = -1; // フレンドサポーターのID.
    private int m_old_FriendSupporterID = 0; // 1つ前のフレンドサポーターのID.
    /// <summary>
    /// Latched to true by the first successful upload that reports tutorial == 1, and passed to
    /// HomeMenu.FinishParty on exit.
    /// </summary>
    private bool m_Changed = false;
    private bool m_Tutorial_finish = false;

    /// <summary>
    /// Request component added per upload; the upload coroutine waits until a callback destroys it
    /// and sets this back to null.
    /// </summary>
    private AppWeb m_AppWeb = null;
    private AppWebUserOwnMonster m_AppWebUserOwnMonster = null;
    private MonsterThumnailManager m_MonsterThumnailManager = null;
    /// <summary>
    /// True when the loaded level is "HomeMenu"'s "HomeMain"; decides the home button type and
    /// whether the back button and intro steps are touched when lists open and close.
    /// </summary>
    private bool m_IsHome = true;
    private eCallScene m_CallScene = eCallScene.Home;

    /// <summary>
    /// Points the tutorial arrow at the main (first) card; returns quietly when called before
    /// CreateUI has built the cards.
    /// </summary>
    public void SetTutorialArrowMainCard()
    {
        if(null == m_MonsterInfoCard || null == m_MonsterInfoCard[0]){
            return;
        }
        GameObject card1 = m_MonsterInfoCard[0].gameObject;
        if(null == card1){
            return;
        }

        TutorialArrow.On(card1, null);
    }

    // Use this for initialization.
    public void Init(Camera in_GuiCamera, eCallScene CallScene)
    {
        m_GuiCamera = in_GuiCamera;
        m_CallScene = CallScene;

        // 4番目はフレンドサポーター.
        int max = 4;
        m_ParamHP = new int[max];
        m_ParamHPMax = new int[max];
        m_ParamAttack = new int[max];
        m_ParamDefence = new int[max];
        m_ParamSpeed = new int[max];
        m_ParamCritical = new int[max];
        m_ParamCost = new int[max];

        for (int i = 0; i < max; ++i)
        {
            m_ParamHP[i] = 0;
            m_ParamAttack[i] = 0;
            m_ParamDefence[i] = 0;
            m_ParamSpeed[i] = 0;
            m_ParamCritical[i] = 0;
            m_ParamCost[i] = 0;
        }
    }

    public void Start()
    {
        // Kept for the upload coroutine, which reloads the owned monster list through it after
        // posting the party.
        m_AppWebUserOwnMonster = gameObject.AddComponent< AppWebUserOwnMonster >();

        // One thumbnail manager parented here and handed to every selection list
        // CreateMonsterSelect opens.
        m_MonsterThumnailManager = Instantiate(MonsterThumnailManagerPrefab) as MonsterThumnailManager;
        m_MonsterThumnailManager.transform.parent = transform;

        // 初期化.
        m_EndFlag = false;

        TutorialArrow.Off();

        // The UI is built only after the own-ID request inside this coroutine finishes; until then
        // m_MonsterInfoCard is null and Update_Main does nothing.
        StartCoroutine(LoadAndCreateUI());

        if( ArrowPrefab ){
            Instantiate(ArrowPrefab);
        }
    }

    private IEnumerator LoadAndCreateUI()
    {
        // Fetches the party's own IDs for this user into QuestMonsterOwnID.Data, polling IsDone
        // once per frame.
        AppWebQuest app_web_quest = gameObject.AddComponent< AppWebQuest >();
        if (app_web_quest != null)
        {
            app_web_quest.RequestMonsterOwnIDTbl(UserStatus.systemInfo.UserID);
            while (!app_web_quest.IsDone()) { yield return null; }
        }

        // The party and supporter loaded here become the first m_old_* snapshot, so the first list
        // close uploads only if the player actually changed something.
        m_FriendSupporterID = UserStatus.gameInfo.GetFriendSupporterID();
        m_old_Main = QuestMonsterOwnID.Data.Main;
        m_old_Sub_A = QuestMonsterOwnID.Data.Sub_A;
        m_old_Sub_B = QuestMonsterOwnID.Data.Sub_B;
        m_old_FriendSupporterID = m_FriendSupporterID;

        CreateUI();
        Refresh();

        // Advances the intro sequence once the screen is ready; the list open and close paths
        // advance it again in Home mode.
        IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Party);
    }

    public void CreateUI()
    {
        // Uiを作る.
        m_UI = Instantiate(PartyUiPrefab) as GameObject;
        m_UI.transform.parent = transform;
        // Home mode is decided by the scene currently loaded, not by the eCallScene passed to
        // Init.
        if (BMApplication.GetLoadedLevenName() == "HomeMain")
        {
            m_IsHome = true;
        }
        else
        {
            m_IsHome = false;
        }
        
        // ホームボタンを作る.
        m_HomeBtn = Instantiate(HomeButtonPrefab) as CommonHomeButton;
        if (m_HomeBtn)
        {
            m_HomeBtn.transform.parent = transform;
            // In Home mode the button offers both home and back, and the separate back button is
            // hidden until a list opens.
            if(m_IsHome == true)
            {
                m_HomeBtn.Create(CommonHomeButton.eType.HomeAndBackButton, m_GuiCamera);    // 戻るも有効.
                GameObject backUi = CommonFunc.SearchChild(gameObject, "MenuBtn_Back ");
                if (backUi)
                {
                    CommonFunc.SetActiveRecursively(backUi, false);
                }
            }
            else
            {
                m_HomeBtn.Create(CommonHomeButton.eType.OnlyReturnButton, m_GuiCamera);    // 戻るも有効.
            }

            Vector3 pos = m_HomeBtn.transform.localPosition;
            // Sets local z to -2.5, past the -1.0 that CreateMonsterSelect gives the list.
            pos.z = -2.5f;
            m_HomeBtn.transform.localPosition = pos;
        }

        // ボタンを作る.
        m_TansakuParty = new CommonUIButton();
        // The start button's hit area is the "Btn_Push" child of "Btn_Party", and "Btn_Party" is
        // passed as the visual object.
        m_TansakuParty.Create(m_GuiCamera,
                              CommonFunc.SearchChild(CommonFunc.SearchChild(gameObject, "Btn_Party"), "Btn_Push"),
                              null,
                              CommonFunc.SearchChild(gameObject, "Btn_Party"));

        // モンスターカードを作る.
        int max = 4;
        m_MonsterInfoCard = new MonsterInfoCard[max];

        string[] partyTbl =
        {
            "MonsterSlot01",
            "MonsterSlot02",
            "MonsterSlot03",
            "MonsterSlot04",
        };

        // Each layout placeholder is hidden and a MonsterSlotPrefab copy is put in its place with
        // the same parent, position and scale, and a MonsterInfoCard is attached to drive it.
        for (int i = 0; i < max; ++i)
        {
            GameObject org = CommonFunc.SearchChild(m_UI, partyTbl[i]);
            CommonFunc.SetActiveRecursively(org, false);

            GameObject card = Instantiate(MonsterSlotPrefab) as GameObject;
            card.transform.parent = org.transform.parent;
            card.transform.localPosition = org.transform.localPosition;
            card.transform.localScale = org.transform.localScale;
            m_MonsterInfoCard[i] = card.AddComponent<MonsterInfoCard>();
            m_MonsterInfoCard[i].PortraitPrefab = MonsterPortraitPrefab;
            m_MonsterInfoCard[i].Disp_LevelNum = true;
            m_MonsterInfoCard[i].Disp_CardType = true;
        }
    }

    /// <summary>
    /// Rebuilds all cached stats from the current party and redraws cards and every text row;
    /// called after the UI is built and again whenever an upload finishes or fails.
    /// </summary>
    public void Refresh()
    {
        GameObject ui;

        // 色設定用.
        Color HP_DispColor_NG = new Color(1.0f, 0.0f, 0.0f, 1.0f);
        Color HP_DispColor_OK = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // 編成に含まれるモンスター情報を取得する.
        m_OwnIDArr = new int[] {QuestMonsterOwnID.Data.Main,
                                QuestMonsterOwnID.Data.Sub_A,
                                QuestMonsterOwnID.Data.Sub_B};

        MonsterInfo[] infoArr = new MonsterInfo[4];
        infoArr[0] = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
        infoArr[1] = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_A);
        infoArr[2] = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_B);
        // Slot 3 reads the friend supporter through the same own-monster lookup as the party
        // slots.
        infoArr[3] = UserStatus.gameInfo.GetOwnMonsterInfoByID(m_FriendSupporterID); // フレンドサポーターを取得.

        // すべての編成情報を設定.
        for (int i = 0; i < infoArr.Length; ++i)
        {
            MonsterInfo info = infoArr[i];
            // An empty slot or unknown ID gives a null info, and all its cached stats are zeroed
            // so sums and totals still add up.
            if (info != null)
            {
                UserOwnMonsterState state = info.state_max;
                m_ParamHP[i] = info.state_now.HP;
                m_ParamHPMax[i] = state.HP;
                m_ParamAttack[i] = state.Attack;
                m_ParamDefence[i] = state.Guard;
                m_ParamSpeed[i] = state.Speed;
                m_ParamCritical[i] = state.Critical;
                m_ParamCost[i] = info.home_cost;
            }
            else
            {
                m_ParamHP[i] = 0;
                m_ParamHPMax[i] = 0;
                m_ParamAttack[i] = 0;
                m_ParamDefence[i] = 0;
                m_ParamSpeed[i] = 0;
                m_ParamCritical[i] = 0;
                m_ParamCost[i] = 0;
            }
        }

        int cardMax = 4;
        // The first card is drawn as the main type, the others as normal; an empty slot gets an
        // empty card of that type.
        for (int i = 0; i < cardMax; ++i)
        {
            MonsterInfoCard.eType eType = MonsterInfoCard.eType.Nrml;
            if (i == 0)
            {
                eType = MonsterInfoCard.eType.Main;
            }

            if (infoArr[i] == null)
            {
                m_MonsterInfoCard[i].Initialize_None(eType);
                continue;
            }
            // A failed Initialize just moves on; the card is left as Initialize left it.
            if (m_MonsterInfoCard[i].Initialize(infoArr[i], eType) == false)
            {
                continue;
            }
        }

        ui = CommonFunc.SearchChild(m_UI, "Mask_BG");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_Midashi ", AllText.GetString(AllText.HomePartyTitle));
            Tk2dUtil.SetText(ui, "Text_Midashi2", AllText.GetString(AllText.HomePartyInfo));
        }

        ui = CommonFunc.SearchChild(m_UI, "Base_Cost");
        if (ui != null)
        {
            // Cost shown is the sum of the three party slots against HomeCapacity, e.g. costs 12,
            // 8 and 5 with capacity 30 give the numbers 25 and 30 in the HomePartyCost format.
            int currentCost = m_ParamCost[0] + m_ParamCost[1] + m_ParamCost[2];
            int capacity = UserStatus.gameInfo.HomeCapacity;
            Tk2dUtil.SetText(ui, "Text_01", string.Format(AllText.GetString(AllText.HomePartyCost), currentCost, capacity));
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List1");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamHP));
            // HP values are drawn white when they equal their max and red otherwise, so a monster
            // at 40 of 50 HP shows in red.
            Tk2dUtil.SetTextAndColor(ui, "Text_02", m_ParamHP[0].ToString(), (m_ParamHP[0] == m_ParamHPMax[0]) ? HP_DispColor_OK : HP_DispColor_NG);
            Tk2dUtil.SetTextAndColor(ui, "Text_03", m_ParamHP[1].ToString(), (m_ParamHP[1] == m_ParamHPMax[1]) ? HP_DispColor_OK : HP_DispColor_NG);
            Tk2dUtil.SetTextAndColor(ui, "Text_04", m_ParamHP[2].ToString(), (m_ParamHP[2] == m_ParamHPMax[2]) ? HP_DispColor_OK : HP_DispColor_NG);
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List2");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamAttack));
            Tk2dUtil.SetText(ui, "Text_02", m_ParamAttack[0].ToString());
            Tk2dUtil.SetText(ui, "Text_03", m_ParamAttack[1].ToString());
            Tk2dUtil.SetText(ui, "Text_04", m_ParamAttack[2].ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List3");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamDefence));
            Tk2dUtil.SetText(ui, "Text_02", m_ParamDefence[0].ToString());
            Tk2dUtil.SetText(ui, "Text_03", m_ParamDefence[1].ToString());
            Tk2dUtil.SetText(ui, "Text_04", m_ParamDefence[2].ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List4");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamSpeed));
            Tk2dUtil.SetText(ui, "Text_02", m_ParamSpeed[0].ToString());
            Tk2dUtil.SetText(ui, "Text_03", m_ParamSpeed[1].ToString());
            Tk2dUtil.SetText(ui, "Text_04", m_ParamSpeed[2].ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List5");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamCritical));
            Tk2dUtil.SetText(ui, "Text_02", m_ParamCritical[0].ToString());
            Tk2dUtil.SetText(ui, "Text_03", m_ParamCritical[1].ToString());
            Tk2dUtil.SetText(ui, "Text_04", m_ParamCritical[2].ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List6");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamCost));
            Tk2dUtil.SetText(ui, "Text_02", m_ParamCost[0].ToString());
            Tk2dUtil.SetText(ui, "Text_03", m_ParamCost[1].ToString());
            Tk2dUtil.SetText(ui, "Text_04", m_ParamCost[2].ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Base_Title01");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_Title01", AllText.GetString(AllText.HomePartyTotalStatusTitle));
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal1");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamHP));
            // Totals cover slots 0 to 2 only; the friend supporter never counts. The total is
            // white only if the summed HP equals the summed max.
            int total_param_hp = m_ParamHP[0] + m_ParamHP[1] + m_ParamHP[2];
            int total_param_hpmax = m_ParamHPMax[0] + m_ParamHPMax[1] + m_ParamHPMax[2];
            Tk2dUtil.SetTextAndColor(ui, "Text_02", total_param_hp.ToString(), (total_param_hp == total_param_hpmax) ? HP_DispColor_OK : HP_DispColor_NG);
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal2");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamAttack));
            Tk2dUtil.SetText(ui, "Text_02", (m_ParamAttack[0] + m_ParamAttack[1] + m_ParamAttack[2]).ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal3");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamDefence));
            Tk2dUtil.SetText(ui, "Text_02", (m_ParamDefence[0] + m_ParamDefence[1] + m_ParamDefence[2]).ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal4");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamSpeed));
            Tk2dUtil.SetText(ui, "Text_02", (m_ParamSpeed[0] + m_ParamSpeed[1] + m_ParamSpeed[2]).ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal5");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamCritical));
            Tk2dUtil.SetText(ui, "Text_02", (m_ParamCritical[0] + m_ParamCritical[1] + m_ParamCritical[2]).ToString());
        }

        ui = CommonFunc.SearchChild(m_UI, "Base_Title02");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_Title01", AllText.GetString(AllText.HomePartyFriendSupporterTitle));
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.HomePartyFriendSupporterInfo));
        }
    }

    /// <summary>
    /// Per-frame driver: nothing runs during an upload, the main screen is handled when no list is
    /// open, and the list is handled only while its skill list is closed.
    /// </summary>
    void Update()
    {
        if (m_NetworkProcess == true)
        {
            // ネットワーク処理中は処理しない.
            return;
        }

        if (null == m_MonsterSelect)
        {
            Update_Main();
        }
        else if (!m_MonsterSelect.CheckOpenSkillList())
        {
            Update_List();
        }

        // Runs every frame outside uploads, so during the intro it overrides whatever enable state
        // the frame's handlers left on the home button.
        UpdateIntroHomeButton();
    }

    /// <summary>
    /// Handles the main screen: keeps HP text current, opens a list for a tapped card, and reacts
    /// to home, back and start presses.
    /// </summary>
    private void Update_Main()
    {
        if (m_MonsterInfoCard == null)
        {
            return;
        }

        // OwnID配列が生成されていない場合は生成する.
        if (m_OwnIDArr == null)
        {
            m_OwnIDArr = new int[] {QuestMonsterOwnID.Data.Main,
                                    QuestMonsterOwnID.Data.Sub_A,
                                    QuestMonsterOwnID.Data.Sub_B};
        }

        // MonsterInfoを更新.
        HPRefresh();

        // 各キャラ選択ボタンの処理.
        if (m_OwnIDArr[(int)eButton.Monster1] < 0)
        {
            if (m_MonsterInfoCard[(int)eButton.Monster1].CheckTap(m_GuiCamera)
                && (GameInput.GetMouseButtonUp(0, GameInput.Layer.GAME) == true))
            {
                CreateMonsterSelect((int)eButton.Monster1);
            }
        }
        else
        {
            if (IntroSequence.CheckFinish() == true)
            {
                // After the intro, any of the four cards opens a list; CreateMonsterSelect ignores
                // further taps once a list is open in the same frame.
                for (int i = 0; i < (int)eButton.Num; ++i)
                {
                    if(m_MonsterInfoCard[i].CheckTap(m_GuiCamera)
                        && (GameInput.GetMouseButtonUp(0, GameInput.Layer.GAME) == true))
                    {
                        CreateMonsterSelect(i);
                    }
                }
            }
        }

        m_HomeBtn.InputCheck();
        if (m_HomeBtn.isPushHome || m_HomeBtn.isPushBack)
        {
            StartExit();
        }

        // 探索開始.
        if (IntroSequence.CheckFinish() == true)
        {
            m_TansakuParty.Exec(Time.deltaTime);
            if (m_TansakuParty.HitCheck(true))
            {
                BMApplication.FadeoutLoadLevel("EventBattleParty", m_GuiCamera);
            }
        }
    }

    /// <summary>
    /// Compares each set slot's current HP with the cache, stopping at the first difference; only
    /// then does it refresh HP and max HP for all set slots and redraw the HP rows and HP total.
    /// </summary>
    private void HPRefresh()
    {
        bool is_need_update = false;
        for (int i = 0; i < m_OwnIDArr.Length && is_need_update == false; ++i)
        {
            int config_id = m_OwnIDArr[i];

            // 設定していなかったら処理しない.
            if (config_id < 0)
            {
                continue;
            }

            int now_hp = UserStatus.gameInfo.GetOwnMonsterInfoByID(config_id).state_now.HP;
            if (m_ParamHP[i] != now_hp)
            {
                is_need_update = true;
            }
        }

        if (is_need_update == false)
        {
            return;
        }

        for (int i = 0; i < m_OwnIDArr.Length; ++i)
        {
            int config_id = m_OwnIDArr[i];
            if (config_id < 0)
            {
                continue;
            }

            MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfoByID(config_id);
            m_ParamHP[i] = info.state_now.HP;
            m_ParamHPMax[i] = info.state_max.HP;
        }


        GameObject ui;

        // 色設定用.
        Color HP_DispColor_NG = new Color(1.0f, 0.0f, 0.0f, 1.0f);
        Color HP_DispColor_OK = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        ui = CommonFunc.SearchChild(m_UI, "Btn_ListTotal1");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamHP));
            int total_param_hp = m_ParamHP[0] + m_ParamHP[1] + m_ParamHP[2];
            int total_param_hpmax = m_ParamHPMax[0] + m_ParamHPMax[1] + m_ParamHPMax[2];
            Tk2dUtil.SetTextAndColor(ui, "Text_02", total_param_hp.ToString(), (total_param_hp == total_param_hpmax) ? HP_DispColor_OK : HP_DispColor_NG);
        }

        ui = CommonFunc.SearchChild(m_UI, "Btn_List1");
        if (ui != null)
        {
            Tk2dUtil.SetText(ui, "Text_01", AllText.GetString(AllText.CommonParamHP));
            Tk2dUtil.SetTextAndColor(ui, "Text_02", m_ParamHP[0].ToString(), (m_ParamHP[0] == m_ParamHPMax[0]) ? HP_DispColor_OK : HP_DispColor_NG);
            Tk2dUtil.SetTextAndColor(ui, "Text_03", m_ParamHP[1].ToString(), (m_ParamHP[1] == m_ParamHPMax[1]) ? HP_DispColor_OK : HP_DispColor_NG);
            Tk2dUtil.SetTextAndColor(ui, "Text_04", m_ParamHP[2].ToString(), (m_ParamHP[2] == m_ParamHPMax[2]) ? HP_DispColor_OK : HP_DispColor_NG);
        }
    }

    // 終了処理.
    private void StartExit()
    {
        SaveAndExitCore();
    }

    /// <summary>
    /// In EventBattle mode exit only raises m_EndFlag for the caller; in Home mode the parent
    /// object must carry a HomeMenu, otherwise exit does nothing.
    /// </summary>
    private void SaveAndExitCore()
    {
        if (m_CallScene == eCallScene.EventBattle)
        {
            m_EndFlag = true;
            return;
        }

        // MonsterParentから、HomeMenuを取得.
        GameObject go = gameObject.transform.parent.gameObject;
        HomeMenu homeMenu = go.GetComponent<HomeMenu>();
        if (null == homeMenu)
        {
            return;
        }

        // 個性データ等を更新するように依頼する(戻る処理が回ってくる).
        homeMenu.FinishParty(m_Tutorial_finish);

        IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Party);
    }

    // リスト表示時の処理.
    private void Update_List()
    {
        if (m_NoInputFlag)
        {
            // 入力チェック許可時以外は処理しない.
            return;
        }

        if (Update_ListHomeButton() == true)
        {
            return;
        }

        // ×ボタン(リストから選択解除).
        if (m_MonsterSelect.IsPushUnselectButton())
        {
            // Only Sub_A and Sub_B can be emptied; for Main or the supporter the list just closes.
            // Closing then uploads if the party changed.
            switch (m_ListIndex)
            {
                case 1: QuestMonsterOwnID.Data.Sub_A = -1; break;
                case 2: QuestMonsterOwnID.Data.Sub_B = -1; break;
                default: break;
            }
            DestroyMonsterSelect();
            return;
        }

        // スキルチェックボタン.
        int tapOwnID = m_MonsterSelect.CheckTapSkillBtn();
        // A skill button tap opens equipment change for that monster and leaves the list open.
        if (tapOwnID >= 0)
        {
            m_MonsterSelect.OpenEquipChange(tapOwnID, m_GuiCamera, null);
            return;
        }

        // リスト内モンスタータップ.
        tapOwnID = m_MonsterSelect.CheckTap();
        if (tapOwnID < 0)
        {
            // タップされなかったら処理しない.
            return;
        }

        // フレンドサポーターの設定.
        if (m_ListIndex == (int)eButton.MonsterFriendSupporter)
        {
            m_FriendSupporterID = tapOwnID;

            // サポーター設定画面.
            FriendSupporterSetter setter = Instantiate(FriendSupporterSetterPrefab) as FriendSupporterSetter;
            if (null != setter)
            {
                setter.MonsterID = tapOwnID;
            }
            
            DestroyMonsterSelect();
            return;
        }

        // 交換チェック.
        int exchange_index = -1;
        if (QuestMonsterOwnID.Data.Main == tapOwnID)
        {
            exchange_index = (int)eButton.Monster1;
        }
        if (QuestMonsterOwnID.Data.Sub_A == tapOwnID)
        {
            exchange_index = (int)eButton.Monster2;
        }
        if (QuestMonsterOwnID.Data.Sub_B == tapOwnID)
        {
            exchange_index = (int)eButton.Monster3;
        }

        if (0 <= exchange_index)
        {
            // Tapping the monster already in the slot being edited closes the list without a
            // change.
            if (m_ListIndex == exchange_index)
            {
                // 同じ相手を選択していたら終了として扱う.
                DestroyMonsterSelect();
                return;
            }

            // A swap is refused only when it would empty Main: moving Main's monster into Sub_A or
            // Sub_B needs that sub slot to be filled, e.g. editing empty Sub_A and tapping Main's
            // monster is refused, while editing Main always may swap.
            bool ok = false;
            switch (m_ListIndex)
            {
                case (int)eButton.Monster1:
                    ok = true;
                    break;
                case (int)eButton.Monster2:
                    switch (exchange_index)
                    {
                        case (int)eButton.Monster1:
                            ok = (0 <= QuestMonsterOwnID.Data.Sub_A);
                            break;
                        case (int)eButton.Monster2:
                        case (int)eButton.Monster3:
                            ok = true;
                            break;
                    }
                    break;
                case (int)eButton.Monster3:
                    switch (exchange_index)
                    {
                        case (int)eButton.Monster1:
                            ok = (0 <= QuestMonsterOwnID.Data.Sub_B);
                            break;
                        case (int)eButton.Monster2:
                        case (int)eButton.Monster3:
                            ok = true;
                            break;
                    }
                    break;
            }

            if (ok == true)
            {
                StartCoroutine(CheckAndExchangeMonster(m_ListIndex, exchange_index, tapOwnID));
            }
            else
            {
                StartCoroutine(PopupCannotExchange());
            }
            return;
        }

        // 合計コストを出す.
        int cost = 0;

        if(m_ListIndex == (int)eButton.Monster1)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(tapOwnID);
            cost += Mon.home_cost;
        }
        else if(0 <= QuestMonsterOwnID.Data.Main)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Main);
            cost += Mon.home_cost;
        }

        if(m_ListIndex == (int)eButton.Monster2)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(tapOwnID);
            cost += Mon.home_cost;
        }
        else if(0 <= QuestMonsterOwnID.Data.Sub_A)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_A);
            cost += Mon.home_cost;
        }

        if(m_ListIndex == (int)eButton.Monster3)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(tapOwnID);
            cost += Mon.home_cost;
        }
        else if(0 <= QuestMonsterOwnID.Data.Sub_B)
        {
            MonsterInfo Mon = UserStatus.gameInfo.GetOwnMonsterInfoByID(QuestMonsterOwnID.Data.Sub_B);
            cost += Mon.home_cost;
        }

        // 容量オーバーを越えたかどうかをチェック.
        if (UserStatus.gameInfo.HomeCapacity < cost)
        {
            int over = cost - UserStatus.gameInfo.HomeCapacity;
            StartCoroutine(PopupCapacityOver(over));
            return;
        }
        else
        {
            switch (m_ListIndex)
            {
                // The old occupant is unmarked in the list before the slot takes the new own ID;
                // Main is shown as leader, subs as selected.
                case (int)eButton.Monster1:
                    m_MonsterSelect.SetLeader(tapOwnID);
                    m_MonsterSelect.SetSelectOff(QuestMonsterOwnID.Data.Main);
                    QuestMonsterOwnID.Data.Main = tapOwnID;
                    break;
                case (int)eButton.Monster2:
                    m_MonsterSelect.SetSelect(tapOwnID);
                    m_MonsterSelect.SetSelectOff(QuestMonsterOwnID.Data.Sub_A);
                    QuestMonsterOwnID.Data.Sub_A = tapOwnID;
                    break;
                case (int)eButton.Monster3:
                    m_MonsterSelect.SetSelect(tapOwnID);
                    m_MonsterSelect.SetSelectOff(QuestMonsterOwnID.Data.Sub_B);
                    QuestMonsterOwnID.Data.Sub_B = tapOwnID;
                    break;
            }
        }

        DestroyMonsterSelect();

    }

    /// <summary>
    /// Returns true when the tap was used for back or home so Update_List stops; during the intro
    /// it returns false at once and neither button reacts.
    /// </summary>
    bool Update_ListHomeButton()
    {
        // チュートリアル中はボタンを有効にしない
        if (IntroSequence.CheckFinish() == false)
        {
            return false;
        }
        if (m_MonsterSelect.CheckOpenSkillList() == true)
        {
            m_HomeBtn.Disable();
        }
        else
        {
            m_HomeBtn.Enable();
        }

        m_HomeBtn.InputCheck();
        // 戻る.
        if (m_HomeBtn.isPushBack)
        {
            DestroyMonsterSelect();
            return true;
        }
        // Either the home button or the list's own home request leaves the screen through
        // StartExit.
        if (m_HomeBtn.isPushHome || m_MonsterSelect.IsHome())
        {
            StartExit();
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Before the intro finishes, the home button stays disabled until the intro sequence number
    /// reaches 10103, then is enabled with a guiding arrow; after the intro this does nothing.
    /// </summary>
    private void UpdateIntroHomeButton()
    {
        if(null == m_HomeBtn){
            return;
        }
        
        if(true == IntroSequence.CheckFinish()){
           return; 
        }
        
        if(10103 > IntroSequence.GetSequenceNo()){
            m_HomeBtn.Disable();
        }
        else{
            m_HomeBtn.Enable();
            m_HomeBtn.SetArrowHomeButton();
        }
        return;
    }
    
    // 容量オーバーの旨を表示.
    private IEnumerator PopupCapacityOver(int overCost)
    {
        // リストの無効化.
        m_MonsterSelect.SetValidFlag(false);
        m_NoInputFlag = true;

        string msg = string.Format(AllText.GetString(AllText.HomePartyCapacityOver), overCost);
        WindowManage.SetText_OK(msg, m_GuiCamera, false);
        WindowManage.ReqOpen();
        yield return null;

        for (;;)
        {
            int ret_val = WindowManage.CheckBtnOn();
            if (ret_val == 0)
            {
				WindowManage.ReqClose();
                break;
            }
            yield return null;
        }
        m_NoInputFlag = false;

        // リストの有効化.
        m_MonsterSelect.SetValidFlag(true);
    }

    // 交換できない旨を表示.
    private IEnumerator PopupCannotExchange()
    {
        // リストの無効化.
        m_MonsterSelect.SetValidFlag(false);
        m_NoInputFlag = true;

        string msg = AllText.GetString(AllText.HomePartyCannotExchange);
        WindowManage.SetText_OK(msg, m_GuiCamera, false);
        WindowManage.ReqOpen();
        yield return null;

        for (;;)
        {
            int ret_val = WindowManage.CheckBtnOn();
            if (ret_val == 0)
            {
                WindowManage.ReqClose();
                break;
            }
            yield return null;
        }
        m_NoInputFlag = false;

        // リストの有効化.
        m_MonsterSelect.SetValidFlag(true);
    }

    // 交換の確認をして入れ替える.
    private IEnumerator CheckAndExchangeMonster(int lhs, int rhs, int rhs_id)
    {
        // リストの無効化.
        m_MonsterSelect.SetValidFlag(false);
        m_NoInputFlag = true;

        // Read before the dialog so the swap uses the edited slot's occupant at tap time; it can
        // be negative when that sub slot is empty.
        int lhs_id = 0;
        switch (lhs)
        {
            case (int)eButton.Monster1: lhs_id = QuestMonsterOwnID.Data.Main; break;
            case (int)eButton.Monster2: lhs_id = QuestMonsterOwnID.Data.Sub_A; break;
            case (int)eButton.Monster3: lhs_id = QuestMonsterOwnID.Data.Sub_B; break;
        }

        string msg = AllText.GetString(AllText.HomePartyCheckExchange);
        WindowManage.SetText_YesNo(msg, m_GuiCamera, false);
        WindowManage.ReqOpen();
        yield return null;

        // Lets the button switch leave the surrounding polling loop once Yes is pressed.
        bool deep_break_flag = false;

        for (;;)
        {
            int ret_val = WindowManage.CheckBtnOn();
            switch (ret_val)
            {
                case 0:
                case 1:
					m_NoInputFlag = false;
					WindowManage.ReqClose();
                    if (ret_val == 0)
                    {
                        deep_break_flag = true;
                    }
                    else
                    {
                        // リストの有効化.
                        m_MonsterSelect.SetValidFlag(true);
                        yield break;
                    }
                    break;
                default: break;
            }

            if (deep_break_flag)
            {
                break;
            }
            yield return null;
        }

        // 交換.
        switch (lhs)
        {
            case (int)eButton.Monster1:
                QuestMonsterOwnID.Data.Main = rhs_id;
                m_MonsterSelect.SetLeader(rhs_id);
                break;
            case (int)eButton.Monster2:
                QuestMonsterOwnID.Data.Sub_A = rhs_id;
                m_MonsterSelect.SetSelect(rhs_id);
                break;
            case (int)eButton.Monster3:
                QuestMonsterOwnID.Data.Sub_B = rhs_id;
                m_MonsterSelect.SetSelect(rhs_id);
                break;
        }
        switch (rhs)
        {
            case (int)eButton.Monster1:
                QuestMonsterOwnID.Data.Main = lhs_id;
                m_MonsterSelect.SetLeader(lhs_id);
                break;
            case (int)eButton.Monster2:
                QuestMonsterOwnID.Data.Sub_A = lhs_id;
                m_MonsterSelect.SetSelect(lhs_id);
                break;
            case (int)eButton.Monster3:
                QuestMonsterOwnID.Data.Sub_B = lhs_id;
                m_MonsterSelect.SetSelect(lhs_id);
                break;
        }

        // リストの有効化.
        m_MonsterSelect.SetValidFlag(true);

        // Closing the list here triggers the upload of the swapped party.
        DestroyMonsterSelect();
    }

    // オーナーモンスターリスト.
    void CreateMonsterSelect(int index)
    {
        if (null != m_MonsterSelect)
        {
            return;
        }

        m_ListIndex = index;

        m_MonsterSelect = Instantiate(MonsterSelectPrefab) as FilterMonsterSelect;
        if (null != m_MonsterSelect)
        {
            m_MonsterSelect.transform.parent = transform;
            Vector3 lp = m_MonsterSelect.transform.localPosition;
            lp.z = -1.0f;
            m_MonsterSelect.transform.localPosition = lp;

            // UIを全部下に持っていく.
            m_RootLocalPosition = m_UI.transform.localPosition;
            // Moves the whole layout to y -100 while the list is up; the previous position is
            // restored by DestroyMonsterSelect.
            m_UI.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);

            // The unselect button is offered only for a filled Sub_A or Sub_B, never for Main or
            // the supporter.
            bool link_unselect_button = false;
            switch (index)
            {
                case (int)eButton.Monster2: link_unselect_button = (0 <= QuestMonsterOwnID.Data.Sub_A); break;
                case (int)eButton.Monster3: link_unselect_button = (0 <= QuestMonsterOwnID.Data.Sub_B); break;
            }
            m_MonsterSelect.UseUnselectButton(link_unselect_button);

            int capacity = UserStatus.gameInfo.HomeCapacity;

            int currentCost = 0;
            // Sums slots 0 to 2 except the one being edited, e.g. editing slot 1 with costs 12, 8
            // and 5 gives 17; for the supporter list all three are summed.
            for (int i = 0; i < 3; ++i)
            {
                if (i == index)
                {
                    continue;
                }

                currentCost += m_ParamCost[i];
            }

            string msg = string.Format(AllText.GetString(AllText.HomePartyCost), currentCost, capacity);
            m_MonsterSelect.SetCostMessage(msg);

            int number = UserStatus.gameInfo.GetOwnMonsterNum();

            ArrayList array = new ArrayList();
            for (int i = 0; i < number; ++i)
            {
                MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo(i);

                array.Add(info);
            }
            // Costs are hidden only in the supporter list, which also skips the leader and
            // selection marks below.
            m_MonsterSelect.SetDispCost((index != (int)eButton.MonsterFriendSupporter));

            MonsterInfo[] monsterInfos = (MonsterInfo[])array.ToArray(typeof(MonsterInfo));
            m_MonsterSelect.Initialize(monsterInfos, m_GuiCamera, m_MonsterThumnailManager, 1.731207f, 0.0f, 8, 8, 4);
            
            if (index != (int)eButton.MonsterFriendSupporter)
            {
                m_MonsterSelect.SetLeader(QuestMonsterOwnID.Data.Main);
                m_MonsterSelect.SetSelect(QuestMonsterOwnID.Data.Sub_A);
                m_MonsterSelect.SetSelect(QuestMonsterOwnID.Data.Sub_B);
            }

            // モンスター部屋に入る前にソートを掛けておく.
            m_MonsterSelect.SortOwnMonsterInfo();
        }
        // In Home mode the separate back button is shown while the list is open, and the intro
        // sequence advances.
        if (m_IsHome == true)
        {
            GameObject backUi = CommonFunc.SearchChild(gameObject, "MenuBtn_Back ");
            if(backUi)
            {
                CommonFunc.SetActiveRecursively(backUi, true);
            }
            IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Party);
        }
    }

    /// <summary>
    /// Every way of closing a list ends here: the list object is destroyed, the layout is moved
    /// back, and the party is uploaded if it differs from the last snapshot.
    /// </summary>
    void DestroyMonsterSelect()
    {
        if (null == m_MonsterSelect)
        {
            return;
        }

        // モンスター部屋を削除.
        Destroy(m_MonsterSelect.gameObject);
        m_MonsterSelect = null;
        // UIの座標を上げる.
        m_UI.transform.localPosition = m_RootLocalPosition;
        
        if (m_IsHome == true)
        {
            GameObject backUi = CommonFunc.SearchChild(gameObject, "MenuBtn_Back ");
            if (backUi)
            {
                CommonFunc.SetActiveRecursively(backUi, false);
            }
            IntroSequence.IncreaseSequenceNo(IntroSequence.ExecutePoint.Party);
        }

        // 編成. このタイミングでセッションに投げる.
        UploadPartyData();
    }

    /// <summary>
    /// Compares the party with the m_old_* snapshot in order Main, Sub_A, Sub_B, supporter and
    /// stops at the first difference; only a changed party slot asks HomeUtil.HasEquip about its
    /// previous occupant.
    /// </summary>
    private void UploadPartyData()
    {
        int equip_remove = -1;

        // 変更チェック.
        m_Changed = false;
        if (m_old_Main != QuestMonsterOwnID.Data.Main) 
        {
            m_Changed = true;
            equip_remove = HomeUtil.HasEquip(m_old_Main);
        }
        else if (m_old_Sub_A != QuestMonsterOwnID.Data.Sub_A)
        {
            m_Changed = true;
            equip_remove = HomeUtil.HasEquip(m_old_Sub_A);
        }
        else if (m_old_Sub_B != QuestMonsterOwnID.Data.Sub_B)
        {
            m_Changed = true;
            equip_remove = HomeUtil.HasEquip(m_old_Sub_B);
        }
        else if (m_old_FriendSupporterID != m_FriendSupporterID)
        {
            m_Changed = true;
        }

        if (m_Changed == false)
        {
            // 違いがなければ送らない.
            return;
        }

        // If the previous occupant is still somewhere in the party after a swap, its equipment is
        // kept and no removal is requested.
        if (equip_remove == QuestMonsterOwnID.Data.Main
            || equip_remove == QuestMonsterOwnID.Data.Sub_A
            || equip_remove == QuestMonsterOwnID.Data.Sub_B)
        {
            // 入れ替えが起こらない場合は処理しない.
            equip_remove = -1;
        }

        // Input stays blocked by Update until the upload coroutine or the error callback clears
        // this flag.
        m_NetworkProcess = true;
        StartCoroutine(UploadPartyData_Core(equip_remove));
    }

    /// <summary>
    /// Optionally asks whether to strip the replaced monster's equipment, applies that locally,
    /// posts the party, waits for a callback to clear m_AppWeb, then reloads owned monsters and
    /// redraws.
    /// </summary>
    private IEnumerator UploadPartyData_Core(int equip_remove)
    {
        if (-1 < equip_remove)
        {
            // モンスターのすり替え通知.
            string[] btn_text = new string[]{
                AllText.GetString(AllText.HomePartyEquipRemoveYes),
                AllText.GetString(AllText.HomePartyEquipRemoveNo),
            };
            WindowManage.SetText_TextBtn(AllText.GetString(AllText.HomePartyEquipRemove), btn_text, m_GuiCamera, false);
            WindowManage.ReqOpen();
            yield return 0;
            while (WindowManage.CheckOpen())
            {
                int btn = WindowManage.CheckBtnOn();
                // Any pressed button closes the dialog; only button 0 keeps the removal, any other
                // cancels it, and the loop ends once the window reports closed.
                if (-1 < btn)
                {
                    if (WindowManage.CheckBtnOn() != 0)
                    {
                        equip_remove = -1;
                    }
                    WindowManage.ReqClose();
                }

                yield return 0;
            }
        }

        if (-1 < equip_remove)
        {
            UserStatus.BeginEdit();

            MonsterInfo[] infos = UserStatus.gameInfo.MonsterTbl;
            if (infos != null)
            {
                for (int i = 0; i < infos.Length; ++i)
                {
                    // The replaced monster's equipment is reset to a fresh UserOwnMonsterEquip
                    // inside a BeginEdit and EndEdit pair before the table is written back.
                    if (infos[i].own_id == equip_remove)
                    {
                        infos[i].equip = new UserOwnMonsterEquip();
                    }
                }
            }

            UserStatus.gameInfo.SetMosterInfo(infos);

            UserStatus.EndEdit();
        }

        CircleIndicator.SetEnable(true);

        // 通信はここから.
        m_AppWeb = gameObject.AddComponent<AppWeb>();
        if (m_AppWeb == null)
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("user_id", UserStatus.systemInfo.UserID);
        form.AddField("main_own_id", QuestMonsterOwnID.Data.Main);
        form.AddField("sub_own_id_a", QuestMonsterOwnID.Data.Sub_A);
        form.AddField("sub_own_id_b", QuestMonsterOwnID.Data.Sub_B);
        form.AddField("supporter", m_FriendSupporterID);
        // equip_remove is -1 when no equipment is to be stripped, otherwise the own ID whose
        // equipment was cleared above.
        form.AddField("equip_remove", equip_remove);
        m_AppWeb.SetWWWForm(form);

        m_AppWeb.CodePath = "Game2/Quest/SetPartyDataFromQuestSetting.php";
        m_AppWeb.ExecRequest(SuccessUploadPartyData, ErrorUploadPartyData, true);

        // m_AppWeb becomes null only when SuccessUploadPartyData or ErrorUploadPartyData clears
        // it. On a result other than 1 the success path also clears it before returning, so this
        // loop ends there as well.
        while (m_AppWeb != null)
        {
            yield return 0;
        }

        // Reloads the owned monster list after posting so Refresh draws values from the reloaded
        // list.
        m_AppWebUserOwnMonster.RequestMonsterList(true);
        while (!m_AppWebUserOwnMonster.IsDone()) { yield return 0; }

        Refresh();
        CircleIndicator.SetEnable(false);

        m_NetworkProcess = false;
    }

    /// <summary>
    /// The m_old_* snapshot is updated before the result code is checked, so later uploads compare
    /// against this party whatever the result says.
    /// </summary>
    private void SuccessUploadPartyData(string text)
    {
        // 旧パーティのIDを更新しておく.
        m_old_Main = QuestMonsterOwnID.Data.Main;
        m_old_Sub_A = QuestMonsterOwnID.Data.Sub_A;
        m_old_Sub_B = QuestMonsterOwnID.Data.Sub_B;
        m_old_FriendSupporterID = m_FriendSupporterID;
        m_Changed = false;

        // 通信したので、各種設定を反映.
        SetPartyDataResult result = QuestMapManage.UpdatePartyDataCore(text);
        // Timer data in the reply is passed to a RecvTimerObject in the scene, if one exists.
        if (result.recv_timer_info != null)
        {
            RecvTimerObject recvTimerObject = FindObjectOfType(typeof(RecvTimerObject)) as RecvTimerObject;
            if (recvTimerObject != null)
            {
                recvTimerObject.Init(result.recv_timer_info);
            }
        }

        // A result other than 1 is only logged; the request is dropped so the waiting coroutine
        // goes on.
        if (result.result != 1)
        {
            Util.Log("PartySetting Error!! CostOver?");
            Destroy(m_AppWeb);
            m_AppWeb = null;
            return;
        }
        // Once set, the tutorial latch is never cleared by later replies.
        if (!m_Tutorial_finish)
        {
            m_Tutorial_finish = (result.tutorial == 1) ? true : false;
        }

        UserStatus.BeginEdit();
        UserStatus.gameInfo.UpdateLocalOwnMonsterFlag(m_FriendSupporterID);
        UserStatus.EndEdit();

        Destroy(m_AppWeb);
        m_AppWeb = null;
    }

    /// <summary>
    /// Hides the indicator, redraws, clears m_AppWeb so the waiting loop ends, unblocks input, and
    /// then hands the error number to the shared handler.
    /// </summary>
    private void ErrorUploadPartyData(int error_no)
    {
        CircleIndicator.SetEnable(false);
        Refresh();

        Destroy(m_AppWeb);
        m_AppWeb = null;

        m_NetworkProcess = false;

        AppWebBase.CommonCallbackErrorToReturnHome(error_no);
    }

    // 終了処理用.
    public bool IsEnd()
    {
        return m_EndFlag;
    }

}
