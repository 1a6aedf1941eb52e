/*
 * Plain record for one home-screen banner: a type, a banner image and its version, a jump URL and
 * message, an info image with its version and title, and a priority.
 */
using UnityEngine;

public class HomeBannerData
{
	public enum eBannerType
	{
		CallPageView = 0,	// 画面遷移
		CallInputForm,		// ギフト受理
		CallInviteWindow,	// 招待依頼
	}

	public int		ID;
	public int		Type;
	public string	Banner;
	public int		BannerVer;
	public string	JumpURL;
	public string	JumpMes;
	public string	InfoImg;
	public int		InfoImgVer;
	public string	InfoImgTitle;
	public int		Priority;

	/// <summary>
	/// Returns false at the first field that differs. JumpMes and Priority are not compared, so two
	/// records that differ only there count as equal. String fields use value equality, and a null
	/// A or B throws.
	/// </summary>
	public static bool	isCompare( HomeBannerData A, HomeBannerData B )
	{
		if( A.ID != B.ID ) return false;
		if( A.Type != B.Type ) return false;
		if( A.Banner != B.Banner ) return false;
		if( A.BannerVer != B.BannerVer ) return false;
		if( A.JumpURL != B.JumpURL ) return false;
		if( A.InfoImg != B.InfoImg ) return false;
		if( A.InfoImgVer != B.InfoImgVer ) return false;
		if( A.InfoImgTitle != B.InfoImgTitle ) return false;
		return true;
	}
}
