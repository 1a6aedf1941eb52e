/*
 * Builds the object for a food item: it looks the item up in ItemTbl, picks one of four prefab
 * arrays by food type and instantiates the entry at the food's model number at the origin. Returns
 * null when the item or its food data is missing, the type matches no case, or the model number is
 * out of range.
 */
using UnityEngine;

public class HomeFoodFactory : MonoBehaviour
{
	public GameObject[] PrefabVegetable;
	public GameObject[] PrefabFruit;
	public GameObject[] PrefabMeat;
	public GameObject[] PrefabSP;
	
    public GameObject CreateFood(int itemId)
    {
        ItemData item_data = ItemTbl.GetData(itemId);
        if (null == item_data)
        {
            Util.Log("item data is null");
            return null;
        }
        ItemFood food_data = item_data.Food;
        if (null == food_data)
        {
            Util.Log("food data is null");
            return null;
        }

        switch ((ItemFood.eType)food_data.FoodType)
        {
            case ItemFood.eType.Vegetable:
                return CreateFoodCore(PrefabVegetable, food_data.ModelNo);
            case ItemFood.eType.Fruit:
                return CreateFoodCore(PrefabFruit, food_data.ModelNo);
            case ItemFood.eType.Meat:
                return CreateFoodCore(PrefabMeat, food_data.ModelNo);
            case ItemFood.eType.Spl:
                return CreateFoodCore(PrefabSP, food_data.ModelNo);
        }	

		return null;	
		
	}
	
	private GameObject CreateFoodCore(GameObject[] prefabArray, int idx)
	{
        // A negative or too large model number gives null instead of an exception.
        if (idx < 0 || idx >= prefabArray.Length)
        {
            return null;
        }

        GameObject obj = Instantiate(prefabArray[idx], Vector3.zero, Quaternion.identity) as GameObject;
		
		return obj;
	}
}
