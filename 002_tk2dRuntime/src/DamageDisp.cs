/*
 * Shows a floating damage number built on NumDisp. Create places it over a target's screen
 * position, adds one CommonUIAnim per digit and optional critical or penetration labels, and hides
 * them all. Update keeps following the target and advances a frame counter, while LateUpdate steps
 * through modes. Mode 0 reveals the digits one by one, 1 waits for their intro animations, 2 waits
 * 30 frames and then starts the exit animations, and 3 waits for those. Any later mode frees the
 * slot and destroys the object. A static slot table per side stacks numbers that are shown at the
 * same time.
 */
using UnityEngine;

//==========================================================================
// NumDispを継承したダメージ表示/
// ダメージ表示を上に上にずらしていく。
//==========================================================================
public class DamageDisp : NumDisp
{
    //==============================================
    // public 定義
    //==============================================
    public const int DispStepMax = 10; // 10回まで上にずらす。
    public const int DigitLimit = 9; // 桁の限界(マイナスもあるので実質桁の限界は8)

    public GameObject CriticalDispPrefab;
    public GameObject PenetrationDispPrefab;
    public GameObject PowerPenetrationDispPrefab;//!< 学園モード用の貫通


    //===================================================
    // private 定義
    //===================================================
    static bool[][] s_DispCheck; // 上にずれている中で下から何回目のずれかを記録。
    int m_DispStep; // 上にずらす回数。
    Camera m_Camera; // 表示するカメラ.
    GameObject m_Target; // 表示ターゲット。
    float m_Frame; // フレーム。
    int m_Mode;
    int m_Step;
    CommonUIAnim[] m_Anim;

    int m_Side; // 表示側 自分側は0、相手側は1。
    bool m_StartIsLeft; // Createで合致させようとしている始点がLeftか。

    //=============================================
    //foreachの挙動を見ると無駄な時間の挙動があるので変更
    enum eSubAnim
    {
        Type1 = 0,
        Type2 = 1,

        Max,
    };

    CommonUIAnim[] m_SubAnime; // アニメパーツ
    //===========================================
    void CheckDispStep()
    {
        if(m_Side < 0)
        {
            return;
        }
        
        int i;
        for(i = 0; i < DispStepMax; i++)
        {
            if(!s_DispCheck[m_Side][i]) {
                m_DispStep = i;
                s_DispCheck[m_Side][i] = true;
                return;
            }
        }
    }

    public void Create( Camera Cam, GameObject Target, int MaxDigit, int DispNum, int Type, int Type2, bool ZeroIsEnable, eNumDispPos PosType, int Side, bool CodeDisp = false)
    {
        if(s_DispCheck == null) {
            s_DispCheck = new bool[2][];
            s_DispCheck[0] = new bool[DispStepMax];
            s_DispCheck[1] = new bool[DispStepMax];

            int loop;
            for(loop = 0; loop < DispStepMax; loop++) {
                s_DispCheck[0][loop] = false;
                s_DispCheck[1][loop] = false;
            }
        }

        // Without a camera or a target, the object is destroyed before any slot is taken.
        if( Cam == null || Target == null ) {
            GameObject.Destroy( this.gameObject );
            return;
        }

        m_CodeDisp = CodeDisp;
        if(m_CodeDisp)
        {
            // One extra digit slot is reserved when m_CodeDisp is set.
            MaxDigit++;
        }

        m_Side = Side;
        m_Mode = 0;
        m_Step = 0;
        m_Frame = 0.0f;
        m_Camera = Cam;
        m_Target = Target;
        CheckDispStep();

        Vector3 Pos = GetBasePos();

        // Each slot raises the number by 0.08 in the centred screen units that GetBasePos returns.
        Pos.y += (0.08f * m_DispStep);
        transform.position = Pos;

        int StartSide = 0;
        int DispType = Type;
        m_StartIsLeft = true;
        // Recoil damage uses the Normal font but is anchored on the other side, and AdventExec
        // reveals it from right to left.
        if(Type == (int)eDmgDispFontType.Recoil) { // 反動ダメージは反対側からスタートする。
            StartSide = 1;
            DispType = (int)eDmgDispFontType.Normal;
            m_StartIsLeft = false;
        }
        
        Create(Pos, new Vector3(1, 1, 1), MaxDigit, DispNum, DispType, ZeroIsEnable, PosType, StartSide);


        // Every digit sprite gets an animator and starts hidden; AdventExec turns on only the
        // digits that DigitDispCheck reports as shown.
        m_Anim = new CommonUIAnim[MaxDigit];
        for(int Loop = 0; Loop < MaxDigit; Loop++) {
            m_Anim[Loop] = m_Sprite[Loop].gameObject.AddComponent<CommonUIAnim>();
            m_Anim[Loop].Init();

            CommonFunc.SetActiveRecursively(m_SpriteObj[Loop], false);
        }


        m_SubAnime = new CommonUIAnim[(int)eSubAnim.Max];
		
        float height = 0.0f;
        if(Type == (int)eDmgDispFontType.Critical) {
            GameObject obj = Instantiate(CriticalDispPrefab) as GameObject;
            m_SubAnime[0] = obj.AddComponent<CommonUIAnim>();
            m_SubAnime[0].Init();

            obj.transform.position = m_Pos;
            obj.transform.parent = this.transform;
            CommonFunc.SetActiveRecursively(obj, false);
			
            // When there is a critical label, the penetration label is placed 0.06 higher so the
            // two stack instead of overlapping.
            height += 0.06f;
			
        }

        if(Type2 != (int)eDmgDispFontType2.None) {
			// Any other non-None Type2 keeps the Penetration prefab.
			GameObject prefab = PenetrationDispPrefab;
				
			switch((eDmgDispFontType2)Type2)
			{
				case eDmgDispFontType2.Penetration: prefab = PenetrationDispPrefab; break;
                case eDmgDispFontType2.PowerPenetration: prefab = PowerPenetrationDispPrefab; break;
			}
			
            GameObject obj = Instantiate(prefab) as GameObject;
            m_SubAnime[1] = obj.AddComponent<CommonUIAnim>();
            m_SubAnime[1].Init();

            obj.transform.position = new Vector3(m_Pos.x, m_Pos.y + height, m_Pos.z);
            obj.transform.parent = this.transform;
            CommonFunc.SetActiveRecursively(obj, false);
        }
    }

