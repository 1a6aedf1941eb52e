/*
 * Represents one square on the quest map. Initialize adds a tk2dSprite and a BoxCollider and picks
 * the graphic from the square type and the quest's clear-condition id. For boss squares it also
 * spawns the given animation prefab. SetPassed switches non-special squares to the passed graphic,
 * and StartTouchAnim plays touch animations on Normal and Boss squares. The integer value of the
 * point type indexes m_SpriteNameTbl, so only values below 4 can be used there.
 */
using UnityEngine;

/// <summary>
/// マップのポイントを管理するクラス
/// </summary>
public class TansakuMap_Point : MonoBehaviour 
{
  public int PointIdx
  {
    get{ return m_Idx;  }
    set{ m_Idx = value; }
  }

  public ePointType Type
  {
    get{ return m_Type; }
  }

  private tk2dSprite m_Sprite = null;
  private ePointType m_Type;
  /// <summary>
  /// Indexed by (int)ePointType.
  /// </summary>
  private string[] m_SpriteNameTbl = new string[]
  {
    "masu_a",
    "masu_boss",
    "masu_b",
    "masu_start"
  };
  private int             m_Idx      = -1;
  private GameObject      m_AnimPrefab = null;
  private GameObject      m_AnimObj    = null;

  public bool Initialize( ePointType type , tk2dSpriteCollectionData data , GameObject AnimPrefab = null )
  {
    int            questNo = QuestMapManage.QuestNo;
    // This local Type is the quest's clear-condition id, not the Type property; 0 selects the boss
    // graphics and animations, and any other value selects the alternate ones.
    int            Type    = QuestDataTbl.Instance.GetClearCondID( questNo );
    m_Type              = type;
    m_Sprite            = gameObject.AddComponent<tk2dSprite>();
    if( null == m_Sprite )
    {
      return false;
    }
    gameObject.layer = LayerMask.NameToLayer( "UIRenderTexture" );

	int spriteID;
    // Non-boss squares, or any square in a quest with condition 0, use the table; otherwise one of
    // two graphics is chosen at random, 50/50.
    if( Type == 0 || type != ePointType.Boss )
    {
      spriteID = CommonFunc.SearchSpriteID( data.spriteDefinitions , m_SpriteNameTbl[ (int)type ] );  // 特殊なデータを引いてくる
    }
    else
    {
      if( UnityEngine.Random.value < 0.5f )
      {
        spriteID = CommonFunc.SearchSpriteID( data.spriteDefinitions , "masu_Doukutsu" );
      }
      else
      {
        spriteID = CommonFunc.SearchSpriteID( data.spriteDefinitions , "masu_Hokora" );
      }
    }
    // The collection is assigned and built before the sprite id is set.
    m_Sprite.Collection = data;
    m_Sprite.Build();

    m_Sprite.spriteId   = spriteID;

    // アニメーションを登録
    if( null != AnimPrefab )
    {
      m_AnimPrefab = AnimPrefab;
      // Only boss squares get their animation object now; Normal squares create one lazily in
      // StartTouchAnim.
      if( type == ePointType.Boss )
      {
        m_AnimObj = Instantiate( AnimPrefab ) as GameObject;
        m_AnimObj.transform.parent = transform;
        m_AnimObj.transform.localPosition = Vector3.zero;

        Animation anim = m_AnimObj.GetComponent<Animation>();
        if( null != anim )
        {
          if( Type == 0 )
          {
            anim.Play( "Map_MasuBoss01" );
          }
          else
          {
            anim.Play( "Map_MasuGoal01" );
          }
        }
      }
    }

    // 判定を作る
    BoxCollider collider = gameObject.AddComponent<BoxCollider>();
    if( null == collider ) return false;

    // Halving then doubling leaves x and y unchanged, so only the collider's depth becomes 0.1.
    Vector3 size = collider.size / 2.0f;
    size.z       = 0.1f;
    collider.size = size * 2.0f;

    return true;
  }

  public void SetPassed()
  {
    // Passed, Start and Boss squares are left unchanged, so repeated calls do nothing.
    if( m_Type == ePointType.Passed || m_Type == ePointType.Start || m_Type == ePointType.Boss )
    {
      return;
    }

    if( null == m_Sprite ) return;

    // アニメーションを削除する
    if( null != m_AnimObj )
    {
      Destroy( m_AnimObj );
    }

    m_Sprite.spriteId = CommonFunc.SearchSpriteID( m_Sprite.Collection.spriteDefinitions , m_SpriteNameTbl[ (int)ePointType.Passed ] );
    m_Type            = ePointType.Passed;
  }

  public void StartTouchAnim()
  {
    int questNo = QuestMapManage.QuestNo;
    int Type = QuestDataTbl.Instance.GetClearCondID( questNo );

    switch( m_Type )
    {
    case ePointType.Normal:
    {
      if( null == m_AnimPrefab ) break;

      if( null == m_AnimObj )
      {
        m_AnimObj = Instantiate( m_AnimPrefab ) as GameObject;
        m_AnimObj.transform.parent = transform;
        m_AnimObj.transform.localPosition = Vector3.zero;
      }

      Animation anim = m_AnimObj.GetComponent<Animation>();
      if( null == anim ) break;
      
      // PlayQueued starts the second clip after the first finishes.
      anim.Play( "Map_MasuNormai02" );
      anim.PlayQueued( "Map_MasuNormai03" );
    }  break;

    case ePointType.Boss:
    {
      // A boss square initialized without a prefab has no animation object, so nothing plays.
      if( null == m_AnimObj ) return;

      Animation anim = m_AnimObj.GetComponent<Animation>();
      if( null == anim ) break;

      if( Type == 0 )
      {
        anim.Play( "Map_MasuBoss02" );
        anim.PlayQueued( "Map_MasuBoss03" );
      } else {
        anim.Play( "Map_MasuGoal02" );
        anim.PlayQueued( "Map_MasuGoal03" );
      }
    }  break;
    }
  }
}
