/*
 * Shows the home screen's login bonus as a sequence of up to three pages in one shared window,
 * driven by the state machine inherited through LoginBonusUIBase. Init must supply the GUI camera
 * and the LoginPresentData before the LoginNormal page is built, since every page reads both.
 * Start registers init, exec and exit handlers for the four states with LoginNormal first, and
 * Update hands each frame to that machine. Each page instantiates its own content prefab under the
 * window, fills icons and labels from one of the present arrays, and waits for its close button,
 * and the next page depends on whether present_cont and present_sum are empty. Entering End sets
 * the flag that IsEnd reports.
 */
using UnityEngine;

public class HomeLoginInfoUI : LoginBonusUIBase
{
    /// <summary>
    /// Pages in display order; the int casts of these values are the ids passed to SetStateFuncs
    /// and ChangeState.
    /// </summary>
    private enum State
    {
        LoginNormal,
        LoginCont,
        LoginSum,
        End,
    };

    /// <summary>
    /// The window prefab is instantiated once, in LoginNormal's init handler; each content prefab
    /// is instantiated under that window by its own page's init handler.
    /// </summary>
    public GameObject WindowPrefab = null;
    public GameObject LoginNormalPrefab = null;
    public GameObject LoginContPrefab = null;
    public GameObject LoginSumPrefab = null;

    /// <summary>
    /// Created in InitState_LoginNormal and kept for the later pages; no exit handler destroys it.
    /// </summary>
    GameObject m_Window;
    /// <summary>
    /// Content of the current page only; each exit handler destroys it and the next init handler
    /// replaces it.
    /// </summary>
    GameObject m_Content;
    /// <summary>
    /// Button of the current page, rebuilt by each init handler and set to null by each exit
    /// handler, so an Exec handler relies on its own page's init having run.
    /// </summary>
    CommonUIButton m_Button;

    Camera m_GuiCamera;

    LoginPresentData m_Data;
    /// <summary>
    /// Cleared in Start and set only when the End state's init runs; IsEnd returns it.
    /// </summary>
    bool m_EndFlag;

    /// <summary>
    /// Stores the camera passed to every page's CommonUIButton and the bonus data that all pages
    /// read; call before the LoginNormal page is initialised.
    /// </summary>
    public void Init(Camera in_GuiCamera, LoginPresentData in_Data)
    {
        m_GuiCamera = in_GuiCamera;
        m_Data = in_Data;
    }

    public void Start()
    {
        // IsEnd reads false from here until the End state's init runs.
        m_EndFlag = false;

        // Each entry ties a State value to its init, exec and exit handlers; the final argument
        // makes LoginNormal the first state.
        SetStateFuncs(
            new StateFuncs[]{
                new StateFuncs(
                    (int)State.LoginNormal,
                    new InitFunc(InitState_LoginNormal),
                    new ExecFunc(ExecState_LoginNormal),
                    new ExitFunc(ExitState_LoginNormal)
                ),
                new StateFuncs(
                    (int)State.LoginCont,
                    new InitFunc(InitState_LoginCont),
                    new ExecFunc(ExecState_LoginCont),
                    new ExitFunc(ExitState_LoginCont)
                ),
                new StateFuncs(
                    (int)State.LoginSum,
                    new InitFunc(InitState_LoginSum),
                    new ExecFunc(ExecState_LoginSum),
                    new ExitFunc(ExitState_LoginSum)
                ),
                new StateFuncs(
                    (int)State.End,
                    new InitFunc(InitState_End),
                    new ExecFunc(ExecState_End),
                    new ExitFunc(ExitState_End)
                )
            },
            (int)State.LoginNormal
        );
    }

    private void Update()
    {
        UpdateState();
    }

