/*
 * Builds a tiled map: one stretched field sprite with repeated UVs underneath, plus one sprite for
 * every cell of mapInfo whose type id matches, grouped into root objects covering 8x8 cells each.
 * While placing chips it grows a bounding rectangle per block, and UpdateCulling activates only
 * the blocks whose rectangle contains the camera position relative to this object. Initialize does
 * the whole build and an initial cull; UpdateCulling is meant to be called again as the camera
 * moves.
 */
using UnityEngine;

/// <summary>
/// マップチップを一括で管理するクラス
/// </summary>
public class TansakuMap_MapChipManage : MonoBehaviour 
{
  /// <summary>
  /// マップチップの種類
  /// </summary>
  private enum eChipIdx
  {
    /// <summary>
    /// These integer values are compared directly against the entries of mapInfo.
    /// </summary>
    Field = 0 ,
    Forest    ,
    Green     ,
    Lake      ,
    Mountain  ,
    ForestL   ,
    ForestR   ,
    MountainEnd
  }

  private Camera                      m_Cam           = null;
  private GameObject[]                m_MapChipRoot   = null;

  public  int                         Target2DHeight  = 512;       // テクスチャーの高さ
  
  /// <summary>
  /// Cells per block along each axis, used both for grouping chips and for culling.
  /// </summary>
  private int                         m_DivNumX       = 8;
  private int                         m_DivNumY       = 8;

  private Vector2                     ChipSize_Field  = new Vector2( 256,256 );
  private Vector2                     ChipSize_Nrml   = new Vector2( 128,128 );
  private Vector3                     m_PosBase;

  /// <summary>
  /// Per-block bounds relative to this transform, seeded with ±9999 so the first chip sets them; a
  /// block that receives no chip keeps min above max and never passes the camera check.
  /// </summary>
  private Vector2[]                   m_PosMax        = null;
  private Vector2[]                   m_PosMin        = null;

  private int[]                       m_MapInfo       = null;
  private Vector2                     m_MapSize       = Vector2.zero;

  /// <summary>
  /// マップチップを管理するシステムの初期化
  /// </summary>
  /// <param name="cam">カメラクラスによる画面内外のチェックを行いたいカメラ</param>
  /// <param name="posZ">原点から動かすZ座標</param>
  public bool Initialize( int[] mapInfo , int chipNumX , Camera cam , float posZ , tk2dSpriteCollectionData dataMapChip , tk2dSpriteCollectionData dataField )
  {
    if( null == mapInfo || null == dataMapChip || null == dataField ) return false;

    // レイヤーの根っこを作る
    GameObject MapRoot = new GameObject("MapRoot");
    if( null == MapRoot ) return false;
    MapRoot.transform.position = transform.position;
    MapRoot.transform.parent   = transform;
    
    int   chipNumAll  = mapInfo.Length;
    // Rows are counted by integer division, so trailing cells that do not fill a row are never
    // read; chipNumX must be positive.
    int   chipNumY    = chipNumAll / chipNumX;

    m_PosBase         = transform.position; 
    m_PosBase.z      += posZ; 

    m_MapInfo         = mapInfo;

    // 分割する
    int   divAreaNumX = chipNumX / m_DivNumX;
    int   divAreaNumY = chipNumY / m_DivNumY;

    // ちょうど切れ無かった場合に対応する
    if( ( chipNumX % m_DivNumX ) > 0 ) divAreaNumX += 1;
    if( ( chipNumY % m_DivNumY ) > 0 ) divAreaNumY += 1;

    // マップ全体を分割する
    int divNumAll       = divAreaNumX * divAreaNumY;

    m_MapChipRoot       = new GameObject[divNumAll];
    if( null == m_MapChipRoot ) return false;

    // マップチップを管理するオブジェクトを分割数分作る
    for( int i = 0 ; i < divNumAll ; ++i )
    {
      string objname        = "MapChipRoot" + i;
      m_MapChipRoot[i]      = new GameObject( objname );
      m_MapChipRoot[i].transform.parent   = MapRoot.transform;
    }

    // カメラに映っているかチェックするデータを初期化する
    m_PosMax = new Vector2[ m_MapChipRoot.Length ];
    m_PosMin = new Vector2[ m_MapChipRoot.Length ];

    // マップ全体を表示するための横幅高さを算出する
    m_MapSize = new Vector2( chipNumX*ChipSize_Nrml.x , chipNumY* ChipSize_Nrml.y );

    for( int i = 0 ; i < m_MapChipRoot.Length ; ++i )
    {
      m_PosMax[i]   = new Vector2( -9999 , -9999 );
      m_PosMin[i]   = new Vector2(  9999 ,  9999 );
    }

    m_Cam           = cam;

    // The field goes in before the chips; both return values are ignored here.
    CreateField( dataField , chipNumX , chipNumY );
    CreateMap( dataMapChip , chipNumX , chipNumY );
    UpdateCulling();
    
    return true;
  }

