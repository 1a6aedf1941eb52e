/*
 * Plain record of home menu state. It holds the player's name, rank and experience; action and
 * battle points with their maximum, seconds left and recovery interval; gold, capacity, friend and
 * invite counts; event battle data; presents, news and mail; login bonuses, banners and quest
 * data. Reference fields stay null until assigned, except the ones given defaults below.
 */
using UnityEngine;

public class HomeMenuInfo
{
	public string					name;

	public int						rank;
	public int						exp;
	public int						for_next_rank_exp;
	public int						rank_need_exp;

	public int						act_point;
	public int						act_point_max;
	public int						act_point_remain_sec;
	public int						act_point_recv_interval;

	public int						btl_pt;
	public int						btl_pt_max;
	public int						btl_pt_remain_sec;
	public int						btl_pt_recv_interval;

	public int						total_hp;
	public int						total_hp_max;

	public int						gold;
	public int						home_capacity;
	public int						home_capacity_max;
	public int						friend_num;
	public int						friend_max;

	public int						invite_num;
	public int						has_done_invited;	// 今の端末で招待済みならTrue

	public int						happy_bell;

	public int						raremap_rest_sec;

	public int						item_num;
	public int						storage_size;

	public int						bbs_unread_num;

	public int						is_beginner;
	public int						is_enable_item_exchange;

	public int[]					friend_request;

	public AppWebEventData.Data		ev_battle_event_data;
	/// <summary>
	/// Starts as an empty array, not null, so code can read its Length before any data arrives.
	/// </summary>
	public EventBattleOfferData[]	ev_battle_offer = new EventBattleOfferData[0];
	/// <summary>
	/// Defaults to -1 rather than 0 until a team is set.
	/// </summary>
	public int						ev_battle_team = -1;
	public HomeMenuRankingInfo		ev_battle_ranking;

	public OldTargetAwardData		ev_old_award_data;

	public CraftTimeData			craft_timer;

	public string					tutorial;
	public int						intro_seq;

	public int						present_num;
	public int						present_page_no;
	public PresentData[]			present;

	public NewsData[]				news_data;
	public int[]					invite_list;
	public string					invite_msg;

	public MailListData[]			mail_list_data;
	public int						use_new_mail_system;	// 新メールシステム稼動中か（0：旧／1：新）

	public int						unread_news_num;
	public CommunityData[]			com_history;
	public OneLineNewsData[]		oneline_news;

	public int						isEnableCoinShop;

	public LoginPresentData			login_present;
	public HomeLoginStampData		stamp;

	public AnniversaryLoginBonusUI.BonusData	anniversary_bonus;

	public HomeLoginPrizeData		prize;

	/// <summary>
	/// Both version fields default to -1, a value that is distinct from any zero or positive
	/// version that gets assigned.
	/// </summary>
	public int						param_ver = -1;
	public int						ab_info_ver = -1;

	public ResumeData				quest_resume_data;

	public UserQuestMonsterOwnIDTbl	quset_monster_own_id;

	public RecvTimer				recv_timer_info;
	public HomeRightBannerData		right_banner_data;
	public HomeBannerData[]			banner_data;
	public HomeStartNewsData[]		home_start_news_data;

	public QuestEventBaseInfo		ev_quest_info;
}