    /// <summary>
    /// Picks the small icon name for one present and resolves it to an id in the given sprite's own
    /// collection. Items use one shared name unless they are summon tickets, monsters use the name
    /// MonsterPortraitBG gives for their base type, and a type not listed leaves the name empty.
    /// </summary>
    private int GetSpriteID(tk2dSprite in_Sprite, LoginItemData in_Data)
    {
        string sprite_name = string.Empty;
        switch((LoginItemData.Type)in_Data.type){
        case LoginItemData.Type.Item:
            sprite_name = "Sozai_Item";
                
                var itemData = ItemTbl.GetData(in_Data.item_id);
                // Only items whose base type is Other and whose Other type is SummonTicket get a
                // ticket icon, chosen by Opt1.
                if ( itemData.Base.ItemType == (int)eItemType.Other
                            && itemData.Other.Type == (int)ItemOther.eType.SummonTicket
                           ) {
        
                    string[] TicketSpriteTable =
                        {
                            "Icon_Ticket",
                            "Icon_TicketS",
                            "Icon_TicketG",
                            "Icon_TicketP",
                            "Icon_TicketO",
                            "Icon_BoxTicket",
                            "Icon_TicketD"
                    };

                    // Clamping keeps any Opt1 inside the table: Opt1 = 9 gives index 6, the last
                    // entry, and Opt1 = -1 gives index 0.
                    sprite_name = TicketSpriteTable[Mathf.Clamp(itemData.Other.Opt1, 0, TicketSpriteTable.Length - 1)];
                }
            
            break;

        case LoginItemData.Type.Money:
            sprite_name = "Sozai_IconJ";
            break;

        case LoginItemData.Type.Monster:
                sprite_name = MonsterPortraitBG.GetSpriteNameTypeIcon(MonsterTbl.Instance.GetData(in_Data.item_id).BaseType);
            break;

        case LoginItemData.Type.SummonPoint:
            sprite_name = "Icon_Sammon";
            break;
        };

        return CommonFunc.SearchSpriteID(in_Sprite.Collection.spriteDefinitions, sprite_name);
    }

    /// <summary>
    /// Builds the caption under an icon: items become name, ×, count; money the count with J
    /// appended (num 500 gives 500J); monsters just their name; summon points the summon point
    /// label followed by the count. Other types give an empty string.
    /// </summary>
    private string GetItemName(LoginItemData in_Data)
    {
        string name = string.Empty;
        switch((LoginItemData.Type)in_Data.type){
        case LoginItemData.Type.Item:
                name = ItemTbl.GetData(in_Data.item_id).Base.Name + "×" + in_Data.num;
            break;

        case LoginItemData.Type.Money:
                name = in_Data.num.ToString() + "J";
            break;

        case LoginItemData.Type.Monster:
            name = MonsterTbl.Instance.GetData(in_Data.item_id).Name;
            break;

        case LoginItemData.Type.SummonPoint:
                name = AllText.GetString(AllText.CommonSummonPoint) + in_Data.num;
            break;
        };

        return name;
    }

    /// <summary>
    /// Prefixes the receive-period label to limit_date, which is shown unchanged.
    /// </summary>
    private string ConvDateLimit(string limit_date)
    {
			return AllText.GetString(AllText.CommonPeriodToReceive) + limit_date;
    }