  /// <summary>
  /// マップチップを作成後のマップのサイズを取得
  /// </summary>
  /// <returns>マップチップの横幅縦幅</returns>
  public Vector2 GetMapSize()
  {
    return m_MapSize;
  }

  /// <summary>
  /// マップの動的カリング
  /// </summary>
  public void UpdateCulling()
  {
    if( null == m_MapChipRoot ) return;
    if( null == m_Cam       ) return;

    // 分割したマップチップ単位で動的カリングを行う
    for( int i = 0 ; i < m_MapChipRoot.Length ; ++i ){
      if( null == m_MapChipRoot[i] ) continue;

      if( CheckCameraIn( m_Cam , i ) ){
        // Activation is changed only when it differs from the wanted state.
        if(!CommonFunc.IsActive( m_MapChipRoot[i] )){
          CommonFunc.SetActive( m_MapChipRoot[i] , true );
        }
      }
      else{
        if(CommonFunc.IsActive( m_MapChipRoot[i] )){
          CommonFunc.SetActive( m_MapChipRoot[i] , false );
        }
      }
    }
  }

  /// <summary>
  /// 背景の草チップをタイルマップとして作る
  /// </summary>
  /// <remarks>タイル1枚で背景を作る仕様だとポリゴン数が増え重いときがあったため協力した</remarks>
  /// <param name="data">タイルマップに必要なテクスチャデータ</param>
  /// <param name="chipNumX">タイル化したい背景の横方向の分割数</param>
  /// <param name="chipNumY">タイル化したい背景の縦方向の分割数</param>
  /// <returns>true:成功 false:失敗</returns>
  private bool CreateField( tk2dSpriteCollectionData data , int chipNumX , int chipNumY )
  {
    if( null == data ) return false;

    // Each field tile is 256 pixels and so covers 2x2 normal cells, hence the halved counts; odd
    // counts truncate, for example 15 columns gives 7 tiles.
    CreateMapChip_Field( data , ChipSize_Field , chipNumX/2 , chipNumY/2 );

    return true;
  }

  /// <summary>
  /// マップチップの設置を行うエリアの作成
  /// </summary>
  /// <param name="data">マップチップのテクスチャにかかわるデータ</param>
  /// <returns>true:成功 false:失敗</returns>
  private bool CreateMap( tk2dSpriteCollectionData data , int chipNumX , int chipNumY )
  {
    if( null == data ) return false;

    // 奥から置いていく ( Descで煙や雲は重なりを出し、他は位置の調整を行っている)
    CreateMapChip( data , "lake01"       , (int)eChipIdx.Lake      ,           chipNumX    ,    chipNumY , -0.1f , new Vector2(0, 0) );
    CreateMapChip( data , "greenfield01" , (int)eChipIdx.Green     ,           chipNumX    ,    chipNumY , -0.5f , new Vector2(0, 0) );

    CreateMapChip( data , "forest01"     , (int)eChipIdx.Forest    ,           chipNumX    ,    chipNumY , -1.0f , new Vector2(0, 0) );
    CreateMapChip( data , "forest01L"    , (int)eChipIdx.ForestL   ,           chipNumX    ,    chipNumY , -1.0f , new Vector2(0, 0) );
    CreateMapChip( data , "forest01R"    , (int)eChipIdx.ForestR   ,           chipNumX    ,    chipNumY , -1.0f , new Vector2(0, 0) );
    CreateMapChip( data , "mountain01"   , (int)eChipIdx.Mountain  ,           chipNumX    ,    chipNumY , -2.0f , new Vector2(0.5f, 0.5f) );
    CreateMapChip( data , "mountain02"   , (int)eChipIdx.MountainEnd  ,           chipNumX    ,    chipNumY , -1.5f , new Vector2(0, 0) );

    return true;
  }

