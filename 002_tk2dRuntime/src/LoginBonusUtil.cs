/*
 * Shared static helpers for login bonus screens that turn a LoginItemData into an icon sprite id,
 * a caption or an item sprite name, plus a button builder. The icon lookups switch on the
 * present's type, pick a sprite name, and resolve it against the collection of the tk2dSprite
 * passed in, with unhandled types leaving the name empty. GetSpriteID_Icon uses the larger item
 * icons from GetSpriteName_ItemBig and can place a monster thumbnail instead, while
 * GetSpriteID_Mini uses the per-category names from GetSpriteName_Item.
 */
using UnityEngine;

public class LoginBonusUtil : MonoBehaviour {

	/// <summary>
	/// For monsters, when a thumbnail prefab is given, it instantiates it, hides every child of the
	/// object named thumnail_parent_name (BG1 by default) found under the sprite's parent, disables
	/// that object's MeshRenderer, lets the thumbnail initialise on it, and returns -1 with no
	/// sprite lookup. Without a prefab, a monster gets a button sprite by base type, each boss type
	/// sharing the name of its normal type.
	/// </summary>
	public static int GetSpriteID_Icon ( tk2dSprite in_Sprite, LoginItemData in_Data, MonsterThumnail thumnail_prefab, string thumnail_parent_name = "BG1") {
		string sprite_name = string.Empty;		

		switch( (LoginItemData.Type)in_Data.type ) {
		case LoginItemData.Type.Item:
			ItemData data = ItemTbl.GetData ( in_Data.item_id );

			sprite_name = GetSpriteName_ItemBig ( data );
			break;
		
		case LoginItemData.Type.Money:
			sprite_name = "Icon_J";
			break;

		case LoginItemData.Type.Monster:
			if ( thumnail_prefab != null ) {
				MonsterThumnail monster_thumnail = GameObject.Instantiate ( thumnail_prefab ) as MonsterThumnail;
				if ( monster_thumnail != null ) {
					GameObject parent_obj = CommonFunc.SearchChild( in_Sprite.transform.parent.gameObject, thumnail_parent_name );
					for ( int i = 0; i < parent_obj.transform.childCount; ++i ) {
						Transform child = parent_obj.transform.GetChild (i);
						if ( child ) {
							CommonFunc.SetActiveRecursively( child.gameObject, false );
						}
					}

					MeshRenderer mesh_renderer = parent_obj.GetComponent<MeshRenderer>();
					if ( mesh_renderer != null ) {
						mesh_renderer.enabled = false;
					}

					monster_thumnail.Init( parent_obj, in_Data.item_id );
				}
				return -1;
			} else {
				MonsterData monster_data = MonsterTbl.Instance.GetData( in_Data.item_id );
				// A monster id missing from the table, or a base type not listed, leaves the name
				// empty.
				if( monster_data != null )
				{
					switch((eMonsterBaseType)monster_data.BaseType)
					{
					case eMonsterBaseType.WO:
					case eMonsterBaseType.BOSS_WO:
						sprite_name = "MonsterBtnF";
						break;
					case eMonsterBaseType.HR:
					case eMonsterBaseType.BOSS_HR:
						sprite_name = "MonsterBtnE";
						break;
					case eMonsterBaseType.BF:
					case eMonsterBaseType.BOSS_BF:
						sprite_name = "MonsterBtnD";
						break;
					case eMonsterBaseType.BD:
					case eMonsterBaseType.BOSS_BD:
						sprite_name = "MonsterBtnC";
						break;
					case eMonsterBaseType.WV:
					case eMonsterBaseType.BOSS_WV:
						sprite_name = "MonsterBtnB";
						break;
					case eMonsterBaseType.DR:
					case eMonsterBaseType.BOSS_DR:
						sprite_name = "MonsterBtnA";
						break;					
					}
				}
			}
			break;

		case LoginItemData.Type.SummonPoint:
			sprite_name = "Icon_Sammon";
			break;
		};

        // Logs the chosen name, including an empty one, before the lookup.
        Util.Log( sprite_name );
		
		return CommonFunc.SearchSpriteID( in_Sprite.Collection.spriteDefinitions, sprite_name );
	}

	/// <summary>
	/// Picks a large item icon name from the item's sub-records. Checks run Equip, Material, Other,
	/// Food, and each non-null one overwrites the name, so an item with both Material and Food data
	/// gets the Food icon; an index outside its table keeps whatever name came before.
	/// </summary>
	private static string GetSpriteName_ItemBig ( ItemData item_data ) {
		string sprite_name = string.Empty;
		if ( item_data.Equip != null ) {
			string[] spriteNameTable = {
				"Gousei_BtnA1_S",
				"Gousei_BtnA4_S",
				"Gousei_BtnA5_S",
				"Gousei_BtnA3_S",
				"Gousei_BtnA2_S",
				"Gousei_BtnA3_S",
				"Gousei_BtnA3_S",
			};
			int index = item_data.Equip.Base.EquipArea;
			// Equip areas 0 to 6 are in range; any other area leaves the name empty at this point.
			if ((0 <= index) && (index < spriteNameTable.Length)) {
				sprite_name = spriteNameTable[index];
			}
		}
		if ( item_data.Material != null ) {
			string[] spriteNameTable = {
				"Sozai_IconB",
				"Sozai_IconA",
				"Sozai_IconC",
				"Sozai_IconD",
			};
			int index = item_data.Material.type;
			if ((0 <= index) && (index < spriteNameTable.Length)) {
				sprite_name = spriteNameTable[index];
			}
		}
		if ( item_data.Other != null ) {
			sprite_name = StorageUtil.GetOtherItemSpriteName( item_data.Other );
			// Other items take StorageUtil's sprite name, except that Btn_Hukkatsu is swapped for
			// Icon_Hukkatsu.
			if ( sprite_name == "Btn_Hukkatsu" ) {
				sprite_name = "Icon_Hukkatsu";
			}
		}
		if ( item_data.Food != null ) {
			string[] spriteNameTable = {
				"Sozai_Food3",
				"Sozai_Food2",
				"Sozai_Food1",
				"Sozai_IconD",
			};
			int index = item_data.Food.FoodType;
			if ((0 <= index) && (index < spriteNameTable.Length)) {
				sprite_name = spriteNameTable[index];
			}
		}
		return sprite_name;
	}

