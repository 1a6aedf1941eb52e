/*
 * Plain record with the first six fields of HomeBannerData and nothing else.
 */
using UnityEngine;

public class HomeRightBannerData
{
	public int		ID;
	public int		Type;
	public string	Banner;
	public int		BannerVer;
	public string	JumpURL;
	public string	JumpMes;
}