  /// <summary>
  /// 背景の草チップを作る
  /// </summary>
  /// <remarks>タイル1枚で背景を作る仕様だとポリゴン数が増え重いときがあったため協力した</remarks>
  /// <param name="data">タイルマップに必要なテクスチャデータ</param>
  /// <param name="chipSize">今使用している背景チップのサイズ[Pixel]</param>
  /// <param name="chipNumX">タイル化したい背景の横方向の分割数</param>
  /// <param name="chipNumY">タイル化したい背景の縦方向の分割数</param>
  /// <returns>true:成功 false:失敗</returns>
  private bool CreateMapChip_Field( tk2dSpriteCollectionData data , Vector2 chipSize , int chipNumX , int chipNumY )
  {
    string name         = "field01";

    tk2dSprite          ss  = TansakuUtil.CreateSprite( data , name , "MapChip_Field" , LayerMask.NameToLayer( "UIRenderTexture" ) );
    if( null == ss ) return false;

    ss.transform.parent = transform;
    // One sprite is scaled over N x M tiles; multiplying its UVs by the same counts repeats the
    // texture N x M times instead of stretching one copy.
    ss.transform.localScale = new Vector3( (float)chipNumX  , (float)chipNumY  , 1.0f );
    ss.transform.position   = m_PosBase;

    // UVを別の配列に取っておき計算しやすくしたのち逆に戻す
    Mesh mesh = ss.GetComponent<MeshFilter>().mesh;
    if( null == mesh ) return false;

    Vector3[] meshVertices = mesh.vertices;
    Vector2[] uvCopy       = new Vector2[ meshVertices.Length ];

    for( int i = 0 ; i < uvCopy.Length ; ++i )
    {
      uvCopy[i] = new Vector2( mesh.uv[i].x * chipNumX , mesh.uv[i].y * chipNumY );
    }

    // The mesh's UVs are replaced only after the whole scaled array has been built.
    mesh.uv = uvCopy;

    return true;
  }

