/*
 * Plays one encounter visual. Make instantiates the boss, daitoubatsu or zako prefab as a hidden
 * child. Update then steps a state machine through showing it, playing its entry clip, playing its
 * exit clip and destroying it. The clip pair is chosen by the same type number, 0 to 2. When the
 * entry clip starts, this object's local position is raised by m_OffSetY, then restored on the
 * following frame from the saved m_orgpos. IsEnd lets the owner poll for the End state once the
 * visual has been destroyed.
 */
using UnityEngine;

/// <summary>
/// 探索のエンカウントクラス。
/// エンカウントの座標の扱いにちと注意が必要
/// </summary>
public class Tansaku_Encount : MonoBehaviour
{
    public      GameObject      Encount_BossPrefab;         //ボスのやつ
    public      GameObject      Encount_DaitoubatsuPrefab;  //大盗賊のやつ
    public      GameObject      Encount_ZakoPrefab;         //雑魚のやつ

    /// <summary>
    /// Created by Make, and destroyed both at the end of the exit clip and in OnDestroy.
    /// </summary>
    private     GameObject          m_Encount;              // エンカウント本体

    public      AnimationClip   Encount_Boss1;      //  ボスエンカウントアニメ1
    public      AnimationClip   Encount_Boss2;      //  ボスエンカウントアニメ2
    public      AnimationClip   Encount_Daitoubatu1;//  大盗賊エンカウントアニメ1
    public      AnimationClip   Encount_Daitoubatu2;//  大盗賊エンカウントアニメ2
    public      AnimationClip   Encount_Zako1;      //  雑魚エンカウントアニメ1
    public      AnimationClip   Encount_Zako2;      //  雑魚エンカウントアニメ2

    private     Animation       m_Animation;        //  アニメーション

    private     int                         m_Type;                 // タイプ
    private     ETansakuEncount_State       m_state;                // エンカウント化どうか

    /// <summary>
    /// The local position saved by SetEncountAnim before the upward offset, written back each frame
    /// while the entry clip plays.
    /// </summary>
    private     Vector3         m_orgpos;           //元々の位置を覚えておく

    private     float           m_OffSetY = 200;    //移動開始時の追加する座標

    //エンカウントの状態
    private enum ETansakuEncount_State
    {
        ETansakuEnc_Wait = 0,
        ETansakuEnc_Start ,
        ETansakuEnc_AnimWait,
        ETansakuEnc_Out,
        ETansakuEnc_OutWait,
        ETansakuEnc_End,
    }

    /// <summary>
    /// エンカウントを作る
    /// </summary>
    public void Make( int type )
    {
        // Only types 0, 1 and 2 instantiate a prefab, and the lines below use m_Encount, so type
        // must be one of those three.
        m_Type = type;

        switch( type )
        {
        case 0:
            m_Encount = Instantiate( Encount_BossPrefab ) as GameObject;
            break;
        case 1:
            m_Encount = Instantiate( Encount_DaitoubatsuPrefab ) as GameObject;
            break;
        case 2:
            m_Encount = Instantiate( Encount_ZakoPrefab ) as GameObject;
            break;
        }

        m_Encount.transform.parent = gameObject.transform;

        CommonFunc.SetActive( m_Encount, false );       // まだ表示しない

        // Awake sets Wait, in which Update does nothing, so nothing plays until Make moves the
        // state to Start.
        m_state = ETansakuEncount_State.ETansakuEnc_Start;
    }

    /// <summary>
    /// エンカウントが自然消滅したかどうか
    /// </summary>
    /// <returns>消滅していたらtrue</returns>
    public bool IsEnd()
    {
        if (m_state == ETansakuEncount_State.ETansakuEnc_End)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        m_state = ETansakuEncount_State.ETansakuEnc_Wait;
    }

    /// <summary>
    /// 実行処理
    /// </summary>
    private void Start()
    {
    }

