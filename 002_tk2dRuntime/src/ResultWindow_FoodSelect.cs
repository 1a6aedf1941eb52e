/*
 * Shows a scrollable food picker after a quest and reports which button closed it. Initialize
 * builds the hidden window and its Back and Go buttons once. Open splits the item list into food
 * IDs and counts, creates one plate per food under a scroll root and resets the selection. Update
 * scrolls that root with a flick, tests plate taps and then button taps. The caller polls CheckEnd
 * until it returns a button index, reads the selection and calls Close, which destroys the plates
 * so the next Open rebuilds them.
 */
using UnityEngine;

public class ResultWindow_FoodSelect : MonoBehaviour {
    private Camera m_GuiCam;
    private GameObject m_PrefabPlate;

    private GameObject m_LayoutWindow;
    private GameObject m_PlateRoot;

    /// <summary>
    /// m_ObjPlate, m_Plate and m_PlateRoot exist only between a successful Open and Close, and the
    /// two arrays share indices.
    /// </summary>
    private GameObject[] m_ObjPlate;
    private GameObject m_ArrowObj;
    private CommonUIButton[] m_Btn;
    private ResultWindow_FoodPlate[] m_Plate;

    private CommonFlick	m_Flick;

    private bool m_Initialize;
    private bool m_Open;

    /// <summary>
    /// -1 means still waiting; otherwise an eBtn index latched by Update until the next Open.
    /// </summary>
    private int m_TapButton = -1;
    private int m_SelectFoodIdx = -1;
    private int m_SelectItemIdx = -1;

    private float m_StartY = 0.65f;
    private float m_PlateHeight = 0.11f;

    /// <summary>
    /// Equals minus one plate height, so each plate sits 0.11 lower than the one before and scroll
    /// bounds are measured in plate steps.
    /// </summary>
    private static float ADD_CHILD_OFFSET = 0.11f * -1;
    //玲containerの初期位置_Y
    private static float FLICK_INIT_Y = 0.65f;

    private bool m_EnableInput = true;


	public enum eBtn : int {
        Back = 0,
        Go,
		Num,
	}
    #region property
    public bool EnableFlag_Input {
        set {
            m_EnableInput = value;
        }
    }
    #endregion
 