  /// <summary>
  /// マップチップを作る
  /// </summary>
  /// <param name="data">マップチップを作るのに必要なテクスチャーデータ</param>
  /// <param name="spriteNameOri">データを元に作り出す画面構成物のファイル名</param>
  /// <param name="chipIdx">画面構成物のテクスチャー上での分割されたIndex</param>
  /// <returns>true:成功 false:失敗</returns>
  private bool CreateMapChip( tk2dSpriteCollectionData data , string spriteNameOri , int chipIdx , int chipNumX , int chipNumY , float startZ , Vector2 posCorrect )
  {
    // Cell size in world units: 512 / 2 = 256, and 128 / 256 = 0.5 per cell.
    float   texY        = (float)Target2DHeight * 0.5f;
    float   chipWidth   = (float)ChipSize_Nrml.x       / texY;
    float   chipHeight  = (float)ChipSize_Nrml.y       / texY;

    // マップチップを左下から置いていくので中央に置くのにずれが出る。それを計算する
    float offsetX       = chipWidth  * ( ( chipNumX - 1 ) * 0.5f );
    float offsetY       = chipHeight * ( ( chipNumY - 1 ) * 0.5f );

    // 横と縦で分割したTable上での横の分割数を出す
    int divAreaNumX     = chipNumX / m_DivNumX;
    // ちょうど切れ無かった場合に対応する
    if( ( chipNumX % m_DivNumX ) > 0 ){ divAreaNumX += 1; }

    // シリアルで管理するために配列上の位置調整
    int chipIdxSerial = 0;

    // Rows run top to bottom because y decreases with i; columns are scanned with j from right to
    // left.
    for( int i = 0 ; i < chipNumY ; ++i ){
      // チップ情報を縦方向に分割してチップ科に振り分ける
      int divNumY                     = i / m_DivNumY;

      // 対象を検索する
      for( int j = chipNumX - 1 ; j >= 0 ; --j ){
        // チップ情報を横方向に分割してチップ科に割り振る
        int divNumX                     = j / m_DivNumX;

        // 今使用している横と縦で分割したなかでの分割位置を算出
        int divIdx                      = divNumY * divAreaNumX + divNumX;

        // まずは対象であるかどうかのチェック
        int mapIdx                      = chipNumX * i + chipNumX - j - 1;
        if( m_MapInfo[mapIdx] != chipIdx ) continue;

        // 次に置く座標の算出
        Vector3 posNow                  = m_PosBase;
        posNow.x                       += offsetX  - chipWidth  * (j+posCorrect.x);
        posNow.y                       += offsetY  - chipHeight * (i+posCorrect.y);
        // Later rows and cells further right get a lower Z, giving overlapping chips a consistent
        // order within one layer.
        posNow.z                       += startZ   - 0.1f * ( i+chipNumX-j );
        
        string spriteName               = spriteNameOri;
        if( spriteNameOri == "mountain01" )
        {
          // Random.value × 3 truncates to 0, 1 or 2, so mountain cells pick mountain03, mountain04
          // or keep mountain01 at roughly a third each; a value of exactly 1.0 gives 3 and also
          // keeps mountain01.
          switch( (int)(Random.value*3.0f) )
          {
          case 0: spriteName = "mountain03"; break;
          case 1: spriteName = "mountain04"; break;
          }
        }

        // Bounds are padded ±2.2 in x and ±1.4 in y around each chip center, so a block stays
        // active while the camera is within that margin of any of its chips.
        float  ispriteX                 = posNow.x-m_PosBase.x;
        float  minispriteX              = ispriteX - 2.2f;
        float  maxispriteX              = ispriteX + 2.2f;

        float  ispriteY                 = posNow.y-m_PosBase.y;
        float  minispriteY              = ispriteY - 1.4f;
        float  maxispriteY              = ispriteY + 1.4f ;

        // 最大最小の検査を行いカリング処理を行う
        if( minispriteX < m_PosMin[divIdx].x ) m_PosMin[divIdx].x = minispriteX;
        if( m_PosMax[divIdx].x < maxispriteX ) m_PosMax[divIdx].x = maxispriteX;

        if( minispriteY < m_PosMin[divIdx].y ) m_PosMin[divIdx].y = minispriteY;
        if( m_PosMax[divIdx].y < maxispriteY ) m_PosMax[divIdx].y = maxispriteY;

        // マップチップを作る
        if( !CraeteSprite( data , spriteName, chipIdxSerial , m_MapChipRoot[divIdx].transform , posNow ) )
        {
          return false;
        }

        chipIdxSerial++;
      }
    }

    return true;
  }

  /// <summary>
  /// カメラがあたっているかどうかをチェックする
  /// </summary>
  /// <param name="cam">チェックしたいカメラCamera</param>
  /// <param name="areaIdx">チェックしたいエリアのIndex</param>
  private bool CheckCameraIn( Camera cam , int areaIdx )
  {
    // 分割したエリアのサイズを計算する
    Vector3 max       = m_PosMax[ areaIdx ];               // 上右端の頂点
    Vector3 min       = m_PosMin[ areaIdx ];               // 下左端の頂点

    // カメラの座標からエリアの座標を引いた数を出しチェックする
    Vector3 camPos    = cam.transform.position - transform.position;

    if( ( camPos.x <= max.x ) && 
        ( camPos.y <= max.y ) && 
        ( min.x <= camPos.x ) && 
        ( min.y <= camPos.y )
      )
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// 画面表示物のtk2dSpriteの作り出し
  /// </summary>
  /// <param name="data">看護にするテクスチャーデータ</param>
  /// <param name="spriteName">データを元に作り出す画面構成物のファイル名</param>
  /// <param name="chipIdx">画面構成物のテクスチャー上での分割されたIndex</param>
  /// <param name="parentTrans">親とする画面構成物</param>
  private bool CraeteSprite( tk2dSpriteCollectionData data , string spriteName , int chipIdx , Transform parentTrans , Vector3 pos )
  {
    string       name     = "MapChip" + spriteName+ "_" + chipIdx;

    tk2dSprite       ss = TansakuUtil.CreateSprite( data , spriteName , name , LayerMask.NameToLayer( "UIRenderTexture" ) );
    if( null == ss ) return false;
      
    ss.transform.parent   = parentTrans;
    // The parent is set first and the world position afterwards, so the chip lands at pos whatever
    // the parent's transform.
    ss.transform.position = pos;

    return true;
  }
}
