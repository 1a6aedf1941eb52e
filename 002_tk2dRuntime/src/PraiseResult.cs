/*
 * Carries the outcome of a praise: cumulative experience and cost before and after, recovery and
 * affection percentages, and per-monster experience.
 */
using UnityEngine;
public class PraiseResult
{
	public QuestUserStatus status;	//! 褒剃
	public bool level_max;
	public int next_level_exp;
	public int exp_old;				//!結果発表前の獲得経験値（累計）
	public int exp_new;				//!結果発表後の獲得経験値（累計）
	public int cost_old;			//!結果発表前の獲得コース（累計）
	public int cost_new;			//!結果発表後の獲得コスト（累計）
	public int recv_per;			//!どれぐらいコントローラーを振って回復したか（％）
	public int favorite_rank;		//!好感度の上昇（％）
    public int[] exp_list;         //!モンスターリストに渡す褒める時の置換経験値情報
}
