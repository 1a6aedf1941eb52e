/*
 * Shared battle and monster definitions: enums, small data structs, constants and two delegate
 * types, with no methods. Most enums end with a Max or Num member equal to their member count,
 * which can size arrays or bound loops. eBattleCalc and eBattleType instead use MaxNum as an alias
 * of their last value. Several enums use -1 (None or Non) as an invalid marker that sits outside
 * that count. Members without explicit values are numbered by declaration order, so inserting or
 * reordering a member changes every later value and any number stored elsewhere.
 */
using UnityEngine;
//=============================================================================
/** 敵パラメータ定義.
 */
//=============================================================================
//**************************************************
// 定義
//**************************************************
internal enum DefMonsterType
{
	WV,	// 0 獣型.
	WO,	// 1 鬼型.
	HR,	// 2 羽型.
	BD,	// 3 液体型.
	BF,	// 4 物質型.
	DR,	// 5 竜型.
	/// <summary>
	/// Values start at 0, so MAX equals 6, the number of types above it.
	/// </summary>
	MAX
}
public enum eEquipArea
{
	Head,	// 頭.
	Hand,	// 腕.
	Leg,	// 足.
	Shoulder,	// 肩.
	Body,	// 胴体.
	Spl_0,	// 特技１、ボムキック.
	Spl_1,	// 特技２、ボムスロー.
	/// <summary>
	/// Max is 7: five body areas plus the two special slots.
	/// </summary>
	Max
}
public enum eEquipChangeType
{
	/// <summary>
	/// Intro and IntroDone follow Normal as 1 and 2.
	/// </summary>
	Normal	= 0,	// 通常.
	Intro,	// 戦闘導入用。モーション遷移金で全てを行う.
	IntroDone,	// 上記の終了報告を受付.
}
public struct OptionHelpItem
{
	/// <summary>
	/// A struct, so a default instance has m_IsParent false and both strings null.
	/// </summary>
	public bool		m_IsParent;		// 親である.
	public string	m_ItemName;
	public string	m_FullText;		// フルテキスト.
};
public enum eMonsterDataFlag
{
	/// <summary>
	/// The only member, so its value is 0, the same as default(eMonsterDataFlag).
	/// </summary>
	UnLot,
}
/// <summary>
/// ステータスデータ.
/// </summary>
public struct SStatusData
{
	public int		LV;
	public int		HP;
	public float	Critical;
	public float	Speed;
	public float	AtkBase;
	public float	GuardBase;

	/// <summary>
	/// A struct's array field starts null, so it must be allocated before indexing; with
	/// eDmgRegio.Max (4) elements it is indexed Front=0, Left=1, Back=2, Right=3.
	/// </summary>
	public float[]	RegioDmgADJ;	// 要素数はeDmgRegio.
};
//=============================================================================
/** ダメージ用パラメータ.
 */
//=============================================================================
public struct SDmgData
{
	public const int DMG_MAX	= 999999999;	// 最大9桁.
	/// <summary>
	/// Same cap as DMG_MAX but typed long, so a 64-bit result can be compared with it without a
	/// cast; 999999999 is below int's maximum of 2147483647.
	/// </summary>
	public const long DMG_MAX_L	= 999999999;	// 最大9桁.
	public int DmgCond;
	public int Dmg;
	public int DmgTypeOpt;
	public bool Critical;
	public bool DmgOfTime;
};
public enum eBattleCalc
{
	Ver1_0, // SGFT方式.
	Ver1_1, // 装備で攻撃力アップ型（ＴＯＰ：387の敵が１１６しか減らなかった）.
	Ver1_2, // 装備した敵のHPにより削り方を変えるもの（ＴＯＰ強いが、火球以外撃てない敵に不利）.
	Ver1_3, // １．２にステータス差分の予算だけ適応したもの（ＴＯＰ：１．２と変わらない、火球以外撃てない敵に不利）.
	/// <summary>
	/// MaxNum equals Ver1_3 (3), the last value rather than a count, so a loop over every version
	/// must use &lt;= MaxNum.
	/// </summary>
	MaxNum = Ver1_3
};
public enum eMonsterBaseType
{
	WV=0,	// 獣型.
	WO,		// 鬼型.
	HR,		// 羽型.
	BD,		// 液体型.
	BF,		// 物質型.
	DR,		// 竜型.
	