    /// <summary>
    /// Builds the first page: creates the shared window, puts the LoginNormal content in it, sets
    /// fixed labels, wires the close button, then fills item icons and per-label values from
    /// m_Data.
    /// </summary>
    private void InitState_LoginNormal()
    {
        m_Window = GameObject.Instantiate(WindowPrefab) as GameObject;
        m_Window.transform.parent = transform;

        m_Content = GameObject.Instantiate(LoginNormalPrefab) as GameObject;
        m_Content.transform.parent = m_Window.transform;

        // Some fixed labels are set per child group because the same label names repeat under
        // Tuusan and Renzoku.
        GameObject jdg_contReward = CommonFunc.SearchChild(m_Content, "Tuusan");
        GameObject jdg_monthReward = CommonFunc.SearchChild(m_Content, "Renzoku");

        Tk2dUtil.SetText(m_Content, "Text_Midashi00", AllText.GetString(AllText.LoginBonusNormalLabel));
        Tk2dUtil.SetText(jdg_contReward, "Text_02", AllText.GetString(AllText.LoginBonusNormalTotalLabel));
        Tk2dUtil.SetText(jdg_contReward, "Text_04", AllText.GetString(AllText.LoginBonusDays));
        Tk2dUtil.SetText(jdg_monthReward, "Text_04", AllText.GetString(AllText.LoginBonusNormalContLabel));
        Tk2dUtil.SetText(jdg_monthReward, "Text_06", AllText.GetString(AllText.LoginBonusDays));
        Tk2dUtil.SetText(jdg_monthReward, "Text_07", AllText.GetString(AllText.LoginBonusContRestBefore));
        Tk2dUtil.SetText(jdg_monthReward, "Text_09", AllText.GetString(AllText.LoginBonusContRestAfter));
        Tk2dUtil.SetText(m_Content, "Text_10", AllText.GetString(AllText.LoginBonusNormalBonusLabel));
        Tk2dUtil.SetText(m_Content, "Text_Btn", AllText.GetString(AllText.CommonClose));

        // Btn_04, activated here, is passed as the hit object and Btn_Push as the push object;
        // every page pairs them the same way.
        GameObject hit = CommonFunc.SearchChildAndActive(m_Content, "Btn_04", true);
        GameObject push = CommonFunc.SearchChild(m_Content, "Btn_Push");

        m_Button = new CommonUIButton();
        m_Button.Create(
            m_GuiCamera,
            push,
            null,
            hit
        );

        // Icon_Item1 to Icon_Item3 map to present_normal indices 0 to 2, and a slot with no
        // present is deactivated, so with two presents Icon_Item3 is hidden.
        tk2dSprite[] sprites = m_Content.GetComponentsInChildren<tk2dSprite>();
        foreach(var sprite in sprites){
            int i = -1;
            switch(sprite.name){
            case "Icon_Item1":
                i = 0;
                break;

            case "Icon_Item2":
                i = 1;
                break;

            case "Icon_Item3":
                i = 2;
                break;
            };
            
            if( 0 <= i){
                if(i < m_Data.present_normal.Length){
                    sprite.spriteId = GetSpriteID(sprite, m_Data.present_normal[i]);
                }else{
                    CommonFunc.SetActiveRecursively(sprite.gameObject, false);
                }
            }
        }

        // Labels not matched below keep their current text, yet every label is reassigned and
        // committed at the end of the loop.
        string str_temp = AllText.GetString(AllText.LoginInfo);
        var labels = m_Content.GetComponentsInChildren<tk2dTextMesh>();
        foreach (var label in labels) {
            string txt = label.text;
            string name = label.name;

            // Tuusan and Renzoku each hold a Text_04, so the one under Renzoku is renamed to tell
            // them apart; both cases leave the text as it is.
            if(name == "Text_04" && label.transform.parent.name == "Renzoku"){
                name = "Text_04_";
            }
            switch (name) {
            case "Text_Midashi00":
            break;

            case "Text_01":
                // Fills the LoginInfo template with the continuous-day target and the
                // continuous-bonus name from GetContBonusItemName.
                txt = string.Format(str_temp, m_Data.day_cont_trg, GetContBonusItemName(m_Data));
                break;
            case "Text_02":
            break;

            case "Text_03":
                    txt = (m_Data.day_sum).ToString();
                break;
            case "Text_04":
            break;
            case "Text_04_":
            break;
                case "Text_05":
                    txt = (m_Data.day_cont).ToString();
                break;
            case "Text_06":
            break;

                case "Text_07":
            break;

                case "Text_08":
                    // Days still needed to reach the continuous target, never negative: target 7
                    // with 3 days gives 4, and with 9 days gives 7 - 7 = 0.
                    txt = (m_Data.day_cont_trg - Mathf.Min(m_Data.day_cont, m_Data.day_cont_trg)).ToString();
                break;
            case "Text_09":
            break;
            case "Text_10":
            break;
            case "Text_Btn":
            break;

            case "Text_ItemName":
                // Captions are matched to presents by the name of their parent icon, using the
                // same 0 to 2 mapping as the sprite loop.
                int j = -1;
                switch(label.transform.parent.name){
                case "Icon_Item1":
                    j = 0;
                    break;

                case "Icon_Item2":
                    j = 1;
                    break;

                case "Icon_Item3":
                    j = 2;
                    break;
                };

                if(0 <= j){
                    txt = GetItemName(m_Data.present_normal[j]);
                }
                break;
            };

            // Assigns and commits each label, whether its text changed or not.
            label.text = txt;
            label.Commit();
        }
    }

    /// <summary>
    /// Names the reward for reaching the continuous-day target from bonus_type_cont and
    /// item_id_cont; for money and summon points item_id_cont is printed as the amount, so 300
    /// gives 300J for money. Types not listed give an empty string.
    /// </summary>
    private string GetContBonusItemName(LoginPresentData data)
    {
        string str = string.Empty;
        switch((LoginItemData.Type)data.bonus_type_cont){
        case LoginItemData.Type.Item:
                str = ItemTbl.GetData(data.item_id_cont).Base.Name;
                break;

        case LoginItemData.Type.Money:
                str = data.item_id_cont + "J";
            break;

        case LoginItemData.Type.Monster:
                    str = MonsterTbl.Instance.GetData(data.item_id_cont).Name;
            break;

        case LoginItemData.Type.SummonPoint:
                str = data.item_id_cont + AllText.GetString(AllText.CommonSummonPoint);
            break;
        };

        return str;
    }

