using UnityEngine;

/// <summary>
/// Payload returned when the quest select screen starts.
/// </summary>
public class QuestSelectInitData
{
	/// <summary>
	/// 発行かはやくても通知された回復アイテムのポイント数及び上限値
	/// </summary>
	public AppWebActPoint.ActPointData	act_point;
	
	/// <summary>
	/// ゲームのステータス
	/// </summary>
	public AppWebGameStatus.GameStatus	game_status;
	
	/// <summary>
	/// 持ってるモンスターのリストが入ります.
	/// </summary>
	public MonsterInfo[]	own_monster_list;
	
	/// <summary>
	/// クリア情報
	/// </summary>
	public ClearData[]		quest_clear_info;		//クリア情報
	
	/// <summary>
	/// 開いてるクエスト
	/// </summary>
	public AreaOpenInfo[]	quest_open_info;		//クエスト開放地点
	
	/// <summary>
	/// 回数
	/// </summary>
	public PlayNum[]		quest_play_num_info;	//クエストに挑戦した回数
	
	/// <summary>
	/// 選ぶピンのデータ
	/// </summary>
	public QuestPinData[]	map_pin_data;
	
	/// <summary>
	/// レベルの上限テーブル
	/// </summary>
	public DifficultyCap[]	lv_cap;

	/// <summary>
	/// ユーザーステータス
	/// </summary>
	public QuestUserStatus 	status_now;

	/// <summary>
	/// ユーザーステータス
	/// </summary>
	public QuestUserStatus 	status_max;

	/// <summary>
	/// タイマー情報
	/// </summary>
	public RecvTimer		recv_timer_info;
	
	/// <summary>
	/// 回復アイテムの回復時間(残り秒数)
	/// </summary>
	public int act_point_remain_sec;
	
	/// <summary>
	/// 回復アイテムの回復時間(1ptあたりの秒数)
	/// </summary>
	public int act_point_recv_interval;

	/// <summary>
	/// 紹介文を開くか？ #98055
	/// </summary>
	public int				open_review;
}

public class SetPartyDataResult
{
	// 途中経過の結果を返してもらう
	public QuestUserStatus 	status_now;
	
	// 最大ステータス
	public QuestUserStatus 	status_max;
	
	// タイマー情報
	public RecvTimer		recv_timer_info;
	
	// リザルトの各値(success = 0,failed = 1)
	public int result;
	
	// チュートリアルかを判定したい
	public int tutorial	= -1;
};