	/// <summary>
	/// Each boss value is its normal type plus 6; for example BOSS_DR (11) minus 6 gives DR (5).
	/// </summary>
	BOSS_WV,	//6	// ボス：獣型.
	BOSS_WO,	//7	// ボス：鬼型.
	BOSS_HR,	//8	// ボス：羽型.
	BOSS_BD,	//9	// ボス：液体型.
	BOSS_BF,	//10 // ボス：物質型.
	BOSS_DR,	//11 // ボス：竜型.

	Max,
	/// <summary>
	/// NormalMax equals BOSS_WV (6), the count of normal types, while Max (12) counts normal and
	/// boss types together.
	/// </summary>
	NormalMax = BOSS_WV
}
public enum eCounterType
{
	Direct,		// 物理カウンター.
	Missile,	// 魔法カウンター.
	All,		// 何でも.
}
//=============================================================================
/** 定数.
 */
//=============================================================================
public static class BMDefine
{
	/// <summary>
	/// Ends in a slash, so a relative path can be appended directly.
	/// </summary>
	public const string PHP_ROOT = "Game2/";
	/// <summary>
	/// 幸福の鈴を使用することによって、削られるゴールド.
	/// </summary>
	public const int HAPPY_BELL_DEC_GOLD = 100;
	/// <summary>
	/// DLディレクトリ.
	/// </summary>
	public const string DL_DIR = "appli/bm/unity47/";
}
public enum eBattleSoundBank
{
	SE,	// なりものは、キャラSEの分類に読み込まれる.
	BGM,
	VOICE,
	BGM_EVENT,
}
public enum eBattleSE
{
	BtnPush,
	PlayerAtk,
	PlayerCrit,
	PlayerDmg,
	BtnPushSubserve,
	BtnPushSpl,
	HitDark,
	HitFire,
	HitIce,
	HitKiba,
	HitPoison,
	HitThunder,
	HitTossin,
	HitTume,
	HitTuno,
	SkillDarkBreath,
	SkillFireBallBig,
	SkillFireBallSmall,
	SkillFireBallBreath,
	SkillHolyArrow,
	SkillIceBall,
	SkillIceBreath,
	SkillLightning,
	SkillPoisonBall,
	SkillPoisonBreath,
	SkillShield,
	SkillSonicBoom,
	SkillThunderBall,
	WinAnim,
	/// <summary>
	/// The explicit -1 does not shift the others, so WinAnim stays at 28.
	/// </summary>
	None=-1,
}
public enum eBattleCamraType
{
	Normal,
	Atk_00,
	Atk_01,
};
public enum eBattleCharaControl
{
	PC = 0,
	NPC,
	Enemy,
	BigEnemy,
	Max
};
public enum eBattleInputKey
{
	Left,
	Right,
	Skill_0,
	Skill_1,
	Skill_2,
	SubAttack_0,
	SubAttack_1,
	Max,
	/// <summary>
	/// Max is 7, which counts Left through SubAttack_1; Skill_Any becomes 8, past Max, and the
	/// aliases below reuse existing values (Atk is 2, Sub 3, Spl 4).
	/// </summary>
	Skill_Any,
	Atk = Skill_0,
	Sub = Skill_1,
	Spl = Skill_2,
	Move_Left = Left,
	Move_Right = Right,
	Skill01 = Skill_0,
}
public enum eBattleSubChara
{
	Sub0 = 0,
	Sub1,
	Friend0,
	Friend1,
	/// <summary>
	/// Max is 4: two sub characters and two friends.
	/// </summary>
	Max,
};
public enum eBattleCharaCond
{
	// アニメと同期するもの.
	Wait	= 0,
	MoveStart,
	Move,
	MoveEnd,
	Turn,
	Dmg00 ,
	Paralysis,
	Win ,
	Lose,
	Dead,

	// 分かりやすいように、アニメに依存しない物もここに記載
	Atk00 , // 剣でぶっ叩く.
	Atk01 , // 闘気弾とかボ～ル投げる.
	Atk02 , // ブレス発射.
	Atk03 , // ジャンプ攻撃.
	Atk04 , // バットで払う.
	Atk05 , // ドレス掴んで, 敵に叩きつけるアレ.
	Atk06 , // フライパン攻撃.
	Atk07 , // なんかしゃがんでブレス発射. ドラ子.
	Atk08,	//シールド型.
	/// <summary>
	/// Wait through Dead take 0 to 9 and Atk00 through Atk08 take 10 to 18, so Max is 19.
	/// </summary>
	Max,

