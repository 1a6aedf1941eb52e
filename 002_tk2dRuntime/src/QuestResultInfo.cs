using UnityEngine;

/// <summary>
/// Quest result fields named to match the server data; LitJson fills them by name, so renaming a
/// field breaks the mapping.
/// </summary>
public class QuestResultInfo
{
	public int					error;							// エラー値
	
	public int					chapter_id;						// チャプターID
	public int					chapter_id_old;					// チャプターID
	
	public int					bonus_exp;						// ボーナス経験値
	public int					bonus_summon_pt;				// ボーナス召喚ポイント
	public int					bonus_gold;						// ボーナス赤スター
	
	public int					rank;							// 現状ランク
	public int					exp;							// 現状EXP
	public int					for_next_rank_exp;				// 現状の次のランクに上がるEXP
	public int					rank_need_exp;					// 現状のランクにあげるのに必要なトータルEXP
	
	public int					old_rank;						// クエスト前ランク
	public int					old_exp;						// クエスト前EXP
	public int					old_for_next_rank_exp;			// クエスト前の次のランクに上がるEXP(表示用?)
	public int					old_rank_need_exp;				// クエスト前のランクにあげるのに必要なトータルEXP
	
	public int					act_point_gain;					// AP回復量
	public int					act_point_max;					// AP最大値
	public int					home_capacity_gain;				// 召還石収納数
	public int					home_capacity_max;				// 召還石収納数最大値
	public int					storage_gain;					// 召還石保管数
	public int					storage_max;					// 召還石保管数最大値
	public int					friend_gain;					// 「フレンド数」の増加量（char() もあり）
	public int					friend_max;						// 「フレンド数上限値」の増加量（char() もあり）
	
	public string				place_name;						// 新規地域解放名
	public int[]				invite_friend_list;				// 招待中フレンドIDリスト
	public string				invite_msg;						// 招待中メッセージ化
	
	public LevelUpInfo			battle_result;					// バトル結果
	
	public QuestUserStatus		status_now;						// 結果後のステータスデータ
	/// <summary>
	/// Holds the increase from the rank up, not the absolute maximum.
	/// </summary>
	public QuestUserStatus		status_max;						// ランクアップで増加したステータスの増加分データ
}

// 他のフレンドと遊ぶシーン用のデータ
public class InviteSelectInfo
{
	public string				invite_msg;						// 招待中メッセージ化
}
