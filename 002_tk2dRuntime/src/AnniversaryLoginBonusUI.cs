/*
 * Shows an anniversary login bonus sheet, then a pop-up animation for each reward in turn, and
 * finally a button whose press ends the screen. Init must be called before Start. Start picks one
 * of three sheet prefabs by reward count, fills its texts and item slots, and creates the button.
 * Update drives a state machine through m_SubState: a short wait (-1), creating one LoginDayAnim
 * for the current reward (0), waiting for that pop-up to finish (1), a second wait (2), then
 * polling the button (3). IsEnd reports whether the button has been pressed. The nested LoginAnim
 * and LoginDayAnim classes own each pop-up instance and its in/out animation sequence.
 */
using System;
using UnityEngine;

public class AnniversaryLoginBonusUI : LoginBonusUIBase 
{
    public GameObject sheetS, sheetM, sheetL;
    public MonsterThumnail thumnailPrefab;
    public GameObject loginDayAnimPrefab;

    private bool m_EndFlag = false;
    private Camera m_GuiCamera;
    private BonusData m_Bonus;
    private GameObject m_Sheet;
    private CommonUIButton m_Button;
    private int m_SubState;

    private LoginDayAnim m_DayAnim;
    private int m_AnmCnt;
    private float m_Sec;

    /// <summary>
    /// Must run before Start: Start reads m_Bonus to size and fill the sheet, and InitSheet hands
    /// the camera to the button it creates.
    /// </summary>
    public void Init(Camera gui_cam, AnniversaryLoginBonusUI.BonusData bonus)
    {        
        m_GuiCamera = gui_cam;
        m_Bonus = bonus;
    }

