/// <summary>
/// 敗北時の素材渡し用.
/// </summary>
public struct AddMaterialData
{
    /// <summary>アイテムかどうか.</summary>
    public int isItem;
    /// <summary>追加するアイテムまたは素材.</summary>
    public int ID;
}
