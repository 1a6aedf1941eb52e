/*
 * Shows a fused item's monster icon, picking the sprite by the monster's base type.
 */
using UnityEngine;

public class FusionItemContainer : ItemContainer {
	protected override void CreateIcon()
	{
		string[] name = new string[]{"MonsterIconB", "MonsterIconF", "MonsterIconD", "MonsterIconC", "MonsterIconE", "MonsterIcon" };
		MonsterData data = MonsterTbl.Instance.GetData(m_Data.MonsterInfo.type);
		
		tk2dSprite sprite = CommonFunc.SearchChildAndActive(gameObject, "Icon_MonsterSozai01", true).GetComponent<tk2dSprite>();
		// BaseType indexes the six names, so it must be 0 to 5; for example, 0 selects
		// MonsterIconB.
		sprite.spriteId = CommonFunc.SearchSpriteID(sprite.Collection.spriteDefinitions, name[data.BaseType]);
	}
}
