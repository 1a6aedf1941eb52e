/*
 * Draws a trail of arrow sprites from a start point to an end point on the map and reveals them
 * one after another. CreateArrow only records a request while idle, and Update then runs a Wait,
 * Create, Move, Delete state machine. Create builds every arrow hidden under a root object, Move
 * turns one on per interval, and Delete destroys them and returns to Wait. Initialize must run
 * first to supply the sprite collection and the root; without it no sprite can be made, so Create
 * falls straight through to Delete.
 */
using UnityEngine;

/// <summary>
/// マップの矢印表示を行う
/// </summary>
public  class TansakuMap_ArrowMarkManage : MonoBehaviour
{
  /// <summary>
  /// Update runs one of these per frame; DeleteArrow is the only external way to leave Move.
  /// </summary>
  private enum eState
  {
    Wait,
    Create,
    Move,
    Delete,
  }

  private tk2dSpriteCollectionData m_SpriteData        = null;
  private GameObject[]             m_ArrowArray        = null;
  private GameObject               m_ArrowRoot         = null;
  private eState                   m_State             = eState.Wait;
  private int                      m_ArrowNum          = 0;
  /// <summary>
  /// m_CntInt is the index of the next arrow to reveal; m_CntFlt is the seconds left before that
  /// reveal.
  /// </summary>
  private int                      m_CntInt            = 0;
  /// <summary>
  /// Holds the total reveal time passed to CreateArrow until CreateArrows divides it into a
  /// per-arrow interval.
  /// </summary>
  private float                    m_AppearSec         = 0;
  private float                    m_CntFlt            = 0;
  private float                    m_PosZ              = 0;
  private bool                     m_CreateReq         = false;
       
  public int                       Target2DHeight      = 368;       // テクスチャーの高さ
  public int                       ChipWidth           = 80;        // 矢印チップの幅
  
  private Vector2 m_PosStart =  Vector2.zero;
  private Vector2 m_PosEnd   =  Vector2.zero;

  /// <summary>
  /// 初期化
  /// </summary>
  public bool Initialize( float addPosZ , tk2dSpriteCollectionData data )
  {
    if( null == data ){ return false; }

    // 根っこを作る
    m_ArrowRoot = new GameObject("arrowRoot");
    if( null == m_ArrowRoot ){return false;}
    m_ArrowRoot.transform.parent = transform;

    m_PosZ = addPosZ;

    m_SpriteData = data;

    return true;
  }

  /// <summary>
  /// 矢印を作る
  /// </summary>
  public bool CreateArrow( Vector2 startPos ,Vector2 endPos , float createSec )
  {
    // A request is accepted only in Wait; while arrows are shown the state stays Move, so
    // DeleteArrow has to run before a new trail can be requested.
    if( eState.Wait == m_State ){
      m_PosStart   = startPos;
      m_PosEnd     = endPos;
      m_AppearSec  = createSec;
      m_CreateReq  = true;

      return true;
    }

    return false;
  }
  
  /// <summary>
  /// 矢印を消す
  /// </summary>
  public void DeleteArrow()
  {
    // Objects are destroyed on the next Update, not here; a pending create request is not cleared.
    m_State = eState.Delete;
  }

  void Update()
  {
    switch( m_State )
    {
    case eState.Wait:
      Exec_Wait();
      break;
    case eState.Create:
      Exec_Create();
      break;
    case eState.Move:
      Exec_Move();
      break;
    case eState.Delete:
      Exec_Delete();
      break;
    }
  }

  void OnDestroy()
  {
    DeleteArrowObjects();
  }

  /// <summary>
  /// 待機ステート
  /// </summary>
  void Exec_Wait()
  {
    if( m_CreateReq )
    {
      m_State = eState.Create;
    }
  }

  /// <summary>
  /// 矢印生成ステート
  /// </summary>
  protected void Exec_Create() {
    // On failure the request flag stays set, so once Delete returns to Wait the creation is
    // attempted again.
    if( CreateArrows() )
    {
      m_CreateReq  = false;
      m_State      = eState.Move;
    }
    else{
      m_State      = eState.Delete;
    }
  }

  /// <summary>
  /// 矢印移動ステート
  /// </summary>
  protected void Exec_Move() {
    // Reveals at most one arrow per frame once the timer has run out; after the last one the state
    // stays Move and only the timer keeps counting down.
    if( m_CntFlt <= 0 && m_CntInt < m_ArrowNum ){
      CommonFunc.SetActive( m_ArrowArray[m_CntInt] , true );
      m_CntFlt  = m_AppearSec;
      m_CntInt++;
    }

    m_CntFlt -= Time.deltaTime;
  }

