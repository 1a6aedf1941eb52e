/*
 * Builds the result card shown for one lottery draw. Create picks the monster or the item layout
 * from LotData.isMonster. Either layout clones RarityUIPrefab under this object, finds its
 * children by name, then fills in or hides each one. Afterwards the summon icon is hidden when the
 * lot row for MonsterLotManager.selectType is a special summon; otherwise it gets that row's icon
 * and cost text. DispMask toggles the mask and applies the same hiding rule again. Several child
 * names end in a space, and each lookup must match the prefab name exactly.
 */
using UnityEngine;

//-----------------------------------------------------------
// モンスターガチャUI
//-----------------------------------------------------------
public class MonsterSlotResultUI : MonoBehaviour
{
	/// <summary>
	/// Template cloned once by each CreateMonsterUI or CreateSkillBookUI call; the clone reuses the
	/// prefab's own position, so the card's placement comes from the prefab.
	/// </summary>
	public GameObject					RarityUIPrefab;

	public MonsterSlotResultUI()
	{
	}

	//-----------------------------------------------------------
	public void Create(MonsterLotData LotData)
	{
		// Exactly one layout is built per Create call; calling Create again adds a second clone
		// rather than replacing the first.
		if (LotData.isMonster)
		{// モンスター系
			CreateMonsterUI(LotData);
		}
		else
		{// 奥義書系
			CreateSkillBookUI(LotData);
		}

		// 目玉ボタンのコスト加算表示
		if (MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).isSplSummon)
		{// すごい勇者
			// The lookup is keyed by MonsterLotManager.selectType, so it must already hold the
			// drawn lot's ID; for a special summon the whole icon subtree is switched off.
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(gameObject, "Icon_Sammon "), false);
		}
		else
		{
			tk2dSprite sp = CommonFunc.SearchChild(gameObject, "Icon_Sammon ").GetComponent<tk2dSprite>();
			// The sprite is resolved by name inside the sprite's own collection, using the icon
			// name from the selected lot row.
			sp.spriteId = CommonFunc.SearchSpriteID(sp.Collection.spriteDefinitions, MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).IconName);
			Tk2dUtil.SetText(sp.gameObject, "Text_Summon", MonsterLotManager.instance.HaveCostViewString(MonsterLotManager.selectType));
		}
	}

	//-----------------------------------------------------------
	//! モンスターの種類
	public void CreateMonsterUI(MonsterLotData LotData)
	{
		// Data is the static table row for the monster ID, while LotData.MonsterData holds the
		// drawn values (level, max stats, name affixes, skills, cost); speed, critical, rarity and
		// max level come from Data.
		MonsterData Data = MonsterTbl.Instance.GetData(LotData.ID);

		GameObject UIobj = (GameObject)Instantiate(RarityUIPrefab,
												   RarityUIPrefab.transform.position,
												   Quaternion.identity);
		// Assigning transform.parent keeps the world position taken from the prefab.
		UIobj.transform.parent = this.transform;

		// モンスターレア度の背景
		GameObject child = CommonFunc.SearchChild(UIobj, "Icon_MonsterR");
		tk2dSprite sp = child.GetComponent<tk2dSprite>();
		// Data.Rarity indexes this array directly, so only 0 to 4 are valid; anything else throws
		// IndexOutOfRangeException.
		string[] MonsterRarityName = {"GacyaTextC", "GacyaTextUC", "GacyaTextR", "GacyaTextSR", "GacyaTextL"};
		sp.spriteId = CommonFunc.SearchSpriteID(sp.Collection.spriteDefinitions, MonsterRarityName[Data.Rarity]);

		// 接頭語、語尾
		int TitleNum = 0;
		// A negative affix index means no affix. Example: head 3, tail -1 gives TitleNum 1, so
		// Plus01 is shown and Plus02 hidden; both present gives 2 and shows both.
		if (0 <= LotData.MonsterData.op_name_head)
		{
			++TitleNum;
		}
		if (0 <= LotData.MonsterData.op_name_tail)
		{
			++TitleNum;
		}
		CommonFunc.SearchChildAndActive(child, "Plus01", 0 < TitleNum);
		CommonFunc.SearchChildAndActive(child, "Plus02", 1 < TitleNum);

		// モンスター種類
		tk2dSprite Sprite = CommonFunc.SearchChild(UIobj, "Icon_Monster").GetComponent<tk2dSprite>();
		string[] SpriteName = {
			"MonsterIconB_big",
			"MonsterIconF_big",
			"MonsterIconE_big",
			"MonsterIconC_big",
			"MonsterIconD_big",
			"MonsterIconA_big"
		};
		// Data.BaseType indexes the six names above, so it must be 0 to 5; the array order fixes
		// which icon each type gets.
		Sprite.spriteId = CommonFunc.SearchSpriteID(Sprite.Collection.spriteDefinitions, SpriteName[Data.BaseType]);

		// 攻撃力、防御力、HP
		Tk2dUtil.SetText(UIobj, "Text_Kougeki", LotData.MonsterData.state_max.Attack.ToString());
		Tk2dUtil.SetText(UIobj, "Text_Bougyo", LotData.MonsterData.state_max.Guard.ToString());
		Tk2dUtil.SetText(UIobj, "Text_HP", LotData.MonsterData.state_max.HP.ToString());

		// 速さ
		GameObject parent = CommonFunc.SearchChild(UIobj, "Base_Status4 ");
		// Both the panel name and the text name end in a space, and the same text name is reused
		// under the critical panel.
		Tk2dUtil.SetText(parent, "Text_01 ", Data.Speed.ToString());

		// クリティカル
		parent = CommonFunc.SearchChild(UIobj, "Base_Status5 ");
		Tk2dUtil.SetText(parent, "Text_01 ", Data.Critical.ToString());

		// 名前
		Tk2dUtil.SetText(UIobj, "Text_MonsterName", MonsterTbl.Instance.GetMonsterName(LotData.ID, LotData.MonsterData.op_name_head, LotData.MonsterData.op_name_tail));

		// スキル
		GameObject obj = CommonFunc.SearchChild(UIobj, "Icon_Skill01");
		Tk2dUtil.SetText(obj, "Text_Skill", SkillTbl.Instance.GetData(LotData.MonsterData.skill.Normal).Name);
		GameObject obj2 = CommonFunc.SearchChild(UIobj, "Icon_Skill02");
		Tk2dUtil.SetText(CommonFunc.SearchChild(obj2, "Text_Skill"), SkillTbl.Instance.GetData(LotData.MonsterData.skill.Subserve).Name);
		GameObject obj3 = CommonFunc.SearchChild(UIobj, "Icon_Skill03");
		Tk2dUtil.SetText(obj3, "Text_Skill", SkillTbl.Instance.GetData(LotData.MonsterData.skill.Special).Name);
		GameObject obj4 = CommonFunc.SearchChild(UIobj, "Icon_Skill04");
		// Monster cards use three skill slots; the fourth slot is always hidden.
		CommonFunc.SetActiveRecursively(obj4, false);

		// モンスターNo.
		Tk2dUtil.SetText(UIobj, "Text_MonsterNo000", "No." + MonsterTbl.Instance.GetData(Data.MonsterNo).MonsterNo.ToString());

		// レベル
		GameObject obj5 = CommonFunc.SearchChild(UIobj, "Base_Rank");
		Tk2dUtil.SetText(obj5, "Text_Rank", "Lv." + LotData.MonsterData.level.ToString());
		// Shows the max level as a localized prefix followed by the table's MaxLV.
		Tk2dUtil.SetText(obj5, "Text_Rank2", AllText.GetString(AllText.EquipMaxLV) + Data.MaxLV.ToString());

		// コスト
		GameObject obj6 = CommonFunc.SearchChild(UIobj, "Base_Cost");
		Tk2dUtil.SetText(obj6, "Text_Cost", LotData.MonsterData.home_cost.ToString());

		// 奥義書部分
		GameObject obj7 = CommonFunc.SearchChild(UIobj, "BaseIcon_SkiliBook");
		// The skill book panel belongs to the item layout only.
		CommonFunc.SetActiveRecursively(obj7, false);
	}

	//-----------------------------------------------------------
	//! 奥義書の種類
	public void CreateSkillBookUI(MonsterLotData LotData)
	{
		GameObject UIobj = (GameObject)Instantiate(RarityUIPrefab,
												   RarityUIPrefab.transform.position,
												   Quaternion.identity);
		UIobj.transform.parent = this.transform;

		// モンスターレア度の背景
		GameObject child = CommonFunc.SearchChild(UIobj, "Icon_MonsterR");
		// Rarity background, number plate, status block and skill text are all monster-only, so
		// each is switched off here.
		CommonFunc.SetActiveRecursively(child, false);
		
		// モンスターNo
		GameObject obj = CommonFunc.SearchChild(UIobj, "Base_MonsterNo000");
		CommonFunc.SetActiveRecursively(obj, false);

		// Status背景
		GameObject Base_Status = CommonFunc.SearchChild(UIobj, "Status ");
		CommonFunc.SetActiveRecursively(Base_Status, false);

		// スキルテキスト
		GameObject Base_Skill = CommonFunc.SearchChild(UIobj, "BaseIcon_Skill ");
		CommonFunc.SetActiveRecursively(Base_Skill, false);


		// A null ItemParam means the draw is not an item in ItemTbl; it is then shown as money or
		// summon points, chosen by ItemType.
		ItemData	ItemParam = ItemTbl.GetData(LotData.ID);
		GameObject	SkillBase = CommonFunc.SearchChild(UIobj, "BaseIcon_SkiliBook");

		if (ItemParam != null)
		{
			// 名前
			string Num = string.Empty;
			// The quantity suffix is added only above one. For example, Num 3 gives the name, the
			// localized multiply text and "3", while Num 1 gives the name alone.
			if (LotData.Num > 1)
			{
				Num = AllText.GetString(AllText.CommonKakeru) + LotData.Num.ToString();
			}
			Tk2dUtil.SetText(UIobj, "Text_MonsterName", ItemParam.Base.Name + Num);

			// テキスト
			if (ItemParam.Base.Summary != string.Empty)
			{
				// An empty summary hides the whole skill book panel instead of showing blank text.
				Tk2dUtil.SetText(SkillBase, "Text_01", ItemParam.Base.Summary);
			}
			else
			{
				CommonFunc.SetActiveRecursively(SkillBase, false);
			}

			// アイテム画像差し替え
			if (!ItemTbl.IsSkillBook(LotData.ID))
			{// スキルブック以外
				// Items other than skill books get the generic box icon; skill books keep the
				// prefab's icon.
				tk2dSprite spr = CommonFunc.SearchChild(UIobj, "Icon_Monster").GetComponent<tk2dSprite>();
				spr.spriteId = CommonFunc.SearchSpriteID(spr.Collection.spriteDefinitions, "Icon_GacyaBox");
			}
		}
		else
		{
			// 名前
			if (LotData.ItemType == 1)
			{
				// ItemType 1 means money and any other value means summon points. The count comes
				// first, so Num 500 reads as "500" followed by the currency name.
				Tk2dUtil.SetText(UIobj, "Text_MonsterName", LotData.Num.ToString() + AllText.GetString(AllText.CommonMoneyName));
			}
			else
			{
				Tk2dUtil.SetText(UIobj, "Text_MonsterName", LotData.Num.ToString() + AllText.GetString(AllText.CommonSummonPoint));
			}

			// アイテム画像差し替え
			tk2dSprite spr = CommonFunc.SearchChild(UIobj, "Icon_Monster").GetComponent<tk2dSprite>();
			spr.spriteId = CommonFunc.SearchSpriteID(spr.Collection.spriteDefinitions, "Icon_GacyaBox");

			CommonFunc.SetActiveRecursively(SkillBase, false);
		}

		// モンスターNo.
		Tk2dUtil.SetText(UIobj, "Text_MonsterNo000", string.Empty);
	}

	//--------------------------------------------------------------
	//! マスクの表示
	public void DispMask(bool isDisp)
	{
		// Only the child named "Mask " (with a trailing space) is toggled.
		GameObject obj = CommonFunc.SearchChild(this.gameObject, "Mask ");
		CommonFunc.SetActiveRecursively(obj, isDisp);

		// 目玉ボタンのコスト加算表示
		if (MonsterLotManager.lotTbl.SearchData(MonsterLotManager.selectType).isSplSummon)
		{// すごい勇者
			// Whatever isDisp is, the summon icon is hidden again for special summons, matching
			// Create.
			CommonFunc.SetActiveRecursively(CommonFunc.SearchChild(gameObject, "Icon_Sammon "), false);
		}
	}
}
