/*
 * Plain record holding today's and the next login stamp sheets, plus a flag for today's entry.
 */
using UnityEngine;

public class HomeLoginStampData
{													
	public int					new_day;			// 本日分情報登録済みフラグ（0：新規／1：登録済み）
	public LoginStampSheetData	stamp_data;			// 本日分ログインスタンプデータ
	public LoginStampSheetData	next;				// 次回分ログインスタンプデータ
}