    // Use this for initialization
    void Start()
    {
        m_EndFlag = false;
        m_SubState = 0;

        // Without bonus data, no sheet or button is built and Start returns after logging.
        if (m_Bonus == null)
        {
            Util.Log("ERROR!");
            return;
        }

        int max = m_Bonus.data.Length;

        // The slot sheet is chosen by reward count: 1 to 4 rewards use sheetS, 5 to 9 use sheetM,
        // and 10 or more use sheetL. For example, 7 rewards give sheetM.
        if (max <= 4)
        {
            m_Sheet = (GameObject)Instantiate(sheetS);
        }else if (max <= 9)
        {
            m_Sheet = (GameObject)Instantiate(sheetM);
        }
        else
        {
            m_Sheet = (GameObject)Instantiate(sheetL);
        }

        m_Sheet.transform.parent = this.transform;

        InitSheet();

        // -1 starts the opening wait in Update before the first reward animation is created.
        m_SubState = -1;        
        m_AnmCnt = 0;
        m_Sec = 0.0f;
        m_DayAnim = new LoginDayAnim();

        // The button and its "1Btn" highlight stay off until every reward animation has played;
        // Update state 2 turns them back on.
        m_Button.Disable();
        CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(m_Sheet, "1Btn"), false);
    }

    // Update is called once per frame
    void Update()
    {
        // Exec runs every frame, before the end check, so the button keeps updating after the
        // screen has ended.
        m_Button.Exec(Time.deltaTime);

        if (m_EndFlag == true)
        {
            return;
        }

        switch (m_SubState)
        {
            case -1:
                // Adds the fixed timestep once per frame, so the wait is counted in frames. With a
                // 0.02 step it ends after about 50 frames.
                m_Sec += Time.fixedDeltaTime;
                if (m_Sec > 1.0f)
                {
                    m_SubState ++;
                }
                break;

            case 0:// アニメ作成
                if (m_AnmCnt < m_Bonus.data.Length)
                {
                    // The last argument makes every pop-up except the last close on its own. For
                    // example, with 3 rewards, indices 0 and 1 auto-close and index 2 waits for a
                    // tap.
                    m_DayAnim.Create(this.gameObject, m_Bonus.day_sum, m_Bonus.data[m_AnmCnt], loginDayAnimPrefab, thumnailPrefab, m_AnmCnt<m_Bonus.data.Length-1);
                    m_DayAnim.In();
                    
                    m_SubState = 1;
                    m_AnmCnt++;

                    HomeSound.PlaySE(HomeSound.SE.LoginItemGet);
                }
                else
                {
                    m_Sec = 0.0f;
                    m_SubState = 2;
                }
                break;
            case 1:

                // LoginAnim.Update returns true only after the out animation has finished, so the
                // next reward is created only then.
                if (m_DayAnim.Update())
                {
                    m_SubState = 0;
                }

                break;

            case 2:
                // Second wait, counted the same way as state -1, before the button is offered.
                m_Sec += Time.fixedDeltaTime;
                if (m_Sec > 1.0f)
                {
                    m_SubState++;

                    m_Button.Enable();
                    Tk2dUtil.SetActiveRecursively(CommonFunc.SearchChild(m_Sheet, "1Btn"), true, "Btn_Push");
                }
                break;

            case 3:
                // A press in state 3 is the only way m_EndFlag becomes true.
                if (m_Button.HitCheck(true, true))
                {
                    m_EndFlag = true;
                }
                break;
            default: break;
        }
    }

    public override bool IsEnd()
    {
        return m_EndFlag;
    }

    // シート初期化
    private void InitSheet()
    {
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_Midashi00"), AllText.GetString(AllText.AnniversaryLoginBonusTitle));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_01"), AllText.GetString(AllText.QuestCompleteTitle1));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_02"), AllText.GetString(AllText.AnniversaryLoginBonusMessage));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_03"), AllText.GetString(AllText.LoginBonusNormalTotalLabel_02));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_04"), AllText.GetString(AllText.LoginBonusDaysCount) + AllText.GetString(AllText.CommonAchievement));
        // The cumulative day count is written as a bare number; Text_04 holds its label.
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_Sheet, "Text_05"), m_Bonus.day_sum.ToString());

        LoginItemData[] data = m_Bonus.data;
        int numMax = data.Length;

        // アイテム報酬
        for (int i = 0; i < 20; i++)
        {
            GameObject item = CommonFunc.SearchChild(m_Sheet, "Item" + (i+1));
            if (item == null) break;    // GameObjectが見つからなかったら終わり

            if (i >= numMax)
            {
                CommonFunc.SetActiveRecursively(item, false);
                continue;
            }

            SetItemIcon(item, data[i]);
            SetItemText(CommonFunc.SearchChild(item, "Text_ItemName"), data[i]);
        }

        // ボタン
        GameObject btn = CommonFunc.SearchChild(m_Sheet, "Btn_00");
        // Assigns m_Button, which Start disables right after this returns.
        LoginBonusUtil.CreateButton(out m_Button, btn, AllText.GetString(AllText.CommonPageNext), m_GuiCamera);
    }

    // アイコンセット
    private void SetItemIcon(GameObject icon, LoginItemData data)
    {
        // アイテム画像セット
        GameObject iconItem = CommonFunc.SearchChild(icon, "Icon_Item");
        tk2dSprite spr = iconItem.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.spriteId = LoginBonusUtil.GetSpriteID_Icon(spr, data, null, "BG1");
            // A sprite id of zero or less is taken as no matching sprite, and the icon is hidden
            // instead.
            if (spr.spriteId <= 0)
            {
                CommonFunc.SetActiveRecursively(iconItem, false);
            }
        }

        // 枠画像セット
        string[] rank_name = { "MonsterWaku_Sub", "LoginB_WakuB", "LoginB_WakuA" };
        GameObject iconBase = CommonFunc.SearchChild(icon, "Icon_Base");
        spr = iconBase.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.spriteId = CommonFunc.SearchSpriteID(spr.Collection.spriteDefinitions,  rank_name[data.rank]);
        }
    }

    // テキストセット
    private void SetItemText(GameObject obj, LoginItemData data)
    {
        string name = LoginBonusUtil.GetItemName(data);
        if (data.type == (int)LoginItemData.Type.Monster)
        {
            // Indexed by the monster's Rarity, so Rarity must be 0 to 4.
            string[] rarity = {"C", "UC", "R", "SR", "L"};
            MonsterData m = MonsterTbl.Instance.GetData(data.item_id);
            string prefix = rarity[m.Rarity] + AllText.GetString(AllText.CommonMonster);
            // Even rarities here are the one-letter labels C, R and L and get three spaces; odd
            // ones, UC and SR, get one.
            if (m.Rarity % 2 == 0)
            {
                prefix += "   ";
            }
            else
            {
                prefix += " ";
            }
            name = prefix + name;
        }

        Tk2dUtil.SetText(obj, name);
    }

    /// <summary>
    /// アニメーション管理クラス
    /// </summary>
    private class LoginAnim
    {
        /// <summary>
        /// Instance of the pop-up prefab, set by Create in the subclass. Update does nothing while
        /// it is null.
        /// </summary>
        protected GameObject    m_Content;
        protected string        m_InAnim;
        protected string        m_OutAnim;

        /// <summary>
        /// Sequence step: 0 plays in, 1 waits for the in animation and then a tap or auto-close, 2
        /// waits for the out animation, and 3 or more means done.
        /// </summary>
        protected int           m_State;
        protected bool          m_IsAutoClose;

        protected void SetAnimName(string in_anim, string out_anim)
        {
            m_InAnim = in_anim;
            m_OutAnim = out_anim;
        }

        public void In()
        {
            // Moves the content back to y = 0 from the off-screen y = 1000 where Create parks it.
            Vector3 pos = m_Content.transform.position;
            pos.y = 0.0f;
            m_Content.transform.position = pos;

            m_Content.animation.Play(m_InAnim);
        }

        public void Out()
        {
            m_Content.animation.Play(m_OutAnim);
        }

        public void Delete()
        {
            if (m_Content != null)
            {
                GameObject.Destroy(m_Content);
            }
            // Marks the sequence as finished.
            m_State = 3;
        }

        public bool Update()
        {
            if (m_Content == null)
            {
                return false;
            }

            switch (m_State)
            {
                case 0:
                    In(); m_State++;
                    break;
                case 1:
                    if (m_Content.animation.isPlaying == false)
                    {
                        // Uses a mouse-button-0 press on the GAME input layer, unless auto-close
                        // is set.
                        if (GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME) || m_IsAutoClose)
                        {
                            Out();
                            m_State++;
                        }
                    }
                    break;
                case 2:
                    if (m_Content.animation.isPlaying == false)
                    {
                        m_State++;
                    }
                    break;
                // Returns true on every call once the state reaches 3.
                default: return true; 
            }

            return false;
        }
    }

    private class LoginDayAnim : LoginAnim
    {
        const string ANIM_IN = "LoginDayAnim01";
        const string ANIM_OUT = "LoginDayAnim02";

        /// <summary>
        /// Indexed by rank, like g_rank_sprite, so rank must be 0 to 2.
        /// </summary>
        static Color32[] g_rank_color = new Color32[3]{ 
            new Color32(0xa0, 0x00, 0x00, 0xff),//赤
            new Color32(0x00, 0x55, 0x96, 0xff),//青
            new Color32(0xbe, 0x64, 0x00, 0xff)};

        /// <summary>
        /// Same frame sprite names, in the same rank order, as SetItemIcon uses for the sheet.
        /// </summary>
        static string[] g_rank_sprite = new string[3]{
            "MonsterWaku_Sub","LoginB_WakuB","LoginB_WakuA"
        };

        public void Create(GameObject parent, int day, LoginItemData item_data, GameObject login_anim_prefab, MonsterThumnail thumnail_prefab, bool auto_close)
        {
            m_Content = (GameObject)GameObject.Instantiate(login_anim_prefab);
            m_Content.transform.parent = parent.transform;
            string name = LoginBonusUtil.GetItemName(item_data);
            string day_s = day.ToString();
            // A non-null note replaces the day number in the texts.
            if (item_data.note != null)
            {
                day_s = item_data.note;
            }

            Tk2dUtil.SetText(m_Content, "Text_01", name);
            Tk2dUtil.SetText(m_Content, "Text_01S", name);

            Tk2dUtil.SetText(m_Content, "Text_02", AllText.GetString(AllText.CommonGet));
            Tk2dUtil.SetText(m_Content, "Text_02S", AllText.GetString(AllText.CommonGet));
            Tk2dUtil.SetText(m_Content, "Text_03", day_s + AllText.GetString(AllText.LoginBonusDaysCount)+AllText.GetString(AllText.QuestCompleteLabelReward));
            Tk2dUtil.SetText(m_Content, "Text_04", AllText.GetString(AllText.CompleteAnim_Touch));

            CommonFunc.SearchChildAndActive(m_Content, "Text_Date", false);
            CommonFunc.SearchChildAndActive(m_Content, "BG2", false);
            CommonFunc.SearchChildAndActive(m_Content, "Parts01", false);
            CommonFunc.SearchChildAndActive(m_Content, "Parts02", false);            
            
            // Strict name search for the icon root. SetIcon and SetIcon2 both skip their work if
            // it is inactive.
            GameObject iconRoot = CommonFunc.SearchChildNameStrict(m_Content, "Icon_Item1");

            SetIcon(iconRoot, item_data, day, thumnail_prefab);
            SetIcon2(iconRoot, item_data);

            SetAnimName(ANIM_IN, ANIM_OUT);
            m_State = 0;

            // Plays the out animation and parks the content off-screen, so it stays hidden until
            // In moves it back and plays the in animation.
            this.Out();
            m_Content.transform.position = new Vector3(0.0f, 1000.0f, -0.5f);

            m_IsAutoClose = auto_close;
            if (auto_close)
            {
                // Auto-closing pop-ups clear the tap prompt, since they close without a tap.
                Tk2dUtil.SetText(m_Content, "Text_04", string.Empty);
            }
        }

        private void SetIcon(GameObject icon, LoginItemData bonus, int day, MonsterThumnail thumnail_prefab) 
        {
            if (!CommonFunc.IsActive(icon))
            {
                return;
            }

            string day_s = day.ToString();
            if (bonus.note != null)
            {
                day_s = bonus.note;
            }

            // Text_No shows the reward quantity.
            Tk2dUtil.SetText(icon, "Text_No", bonus.num.ToString());
            Tk2dUtil.SetText(icon, "Text_Date", day_s + AllText.GetString(AllText.LoginBonusDaysCount));
            
            GameObject iconBG = CommonFunc.SearchChild(icon, "BG2");
            GameObject iconBase = CommonFunc.SearchChild(icon, "Icon_Base");
            tk2dSprite wakuSpr = iconBase.GetComponent<tk2dSprite>();
            
            Tk2dUtil.SetSpriteColor(iconBG, g_rank_color[bonus.rank]);
            // The frame sprite is looked up by name in the sprite's own collection.
            wakuSpr.spriteId = CommonFunc.SearchSpriteID(wakuSpr.Collection.spriteDefinitions, g_rank_sprite[bonus.rank]);

            GameObject iconItem = CommonFunc.SearchChildNameStrict(icon, "Icon");
            tk2dSprite iconSpr = iconItem.GetComponent<tk2dSprite>();
            if (iconSpr != null)
            {
                // Passes the thumbnail prefab, unlike SetItemIcon on the sheet, which passes null.
                iconSpr.spriteId = LoginBonusUtil.GetSpriteID_Icon(iconSpr, bonus, thumnail_prefab, "BG1");
                if (iconSpr.spriteId <= 0)
                {
                    CommonFunc.SetActiveRecursively(iconItem, false);
                }
            }
        }

        private void SetIcon2(GameObject icon, LoginItemData bonus)
        {
            if (!CommonFunc.IsActive(icon))
            {
                return;
            }

            GameObject s = CommonFunc.SearchChildNameStrict(icon, "Icon_Item");
            tk2dSprite sprSub = s.GetComponent<tk2dSprite>();
            if (sprSub != null)
            {
                // A mini sprite is set the same way and hidden when none matches.
                sprSub.spriteId = LoginBonusUtil.GetSpriteID_Mini(sprSub, bonus);
                if(sprSub.spriteId <= 0)
                {
                    CommonFunc.SetActiveRecursively(s, false);
                }
            }

            GameObject l = CommonFunc.SearchChild(icon, "Icon_L");
            // Icon_L shows a rarity mark only for monster rewards; for other types it is hidden.
            if (bonus.type == (int)LoginItemData.Type.Monster)
            {
                //モンスター
                MonsterData mons = MonsterTbl.Instance.GetData(bonus.item_id);

                tk2dSprite sprL = l.GetComponent<tk2dSprite>();
                if (sprL != null)
                {
                    string wku = MonsterPortraitBG.GetSpriteNameRarityIcon(mons.Rarity);
                    sprL.spriteId = CommonFunc.SearchSpriteID(sprL.Collection.spriteDefinitions, wku);

                    if (sprL.spriteId <= 0)
                    {
                        CommonFunc.SetActiveRecursively(l, false);
                    }
                }
            }
            else
            {
                CommonFunc.SetActiveRecursively(l, false);
            }
        }
    }

    /// <summary>
    /// day_sum is shown on the sheet and passed to every pop-up. The order of data gives both the
    /// slot order and the animation order.
    /// </summary>
    public class BonusData
    {
        public int day_sum;
        public LoginItemData[] data;
    }
}
