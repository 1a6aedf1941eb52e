/*
 * Plain record for a login prize: a campaign name, three login item entries, and a friend's name
 * and count.
 */
using UnityEngine;

public class HomeLoginPrizeData
{
	public string			campaign_name;
	public LoginItemData	mine;
	public LoginItemData	send;
	public LoginItemData	receive;
	public string			friend_name;
	public int				friend_num;
}