    public bool Initialize(GameObject prefabWindow, GameObject prefabPlate, Camera guiCam) {
        // Entries line up with eBtn: Back uses "Btn_02" (the cancel text) and Go uses "Btn_01"
        // (the decide text), as the labels set below show.
        string[] BtnPath = new string[] {"Btn_02", "Btn_01", };
        string[] BtnPush = new string[] {"Btn_Push", "Btn_Push"};

        // A second call returns true without building a second window.
        if (m_Initialize) { return true; }
		if (prefabWindow == null || prefabPlate == null || guiCam == null) { return false; }
		
		//save
		m_PrefabPlate = prefabPlate;
		m_GuiCam = guiCam;
        
        //window-layout create
        m_LayoutWindow = Instantiate(prefabWindow) as GameObject;
        if (m_LayoutWindow == null) {
			Util.Log("window layout prefab is null");
            return false; 
        }
        m_LayoutWindow.transform.parent = transform;

        m_ArrowObj = CommonFunc.SearchChild(m_LayoutWindow, "Tutorial_Arrow00");


        //set text
        Tk2dUtil.SetText(m_LayoutWindow, "Text_Info_Shousai1-1", AllText.GetString(AllText.QuestFoodSelectTitle));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_LayoutWindow, "Btn_01"), "Text_Btn", AllText.GetString(AllText.QuestFoodSelectDecide));
        Tk2dUtil.SetText(CommonFunc.SearchChild(m_LayoutWindow, "Btn_02"), "Text_Btn", AllText.GetString(AllText.QuestFoodSelectCancel));

        //position
        Vector3 pos = prefabWindow.transform.position;
        // The prefab's world position is copied but applied as a local position under this object,
        // with depth forced to -0.65.
        pos.z = -0.65f;
        m_LayoutWindow.transform.localPosition = pos;
        
        //setup button
        m_Btn = new CommonUIButton[(int)eBtn.Num];
        for (int i = 0; i < (int)eBtn.Num; ++i) {
            m_Btn[i] = TansakuUtil.SetUpCommonUIButton(m_LayoutWindow, guiCam, BtnPath[i], BtnPush[i]);
            if (m_Btn[i] == null) { 
            	Util.Log("can't set up buton");
            	return false; 
            }
        }

        if (BattleSetting.isTutorialBattle == true) {
            // With Back disabled in the tutorial battle, Go is the only way to close the window
            // there.
            m_Btn[(int)eBtn.Back].Disable();
        }

        //close
        CommonFunc.SetActive(m_LayoutWindow, false);
        m_Open = false;
        m_Initialize = true;
        
        return true;
    }

    public void OnDestroy() {
        if (m_LayoutWindow != null) {
            Destroy(m_LayoutWindow);
            m_LayoutWindow = null;
        }
    }

    public void Open(int[] itemList) {
        // Opening before Initialize, or with no list, leaves the window closed.
        if (!m_Initialize || itemList == null) { return; }

        //disp layout
        if (!InitializePlate(itemList)) {
            // m_ObjPlate is set only once the item list has been split, so this skips cleanup when
            // no plate was created and otherwise removes the partly built list.
            if (m_ObjPlate != null) { DeletePlate(); }
            return;
        }
        CommonFunc.SetActive(m_LayoutWindow, true);
        m_Open = true;

        m_TapButton = -1;
        m_SelectFoodIdx = -1;
        m_SelectItemIdx = -1;

        //updateで選択状態のものを適用
        UpdatePlate(m_SelectFoodIdx);
        UpdatePlateVisible();
    }

    public void Close() {
        if (!m_Initialize) { return; }
        
        DeletePlate();
        CommonFunc.SetActive(m_LayoutWindow, false);
        m_Open = false;
    }

    public int CheckEnd() {
        return m_TapButton;
    }

    public int GetLastSelectFoodIdx() {
        return m_SelectFoodIdx;
    }

     public int GetLastSelectFoodItemId() {
        return m_SelectItemIdx;
    }

    public bool isOpen() {
        return m_Open;
    }
    
    private void Update() {
        if (!m_Initialize || !m_Open) { return; }
  
        // The flick reads input first, and then its Y value becomes the plate root's height, which
        // scrolls every plate together.
        if (m_Flick && m_EnableInput) {
            m_Flick.InputCheck();

            //玲候補のスクロール
            Vector3 vp = m_PlateRoot.transform.localPosition;
            vp.y = m_Flick.pos.y;
            m_PlateRoot.transform.localPosition = vp;
        }

        // Buttons are still advanced after a tap is latched, so their press state keeps updating
        // while the caller reacts.
        for (int i = 0; i < (int)eBtn.Num; ++i) {
            m_Btn[i].Exec(Time.deltaTime);
        }

        // Once a result is latched, plate and button taps are ignored until the next Open.
        if (m_TapButton >= 0) { return; }
        
        
        if (m_Plate != null) {
            //FoodPlateのタッチ処理
            if (CheckPlateTouchRange()) {
                for (int i = 0; i < m_Plate.Length; ++i) { 
                    if (m_Plate[i].HitCheck()) {
                        //タップされた食事候補以外のチェックを外す
                        UpdatePlate(i);
    
                        //食事選択状態更新
                        m_SelectFoodIdx = i;
                        // The index picks the plate to check, while the food ID is what
                        // GetLastSelectFoodItemId returns.
                        m_SelectItemIdx = m_Plate[i].FoodID;

                        //tutorial矢印OFF
                        if (BattleSetting.isTutorialBattle == true && m_ArrowObj != null) {
                            TutorialArrow.LocalPosClear();
                            TutorialArrow.defPos = new Vector3( 0f, 0f, 0.5f );
                            TutorialArrow.On( m_ArrowObj, null );
                        }
                    }
                }
            }
            // Visibility is recomputed each frame because the flick may have moved the root.
            UpdatePlateVisible();
        }

        //ボタンチェック
        for (int i = 0; i < (int)eBtn.Num; ++i) {
            // When input is disabled no button is tested, though Exec above has already run for
            // both.
            if (!m_EnableInput) break;
            if (m_Btn[i].HitCheck(true)) {
                m_TapButton = i;
                switch (m_TapButton) {
                case (int)eBtn.Back:    //キャセル
                    //none
                    break;
                case (int)eBtn.Go:      //このごはんを食べてもらう
                    TutorialArrow.Off();
                    // A Go tap with no food chosen resets the result to -1, so the caller keeps
                    // waiting.
                    if (m_SelectFoodIdx == -1) {//選択してない時はctrlに返さず
                        m_TapButton = -1;
                    }
                    break;
                }
            }
        }
    }

    private bool InitializePlate(int[] itemList) {
        //foodIdとfoodCount 分ける
        int[] foodList, foodCountList;
        if (!TansakuUtil.GetFoodInfoFromItemList(out foodList, out foodCountList, itemList)) { return false; }
        // Count and ID arrays are indexed together below, one plate per food.
        int foodCount = foodList.Length;

        //quest結果表示　食べ物リスト作成
        m_ObjPlate = new GameObject[foodCount];
        m_Plate = new ResultWindow_FoodPlate[foodCount];

        //create plate root obj
        m_PlateRoot = new GameObject();
        m_PlateRoot.transform.parent = m_LayoutWindow.transform;
        
        //matrix初期化
        m_PlateRoot.transform.localPosition = Vector3.zero;
        m_PlateRoot.name = "PlateRoot";

        //food plate create
        for (int i = 0; i < foodCount; ++i) {
            m_ObjPlate[i] = Instantiate(m_PrefabPlate) as GameObject;
            if (m_ObjPlate[i] == null) { 
                Util.Log("can't create plate");
                return false; 
            }
            //set parent
            m_ObjPlate[i].transform.parent = m_PlateRoot.transform;
            
            //set plate position
            Vector3 pos = m_PrefabPlate.transform.position;
            // Plates stack downward from 0.65 in 0.11 steps; for example plate 3 sits at 0.65 -
            // 0.33 = 0.32.
            pos.y = m_StartY - (m_PlateHeight * i);
            pos.z = 1.36f;
            m_ObjPlate[i].transform.localPosition = pos;
            
            //create
            m_Plate[i] = new ResultWindow_FoodPlate();
            if (m_Plate[i] == null) { 
                Util.Log("can't add plate");
                return false; 
            }
            
            //initialize
            if (!m_Plate[i].Initialize(m_ObjPlate[i], m_GuiCam, foodList[i], foodCountList[i])) { 
                Util.Log("can't initialize plate");
                return false; 
            }
        }

        //tutorial矢印ON
        if (BattleSetting.isTutorialBattle == true) {
            TutorialArrow.LocalPosClear();
            TutorialArrow.defPos = new Vector3( 0f, 0f, -0.2f );
            // The tutorial arrow starts on the first plate; tapping a plate in Update moves it to
            // the window's arrow object.
            TutorialArrow.On( m_ObjPlate[0], null );     //最初のchoiceに付ける
        }

        //flick
        m_Flick = m_PlateRoot.AddComponent<CommonFlick>();
        m_Flick.SetRect(0, 0.1f, 1, 0.9f);
        m_Flick.posToOfsY = ADD_CHILD_OFFSET * -1;
        int listOfsYMax = foodCount;
        m_Flick.posToOfsY = -ADD_CHILD_OFFSET;          //-y方向スクロールのオフセット計算
        m_Flick.listOfsYMax = listOfsYMax;              //listOfsYMaxは、m_Flick.Max更新をするために必要
        // The scroll limit grows with the list: for 20 foods, 0.11 × 20 - 1.25 = 0.95, which
        // ReturnBig compares with the flick's min.y.
        m_Flick.max = new Vector2(0, CommonFunc.ReturnBig(m_Flick.min.y, -ADD_CHILD_OFFSET * listOfsYMax - 1.25f));
        // Starting at min puts the list at its first scroll position each time it opens.
        m_Flick.pos = m_Flick.min;

        return true;
    }
    
    private void DeletePlate() {
        for (int i = 0; i < m_ObjPlate.Length; ++i) {
            Destroy(m_ObjPlate[i]);
            m_Plate[i] = null;
        }
        // The flick component is on the root, so destroying the root removes it too; the fields
        // are then cleared so Open builds a fresh list.
        Destroy(m_PlateRoot);
        
        m_ObjPlate = null;
        m_Plate = null;

        m_PlateRoot = null;
        m_Flick = null;
    }

    private void UpdatePlate(int tapPlateIdx) {
        for (int i = 0; i < m_Plate.Length; ++i) {
            // At most one plate ends up checked; an index of -1 unchecks them all.
            m_Plate[i].CheckOn = (i == tapPlateIdx);
        }
    }
    
	private void UpdatePlateVisible() {
        float flickOffset = m_PlateRoot.transform.localPosition.y;  //現在のスクロール位置
        for (int i = 0; i < m_Plate.Length; i++) {
            float pos = flickOffset + m_ObjPlate[i].transform.localPosition.y;  //plateの座標 = 現在位置 + rootからのオフセット
            // A plate shows while its scrolled Y is between 0.65 - 1.265 = -0.615 and 0.65 + 0.11
            // = 0.76; at the start position plates 0 to 11 (down to 0.65 - 1.21 = -0.56) pass, and
            // plate 12 at -0.67 does not.
            bool visible = ((FLICK_INIT_Y + ADD_CHILD_OFFSET * 11.5f < pos) && (pos < FLICK_INIT_Y - ADD_CHILD_OFFSET));
            m_Plate[i].SetVisible(visible);
        }
    }
    
    private bool CheckPlateTouchRange() {
        Vector2 mousePos = GameInput.GetGameScreenMousePos();
        return (0.15f < mousePos.y && mousePos.y < 0.8f);
    }
}
