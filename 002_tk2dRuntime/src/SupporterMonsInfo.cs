/// <summary>
/// ゲストのモンスターの情報がセットされている
/// </summary>
public class SupporterMonsInfo
{
	// モンスターの固有番号
	public MonsterInfo	info;
	
	// ユーザの情報
	public string	name;	// ユーザの名前
	
	// 現在の値
	public int		rank;	// ユーザのランク(下に情報繋がり)
	
	// クールタイム
	public int cool_time;
	
	// ゲストのプレイヤーがフレンドかを調べる
	// friend:0	元々フレンドであった
	// friend:1 今回フレンド申請をしてOKがでた
	// friend:2 今回フレンド申請をしてまだOKが出ていない
	// friend:3 今回フレンド申請をしたが申請できなかった
	public int  is_friend;
};