    private void OnDestroy()
    {
        Destroy(m_Encount);
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    private void Update()
    {
        switch( m_state )
        {
        // Start lasts one frame: show the object, start the entry clip and lift this object, then
        // move to waiting.
        case ETansakuEncount_State.ETansakuEnc_Start:       // 登場前
            CommonFunc.SetActive( m_Encount , true );       // 表示する
            SetEncountAnim();                               // 登場アニメセット
            m_state = ETansakuEncount_State.ETansakuEnc_AnimWait;    // 登場アニメ終了まで待つ
            break;
        case ETansakuEncount_State.ETansakuEnc_AnimWait:    // 登場アニメー終了待ち
            // Restoring every frame undoes the lift from SetEncountAnim one frame after it was
            // applied. With m_orgpos at (0, 50, 0), the object sits at (0, 250, 0) for that one
            // frame and is back at (0, 50, 0) from then on.
            gameObject.transform.localPosition = m_orgpos;  // 座標を元に戻す
            // The clip was started on the previous frame, so isPlaying is checked no earlier than
            // one frame after Play.
            if( IsEncountAnimEnd() == true )
            {
                m_state = ETansakuEncount_State.ETansakuEnc_Out;
            }
            break;
        case ETansakuEncount_State.ETansakuEnc_Out:         // 消滅アニメ再生
            SetOutAnim();                                   // 消滅アニメ再生させる
            m_state = ETansakuEncount_State.ETansakuEnc_OutWait;
            break;
        case ETansakuEncount_State.ETansakuEnc_OutWait:     // 消滅アニメ待ち
            if( IsEncountAnimEnd() == true )
            {
                // After the exit clip stops, the clone is destroyed and End is kept from then on,
                // so IsEnd stays true.
                AnimStop();                                 // アニメを停止する
                Destroy( m_Encount );
                m_state = ETansakuEncount_State.ETansakuEnc_End;
            }
            break;
        case ETansakuEncount_State.ETansakuEnc_End:         // おわり
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Falls back to the zako clip for types outside 0 to 2. The offset is added after Play, with
    /// the original position saved first so AnimWait can restore it.
    /// </summary>
    private void SetEncountAnim()                           // エンカウント登場アニメセット
    {
        Animation EncountAnim = m_Encount.GetComponent<Animation>();

        switch( m_Type )
        {
        case 0:
            EncountAnim.clip = Encount_Boss1;
            break;
        case 1:
            EncountAnim.clip = Encount_Daitoubatu1;
            break;
        case 2:
            EncountAnim.clip = Encount_Zako1;
            break;
        default:
            EncountAnim.clip = Encount_Zako1;
            break;
        }

        EncountAnim.Play();

        Vector3 pos = gameObject.transform.localPosition;
        m_orgpos = pos;
        pos.y += m_OffSetY;
        gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Counts as ended as soon as the Animation component is not playing, whichever clip was last
    /// set.
    /// </summary>
    private bool IsEncountAnimEnd()                     // エンカウント登場アニメ終了待ち
    {
        Animation EncountAnim = m_Encount.GetComponent<Animation>();
        bool isEnd = false;
        if (EncountAnim.isPlaying == false)
        {
            isEnd = true;
        }

        return isEnd;
    }

    /// <summary>
    /// Picks the second clip of the type's pair, with the same zako fallback as the entry clip.
    /// </summary>
    private void SetOutAnim()                                           // エンカウント消滅アニメセット
    {
        Animation EncountAnim = m_Encount.GetComponent<Animation>();

        switch( m_Type )
        {
        case 0:
            EncountAnim.clip = Encount_Boss2;
            break;
        case 1:
            EncountAnim.clip = Encount_Daitoubatu2;
            break;
        case 2:
            EncountAnim.clip = Encount_Zako2;
            break;
        default:
            EncountAnim.clip = Encount_Zako2;
            break;
        }

        EncountAnim.Play();
    }

    private void AnimStop()                                                    // エンカウント停止
    {
        Animation EncountAnim = m_Encount.GetComponent<Animation>();
        EncountAnim.Stop();
    }
}
