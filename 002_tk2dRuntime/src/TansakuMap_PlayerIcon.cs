/*
 * Moves the player's icon from its current position to a target by timed interpolation and spawns
 * its animated sprite as a child. SetTargetPos records the start and target, and SetMoveStart sets
 * the duration. While moving, Update calls ExecMove each frame, which lerps by the elapsed
 * fraction and snaps to the target when the timer ends. CheckReachTarget then reports completion.
 * SetMoveSkip and SetMoveSpeedRate scale elapsed time; both are reset to 1 when a move ends.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのジェムを表示し管理するクラス
/// </summary>
public class TansakuMap_PlayerIcon : MonoBehaviour {
  public GameObject    PlayerSprite;
  private Transform    m_PlayerSpriteTrans;

  public float         SpriteZ   = 10.0f;   // Mapのs Zに足すオフセット
  private Vector3      m_Pos     = Vector3.zero;
  /// <summary>
  /// m_PosBase is the start of the current move, m_CntBase its total duration and m_CntFlt the time
  /// remaining.
  /// </summary>
  private Vector2      m_PosTarget = Vector2.zero;
  private Vector2      m_PosBase   = Vector2.zero;
  private float        m_CntBase = 0;
  private float        m_CntFlt  = 0;
  private bool         m_MoveOn  = false;
  private float        m_SpdRate = 1;
  private float        m_TimeScale = 1;

  /// <summary>
  /// 終了座標をセットする
  /// </summary>
  /// <param name="move_pos">終了座標</param>
  public void SetTargetPos( Vector2 move_pos )
  {
    m_PosTarget     = move_pos;
    m_PosBase.x     = transform.position.x;
    m_PosBase.y     = transform.position.y;
    // Movement is flagged on here already; if SetMoveStart is not called and the timer is at 0,
    // the next Update snaps straight to the target.
    m_MoveOn        = true;

    if( m_PlayerSpriteTrans )
    {
      Vector3 scale = Vector3.one;

      // Moving right flips the sprite to x = −1, otherwise it is 1; this overrides the −1 set when
      // the sprite was created.
      if( (m_PosTarget.x - m_PosBase.x) > 0 ){
        scale.x = -1;
      }
      
      m_PlayerSpriteTrans.localScale = scale;
    }

  }

  /// <summary>
  /// 移動を開始する
  /// </summary>
  /// <param name="move_sec">終了座標に到達するまで何秒かかるか[s]</param>
  public void SetMoveStart( float move_sec = 6.0f )
  {
    m_CntBase  = move_sec;
    m_CntFlt   = move_sec;
    m_MoveOn   = true;
  }

  /// <summary>
  /// 移動を瞬間で終了させる
  /// </summary>
  public void SetMoveSkip()
  {
    // Elapsed time runs 32 times faster until ExecMove resets it to 1 at the end of the move.
    m_TimeScale = 32;
  }
  
  /// <summary>
  /// 移動を遅くする
  /// </summary>
  /// <param name="rate">速度の倍率指定</param>
  public void SetMoveSpeedRate( float rate )
  {
    m_SpdRate = rate;
  }
  
  /// <summary>
  /// ターゲットに移動完了していたらtrue
  /// </summary>
  public bool CheckReachTarget()
  {
    // True only after the timer has run out and Update has cleared the move flag; it is also true
    // before any move has started.
    if( ( 0 >= m_CntFlt ) && !m_MoveOn )
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// 開始関数:特に指定なし:MonoBehaviourの起動イベント
  /// </summary>
  void Start () 
  {
    // The starting Z is kept here and never changed by ExecMove.
    m_Pos = transform.position;
    CreatePlayerSprite();
  }
  
  /// <summary>
  /// 更新関数:特に指定なし:MonoBehaviourの起動イベント
  /// </summary>
  void Update () 
  {
    // プレイヤーの座標を算出する
    if( m_MoveOn ){
      // MoveTimeで決められて時間が経過していたらここで終了する。そのため移動が終了したと判断をする
      if( ExecMove() )
      {
        // 次の移動がジャンプしたところに届いたときに移動速度が遅いままだと不自然に見えるら
        ///移動速度を元に戻しておく
        m_SpdRate = 1.0f;
        
        // 誤差を残すとその場に移動し続けたままになってしまう。次に進んでいいよと情報を渡しておく
        m_MoveOn      = false;
      }
    }
  }
  
  void OnDestroy()
  {
  }

  /// <summary>
  /// プレイヤーのジェムの画像を作る
  /// </summary>
  void CreatePlayerSprite()
  {
    if( null == PlayerSprite ){ return; }

    Vector3         posPlayer   = transform.position;
    posPlayer.z                += SpriteZ;

    // プレイヤーの画像の作成
    GameObject playerSprite     = Instantiate( PlayerSprite ,  posPlayer , Quaternion.identity ) as GameObject;
    tk2dSpriteAnimator anim     = null;

    if( playerSprite ){
      playerSprite.transform.parent = gameObject.transform;
      m_PlayerSpriteTrans           = playerSprite.transform;    // 向きを変えられるように情報を取っておく
      m_PlayerSpriteTrans.localScale= new Vector3( -1 , 1 , 1 );

      anim                        = playerSprite.GetComponent<tk2dSpriteAnimator>();
    }

    if( null == anim ) return;

    // BaseType indexes this table directly, so the entry order must match it and BaseType must be
    // 0 to 5.
    string[] tblAnimName =new string[]{
      "WV_00" ,  // WoodType 植物系
      "WO_00" ,  // WaterType 海洋生物
      "HR_00" ,  // FireType 獣
      "BD_00" ,  // WindType  竜
      "BF_00" ,  // Earth      昆虫
      "DR_00" ,  // LightType 妖精系
    };

    int         monsID  = UserStatus.gameInfo.GetOwnMonsterInfoByID( QuestMonsterOwnID.Data.Main ).type;
    int         playerAnimIdx = MonsterTbl.Instance.GetData( monsID ).BaseType;

    anim.Play( tblAnimName[ playerAnimIdx ] );
  }
  
  /// <summary>
  /// プレイヤー画像の移動処理
  /// </summary>
  /// <returns>true:移動終了していたらtrue</returns>
  private bool ExecMove()
  {
    bool endFlag = false;

    if( 0 >= m_CntFlt ){
      // 誤差を分割しても出てくるので、一応1.0fも設定
      if( transform ){
        // The final frame snaps exactly onto the target so rounding cannot leave the icon short.
        m_Pos.x        = m_PosTarget.x;
        m_Pos.y        = m_PosTarget.y;
      }

      m_TimeScale = 1;
      m_CntFlt       = 0;

      // 終了座標に到達していた場合はtrueを返す
      endFlag        = true; 
    }
    else{
      if( transform ){
        // Fraction of the move done: with a 6 s base and 4.5 s remaining, 1 − 0.75 = 0.25.
        float mov      = 1.0f-(float)( m_CntFlt / m_CntBase );

        m_Pos.x        = Mathf.Lerp( m_PosBase.x , m_PosTarget.x , mov );
        m_Pos.y        = Mathf.Lerp( m_PosBase.y , m_PosTarget.y , mov );
      }

      // With a rate of 0.5, a 6-second move takes 12 seconds; a skip multiplies the rate by 32.
      m_CntFlt      -= m_SpdRate * Time.deltaTime * m_TimeScale;       
    }

    // 処理が成功した場合は座標を入れておく
    transform.position = m_Pos;

    return endFlag;
  }
}
