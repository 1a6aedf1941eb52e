/// <summary>
/// Declares the enumerations used as shared constants across gameplay code: voices, map points,
/// quests, skills, status timers, sounds, traps and treasure results. Several end in a Max or Num
/// member whose value equals the count of entries before it, so it can size arrays or bound loops.
/// eSkillEffectOpt gives several names the same number, so its values work as slot indices that
/// each effect kind reads in its own way.
/// </summary>
public enum ePlayVoiceType
{
	Attack1,
	Attack2,
	Attack0,
	Damage,
	Last,
	Paralysis,
	Max,
}

public enum ePointEventType
{
	Enemy,
	Heal,
	Item,
	Jewel,
	Trap,
	Target,
	/// <summary>
	/// The explicit 6 matches what sequential numbering would give, so HealDig is 7, None 8 and
	/// Start 9.
	/// </summary>
	EventBattle = 6,
	HealDig,
	None,
	Start,	// 帰投ポイント (ConvertEventIDToType に該当IDなし)
}

public enum ePointType
{
	Normal,
	Boss,
	Passed,
	Start,
}

internal enum eQuestClearCondType
{
	DefeatBoss,
	ReachPoint,
}

public enum eQuestDifficulty
{
	Beginner,
	Casuals,
	Normal,
	SemiHardCore,
	HardCore,
	Heroic,
	Num,
}

public enum eServerType
{
	DLServer,
	WebServer,
}

public enum eShakeType
{
	Non,
	Dmg_00,
}

public enum eSkillButton
{
	Attack,
	Subserve,
	Special,
	SubMonster0,
	SubMonster1,
	Max,
}

public enum eSkillCategory
{
	Normal,
	Subserve,
	Special,
	Max,
}

public enum eSkillEffect
{
	None,
	Attack,
	Heal,
	DirectDMG,
	RecoverState,
	Paralyze,
	Blindness,
	Hold,
	DmgOfTime,
	Regenerate,
	AtkUP,
	GrdUP,
	SpdUP,
	CriUP,
	AllUP,
	AtkDown,
	GrdDown,
	SpdDown,
	CriDown,
	AllDown,
	Shield,
	FixState,
	Counter,
	Dodge,
	ComboHit,
	ContinuumAttack,
	ExpUP,
	GoldUP,
	CreateHitEffect,
	ChangeSkill,
	/// <summary>
	/// Max is 30. AllUP and AllDown have no eStateTimerType counterpart.
	/// </summary>
	Max,
}

public enum eSkillEffectOpt
{
	/// <summary>
	/// Aliased names share values, so converting a value back to a name may return any of them.
	/// </summary>
	AttackDmg = 0,
	AttackDmgRate = 1,
	HPDirect = 0,
	HPRate = 1,
	DmgAtkRate = 4,
	DotAndRegenerateInterval = 2,
	DotAndRegenerateNums = 3,
	DotAndRegenerateProbability = 4,
	ExecProbability = 0,
	StateDirect = 0,
	StateRate = 1,
	ComboNum = 2,
	ComboDmgUPRate = 3,
	DodgeRate = 0,
	DodgeNum = 1,
	DodgeType = 2,
	CounterNum = 2,
	CounterType = 3,
	ShieldAlleviationRate = 0,
	ShieldNum = 1,
	ShieldType = 2,
	HoldType = 1,
	ChangeSkillRate = 0,
	ChangeSkillID = 1,
	/// <summary>
	/// A and B alias indices 0 and 1.
	/// </summary>
	A = ChangeSkillRate,
	B = ChangeSkillID,
}

public enum eSkillEffectTarget
{
	Self,
	Enemy,
	All,
}

public enum eSkillFlag
{
	Missile,
	Penetration,
	IgnoreGlobalCooltime,
	Interrupt,
	Immediate,
}

public enum eSkillHoldType
{
	Sub,
	Spl,
	All,
}

public enum eStateTimerType
{
	Paralysis,
	Blindness,
	HoldSubSkill,
	HoldSplSkill,
	DmgOfTime,
	Regenerate,
	AtkUP,
	GrdUP,
	SpdUP,
	CriUP,
	AtkDown,
	GrdDown,
	SpdDown,
	CriDown,
	FixState,
	Counter,
	Shield,
	Dodge,
	ComboHit,
	Max,
	/// <summary>
	/// Num and Max are both 19. GuardUP and GuardDown alias GrdUP (7) and GrdDown (11).
	/// </summary>
	Num = Max,
	GuardUP = GrdUP,
	GuardDown = GrdDown,
}

public enum eStatusEffectTimeChangeType
{
	All,
	StatusChange,
	StatusUP,
	StatusDown,
	Hold,
	Blindness,
	Paralyze,
}

public enum eSummonSound
{
	MainBGMNormal,
	SelectBGM,
	ResultJingleM,
	MainBGMSpl,
	ResultJingleL,
	ResultJingleH,
}

public enum eSummonSoundBank
{
	BGM,
	Voice,
}

public enum eTansakuEffect
{
	Dig_WV,
	Dig_WO,
	Dig_HR,
	Dig_BD,
	Dig_BF,
	Dig_DR,
	Max,
}

public enum eTrapType
{
	Thorn,
	Stone,
	Thunder,
	Spring,
	SpringDig,
}

public enum eTreasureResult
{
	/// <summary>
	/// Starting at 2000 makes Get 2001, Empty 2002 and AlreadyGet 2003.
	/// </summary>
	Nothing = 2000,
	Get,
	Empty,
	AlreadyGet,
}