    private void ExecState_LoginNormal()
    {
        m_Button.Exec(Time.deltaTime);
        // On a press, pages whose present array is empty are skipped: no continuous presents but
        // some cumulative ones goes straight to LoginSum, and neither goes to End.
        if (m_Button.HitCheck(true, true))
        {
            if( 0 < m_Data.present_cont.Length){
                ChangeState((int)State.LoginCont);
            }else
            if( 0 < m_Data.present_sum.Length){
                ChangeState((int)State.LoginSum);
            }else{
                ChangeState((int)State.End);
            }
        }
    }

    private void ExitState_LoginNormal()
    {
        m_Button = null;
        // Only the page content is removed; the window stays for the next page.
        Object.Destroy(m_Content);
    }
    #region 連続ログイン
    /// <summary>
    /// Builds the continuous-login page inside the window kept from LoginNormal, so that page must
    /// have run first; icons and captions come from present_cont and the shown target from
    /// day_cont_trg.
    /// </summary>
    private void InitState_LoginCont()
    {
        m_Content = GameObject.Instantiate(LoginContPrefab) as GameObject;
        m_Content.transform.parent = m_Window.transform;

        GameObject jdg_monthReward = CommonFunc.SearchChild(m_Content, "Renzoku");

        Tk2dUtil.SetText(m_Content, "Text_Midashi00", AllText.GetString(AllText.LoginBonusContLabel));
        Tk2dUtil.SetText(jdg_monthReward, "Text_04", AllText.GetString(AllText.LoginBonusContDayInfo));
        Tk2dUtil.SetText(m_Content, "Text_10", AllText.GetString(AllText.LoginBonusNormalBonusLabel));
        Tk2dUtil.SetText(m_Content, "Text_Btn", AllText.GetString(AllText.CommonClose));

        GameObject hit = CommonFunc.SearchChildAndActive(m_Content, "Btn_04", true);
        GameObject push = CommonFunc.SearchChild(m_Content, "Btn_Push");

        m_Button = new CommonUIButton();
        m_Button.Create(
            m_GuiCamera,
            push,
            null,
            hit
        );

        tk2dSprite[] sprites = m_Content.GetComponentsInChildren<tk2dSprite>();
        foreach(var sprite in sprites){
            int i = -1;
            switch(sprite.name){
            case "Icon_Item1":
                i = 0;
                break;

            case "Icon_Item2":
                i = 1;
                break;

            case "Icon_Item3":
                i = 2;
                break;
            };
            
            if( 0 <= i){
                if(i < m_Data.present_cont.Length){
                    sprite.spriteId = GetSpriteID(sprite, m_Data.present_cont[i]);
                }else{
                    CommonFunc.SetActiveRecursively(sprite.gameObject, false);
                }
            }
        }

        // Same icon and caption filling as LoginNormal but from present_cont; this page sets a
        // single Text_04, so no renaming is done.
        string str_temp = AllText.GetString(AllText.LoginInfoCont);
        var labels = m_Content.GetComponentsInChildren<tk2dTextMesh>();
        foreach (var label in labels) {
            string txt = label.text;
            string name = label.name;

            switch (name) {
            case "Text_Midashi00":
            break;

            case "Text_01":
                // The LoginInfoCont template is given only the continuous-day target.
                txt = string.Format(str_temp, m_Data.day_cont_trg);
                break;
            case "Text_04":
            break;
            case "Text_05":
                txt = (m_Data.day_cont_trg).ToString();
                break;
            case "Text_10":
            break;
            case "Text_11":
                    txt = ConvDateLimit(m_Data.limit_date);
                break;
            case "Text_Btn":
            break;

            case "Text_ItemName":
                int j = -1;
                switch(label.transform.parent.name){
                case "Icon_Item1":
                    j = 0;
                    break;

                case "Icon_Item2":
                    j = 1;
                    break;

                case "Icon_Item3":
                    j = 2;
                    break;
                };

                if(0 <= j){
                    txt = GetItemName(m_Data.present_cont[j]);
                }
                break;
            };

            label.text = txt;
            label.Commit();
        }
    }

    private void ExecState_LoginCont()
    {
        m_Button.Exec(Time.deltaTime);
        if (m_Button.HitCheck(true, true))
        {
            // Moves on to the cumulative page only when present_sum has entries, otherwise ends.
            if( 0 < m_Data.present_sum.Length){
                ChangeState((int)State.LoginSum);
            }else{
                ChangeState((int)State.End);
            }
        }
    }