  /// <summary>
  /// 削除ステート
  /// </summary>
  protected void Exec_Delete() {
    DeleteArrowObjects();

    m_ArrowNum          = 0;
    m_CntInt            = 0;

    m_State          = eState.Wait;
  }

  /// <summary>
  /// 矢印オブジェクトを作成
  /// </summary>
  private bool CreateArrows()
  {
    Vector3 dirVec          = m_PosEnd - m_PosStart;
    Vector3 dirVecNorm      = Vector3.Normalize( dirVec );

    // Spacing in world units: with height 368 and chip width 80, 80 / 184 ≈ 0.435, so a
    // start-to-end distance of 2.0 gives (int)(2.0 / 0.435) = 4 arrows.
    float   texY            = (float)Target2DHeight * 0.5f;
    float   chipWidth       = (float)ChipWidth      / texY;
    Vector3 rotatePos       = Vector3.zero;
    Quaternion rotateQ      = Quaternion.identity;
    
    m_ArrowNum = (int)( dirVec.magnitude / chipWidth );

    // 0はだめ
    if( m_ArrowNum <= 0 )
    {
      // A distance shorter than one spacing still gets one arrow; if start equals end the
      // normalized direction is zero and that arrow sits on the start point.
      m_ArrowNum = 1;
    }

    m_ArrowArray = new GameObject[ m_ArrowNum ];
    if( null == m_ArrowArray ) return false;

    // 矢印を作る
    for( int i = 0 ; i < m_ArrowNum ; ++i )
    {
      // セットする位置を決定
      rotatePos           = m_PosStart;
      // Arrow i is placed i+1 spacings from the start, so none sits exactly on the start point.
      rotatePos.x        += dirVecNorm.x * chipWidth * (i+1);
      rotatePos.y        += dirVecNorm.y * chipWidth * (i+1);
      rotatePos.z         = transform.position.z + m_PosZ;
      
      // セットする角度を計算
      Vector3 vecPast     = new Vector3( -1, 0,  0 );
      // The arrow art points along -X, so each sprite is rotated from -X onto the travel
      // direction.
      rotateQ             = Quaternion.FromToRotation( vecPast , dirVecNorm );
      
      // 矢印オブジェクトを作る
      m_ArrowArray[i] = CreateArrowSprite( i ); 
      if( null == m_ArrowArray[i] ) { return false; }
      
      // 位置の更新
      m_ArrowArray[i].transform.position  = rotatePos;
      // 角度の更新
      m_ArrowArray[i].transform.rotation  = rotateQ;
      // 矢印ルートにセットする
      m_ArrowArray[i].transform.parent    = m_ArrowRoot.transform;
      
      // Hidden here; Move reveals them one by one.
      CommonFunc.SetActive( m_ArrowArray[i] , false );
    }

    // 最初は表示する
    CommonFunc.SetActive( m_ArrowArray[0] , true );

    // 待ち時間を矢印の数で分けて等分すると全体の出現待ち時間と同じになる
    m_AppearSec /= m_ArrowNum;
    m_CntFlt     = m_AppearSec;
    m_CntInt     = 1;
    return true;
  }
  
  /// <summary>
  /// 矢印のオブジェクトを削除
  /// </summary>
  private void DeleteArrowObjects()
  {
    // The loop is bounded by m_ArrowNum, which Exec_Delete sets to 0 afterwards, so a later
    // OnDestroy after a Delete visits no entries.
    if( null == m_ArrowArray ) return;

    for( int i = 0 ; i < m_ArrowNum ; ++i )
    {
      Destroy( m_ArrowArray[i] );
      m_ArrowArray[i] = null;
    }
  }

  /// <summary>
  /// 矢印の画像を作る
  /// </summary>
  private GameObject CreateArrowSprite( int idx )
  {
    if( null == m_SpriteData ) return null;

    // The index suffix makes each arrow's object name distinct within one trail.
    string spriteName     = "ArrowSprite_" + idx.ToString();
  
    tk2dSprite sprite = TansakuUtil.CreateSprite( m_SpriteData , "map_pc_line" , spriteName , LayerMask.NameToLayer( "UIRenderTexture" ) );

    if( null == sprite ){
      return null;
    }

    return sprite.gameObject;
  }
}
