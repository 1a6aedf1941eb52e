//┌───────────────────────────┐
//│サーバからの報酬情報
//└───────────────────────────┘
public class QuestCompInfo
{
	public int error;						// エラー
	public LevelUpInfo battle_result;		// 報酬情報
	public QuestUserStatus status_now;		// ユーザステータス（報酬を受け取った後）
	public QuestUserStatus status_max;		// ユーザステータスの限界値
	public QuestResultInfo2 result;			// クエストの成績
	public SupporterInfo supporter;			// サポーターからの贈り物
}

//┌───────────────────────────┐
//│クエストの成績
//└───────────────────────────┘
public class QuestResultInfo2
{
	public	int bonus_gold;				// 獲得したゴールド
	public	int bonus_exp;				// 獲得した経験値
	public	int bonus_summon_pt;		// 獲得したRARE PT
	public	int	rank;					// 到達ランク
	public	int for_next_rank_exp;		// 次のランクに上がるのに必要な経験値
	public	int rank_need_exp;			// そのランクに到達するために初期ステータスから累積で必要な経験値
	public	int old_rank;				// 前回報酬受け取り時点のランク
	public	int old_for_next_rank_exp;	// 同様の現ランクまでに取得した経験値
	public	int old_rank_need_exp;		// 同様の必要経験値
	public	int act_point_gain;			// AP回復により増加した量
	public	int act_point_max;			// AP上限
	public	int home_capacity_gain;		// 上限拡張により増加した量
	public	int	home_capacity_max;		// 保有モンスター上限
	public	int storage_gain;			// 上限拡張により増加した量
	public	int storage_max;			// アイテム倉庫上限
	public	int friend_gain;			// 上限拡張により増加した量
	public	int friend_max;				// フレンド上限
}

//┌───────────────────────────┐
//│クエストに関連するにサポーターの贈り物
//└───────────────────────────┘
public class SupporterInfo
{
	public FriendRewardInfo friend;		// フレンドサポーターの報酬情報
	public GuestSupporterInfo guest;	// ゲストサポーターの情報
}

//┌───────────────────────────┐
//│フレンドサポーターの報酬情報
//└───────────────────────────┘
public class FriendRewardInfo
{
	/// <summary>
	/// Positions of the award's type, id and count within info, matching the three award getters.
	/// </summary>
	public enum eInfoIdx
	{
		type	= 0,
		id		= 1,
		num		= 2,
	}
	
	public string[] name;
	/// <summary>
	/// Holds a single award shared by all friends, not one entry per friend.
	/// </summary>
	public int[] info;
	
	//フレンドのサポート数
	public int GetFriendNum()
	{
		// The count comes from names and is 0 if either array is missing.
		if( name == null || info == null )	return 0;
		return name.Length;
	}
	//サポートをくれたフレンドの名前
	public string GetFriendName(int idx)
	{
		if( name == null || name.Length <= idx )	return string.Empty;
		return name[idx];
	}

	//アイテム種類
	public int GetAwardType()
	{
		// Each award getter returns -1 when info is too short to hold its field.
		if( info == null || info.Length <= 0 )	return -1;
		return info[0];
	}
	//アイテムID
	public int GetAwardId()
	{
		if( info == null || info.Length <= 1 )	return -1;
		return info[1];
	}
	//アイテムの個数
	public int GetAwardNum()
	{
		if( info == null || info.Length <= 2 )	return -1;
		return info[2];
	}
}

//┌───────────────────────────┐
//│ゲストサポーターの情報
//└───────────────────────────┘
public class GuestSupporterInfo
{
	/// <summary>
	/// info is flat, with set_num (7) ints per guest; a guest's field sits at set_num * idx +
	/// field, so guest 2's MonsType is at 7 * 2 + 3 = 17.
	/// </summary>
	private enum eInfo
	{
		UserId	= 0,
		Rank,
		MonsLv,
		MonsType,
		MonsOpNameHead,
		MonsOpNameTail,
		state,
		set_num,
	}
	public string[] name;
	public int[] info;
	
	//ゲストのサポート数
	public int GetNum()
	{
		// The count comes from names and is 0 if either array is missing.
		if( name == null || info == null )	return 0;
		return name.Length;
	}
	//名前
	public string GetUserName(int idx)
	{
		if( info == null || name.Length <= idx )	return string.Empty;
		return name[idx];
	}
	//ユーザアイコンの情報
	public int GetUserId(int idx)
	{
		if( info == null || info.Length <= idx )	return 0;
		return info[(int)eInfo.set_num*idx+(int)eInfo.UserId];
	}
	//ランク
	public int GetUserRank(int idx)
	{
		if( info == null || info.Length <= idx )	return 0;
		return info[(int)eInfo.set_num*idx+(int)eInfo.Rank];
	}
	//モンスター種別
	public int GetMonsType(int idx)
	{
		// Returns -1 instead of 0 when data is missing, unlike the other numeric getters.
		if( info == null || info.Length <= idx )	return -1;
		return info[(int)eInfo.set_num*idx+(int)eInfo.MonsType];
	}
	//モンスターの名前
	public string GetMonsName(int idx)
	{
		if( info == null || info.Length <= idx )	return string.Empty;
		int op_name      = info[(int)eInfo.set_num*idx+(int)eInfo.MonsOpNameHead];
		int op_name_tail = info[(int)eInfo.set_num*idx+(int)eInfo.MonsOpNameTail];
		int type = info[(int)eInfo.set_num*idx+(int)eInfo.MonsType];

		// The name is built by MonsterTbl from the type and the head and tail name parts.
		return MonsterTbl.Instance.GetMonsterName(type, op_name, op_name_tail);
	}
	//モンスターのレベル
	public int GetMonsLv(int idx)
	{
		if( info == null || info.Length <= idx )	return 0;
		return info[(int)eInfo.set_num*idx+(int)eInfo.MonsLv];
	}
	//ゲストに申請済みかどうか
	public bool CheckAlreadyReq(int idx)
	{
		// サーバーから情報がなかったり、指定したユニットのリクエスト状態が取れない場合は申請済みとする
		if( info == null || info.Length <= idx )	return true;
		// Any state other than 1 counts as not yet requested.
		return( info[(int)eInfo.set_num*idx+(int)eInfo.state] == 1 );
	}
}
