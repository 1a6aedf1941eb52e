using UnityEngine;

/// <summary>
/// 倉庫内の共通ユーティリティ
/// </summary>
public class StorageUtil
{
	/// <summary>
	/// Scene/Itemのとき、その中で使用するのItem画像を返す。
	/// 足りない場合は適宜追加する
	///	@param	sprite		設定先のtk2dSprite
	///	@param	other		Scene/Itemで使用するもの
	/// </summary>
	public static int GetOtherItemSpriteId(tk2dSprite sprite, ItemOther other)
	{
		return sprite.GetSpriteIdByName(GetOtherItemSpriteName(other));
	}

	/// <summary>
	/// Scene/Itemのとき、その中で使用するのItem画像を返す。
	/// 足りない場合は適宜追加する
	///	@param	sprite		設定先のtk2dSprite
	///	@param	eq			Scene/Itemで使用するもの
	/// </summary>
	public static int GetEquipItemSpriteId(tk2dSprite sprite, ItemEquip eq)
	{
		return sprite.GetSpriteIdByName(GetEquipItemSpriteName(eq));
	}

	/// <summary>
	/// Scene/Itemのとき、その中で使用するのItem画像を返す。
	/// 足りない場合は適宜追加する
	///	@param	sprite		設定先のtk2dSprite
	///	@param	food		Scene/Itemで使用するもの
	/// </summary>
	public static int GetFoodItemSpriteId(tk2dSprite sprite, ItemFood food)
	{
		return sprite.GetSpriteIdByName(GetFoodItemSpriteName(food));
	}

	/// <summary>
	/// Scene/Itemのとき、その中で使用するItem画像の名前を返す。
	/// 足りない場合は適宜追加する
	///	@param	other	Scene/Itemで使用するもの
	/// </summary>
	public static string GetOtherItemSpriteName(ItemOther other)
	{
		string sprite_name = string.Empty;		// 返したい名前
		
		switch((ItemOther.eType)other.Type)
		{
		case ItemOther.eType.Horn:
			if(other.OtherItemID == (int)ItemOther.eHornType.SuperBig){
				sprite_name	= "Icon_TsunobueSuper_Big";							// つのぶえ(スーパー)
			}else{
				sprite_name	= "Icon_Tsunobue";									// つのぶえ
			}
			break;

		case ItemOther.eType.RecoverSortiePoint:
			if(other.OtherItemID == (int)ItemOther.eRecoverSortiePointType.Alter){
				sprite_name = "Icon_BattleERK_S";
			}else{
				sprite_name	= "Icon_BattleERK";									// SP回復薬
			}
			break;
		
		case ItemOther.eType.ContinueStone:
			sprite_name = "Btn_Hukkatsu";										// 復活石
			break;
		
		case ItemOther.eType.RecoverMonsterHP:
			sprite_name = "Icon_HP";											// ヒールストーン
			break;
		
		case ItemOther.eType.RecoverActPoint:
			sprite_name = "Icon_Btn_Active";									// 活性草
			break;

		case ItemOther.eType.SkillBook:
			sprite_name	= "Icon_SkillBook_S01";									// スキルブック
			break;

		case ItemOther.eType.SummonTicket:
		{
			string[] TICKET_ICON_NAME = {
				"Icon_Ticket", "Icon_TicketS", "Icon_TicketG", "Icon_TicketP", "Icon_TicketO",
				"Icon_BoxTicket", "Icon_TicketD"
			};
			// Opt1 is clamped to the table, so values below 0 give the first icon and values past
			// the end give the last.
			sprite_name = TICKET_ICON_NAME[Mathf.Clamp(other.Opt1, 0, TICKET_ICON_NAME.Length - 1)];	// 招待チケット
			break;
		}	
		case ItemOther.eType.ExDig:		
			sprite_name = "shovel_s";
			break;

		default:
			// Any type not listed gets the SP recovery icon.
			sprite_name	= "Icon_BattleERK";										// SP回復薬(サンプル)
			break;
		}

		return sprite_name;
	}

	/// <summary>
	/// Scene/Itemのとき、その中で使用するItem画像の名前を返す。
	/// 足りない場合は適宜追加する
	///	@param	eq	Scene/Itemで使用するもの
	/// </summary>
	public static string GetEquipItemSpriteName(ItemEquip eq)
	{
		// An equip area that is not listed returns an empty name.
		string sprite_name = string.Empty;		// 返したい名前
		
		switch((eEquipArea)eq.Base.EquipArea)
		{
		case eEquipArea.Head:
			sprite_name	= "Gousei_BtnA1_S";			// 頭
			break;
		
		case eEquipArea.Hand:
			sprite_name	= "Gousei_BtnA4_S";			// 手
			break;
		
		case eEquipArea.Leg:
			sprite_name	= "Gousei_BtnA5_S";			// 足
			break;
		
		case eEquipArea.Shoulder:
			sprite_name	= "Gousei_BtnA3_S";			// 肩
			break;
		
		case eEquipArea.Body:
			sprite_name	= "Gousei_BtnA2_S";			// 体
			break;

		case eEquipArea.Spl_0:
			sprite_name	= "Btn_PartIconF_S";		// Splも本体も名前変えない気がするのでここで定義する
			break;

		case eEquipArea.Spl_1:
			sprite_name	= "Btn_PartIconG_S";		// Splも本体も名前変えない気がするのでここで定義する
			break;
		}

		return sprite_name;
	}

	/// <summary>
	/// Scene/Itemのとき、その中で使用するItem画像の名前を返す。
	/// 足りない場合は適宜追加する
	///	@param	food	Scene/Itemで使用するもの
	/// </summary>
	public static string GetFoodItemSpriteName(ItemFood food)
	{
		string sprite_name = string.Empty;		// 返したい名前

		// 添え字で呼べる形にしたい
		string[] FOOD_TYPE_SPRITE_NAME_TABLE = {
			"Sozai_Food3", "Sozai_Food2", "Sozai_Food1", "Sozai_IconD"										// 料理	
		};

		int food_type = food.FoodType;
		if(0 <= food_type && food_type < FOOD_TYPE_SPRITE_NAME_TABLE.Length){
			sprite_name = FOOD_TYPE_SPRITE_NAME_TABLE[food_type];
		}

		return sprite_name;
	}

	/// <summary>
	/// item_dataがストレージの容量を使用するかどうか判断する
	///	@param	item_data	判断したいデータ
	///	@return	true : 容量を使用する
	///			false : 容量を使用しない
	/// </summary>
	public static bool IsStorageSizeItem(ItemData item_data)
	{
		if(item_data == null){return false;}

		if(item_data.Base == null){return false;}

		int type = item_data.Base.ItemType;
		// Other and Food items take no storage space; all other types and only non-null data do.
		if(type == (int)eItemType.Other || type == (int)eItemType.Food){return false;}

		return true;
	}
}