    /// <summary>
    /// Returns a centred, normalised screen position: pixel coordinates are divided by the screen
    /// size and then reduced by 0.5. For example, a target at (960, 270) on a 1920x1080 screen
    /// gives (0, -0.25, 1); z is always 1.
    /// </summary>
    Vector3 GetBasePos()
    {
        if(m_Target == null) {
            return Vector3.zero;
        }
        if( m_Camera == null )
        {
            return Vector3.zero;
        }

        // 絶対座標でもらったターゲットのポジションをウィンドウ上の座標に変換する
        Vector3 pos  = m_Target.transform.position;
        Vector3 vTemp= m_Camera.WorldToScreenPoint( pos );

        vTemp.x = ( float )vTemp.x / ( float )Screen.width - 0.5f;
        vTemp.y = ( float )vTemp.y / ( float )Screen.height - 0.5f;
        vTemp.z = 1.0f;

        return vTemp;
    }

    void Update()
    {
        if(!m_Create) {
            return;
        }
        Vector3 Pos = GetBasePos();
        Pos.y += (0.08f * m_DispStep);
        transform.position = Pos;

        // Counts in units of GameDefine.FrameLen, so the 5 and 30 used later are in those units,
        // not in seconds.
        m_Frame += Time.deltaTime / GameDefine.FrameLen;
    }

    void LateUpdate()
    {
        if( !m_Create ) {
            return;
        }

        switch(m_Mode)
        {
        case 0: // アドバンスの処理。
            AdventExec();
            break;
        case 1: // アニメの待ち。下からスタートする場合。
            WaitAnimEnd();
            break;
        case 2: // 表示時間の待ち。
            WaitExec();
            break;
        case 3: // アニメの待ち。
            WaitAnimEnd();
            break;
        default:
            // 衝突判定情報を消す。
            if(0 <= m_Side) {
                // A negative side never took a slot, so there is nothing to release.
                s_DispCheck[m_Side][m_DispStep] = false;
            }
            GameObject.Destroy(gameObject); // GameObject自体を削除。
            break;
        }
    }

    /// <summary>
    /// Reveals one visible digit per 5 frames: step 0 needs m_Frame &gt; 0, step 1 needs &gt; 5,
    /// step 2 needs &gt; 10. With m_Digit 9 and three visible digits, indices 6, 7 and 8 appear in
    /// that order; a right-side start uses 8, 7, 6 instead.
    /// </summary>
    void AdventExec()
    {

        int dispCount=0;
        for(int Loop = 0; Loop < m_Digit; Loop++) {
            if(DigitDispCheck(Loop)) {
                dispCount++;
            }
        }

        if(m_Step*5f < m_Frame){
            int Index = m_Digit - dispCount + m_Step;

            if(m_StartIsLeft == false) {
                Index = m_Digit - 1 - m_Step;
            }

            CommonFunc.SetActiveRecursively(m_SpriteObj[Index], true);
            m_Anim[Index].PlayAnim(0, false);
            m_Anim[Index].Sample();
        
            // The critical and penetration labels appear, and start their intro animation,
            // together with the first digit.
            if(m_Step == 0 && m_SubAnime != null) {
                for(int Loop = 0; Loop < (int)eSubAnim.Max; Loop++) {
                    if(m_SubAnime[Loop] == null) {
                        continue;
                    }
                    CommonFunc.SetActiveRecursively(m_SubAnime[Loop].gameObject, true);
                    m_SubAnime[Loop].PlayAnim(0, false);
                    m_SubAnime[Loop].Sample();
                }
            }

            m_Step++;
        }

        // After every visible digit is shown, the counters reset and the next mode waits for the
        // animations.
        if(dispCount <= m_Step) {
            m_Step = 0;
            m_Frame = 0.0f;
            m_Mode++;
        }
    }

    /// <summary>
    /// Waits only for the animations of visible digits; the label animations are not waited for.
    /// </summary>
    void WaitAnimEnd()
    {
        for(int Loop = 0; Loop < m_Digit; Loop++) {
            if(!DigitDispCheck(Loop)) {
                continue;
            }
            if(m_Anim[Loop].IsAnimPlaying()) {
                return;
            }
        }
        m_Step = 0;
        m_Frame = 0.0f;
        m_Mode++;
    }

    void WaitExec()
    {
        // Holds the number on screen for 30 frames before starting animation 1, the exit, on
        // digits and labels.
        if( m_Frame < 30.0f ) {
            return;
        }

        for(int Loop = 0; Loop < m_Digit; Loop++) {
            if(!DigitDispCheck(Loop)) {
                continue;
            }
            m_Anim[Loop].PlayAnim(1, false);
        }
        if(m_SubAnime != null) {
            for(int Loop = 0; Loop < (int)eSubAnim.Max; Loop++) {
                if(m_SubAnime[Loop] == null) {
                    continue;
                }
                m_SubAnime[Loop].PlayAnim(1, false);
            }
        }

        m_Step = 0;
        m_Frame = 0.0f;
        m_Mode++;
    }
}