	/// <summary>
	/// Smaller icon variant: items use the category name from GetSpriteName_Item, money and summon
	/// points fixed names, and monsters the same base-type button names as GetSpriteID_Icon; a
	/// monster id not in the table gives an empty name.
	/// </summary>
	public static int GetSpriteID_Mini ( tk2dSprite in_Sprite, LoginItemData in_Data ) {
		string sprite_name = string.Empty;		
		
		switch( (LoginItemData.Type)in_Data.type )
		{
		case LoginItemData.Type.Item:
			ItemData data = ItemTbl.GetData( in_Data.item_id);

			sprite_name = GetSpriteName_Item( data );
			break;
			
		case LoginItemData.Type.Money:
			sprite_name = "Sozai_IconJ";
			break;
			
		case LoginItemData.Type.Monster:
			MonsterData monster_data =  MonsterTbl.Instance.GetData(in_Data.item_id);
			if( monster_data != null)
			{
				switch((eMonsterBaseType)monster_data.BaseType)
				{
				case eMonsterBaseType.WO:
				case eMonsterBaseType.BOSS_WO:
					sprite_name = "MonsterBtnF";
					break;
				case eMonsterBaseType.HR:
				case eMonsterBaseType.BOSS_HR:
					sprite_name = "MonsterBtnE";
					break;
				case eMonsterBaseType.BF:
				case eMonsterBaseType.BOSS_BF:
					sprite_name = "MonsterBtnD";
					break;
				case eMonsterBaseType.BD:
				case eMonsterBaseType.BOSS_BD:
					sprite_name = "MonsterBtnC";
					break;
				case eMonsterBaseType.WV:
				case eMonsterBaseType.BOSS_WV:
					sprite_name = "MonsterBtnB";
					break;
				case eMonsterBaseType.DR:
				case eMonsterBaseType.BOSS_DR:
					sprite_name = "MonsterBtnA";
					break;					
				}
			}
			break;
			
		case LoginItemData.Type.SummonPoint:
			sprite_name = "Icon_Sammon";
			break;
		};

		return CommonFunc.SearchSpriteID( in_Sprite.Collection.spriteDefinitions, sprite_name );
	}

	/// <summary>
	/// Caption without item counts: items and monsters give just their names, money the amount with
	/// J appended, and summon points the amount before the summon point label. Other types give an
	/// empty string.
	/// </summary>
	public static string GetItemName ( LoginItemData in_Data ) {
		string name = string.Empty;

		switch ( (LoginItemData.Type)in_Data.type ) {
		case LoginItemData.Type.Item:
			name = ItemTbl.GetData ( in_Data.item_id ).Base.Name;
			break;
			
		case LoginItemData.Type.Money:
			name = in_Data.num.ToString() + "J";
			break;
			
		case LoginItemData.Type.Monster:       
			name = MonsterTbl.Instance.GetData(in_Data.item_id).Name;           
			break;
			
		case LoginItemData.Type.SummonPoint:
			name = in_Data.num.ToString() + AllText.GetString(AllText.CommonSummonPoint);
			break;
		};

		return name;
	}
	
	/// <summary>
	/// Category name for an item; checks run Equip, Material, Other, Food and the last non-null one
	/// wins, while an item with none of them gives an empty string.
	/// </summary>
	public static string GetSpriteName_Item ( ItemData item_data ) {
		string name = string.Empty;
		
		if ( item_data.Equip != null ) {
			name = "Sozai_Kit";
		}
		if ( item_data.Material != null ) {
			name = "Sozai_IconAll";
		}
		if ( item_data.Other != null ) {
			name = "Sozai_Item";
		}
		if ( item_data.Food != null ) {
			name = "Sozai_Food";
		}
		
		return name;
	}
	#region button init

	/// <summary>
	/// Sets the Text_Btn text under jdg and creates a button with jdg itself as the hit object and
	/// its Btn_Push child as the push object. btn is assigned even when Create returns false; that
	/// case is only logged.
	/// </summary>
	public static void CreateButton( out CommonUIButton btn ,GameObject jdg, string text, Camera gui_camera ) {
        GameObject push = CommonFunc.SearchChild(jdg, "Btn_Push");
        GameObject Text_Btn = CommonFunc.SearchChild(jdg, "Text_Btn");
		Tk2dUtil.SetText( Text_Btn, text );
		btn = new CommonUIButton();
		if (!btn.Create(
			gui_camera,
			push,
			null,
			jdg
			)) {
            Util.Log("BUTTON CREATE FAILED!");
        }
	}

	#endregion
}
