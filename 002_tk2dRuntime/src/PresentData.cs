using UnityEngine;

/// <summary>
/// Gift record as parsed from JSON; type holds a Type value as an int, so unknown numbers pass
/// through unchecked.
/// </summary>
public class PresentData
{
	// ■ Mypage_getSummonPointAPIと同期を取る必要あり
    public enum Type {
		Item = 0,
		Money = 1,
		Monster = 2,
		SummonPoint = 3,
	}

	public int id;				// プレゼントデータの通し番号
	public int user_id;			// ユーザーのID
	public int type;			// プレゼントの種類(Typeのenum)
    public int item_id;			// 種類がアイテムならアイテムのID、モンスターならモンスターのID。種類が召喚ポイントの時もダミーで0が入っていないとパースがエラーになりアウト
    public int num;				// 召喚ポイントやお金ならその所持数、アイテムなら個数
    public string comment;		// コメント
    /// <summary>
    /// 取得期間
    /// </summary>
    public string limit_date;		// 日付
}
