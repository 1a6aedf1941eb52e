/*
 * Maps rarity and monster type indices to sprite names through fixed tables.
 */
using UnityEngine;

public class MonsterPortraitBG : MonoBehaviour {
  public MonsterPortraitBG() { }

  /// <summary>
  /// The four rarity tables are ordered C, UC, R, SR, L and hold five names each; the type table
  /// holds six.
  /// </summary>
  private static string[] SpriteNameTbl_Rarity       = new string[] { "WindowMonster", "WindowMonsterUC", "WindowMonsterR", "WindowMonsterSR", "WindowMonsterL" };
  private static string[] SpriteNameTbl_Rarity_Small = new string[] { "Monster_BGs_C", "Monster_BGs_UC", "Monster_BGs_R", "Monster_BGs_SR", "Monster_BGs_L"};
  private static string[] SpriteNameTbl_Rarity_Gousei= new string[] { "WindowMonster_S", "WindowMonsterUC_S", "WindowMonsterR_S", "WindowMonsterSR_S", "WindowMonsterL_S" };
  private static string[] RarityIconName             = new string[] { "Icon_GacyaMonsteC", "Icon_GacyaMonsteUC", "Icon_GacyaMonsteR", "Icon_GacyaMonsteSR", "Icon_GacyaMonsteL" };
  private static string[] TypeIconName               = new string[] { "MonsterIconB", "MonsterIconF", "MonsterIconD", "MonsterIconC", "MonsterIconE", "MonsterIcon"};

  // レアリティ[0:C,1:UC,2:R,3:SR,4:L] をもとにそれぞれSpirteを選択
  public static string GetSpriteNameRarity( int r )       { return GetSpriteNameFromtbl( r, SpriteNameTbl_Rarity ); }
  public static string GetSpriteNameRaritySmall( int r )  { return GetSpriteNameFromtbl( r, SpriteNameTbl_Rarity_Small ); }
  public static string GetSpriteNameRarityGousei( int r ) { return GetSpriteNameFromtbl( r, SpriteNameTbl_Rarity_Gousei ); }
  public static string GetSpriteNameRarityIcon( int r )   { return GetSpriteNameFromtbl( r, RarityIconName ); }
  public static string GetSpriteNameTypeIcon( int type )  { return GetSpriteNameFromtbl( type, TypeIconName); }

  /// <summary>
  /// INDEXからテーブル内の文字列を返す.
  /// </summary>
  private static string GetSpriteNameFromtbl( int i, string[] tbl )
  {
    // Any index below 0 or past the end returns the first name, e.g. GetSpriteNameRarity(5) gives
    // WindowMonster and GetSpriteNameTypeIcon(-1) gives MonsterIconB.
    if( (0 > i) || (tbl.Length <= i) )
    {
      return tbl[0];
    }
    return tbl[i];
  }

}
