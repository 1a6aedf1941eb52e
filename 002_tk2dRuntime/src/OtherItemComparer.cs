/*
 * Orders storage entries for IComparer-based sorts so that Other-type items come first. Entries
 * that are null or of another type go after all Other entries. Among Other entries, PureOtherItem
 * comes first and SpriteItem last, and ties fall back to ascending ItemID.
 */
using System.Collections;
public class OtherItemComparer : IComparer
{
	public OtherItemComparer(){}

	public int Compare(object x, object y){
		StorageItemContainer.Data data_x = (StorageItemContainer.Data) x;
		StorageItemContainer.Data data_y = (StorageItemContainer.Data) y;

		//item_dataがnullなら最後に並んでもらう
		if(data_y.m_ItemData == null || data_y.m_ItemData.Base.ItemType != (int)eItemType.Other){
			// Two entries that both fall outside the Other type compare equal, so their relative
			// order is left to the sort.
			return (data_x.m_ItemData == null || data_x.m_ItemData.Base.ItemType != (int)eItemType.Other) ? 0 : 1;
		}
		if(data_x.m_ItemData == null || data_x.m_ItemData.Base.ItemType != (int)eItemType.Other){
			return -1;
		}

		//pure_other_itemが最初に並んでもらう
		if(data_x.m_ItemData.Other.Type == (int)ItemOther.eType.PureOtherItem && 
		   data_y.m_ItemData.Other.Type != (int)ItemOther.eType.PureOtherItem){
			return -1;
		}
		if(data_x.m_ItemData.Other.Type != (int)ItemOther.eType.PureOtherItem && 
		   data_y.m_ItemData.Other.Type == (int)ItemOther.eType.PureOtherItem){
			return 1;
		}
		
		//sprite_itemが最後に並んでもらう
		if(data_x.m_ItemData.Other.Type == (int)ItemOther.eType.SpriteItem && 
		   data_y.m_ItemData.Other.Type != (int)ItemOther.eType.SpriteItem){
			return 1;
		}
		if(data_x.m_ItemData.Other.Type != (int)ItemOther.eType.SpriteItem && 
		   data_y.m_ItemData.Other.Type == (int)ItemOther.eType.SpriteItem){
			return -1;
		}

		//他のパラメータの合った場合はアイテムID比較
		if(data_x.m_ItemData.Base.ItemID > data_y.m_ItemData.Base.ItemID){
			return 1;
		}
		if(data_x.m_ItemData.Base.ItemID < data_y.m_ItemData.Base.ItemID){
			return -1;
		}

		return 0;
	}
}