    private void ExitState_LoginCont()
    {
        m_Button = null;
        Object.Destroy(m_Content);
    }
    #endregion
    #region 累計ログイン
    /// <summary>
    /// Builds the cumulative-login page in the same window, reading present_sum and day_sum_trg; it
    /// can follow either earlier page.
    /// </summary>
    private void InitState_LoginSum()
    {
        m_Content = GameObject.Instantiate(LoginSumPrefab) as GameObject;
        m_Content.transform.parent = m_Window.transform;

        GameObject jdg_monthReward = CommonFunc.SearchChild(m_Content, "Renzoku");

        Tk2dUtil.SetText(m_Content, "Text_Midashi00", AllText.GetString(AllText.LoginBonusSumLabel));
        // Text_03 and Text_04 under Renzoku get the before and after labels, and the label loop
        // below keeps both as set.
        Tk2dUtil.SetText(jdg_monthReward, "Text_03", AllText.GetString(AllText.LoginBonusSumBefore));
        Tk2dUtil.SetText(jdg_monthReward, "Text_04", AllText.GetString(AllText.LoginBonusSumAfter));
        Tk2dUtil.SetText(m_Content, "Text_10", AllText.GetString(AllText.LoginBonusNormalBonusLabel));
        Tk2dUtil.SetText(m_Content, "Text_Btn", AllText.GetString(AllText.CommonClose));

        GameObject hit = CommonFunc.SearchChildAndActive(m_Content, "Btn_04", true);
        GameObject push = CommonFunc.SearchChild(m_Content, "Btn_Push");

        m_Button = new CommonUIButton();
        m_Button.Create(
            m_GuiCamera,
            push,
            null,
            hit
        );

        tk2dSprite[] sprites = m_Content.GetComponentsInChildren<tk2dSprite>();
        foreach(var sprite in sprites){
            int i = -1;
            switch(sprite.name){
            case "Icon_Item1":
                i = 0;
                break;

            case "Icon_Item2":
                i = 1;
                break;

            case "Icon_Item3":
                i = 2;
                break;
            };
            
            if( 0 <= i){
                if(i < m_Data.present_sum.Length){
                    sprite.spriteId = GetSpriteID(sprite, m_Data.present_sum[i]);
                }else{
                    CommonFunc.SetActiveRecursively(sprite.gameObject, false);
                }
            }
        }

        string str_temp = AllText.GetString(AllText.LoginInfoSum);
        var labels = m_Content.GetComponentsInChildren<tk2dTextMesh>();
        foreach (var label in labels) {
            string txt = label.text;
            string name = label.name;

            switch (name) {
            case "Text_Midashi00":
            break;

            case "Text_01":
                // The LoginInfoSum template is given only the cumulative-day target.
                txt = string.Format(str_temp, m_Data.day_sum_trg);
                break;
            case "Text_03":
            break;
            case "Text_05":
                txt = (m_Data.day_sum_trg).ToString();
                break;
            case "Text_04":
            break;
            case "Text_10":
            break;
            case "Text_11":
                txt = ConvDateLimit(m_Data.limit_date);
                break;
            case "Text_Btn":
            break;

            case "Text_ItemName":
                int j = -1;
                switch(label.transform.parent.name){
                case "Icon_Item1":
                    j = 0;
                    break;

                case "Icon_Item2":
                    j = 1;
                    break;

                case "Icon_Item3":
                    j = 2;
                    break;
                };

                if(0 <= j){
                    txt = GetItemName(m_Data.present_sum[j]);
                }
                break;
            };

            label.text = txt;
            label.Commit();
        }
    }

    private void ExecState_LoginSum()
    {
        m_Button.Exec(Time.deltaTime);
        if (m_Button.HitCheck(true, true))
        {
            // Last page: any press ends the sequence.
            ChangeState((int)State.End);
        }
    }

    private void ExitState_LoginSum()
    {
        m_Button = null;
        Object.Destroy(m_Content);
    }
    #endregion
    #region End

    /// <summary>
    /// Only sets the flag; the End state does nothing per frame and nothing on exit.
    /// </summary>
    private void InitState_End()
    {
        m_EndFlag = true;
    }

    private void ExecState_End()
    {

    }

    private void ExitState_End()
    {

    }

    /// <summary>
    /// True once the End state has been entered, false from Start until then.
    /// </summary>
    public override bool IsEnd()
    {
        return m_EndFlag;
    }
    #endregion
}
