/*
 * Fills a portrait frame for one monster: Init instantiates a thumbnail from ThumnailPrefab, looks
 * up the monster's master data, and swaps the background, rarity icon and type icon sprites to
 * names chosen by MonsterPortraitBG. SetEmpty passes -1 to the same helpers to reset the
 * background and hide both icons. The thumbnail is a separate instantiated object, so this
 * component keeps its active state and lifetime in step with its own through OnEnable, OnDisable
 * and OnDestroy.
 */
using UnityEngine;

/// <summary>
/// モンスターポートレイト.
/// </summary>
public class MonsterPortrait : MonoBehaviour {
  public MonsterPortrait() { }

  /// <summary>
  /// ポートレイト種類
  /// </summary>
  public enum eType
  {
    /// <summary>
    /// Selects which background table ChangePortraitBG uses.
    /// </summary>
    Normal = 0,
    Small = 1,
    Gousei = 2,
  }

  /// <summary>
  /// 基本サムネイルPrefab.
  /// </summary>
  public MonsterThumnail ThumnailPrefab;

  /// <summary>
  /// サムネイル管理クラス.
  /// </summary>
  private MonsterThumnail m_Thumnail = null;

  /// <summary>
  /// ポートレイトを空にする.
  /// </summary>
  public static void SetEmpty( GameObject frame, GameObject bg )
  {
    ChangePortraitBG( bg, -1, eType.Normal );
    ChangeRarityIcon( CommonFunc.SearchChild( frame, "Icon_C" ), -1 );
    ChangeTypeIcon( CommonFunc.SearchChild( frame, "Icon_Monster" ), -1 );
  }

  /// <summary>
  /// サムネイルの生成が完了しているか.
  /// </summary>
  public bool isGenOK { get { return m_Thumnail.IsThumnailGenOK(); } }

  /// <summary>
  /// Background used whenever rarity is negative, as in SetEmpty.
  /// </summary>
  private static string SpriteName_RarityNone = "WindowMonster02";

  /// <summary>
  /// モンスターポートレイトの設定.
  /// </summary>
  public void Init( GameObject frame, GameObject bg, MonsterInfo info, eType type = eType.Normal )
  {
    if( null != m_Thumnail )
    {
      // A repeated Init destroys the previous thumbnail first, so only one exists per portrait.
      GameObject.Destroy( m_Thumnail.gameObject );
      m_Thumnail = null;
    }

    // サムネイルの読み込み開始
    m_Thumnail = GameObject.Instantiate( ThumnailPrefab ) as MonsterThumnail;
    if(null == m_Thumnail) return;
    m_Thumnail.Init( frame, info.type );

    // ポートレイト背景切り替え
    MonsterData mst = MonsterTbl.Instance.GetData( info.type );
    // The background uses the caller's eType; the icons use Rarity and BaseType from the master
    // data.
    ChangePortraitBG( bg, mst.Rarity, type );
    // Passing true re-activates icons that SetEmpty or a missing sprite hid earlier.
    ChangeRarityIcon( CommonFunc.SearchChildAndActive( frame, "Icon_C", true ), mst.Rarity );
    ChangeTypeIcon( CommonFunc.SearchChildAndActive( frame, "Icon_Monster", true ), mst.BaseType );
  }

  /// <summary>
  /// ポートレイト背景切り替え.
  /// </summary>
  private static void ChangePortraitBG( GameObject bg, int rarity, eType type = eType.Normal )
  {
    if( null == bg ) return;

    tk2dSprite spr = bg.GetComponent<tk2dSprite>();
    System.String SpriteName = SpriteName_RarityNone;
    // For rarity 0 or above the table depends on type; an out-of-range rarity falls back to that
    // table's first entry inside MonsterPortraitBG.
    if( 0 <= rarity )
    {
      switch( type )
      {
      case eType.Normal:
        SpriteName = MonsterPortraitBG.GetSpriteNameRarity( rarity ); break;
      case eType.Small:
        SpriteName = MonsterPortraitBG.GetSpriteNameRaritySmall( rarity ); break;
      case eType.Gousei:
        SpriteName = MonsterPortraitBG.GetSpriteNameRarityGousei( rarity ); break;
      }
    }

    int spriteId = Tk2dUtil.GetSpriteIdByName(spr, SpriteName );
    // A name missing from the sprite collection gives -1 and leaves the current sprite in place.
    if( -1 != spriteId ) spr.spriteId = spriteId;
  }
  
  /// <summary>
  /// レアリティアイコン切り替え.
  /// </summary>
  private static void ChangeRarityIcon( GameObject icon, int rarity )
  {
    if(icon == null) return;

    tk2dSprite spr = icon.GetComponent< tk2dSprite >();
    // Without a tk2dSprite the icon is left untouched, not hidden.
    if(spr == null) return;

    if( 0 > rarity )
    {
      // Negative rarity hides the icon instead of choosing a sprite.
      CommonFunc.SetActive( icon, false );
      return;
    }
    System.String SpriteName = MonsterPortraitBG.GetSpriteNameRarityIcon( rarity );

    // SPriteの切り替え
    int id = Tk2dUtil.GetSpriteIdByName(spr, SpriteName);
    if( -1 != id ) spr.spriteId = id;
    else
    {
      Util.LogError( "MonsterPortrait.ChangeRarityIcon() : rarity icon sprite not exist." );
      // A missing sprite logs and hides the icon rather than leaving the old one showing.
      icon.SetActive(false);
    }
  }

  /// <summary>
  /// タイプアイコン切り替え.
  /// </summary>
  private static void ChangeTypeIcon( GameObject icon, int type )
  {
    if( null == icon ) return;
    
    tk2dSprite spr = icon.GetComponent< tk2dSprite >();
    if( null == spr ) return;

    if( 0 > type )
    {
      // Negative type hides the icon, as SetEmpty does.
      CommonFunc.SetActive( icon, false );
      return;
    }
    System.String SpriteName = MonsterPortraitBG.GetSpriteNameTypeIcon( type );
    
    // SPriteの切り替え
    int id = Tk2dUtil.GetSpriteIdByName(spr, SpriteName);
    if( -1 != id ) spr.spriteId = id;
    else
    {
      Util.LogError( "MonsterPortrait.ChangeTypeIcon() : type icon sprite not exist." );
      icon.SetActive(false);
    }
  }

  /// <summary>
  /// 有効になった際の処理.
  /// </summary>
  void OnEnable()
  {
    // サムネイルも有効化する.
    if( null != m_Thumnail )
    {
      // Mirrors this component's activation onto the thumbnail object.
      CommonFunc.SetActive( m_Thumnail.gameObject, true );
    }
  }
  
  /// <summary>
  /// 無効になった際の処理.
  /// </summary>
  void OnDisable()
  {
    // サムネイルも無効化する.
    if( null != m_Thumnail )
    {
      CommonFunc.SetActive( m_Thumnail.gameObject, false );
    }
  }

  /// <summary>
  /// 削除時処理.
  /// </summary>
  void OnDestroy()
  {
    // サムネイルを消す.
    if( null != m_Thumnail )
    {
      // Destroys the thumbnail with the portrait so it does not outlive it.
      GameObject.Destroy( m_Thumnail.gameObject );
    }
  }

	void Start () {
	
	}

	void Update () {
	
	}
}
