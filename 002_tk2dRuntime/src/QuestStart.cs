/// <summary>
/// Holds either maximum or current values, depending on which field owns it.
/// </summary>
public class QuestUserStatus {
	// HPのMAX || 現在
	public int HP;
	// 今のところ使用しない
	public int Attack;
	// 今のところ使用しない
	public int Guard;
	// クリティカル有効値
	public int Critical;
	// スピード!
	public int Speed;
	// バディパワー
	public int BaddyPower;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Clear()
	{
		HP				= 0;
		Attack			= 0;
		Guard			= 0;
		Critical		= 0;
		Speed			= 0;
		BaddyPower		= 0;
	}

	/// <summary>
	/// 加算処理-フレンド以外でも使用します
	/// </summary>
	public void Add( int addHp,int addAttack,int addGuard, int addSpeed, int addCritical )
	{
		HP				+= addHp;
		Attack			+= addAttack;
		Guard			+= addGuard;
		Critical		+= addCritical;
		Speed			+= addSpeed;
	}
	/// <summary>
	/// 加算処理-Friend
	/// </summary>
	public void AddFriend( int addHp,int addAttack,int addGuard, int addSpeed, int addCritical )
	{
		// Friend bonuses are halved and truncated toward zero, so 5 adds 2 and -5 adds -2.
		HP				+= (int)((float)addHp/2);
		Attack			+= (int)((float)addAttack/2);
		Guard			+= (int)((float)addGuard/2);
		Critical		+= (int)((float)addCritical/2);
		Speed			+= (int)((float)addSpeed/2);
	}
};

/// <summary>
/// パーティ編成での、ステータス情報
/// </summary>
public class QuestPartyStatus
{
	// 最大値
	public QuestUserStatus max;
	// 現在値
	public QuestUserStatus now;
	// バディ経験値
	public int	buddy_exp;
	// 次のレベルに上がるまでに必要な値
	public int	next_level_exp;
};

public class QuestStartData
{
	public QuestPartyStatus		PartyStatus;
	
	public QuestEnemyTbl		EnemyTbl;
	
	public QuestMapData			MapData;
	
	/// <summary>
	/// セッションボディのデータ
	/// </summary>
	public QuestBossData		BossData;

	/// <summary>
	/// 楽観タイマーの値を取得
	/// </summary>
	public RecvTimer			RecvTimerInfo;
};