	// エイリアス.
	DirectAtk = Atk00,
	/// <summary>
	/// Numbering continues from DirectAtk (10), so BulletAtk is 11 = Atk01, BreathAtk 12 = Atk02,
	/// SplDirectAtk 13 = Atk03, the four Thunder members 14 to 17 = Atk04 to Atk07, and ShieldAtk
	/// 18 = Atk08; these share values with the attack states rather than adding new ones.
	/// </summary>
	BulletAtk,
	BreathAtk,
	SplDirectAtk,
	ThunderAtk_EffYPrefToEnemy,	//特殊ギミック対応攻撃.
	ThunderAtk_ToEnemy			//特殊ギミック対応攻撃.
	,ThunderAtk_EffYPrefToSelf	//特殊ギミック対応攻撃.
	,ThunderAtk_ToSelf			//特殊ギミック対応攻撃.
	,ShieldAtk					//シールド型.

	// 範囲.
	, Atk_Head	= Atk00
	, Atk_End 	= Atk08,


	/// <summary>
	/// Atk_Head (10) and Atk_End (18) above are the first and last attack states, so a range check
	/// must include both ends.
	/// </summary>
	Non		= -1,	// 使用不可(無効値).
};
public enum eBattleCharaStopType
{
	EnemyAtk = 0,
	Max,
	Num = Max,
	/// <summary>
	/// Max and Num are both 1; ID_Util is another name for EnemyAtk (0).
	/// </summary>
	ID_Util = EnemyAtk,	// 停止中はタイマーも止める
};
internal enum eDeformMonsterAnim
{
	Wait,
	Eat,
	Hate,
	HateLoop,
	Happy,
	Move,
	Sleep_Start,
	Sleep_Wait,
	Sleep_End,
	Smell,
	EatDislike,		// ムカムカ最大時が口いっぱいだったので
	HappyL,			// 満腹のときの食わずノリノリを追加
	Wait2,			// ムカムカドキドキ状態を追加
	Hungry,			// 空腹状態を追加
	WaitOneShot,	// 1Shotで戻ってくる待機アニメ
	Angry1,			// ドキドキするたびに平常、怒って、戻る
	Angry2,			// 2に戻る
	/// <summary>
	/// Max is 17 and counts Wait through Angry2; the members after it take 18 to 23.
	/// </summary>
	Max,
	// DeformMonsterBaseAnimList has no clip for these, so DeformMonster.PlayAnim ignores them.
	Tired_Start,
	Tired_Walk,
	Surprise_R1,
	Surprise_R2,
	Jump,
	Stretch,
}
public enum eMonsterType
{
	/// <summary>
	/// Numbering starts at 1, so no member is 0 and default(eMonsterType) has no name; values
	/// follow declaration order, not the digits in the names (WO05 is 2 and WO01 is 14).
	/// </summary>
	WO00 = 1,
	WO05,
	WO07,
	WO06,
	WO03,
	WO16,
	WO04,
	WO08,
	WO02,
	WO12,
	WO13,
	WO14,
	WO15,
	WO01,
	WO09,
	WO10,
	WO11,
	WO28,
	WO27,
	WO17,
	WO18,
	WO19,
	WO20,
	WO21,
	WO26,
	WO22,
	WO25,
	WO29,
	WO30,
	WO23,

	/// <summary>
	/// The WO block holds 30 members (1 to 30), so BF01 is 31; every later group continues from the
	/// previous one.
	/// </summary>
	BF01,
	BF14,
	BF03,
	BF13,
	BF20,
	BF07,
	BF12,
	BF15,
	BF21,
	BF16,
	BF06,
	BF09,
	BF22,
	BF05,
	BF17,
	BF02,
	BF23,
	BF24,
	BF08,
	BF18,
	BF19,
	BF04,
	BF10,
	BF11,

	HR01,
	HR07,
	HR08,
	HR09,
	HR10,
	HR02,
	HR11,
	HR12,
	HR13,
	HR14,
	HR05,
	HR15,
	HR16,
	HR17,
	HR18,
	HR03,
	HR04,
	HR26,
	HR06,
	HR19,
	HR20,
	HR21,
	HR24,
	HR27,
	HR29,
	HR23,
	HR28,
	HR22,
	HR25,

