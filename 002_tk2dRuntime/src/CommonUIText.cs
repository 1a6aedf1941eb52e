/*
 * Static helpers that build shop and inventory labels by joining localized AllText strings with
 * integer values.
 */
using System.Text;

public class CommonUIText {
	// 所持金額
	public static string HaveMoney( int money ) {
		// Label, then amount, then currency text: 500 gives label + "500" + currency.
		return AllText.GetString(AllText.CommonParamMoney)+money.ToString()+AllText.GetString(AllText.CommonMoney);
	}
	// 所持数
	public static string HaveItemNum( int num ) {
		return AllText.GetString(AllText.CommonParamItemNum) + num.ToString();
	}
	// 価格
	public static string Price( int money ) {
		return money.ToString() + AllText.GetString(AllText.CommonMoney);
	}
	// 売却
	public static string Sell() {
		return AllText.GetString(AllText.CommonSell);
	}
	// 使う
	public static string Use() {
		return AllText.GetString(AllText.CommonUse);
	}
	// 選択
	public static string Select() {
		return AllText.GetString(AllText.CommonSelect);
	}
}
