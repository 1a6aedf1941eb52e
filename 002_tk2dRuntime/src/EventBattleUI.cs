/*
 * Builds the event battle screen from three prefabs (main window, monster window and menu window)
 * and exposes their button states as properties. Create instantiates them in order and calls
 * CreateMonsterInfo, which reads EventBattleMain.eventBattleManager.partyData to place three
 * monster cards, optional state slots, and party-set and prev/next arrow buttons.
 * CreateMonsterInfo can be called again to rebuild, and it destroys the previous cards first.
 * Create then sets m_Create, which lets Update begin running the three party buttons. InputCheck
 * forwards to the menu and main windows, whose flags most of the properties read. The party-button
 * and tap properties instead do their hit checks when read.
 */
using UnityEngine;
using System;

public class EventBattleUI: MonoBehaviour
{
    //------------------------------------------------------------
    public GameObject MainWindowPrefab;
    public GameObject MonsterWindowPrefab;
    public GameObject MenuWindowPrefab;
    public GameObject MonsterCradPrefab;
    public MonsterPortrait PortraitPrefab;
    public GameObject MonsterStateSlotPrefab;

    /// <summary>
    /// Stays false until Create finishes, so Update does not touch the party buttons before they
    /// exist.
    /// </summary>
    private bool m_Create;

    // 戦闘開始 or 動作選択Window   
    EventBattleMainWindow m_MainWindow;
    // メニューWindow
    EventBattleMenuWindow m_MenuWindow;

    // モンスターWindow
    GameObject m_MonsterSlot;
    MonsterInfoCard[] m_MnsCardArray;
    MonsterStateInfoCard[] m_MnsStateCardArray;
    CommonUIButton m_PartySet;
    CommonUIButton m_PrevPartySelect;
    CommonUIButton m_NextPartySelect;

    /// <summary>
    /// Stays -1 until isTapMonster detects a tap, then holds the tapped card index 0–2.
    /// </summary>
    int m_LastTapMonster = -1;

    //------------------------------------------------------------
    public bool isAttack
    {
        // This property and the other menu and main window properties reflect the last InputCheck
        // call.
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.Attack); }
    }
    public bool isAttackFullPower
    {
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.AttackFullPower); }
    }
    public bool isRecvPoint
    {
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.RecvPoint); }
    }
    public bool isUseItem
    {
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.UseItem); }
    }
    public bool isCallGuest
    {
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.CallGuest); }
    }
    public bool isChangeGuestPlan
    {
        get { return m_MenuWindow.IsButtonDown(EventBattleMenuWindow.eButton.ChangeGuestPlan); }
    }

    public bool isChangeOwnerPlan
    {
        get { return m_MainWindow.IsButtonDown(EventBattleMainWindow.eButton.ChangeOwnerPlan); }
    }

    public int LastTapMonsterType { get { return m_LastTapMonster; } }

    public bool isPartySet
    {
        // The hit check runs on every read, so reading a property twice in a frame checks twice.
        get { return m_PartySet.HitCheck(true); }
    }
    public bool isPrevPartySelect
    {
        get { return m_PrevPartySelect.HitCheck(true); }
    }
    public bool isNextPartySelect
    {
        get { return m_NextPartySelect.HitCheck(true); }
    }

    public bool isTapMonster
    {
        get
        {
            // Reacts only on release of Fire1 in the GAME layer. The first card whose CheckTap
            // succeeds is recorded in m_LastTapMonster, so the property has a side effect.
            if (GameInput.GetButtonUp("Fire1", GameInput.Layer.GAME) == false)
            {
                return false;
            }

            for ( int i = 0; i < m_MnsCardArray.Length; i++ ) {
                if (m_MnsCardArray[i].CheckTap(EventBattleMain.guiCamera ) ) {
                    m_LastTapMonster = i;
                    return true;
                }
            }

            return false;
        }
    }