	DR04,
	DR14,
	DR15,
	DR24,
	DR09,
	DR16,
	DR07,
	DR17,
	DR18,
	DR01,
	DR12,
	DR13,
	DR06,
	DR23,
	DR02,
	DR19,
	DR05,
	DR20,
	DR03,
	DR10,
	DR11,
	DR08,
	DR22,

	BD00,
	BD11,
	BD12,
	BD13,
	BD14,
	BD15,
	BD22,
	BD23,
	BD18,
	BD19,
	BD20,
	BD21,
	BD01,
	BD04,
	BD07,
	BD24,
	BD02,
	BD10,
	BD08,
	BD09,
	BD03,
	BD05,
	BD06,
	BD16,
	BD17,

	WV02,
	WV09,
	WV10,
	WV00,
	WV07,
	WV18,
	WV08,
	WV03,
	WV11,
	WV12,
	WV05,
	WV04,
	WV06,
	WV19,
	WV13,
	WV15,
	WV14,
	WV17,
	WV16,

	/// <summary>
	/// Numbering restarts at 100000 and runs to 100004, then jumps to 100011 through 100014.
	/// </summary>
	WO_BOSS_000	= 100000,	//100000	// 魔王オーガ.
	BIGBOSS_100001,		//100001
	BIGBOSS_100002,		//100002
	BIGBOSS_100003,		//100003
	BIGBOSS_100004,		//100004
	BIGBOSS_100011	= 100011,	//100011
	BIGBOSS_100012,		//100012
	BIGBOSS_100013,		//100013
	BIGBOSS_100014,		//100014
};
public enum eMonsterBaseTypeGroup
{
	LikeMeet	= 0,
	LikeVegetable,
	LikeFruit,
	/// <summary>
	/// Max is 3.
	/// </summary>
	Max
}
public enum eLotID
{
	Normal	= 0,		// 通常ハート.
	NormalCombo = 200,	// 通常ハート（抽出はコンボ時に）.
	/// <summary>
	/// Values are explicit and not in declared order: Special is 1 although it is listed after
	/// NormalCombo (200).
	/// </summary>
	Special	= 1,		// 特技ポイント.
	Spl11Combo = 100,	// 特殊ハート緑.
	Spl32Combo = 101,	// 特殊ハート青.
	Intro	= 300,		// 戦闘開始時.
	Box		= 1000,		// BOX.
}
public enum eItemType
{
	Equip,
	Material,
	Other,
	Food,
}
public enum eItemRank
{
	D,
	C,
	B,
	A,
	/// <summary>
	/// Numeric order runs D=0 up to S=4.
	/// </summary>
	S,
}
public enum eCondOTFlag{
	Atk,		//!< 攻撃特技.
	SubAtk,		//!< 補助特技.
}
/// <summary>
/// 攻撃方向、防御方向を分けるため.
/// </summary>
public enum eDmgRegio
{
	Front, // 前.
	Left,
	Back,
	Right,
	/// <summary>
	/// Max is 4 and gives the element count for SStatusData.RegioDmgADJ.
	/// </summary>
	Max
};
public enum eMaterialID
{
	/// <summary>
	/// Each pair bounds one material family; if both ends are included, each holds 15 IDs (1015 -
	/// 1001 + 1), and the families are separated by steps of 1000.
	/// </summary>
	LeafMin = 1001,
	LeafMax = 1015,
	LeatherMin = 2001,
	LeatherMax = 2015,
	StoneMin = 3001,
	StoneMax = 3015,
};
public enum eBattleStateIconType
{
	StateChange = 0,	// 「混乱」「まひ」「暗闇」など.
	Dot,				// 「毒」「やけど」など.
	Counter,			// カウンター情報.
	Dodge,				// 回避情報.
	/// <summary>
	/// Max is 4.
	/// </summary>
	Max,
}
public enum eNumDispPos
{
	TopLeft,
	Center,
}
public enum eHitCheckType
{
	AllTime,	// 常にダメージを与える.
	RotRange	// 向いている方向が一定の角度に入っている場合にダメージを与える.
}
public enum eDmgDispStateType
{
	Miss, // ミス.
};
public enum eDmgDispFontType
{
	Normal,
	Critical,
	State_0,
	Recover,	// HP回復.
	Recoil,		// 反動ダメージ.
};
public enum eDmgDispFontType2
{
	/// <summary>
	/// None is -1, so Penetration starts at 0.
	/// </summary>
	None = -1,
	Penetration,
	PowerPenetration,
};
public enum eBattleEffect
{
	Hit	= 0,
	Fire,
	Fireball,
	Ground_00,
	Ground_01,
	Fireball_M,
	Fireball_L,
	Iceball_S,
	Iceball_M,
	Iceball_L,
	Thanderball_S,
	Thanderball_M,
	Thanderball_L,
	Poisonball_S,
	Poisonball_M,
	Poisonball_L,
	Darkball_S,
	Darkball_M,
	Darkball_L,
	Firebless_S,
	Firebless_M,
	Firebless_L,
	Icebless_S,
	Icebless_M,
	Icebless_L,
	Poisonbless_S,
	Poisonbless_M,
	Poisonbless_L,
	Darkbless_S,
	Darkbless_M,
	Darkbless_L,
	Tunohit,
	Tumehit,
	Kibahit,
	Firehit,
	Icehit,
	Thanderhit,
	Poisonhit,
	Darkhit,
	Tossinhit,
	Criticalhit,
	Aura_r,
	Aura_y,
	Aura_b,
	Shield,
	Kurayami,
	Syukuhuku,
	Sibire,
	Doku,
	Fuuin,
	Thander,
	Nekohit,
	Fireball_LL,
	Iceball_LL,
	Thanderball_LL,
	Poisonball_LL,
	Darkball_LL,
	Voice,
	Meteo,
	Meteohit,
	Hubuki,
	Firewave,
	Rain,
	Poisonrain,
	Heal,
	Bloody,
	Bloodyhit,	// 対吸血攻撃連撃時のヒットエフェクト.
	ThunderMawari,
	/// <summary>
	/// Hit is 0 and there are 68 effects before it, so Max is 68.
	/// </summary>
	Max
}
public enum eBattleLogOwner
{
	Player = 0,
	Sub0,
	Sub1,
	Firend0,
	Friend1,
	Enemy,
	System,
	/// <summary>
	/// MonsterInfoMax is System - 1 = 5, the same as Enemy, and StateLogMax is System = 6; Sub01,
	/// Sub2 and Sub3 are other names for 1, 3 and 4.
	/// </summary>
	MonsterInfoMax = System-1,
	StateLogMax = System,
	Sub01 = Sub0,
	Sub2 = Firend0,
	Sub3 = Friend1,
};
public enum eBattleType
{
	NormalBattle = 0,  // 通常戦闘.
	TutorialBattle_01, // チュートリアル戦闘１.
	TutorialBattle_02, // チュートリアル戦闘２.
	/// <summary>
	/// MaxNum equals TutorialBattle_02 (2), the last value rather than a count.
	/// </summary>
	MaxNum = TutorialBattle_02
}
public enum eBattleLogType
{
	Start,
	PlayerWin,			// 勝利した	「ボン太は　かった」
	Attack,				// 攻撃した　「○○が×××のダメージ」
	Heal,				// 回復した　「HPが×××回復」
	DotDmg,				// かなしばり「○○は動けなくなった」、まひ「○○は動けなくなった」、毒「〇〇はxx×のダメージを受けた」
	Regenerate,			// 再生		「○○は×××のHPを回復」
	PassiveCounter,		// カウンター
	PlayerDead,			// 死亡		「ボン太はたおれた」
	PlayerContinue,		// 生き返った。	「ボン太が×××のHPを回復した」
	PlayerLose,			// 負け「戦闘に負けた」,
	End,				// 戦闘終了時.
}
public enum eMapMotif
{
	GrassField,
	Beach,
	SnowMountain,
	Desert,
	Volcano,
	Castle,
	/// <summary>
	/// Num is 6.
	/// </summary>
	Num
}
/// <summary>
/// キャラ音声.
/// </summary>
public enum eBattleVoice
{
	// ボン太.
	WV_Attack	= 0,	//!< 攻撃.
	/// <summary>
	/// Each character has four voices in the same order, so a value is character index × 4 + kind,
	/// with characters ordered WV, WO, HR, BD, BF, DR as in eMonsterBaseType; for example DR_Last
	/// is 5 × 4 + 2 = 22.
	/// </summary>
	WV_Damage,			//!< ダメージ.
	WV_Last,			//!< ラストスパート.
	WV_Paralysis,		//!< 麻痺.
	// ルージュ.
	WO_Attack,	//!< 攻撃.
	WO_Damage,	//!< ダメージ.
	WO_Last,	//!< ラストスパート.
	WO_Paralysis,	//!< 麻痺.
	// クリス.
	HR_Attack,	//!< 攻撃.
	HR_Damage,	//!< ダメージ.
	HR_Last,	//!< ラストスパート.
	HR_Paralysis,	//!< 麻痺.
	// ダイナ.
	BD_Attack,	//!< 攻撃.
	BD_Damage,	//!< ダメージ.
	BD_Last,	//!< ラストスパート.
	BD_Paralysis,	//!< 麻痺.
	// ガードロイド.
	BF_Attack,	//!< 攻撃.
	BF_Damage,	//!< ダメージ.
	BF_Last,	//!< ラストスパート.
	BF_Paralysis,	//!< 麻痺.
	// ドラ子.
	DR_Attack,	//!< 攻撃.
	DR_Damage,	//!< ダメージ.
	DR_Last,	//!< ラストスパート.
	DR_Paralysis,	//!< 麻痺.
}
/// <summary>
/// バディキャラアニメーション状態.
/// </summary>
enum eBuddyCharaAnim
{
	Wait,			// 待機.
	AdventureWait,	// 冒険時アイドル.
	BuddyWait_0,	// バディアイドル0.
	BuddyWait_1,	// バディアイドル1.
	BadWait,		// バッドアイドル.
	Run,			// 逃げる.
	LeftTurn,		// 左旋回.
	RightTurn,		// 右旋回.
	Walk,			// 歩く.
	Atk_0,			// 攻撃０.
	Atk_1,			// 攻撃１.
	Atk_2,			// 攻撃２.
	Dmg,			// ダメージ.
	Dead,			// 死亡.
	Break,			// 崩れ.
	Appear,			// 出現.
	Avoid,			// カウンターなしの回避.
	DeadGnd,		// 地面に倒れた状態.
	Dig,			// 地面を掘り起こす.
	/// <summary>
	/// Max is 19.
	/// </summary>
	Max,			// 最大数.
};
public enum eCommonSE
{
	Close,			// 閉じる.
	CheckOff,		// チェックを入れない.
	CheckOn,		// チェックを入れる.
	Contract,		// 契約完了.
	DevStart,		// 開発_作り始める.
	DevStop,		// 開発_作るのをやめる.
	KeyClose,		// 情報チップを閉じる.
	KeyOpen,		// 情報チップを開く.
	MainOK,			// 大きい選択肢決定.
	MapStart,		// マップ画面開始.
	NoBackEtc,		// 戻る禁止時ノ禁止音.
	Selection,		// 選択効果音.
	Tab,			// Tab切り替え.
	UpperRightBack,	// 右上戻る.
	UpperRightHome,	// 右上ホーム.
	Yell,			// 怒られたやつ.
	YesGoEtc,		// 進める時ノ進行音.
	NumDown,		// 数値減少.
	NumUp,			// 数値増加.
	Equip,			// 装備.
	Max,
	/// <summary>
	/// None equals Max (20) instead of -1, so an array of length Max has no slot for it.
	/// </summary>
	None = Max,
};
internal enum eFgt
{
	P1 = 0,
	P2,
	Max,
	Pc = P1,
	/// <summary>
	/// Pc and Com are other names for P1 (0) and P2 (1); Max is 2.
	/// </summary>
	Com = P2,
}
internal enum eMoveButton
{
	Left_3 = 0,
	Left_2,
	Left_1,
	Left_0,
	/// <summary>
	/// Center is 4 and the layout is symmetric around it: Left_n is 3 - n and Right_n is 5 + n, so
	/// Right_3 is 8 and Max is 9.
	/// </summary>
	Center,
	Right_0,
	Right_1,
	Right_2,
	Right_3,
	Max,
}
public enum eMoveDir
{
	eMoveDir_Non = 0,
	eMoveDir_Left,
	eMoveDir_Right,
}
public enum ePassiveAdvSkillEffect
{
	None,								//0
	ItemGet_AddNum_Material,			//1
	ItemGet_AddNum_Food,				//2
	//空ける余地
	Trap_Avoid					= 12,	//12
	Trap_ReduceDmg				= 13,	//13
	//空ける余地
	Exp_Add						= 21,	//21
	BuddyExp_Add				= 22,	//22
	HPRecvRate_Add				= 23,	//23
	FusionExp_Set				= 24,	//24
	FusionMaxLvUp				= 25,	//25
}
public enum ePassiveAdvSkillOpt
{
	FusionExpRarityU			= 0,
	FusionExpRarityUC			= 1,
	FusionExpRarityR			= 2,
	FusionExpRaritySR			= 3,
	FusionExpRarityL			= 4,
}
public enum ePassiveBtlSkillEffect
{
	None = 0,						//0
	AtkUp,							//1
	GrdUp,							//2
	SpdUp,							//3
	CriUp,							//4
	HpUP,							//5
	AtkDown,						//6
	GrdDown,						//7
	SpdDown,						//8
	CriDown,						//9
	HpDown,							//10
	ResistParalyze,					//11
	ResistBlindness,				//12
	ResistHold,						//13
	ResistDmgOfTime,				//14
	ShieldDmgOfTime,				//15
	EventBattleDmgUP,				//16
	AtkDmgUpWV,						//17
	AtkDmgUpWO,						//18
	AtkDmgUpHR,						//19
	AtkDmgUpBD,						//20
	AtkDmgUpBF,						//21
	AtkDmgUpDR,						//22
	AtkDmgUpIndividual,				//23
	GrdDmgDownWV,					//24
	GrdDmgDownWO,					//25
	GrdDmgDownHR,					//26
	GrdDmgDownBD,					//27
	GrdDmgDownBF,					//28
	GrdDmgDownDR,					//29
	GrdDmgDownIndividual,			//30
	AtkPenetration,					//31
	CriticalDmgScaleUp,				//32
	AtkDmgScaleUp,					//33
	GrdDmgScaleDown,				//34
	AutoCounter,					//35
	Dodge,							//36
	AtkDmgUpGroup,					//37
	GrdDmgDowmGroup,				//38
	HitRateUp,						//39
	AntiEventBattleDmgUP,			//40
	CriticalGrd,					//41
	SupportAttackChange_SubAtk,		//42
	SupportAttackChange_SplAtk,		//43
	FriendAttackChange_SubAtk,		//44
	FriendAttackChange_SplAtk,		//45
	ActiveStatusEffectTimeChange,	//46
	PassiveStatusEffectTimeChange,	//47
	AtkSkillDmgUP,					//48
	SubSkillDmgUP,					//49
	SplSkillDmgUP,					//50
	DmgOfTimeDmgAdd,				//51
	PenetrationIsDmgAdd,			//52
	TerrainBonus,					//53
	LevelDmgUp,						//54
	SupportAttackCDTChange,			//55
	SupportAttackDmgUp,				//56
	AtkDirectDmgUp,					//57
	GrdDirectDmgUp,					//58
	AtkCounterDmgUp,				//59
	GrdCounterDmgUp,				//60
	GrdCriticalDmgUp,				//61
	HealDmgUp,						//62
	SkillBreak,						//63
	AllUp,							//64
	AllDown,						//65
	BadStateDmgUpOwn,				//66
	BadStateDmgUpEnemy,				//67
	BadStateDmgDownOwn,				//68
	BadStateDmgDownEnemy,			//69
}
public enum ePassiveBtlSkillOpt
{
	/// <summary>
	/// Several names share a value, so ToString on such a value may return any one of the names
	/// that share it; the values act as option slot indices, not as distinct flags.
	/// </summary>
	ResistRate = 0,
	StateDirect = 0,
	StateRate = 1,
	DOTShieldRate = 0,
	BattleDmgUPRate = 0,
	BattleDmgUPRateIndividual = 1,
	BattleDmgUPRateGroup = 1,
	BattleDmgUPRateState = 1,
	AtkPenetrationSkillCategory = 0,
	GrdDmgScaleDownHitLimit = 1,
	ShieldRate = 0,
	ShieldDirect = 1,
	DodgeRate = 0,
	DodgeType = 1,
	AutoCounterDirectDmg = 0,
	AutoCounterRateDmg = 1,
	AutoCounterType = 2,
	AutoCounterDmgAtkRate = 3,
	SkillDmgUPTarget = 0,
	SkillDmgUPDirectUP = 1,
	SkillDmgUPRateUP = 2,
	StatusEffectTimeChangeType = 0,
	StatusEffectTimeChangeTarget = 1,
	StatusEffectTimeChangeRate = 2,
};


public delegate void CallbackAnimCharacterCreate(); // AnimCharacterバトル用動的生成完了コールバック.
public delegate void SkillEffectCalcFunc( SkillEffectCalcData Data );
