using UnityEngine;


using LitJson;


/// <summary>  
///  news data.
/// </summary> 
public class NewsData
{
	// member
	public int		user_mes_id;		// [サーバ]君宛メッセージID
	public int		official_news_id;	// [サーバ]公式お知らせID
	public string	entry_date;			// 配信日.
	public string	title;				// タイトル.
	public string	msg;				// 本文.
	
	/// <summary>
	/// Raw value kept as int so it maps directly from the server field.
	/// </summary>
	public int		flag;				// 0:未読, 1:既読.
	
	public string	data_path;			// mail image path.
	public int		data_ver;			// mail image version.
	
	
	// property.
	public	bool	flg_read	{
		// Any nonzero flag counts as read, not only 1.
		get{return (flag != 0);}
		set {
			// Setting always normalizes flag to 0 or 1.
			flag = 0;
			if(value == true) {
				flag = 1;
			}
		}
	}
}


/// <summary>  
///  mail list data.
/// </summary> 
public class MailListData
{
	// member.
	public string	ID;			// メール識別子.
	public string	Title;		// メールタイトル.
	public int		Flag;		// 0:未読, 1:既読.
	public string	EntryDate;	// 登録日(年月日).
	
	// property.
	public	bool	isRead	{
		// Same rule as NewsData: nonzero means read; the setter writes only 0 or 1.
		get{return (Flag != 0);}
		set {
			Flag = 0;
			if(value == true) {
				Flag = 1;
			}
		}
	}
}


/// <summary>  
///  mail view data.
/// </summary> 
public class MailViewData
{
	// member
	public string	Title;		// メールタイトル.
	public string	Mes;		// 本文.
	
	// image.
	public int		ImgVer = 0;
	/// <summary>
	/// Defaults mean no image until set.
	/// </summary>
	public string	ImgPath = string.Empty;
	
}