//------------------------------------------------------------
    public void Create()
    {
        GameObject go;
        //----------------------------------------------------
        go = Instantiate( MainWindowPrefab ) as GameObject;
        go.transform.parent = transform;
        // The main window component is added at runtime, while the menu window below is fetched
        // with GetComponent, so the menu prefab must already carry EventBattleMenuWindow.
        m_MainWindow = go.AddComponent<EventBattleMainWindow>();
        m_MainWindow.Create();
       
        //----------------------------------------------------
        go = Instantiate( MonsterWindowPrefab ) as GameObject;
        go.transform.parent = transform;
        m_MonsterSlot = go;
       
        // Must follow the m_MonsterSlot assignment, because CreateMonsterInfo searches that object
        // for anchors.
        CreateMonsterInfo();

        //----------------------------------------------------
        go = Instantiate( MenuWindowPrefab ) as GameObject;
        go.transform.parent = transform;
        m_MenuWindow = go.GetComponent<EventBattleMenuWindow>();
        m_MenuWindow.Create();
 
        m_Create = true;
    }

    public void CreateMonsterInfo()
    {
        GameObject monsterSlot = m_MonsterSlot;
 
        // Destroys the previous cards' GameObjects so a rebuild does not stack new cards on old
        // ones. State entries may be null, hence the checks.
        if ( m_MnsCardArray != null ) {
            for ( var i = 0; i < m_MnsCardArray.Length; i++ ) {
                if ( m_MnsCardArray[i] != null ) GameObject.Destroy(m_MnsCardArray[i].gameObject);
            }
        }
        if ( m_MnsStateCardArray != null  ) {
            for ( var i = 0; i < m_MnsStateCardArray.Length; i++ ) {
                if ( m_MnsStateCardArray[i] != null ) GameObject.Destroy(m_MnsStateCardArray[i].gameObject);
            }
        }
        
        m_MnsCardArray = new MonsterInfoCard[ 3 ];
        // Ten anchor names, one per party index. The first three anchor the main and sub cards,
        // and the rest anchor the state slots.
        String[] MonsterPrefixName = {
            "Dammy_MonsterSlot01 ", "Dammy_MonsterSlot02 ", "Dammy_MonsterSlot03 ", 
            "Dammy_TeamMain04 ", "Dammy_TeamMain05 ", "Dammy_TeamMain06 ", "Dammy_TeamMain07 ", "Dammy_TeamMain08 ", "Dammy_TeamMain09 ", "Dammy_TeamMain10 " };

        EventBattlePartyData data = EventBattleMain.eventBattleManager.partyData;

        for (var i = 0; i < 3; i++) {
            // mi is null when a party slot is empty. Index 0 always initializes as Main with mi,
            // while the subs use Initialize_None for a null mi.
            MonsterInfo mi = UserStatus.gameInfo.GetOwnMonsterInfoByID( data.Party[i] );
            GameObject posObj = CommonFunc.SearchChild( monsterSlot, MonsterPrefixName[i] );

            GameObject go = Instantiate( MonsterCradPrefab ) as GameObject;
            // The card becomes a child of its anchor at zero offset and unit scale.
            go.transform.parent = posObj.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3( 1, 1, 1);

            m_MnsCardArray[i] = go.AddComponent<MonsterInfoCard>();
            m_MnsCardArray[i].PortraitPrefab = PortraitPrefab;
            if ( i == 0 ) {
                m_MnsCardArray[i].Initialize( mi, MonsterInfoCard.eType.Main );
            }
            else {
                if ( mi == null ) {
                    m_MnsCardArray[i].Initialize_None( MonsterInfoCard.eType.Sub );
                }
                else {
                    m_MnsCardArray[i].Initialize( mi, MonsterInfoCard.eType.Sub );
                }
            }

        }

        // MonsterState
        m_MnsStateCardArray = new MonsterStateInfoCard[ 7 ];
        // Party indices from 3 onward map to state indices, e.g. Party[5] gives stateIdx 2. A card
        // is made only when that state icon is non-negative, so other entries stay null.
        for (var i = 3; i < data.Party.Length; i++) {
            int stateIdx = (i - 3); 
            if ( 0 <= data.StateIcon[ stateIdx ] ) {            
                MonsterInfo mi = UserStatus.gameInfo.GetOwnMonsterInfoByID( data.Party[i] );

                GameObject posObj = CommonFunc.SearchChild( monsterSlot, MonsterPrefixName[i] );

                GameObject go = Instantiate( MonsterStateSlotPrefab ) as GameObject;
                // The state slot is placed as a sibling of its anchor and copies the anchor's
                // local position and scale, rather than becoming its child.
                go.transform.parent = posObj.transform.parent;
                go.transform.localPosition = posObj.transform.localPosition;
                go.transform.localScale = posObj.transform.localScale;

                m_MnsStateCardArray[ stateIdx ] = go.AddComponent<MonsterStateInfoCard>();
                m_MnsStateCardArray[ stateIdx ].Create( PortraitPrefab, mi, data.StateIcon[ stateIdx ], true, String.Empty );
            }
        }

        GameObject btn = CommonFunc.SearchChild( monsterSlot, "Btn_Set" );
        GameObject push = CommonFunc.SearchChild( btn, "Btn_Push" );
        Tk2dUtil.SetText( btn, "Text_Btn", AllText.GetString(AllText.EventBattleParty) );
        m_PartySet = new CommonUIButton();
        m_PartySet.Create( EventBattleMain.guiCamera, push, null, btn );

        m_PrevPartySelect = new CommonUIButton();
        m_PrevPartySelect.Create( EventBattleMain.guiCamera, CommonFunc.SearchChild( CommonFunc.SearchChild(m_MonsterSlot, "Btn_arrowL"), "Btn_Push" ) , null, 
           CommonFunc.SearchChild(m_MonsterSlot, "Btn_arrowL") );
        m_NextPartySelect = new CommonUIButton();
        m_NextPartySelect.Create( EventBattleMain.guiCamera, CommonFunc.SearchChild( CommonFunc.SearchChild(m_MonsterSlot, "Btn_arrowR"), "Btn_Push" ) , null, 
           CommonFunc.SearchChild(m_MonsterSlot, "Btn_arrowR") );

        // The party ID is stored zero-based and shown one-based, e.g. SelectPartyID 0 displays 1.
        Tk2dUtil.SetText( m_MonsterSlot, "Text_Title", String.Format( AllText.GetString( AllText.EventBattlePartyID), data.SelectPartyID + 1 ) ) ;
    }

    void Update()
    {
        if (m_Create == false) return;

        // Only the three party buttons run here. The main and menu windows are separate
        // components.
        m_PartySet.Exec(Time.deltaTime);
        m_PrevPartySelect.Exec(Time.deltaTime);
        m_NextPartySelect.Exec(Time.deltaTime);
    }
//------------------------------------------------------------
    public void InputCheck()
    {
        m_MenuWindow.InputCheck();
        m_MainWindow.InputCheck();
    }
//------------------------------------------------------------
    public void ReCreate()
    {
        // Only the menu window is rebuilt. The main window and the monster cards are left as they
        // are.
        m_MenuWindow.ReCreate();
    }
}
