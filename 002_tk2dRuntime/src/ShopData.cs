/// <summary>
/// Reply of Shop/GetShopContentsVer2.php; AppWebShop copies it into ShopContentsTbl.
/// </summary>
public class ShopData
{
	public ShopContents[]	Contents;
	public int				FriendMax;
	public int				StorageMax;
	public int				DigMax;
}
