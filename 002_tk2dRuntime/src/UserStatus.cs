/*
 * Keeps the player's client-side state in static singletons: GameInfo holds points, gold, owned
 * monsters and party status, SystemInfo holds account identity, and SocialInfo holds friend IDs.
 * Most setters only take effect between UserStatus.BeginEdit and EndEdit. If the monster table was
 * replaced or re-flagged during that window, EndEdit runs ResidentManager.Setup once. The monster
 * data classes provide copy constructors, and GetOwnMonsterInfo returns deep copies, while the
 * MonsterTbl property exposes the stored array itself. UserItemList_Limit separately downloads a
 * flat list of item IDs and counts.
 */
using UnityEngine;

#region 	UserStatus

public class UserOwnMonsterEquip
{
	/// <summary>
	/// -1 in a slot means nothing is equipped there.
	/// </summary>
	public UserOwnMonsterEquip()
	{
		OwnID	= -1;
		Head	= -1;	// 初期状態で何も装備していない
		Hand	= -1;
		Leg		= -1;
		Shoulder= -1;
		Body	= -1;
		Opt1	= -1;
		Opt2	= -1;
	}
	/// <summary>
	/// With a null source, every field keeps the int default of 0.
	/// </summary>
	public UserOwnMonsterEquip( UserOwnMonsterEquip m )
	{
		if( m == null )
		{
			return;
		}
		OwnID	= m.OwnID;
		Head	= m.Head;
		Hand	= m.Hand;
		Leg		= m.Leg;
		Shoulder= m.Shoulder;
		Body	= m.Body;
		Opt1	= m.Opt1;
		Opt2	= m.Opt2;
	}
	public int OwnID;
	public int Head;
	public int Hand;
	public int Leg;
	public int Shoulder;
	public int Body;
	public int Opt1;
	public int Opt2;

	/// <summary>
	/// Returns the seven slots in fixed order (Head, Hand, Leg, Shoulder, Body, Opt1, Opt2); OwnID
	/// is not included.
	/// </summary>
	public int[] GetArray()
	{
		int[] array = 
		{
			Head, Hand, Leg, Shoulder, Body, Opt1, Opt2,
		};
		return array;
	}
}

public class UserOwnMonsterSkill
{
	public UserOwnMonsterSkill()
	{
	}
	public UserOwnMonsterSkill( UserOwnMonsterSkill m )
	{
		if( m == null )
		{
			return;
		}
		OwnID	= m.OwnID;
		Normal	= m.Normal;
		Subserve= m.Subserve;
		Special	= m.Special;
	}
	public int OwnID;
	public int Normal;
	public int Subserve;
	public int Special;


	/// <summary>
	/// A slot counts as active when its value is 0 or more; a negative value means empty.
	/// </summary>
	public bool isActiveNormal{ get{ return ( 0<=Normal); } }
	public bool isActiveSubserve{ get{ return ( 0<=Subserve); } }
	public bool isActiveSpecial{ get{ return ( 0<=Special); } }


	public int[] GetArray()
	{
		int[] array = 
		{
			Normal, Subserve, Special,
		};
		return array;
	}

	/// <summary>
	/// Counts the active slots. For example, Normal 5, Subserve -1 and Special 0 give 2. A freshly
	/// constructed instance has all three at 0 and reports 3.
	/// </summary>
	public int num
	{
		get 
		{
			int number = 0;
			if( 0 <= Normal )
			{
				number ++;
			}
			if( 0 <= Subserve )
			{
				number ++;
			}
			if( 0 <= Special )
			{
				number ++;
			}
			return number;
		}
	}
}

public class UserOwnMonsterPassiveBTL
{
	public UserOwnMonsterPassiveBTL()
	{
	}
	public UserOwnMonsterPassiveBTL( UserOwnMonsterPassiveBTL m )
	{
		if( m == null )
		{
			return;
		}
		SkillID = m.SkillID;
		Level	= m.Level;
	}
	public int SkillID;
	public int Level;
}

public class UserOwnMonsterPassiveADV
{
	public UserOwnMonsterPassiveADV()
	{
	}
	public UserOwnMonsterPassiveADV( UserOwnMonsterPassiveADV m )
	{
		if( m == null )
		{
			return;
		}
		SkillID = m.SkillID;
		Level	= m.Level;
	}

	public int SkillID;
	public int Level;
}

// パーティーでのステータス
public class UserOwnMonsterState
{
	public UserOwnMonsterState()
	{
	}
	public UserOwnMonsterState( UserOwnMonsterState m )
	{
		if( m == null )
		{
			return;
		}
		OwnID		= m.OwnID;
		HP			= m.HP;
		Attack		= m.Attack;
		Guard		= m.Guard;
		Critical	= m.Critical;
		Speed		= m.Speed;
		Power		= m.Power;
	}
	public int OwnID;
	public int HP;
	public int Attack;
	public int Guard;
	public int Critical;
	public int Speed;
	public int Power;
}

// 所持しているモンスターのステータス
public class MonsterInfo
{
	/// <summary>
	/// Identity fields start at -1 and the counters at 0; equip, skill, the passives and the three
	/// states stay null.
	/// </summary>
	public MonsterInfo()
	{
		id				= -1;
		type			= -1;
		level			= -1;
		exp				= -1;
		op_name_head	= -1;
		op_name_tail	= -1;
		user_id			= -1;
		friend_supporter= 0;
		ev_battle_party	= 0;
		FusionCount		= 0;
		FusionPoint		= 0;
		MaxLV			= 0;
		AddMaxLV		= 0;
		BaseMaxLV		= 0;
		FusionMaxLV		= 0;
	}
	/// <summary>
	/// The source must not be null. Each sub-object is copied through its own copy constructor, so
	/// a null equip, skill or state in the source becomes a new default-valued object, while null
	/// passive arrays stay null.
	/// </summary>
	public MonsterInfo( MonsterInfo m)
	{
		id				= m.id;
		type			= m.type;
		level			= m.level;
		exp				= m.exp;
		home_cost		= m.home_cost;
		home_flag		= m.home_flag;
		is_lock			= m.is_lock;
		op_name_head	= m.op_name_head;
		op_name_tail	= m.op_name_tail;
		user_id			= m.user_id;
		friend_supporter= m.friend_supporter;
		ev_battle_party	= m.ev_battle_party;

		equip			= new UserOwnMonsterEquip( m.equip );
		skill			= new UserOwnMonsterSkill( m.skill );
		state_base		= new UserOwnMonsterState( m.state_base );
		state_now		= new UserOwnMonsterState( m.state_now );
		state_max		= new UserOwnMonsterState( m.state_max );
		
		if( m.passive_btl != null )
		{
			passive_btl		= new UserOwnMonsterPassiveBTL[m.passive_btl.Length];
			for( int i=0; i<m.passive_btl.Length; i++ )
			{
				// A null element in the source array becomes an entry with SkillID and Level at 0.
				passive_btl[i]		= new UserOwnMonsterPassiveBTL(m.passive_btl[i]);
			}
		}
		else
		{
			passive_btl = null;
		}
		if( m.passive_adv != null )
		{
			passive_adv		= new UserOwnMonsterPassiveADV[m.passive_adv.Length];
			for( int i=0; i<m.passive_adv.Length; i++ )
			{
				passive_adv[i]		= new UserOwnMonsterPassiveADV(m.passive_adv[i]);
			}
		}
		else
		{
			passive_adv = null;
		}

		FusionCount		= m.FusionCount;
		FusionPoint		= m.FusionPoint;
		MaxLV			= m.MaxLV;
		AddMaxLV		= m.AddMaxLV;
		BaseMaxLV		= m.BaseMaxLV;
		FusionMaxLV		= m.FusionMaxLV;
	}

	public int				id;
	public int				type;
	public int				level;
	public int				exp;
	public int				home_cost;
	public int				home_flag;
	public int				is_lock;
	public int				user_id;
	public int				op_name_head;
	public int				op_name_tail;
	public int				friend_supporter;
	public int				ev_battle_party;
	
	public UserOwnMonsterEquip		equip;
	public UserOwnMonsterSkill		skill;
	public UserOwnMonsterPassiveADV[]	passive_adv;
	public UserOwnMonsterPassiveBTL[]	passive_btl;
	public UserOwnMonsterState		state_base;
	public UserOwnMonsterState		state_now;
	public UserOwnMonsterState		state_max;

	public int			FusionCount;	// 合成回数
	public int			FusionPoint;	// 合成ポイント(合成で剥がれるポイント)
	public int			MaxLV;			// 現在のレベル上限値
	public int			AddMaxLV;		// 現在の追加レベル値
	public int			BaseMaxLV;		// 基本レベル上限値
	public int			FusionMaxLV;	// 合成による増加分レベル値

	public int own_id
	{
		get { return id; }
	}
	
	/// <summary>
	/// Counts how many of the two name parts are above 0, giving 0 to 2; both 0 and -1 count as
	/// absent.
	/// </summary>
	public int rarity_plus
	{
		get
		{
			int plus = 0;
			if( 0 < op_name_head ){ plus ++; }
			if( 0 < op_name_tail ){ plus ++; }
			return plus;
		}
	}

	// 経験値系

	public int disp_exp
	{
		get
		{
			// The table entry is only checked for existence; an unknown type shows the raw exp.
			MonsterData md = MonsterTbl.Instance.GetData( type );
			if( md == null )
			{
				return exp;
			}
			// At or past the level cap, the shown exp is fixed to the cap's threshold. For
			// example, MaxLV 50 with level 50 gives CalcNextLevelExp(type, 49).
			if( MaxLV <= level )
			{
				return TansakuUtil.CalcNextLevelExp(type, MaxLV-1);
			}
			return exp;
		}
	}

	public int disp_exp_next
	{
		get
		{
			MonsterData md = MonsterTbl.Instance.GetData( type );
			if( md == null )
			{
				return 0;
			}
			// At the cap this returns the same value as disp_exp, so current and next are equal.
			if( MaxLV <= level )
			{
				return TansakuUtil.CalcNextLevelExp(type, MaxLV-1);
			}
			return TansakuUtil.CalcNextLevelExp(type, level);
		}
	}

	public int disp_exp_base
	{
		get
		{
			MonsterData md = MonsterTbl.Instance.GetData( type );
			if( md == null )
			{
				return 0;
			}
			// Uses the threshold one level below disp_exp_next (MaxLV-2 or level-1), so for level
			// 10 the base is CalcNextLevelExp(type, 9) and the next is CalcNextLevelExp(type, 10).
			if( MaxLV <= level )
			{
				return TansakuUtil.CalcNextLevelExp(type, MaxLV-2);
			}
			return TansakuUtil.CalcNextLevelExp(type, level-1);
		}
	}

	// 合成テキスト部分作成
	public string GetOpNameFusion()
	{
		// Always returns an empty string, so GetMonsterName is just the table name built from type
		// and the two name parts.
		string fusion = string.Empty;

		return fusion;
	}
	public string GetMonsterName()
	{
		return MonsterTbl.Instance.GetMonsterName( type, op_name_head, op_name_tail ) + GetOpNameFusion();
	}
}

public class UserStatus : MonoBehaviour
{
	/// <summary>
	/// edit gates the setters below; edit_monster records that the monster table changed during the
	/// current edit window.
	/// </summary>
	static bool edit = false;
	static bool edit_monster = false;

	public class GameInfo
	{
		private int m_Gold;
		private int m_SummonPoint;
		private int m_HomeCapacity;
		private int m_ActPoint = 100;
		private int m_ActPointMax = 100;
		private int m_BattlePoint = 10;
		private int m_BattlePointMax = 10;
		private MonsterInfo[] m_MonsterTbl;
		/// <summary>
		/// Starts true, and its setter is not gated by edit.
		/// </summary>
		private bool m_MonsterChangeFlag = true;
		private QuestPartyStatus m_PartyStatus;



		public int ActPoint
		{
			get { return m_ActPoint;}
			// Writes made outside BeginEdit/EndEdit are silently dropped; this pattern repeats on
			// every gated setter.
			set {if(edit == true)	{ m_ActPoint = value; }	}
		}
		public int ActPointMax
		{
			get { return m_ActPointMax;}
			set {if(edit == true)	{ m_ActPointMax = value; }	}
		}
		
		public int BattlePoint
		{
			get { return m_BattlePoint;}
			set {if(edit == true)	{ m_BattlePoint = value; }	}
		}
		public int BattlePointMax
		{
			get { return m_BattlePointMax;}
			set {if(edit == true)	{ m_BattlePointMax = value; }	}
		}

		public int Gold
		{
			get { return m_Gold;}
			set {if(edit == true)	{ m_Gold = value; }	}
		}
		public int SummonPoint
		{
			get { return m_SummonPoint; }
			set { if( edit == true ){ m_SummonPoint = value; } }
		}
		public int HomeCapacity
		{
			get { return m_HomeCapacity; }
			set { if( edit == true ){ m_HomeCapacity = value; } }
		}
		public MonsterInfo[] MonsterTbl
		{
			get { return m_MonsterTbl;}
		}
		public bool MonsterChangeFlag
		{
			get { return m_MonsterChangeFlag; }
			set { m_MonsterChangeFlag = value; }
		}
		public QuestPartyStatus PartyStatus
		{
			get { return m_PartyStatus;}
			set {if(edit == true)	{ m_PartyStatus = value; }	}
		}
		public void SetMosterInfo( MonsterInfo[] array )
		{
			if( edit == true )
			{
				// Stores the caller's array reference, so later changes to that array show through
				// MonsterTbl.
				m_MonsterTbl = array;
				edit_monster = true;
			}
		}
		
		public int GetOwnMonsterNum()
		{
			if( m_MonsterTbl == null )
			{
				return 0;
			}
			return m_MonsterTbl.Length;
		}

		public int GetHomeMonsterNum()
		{
			int count = 0;
			
			for( int i=0; i<GetOwnMonsterNum(); i++ )
			{
				// Reads through the static UserStatus.gameInfo, copying each monster just to test
				// home_flag.
				MonsterInfo info = UserStatus.gameInfo.GetOwnMonsterInfo( i );
				if( info == null )
				{
					continue;
				}
				if( info.home_flag == 0 )
				{
					continue;
				}
				count ++;
			}

			return count;
		}

		/// <summary>
		/// Not gated by edit, but it sets edit_monster. Because BeginEdit clears that flag, call
		/// this inside an edit window for EndEdit to run ResidentManager.Setup.
		/// </summary>
		public void UpdateLocalOwnMonsterFlag( int FriendSupporterID )
		{
			for( int i=0; i<GetOwnMonsterNum(); i++ )
			{
				// 編成されているモンスターのフラグを立てる
				UserStatus.gameInfo.MonsterTbl[i].home_flag = 0;
				UserStatus.gameInfo.MonsterTbl[i].friend_supporter = 0;
				if
				(
					( UserStatus.gameInfo.MonsterTbl[i].id == QuestMonsterOwnID.Data.Main) ||
					( UserStatus.gameInfo.MonsterTbl[i].id == QuestMonsterOwnID.Data.Sub_A) ||
					( UserStatus.gameInfo.MonsterTbl[i].id == QuestMonsterOwnID.Data.Sub_B)
				)
				{
					UserStatus.gameInfo.MonsterTbl[i].home_flag = 1;
				}
				
				if( UserStatus.gameInfo.MonsterTbl[i].id == FriendSupporterID )
				{
					UserStatus.gameInfo.MonsterTbl[i].friend_supporter = 1;
				}
			}
			edit_monster = true;
		}

		public int GetFriendSupporterID( )
		{
			// Returns -1 only when no monsters are owned.
			if( 0 >= GetOwnMonsterNum() )
			{
				return -1;
			}

			for( int i=0; i<GetOwnMonsterNum(); i++ )
			{
				if ( UserStatus.gameInfo.MonsterTbl[i].friend_supporter != 0 )
				{
					return UserStatus.gameInfo.MonsterTbl[i].own_id;
				}
			}
			// With no monster flagged as supporter, falls back to the first owned monster.
			return UserStatus.gameInfo.MonsterTbl[0].own_id;
		}

		public MonsterInfo GetOwnMonsterInfo( int index )
		{
			// Past the end this returns null; otherwise it returns a deep copy, so edits to the
			// result do not reach the table.
			if( GetOwnMonsterNum() <= index )
			{
				return null;
			}
			return new MonsterInfo(m_MonsterTbl[index]);
		}

		public void SetHP( int own_id, int HP )
		{
			if( edit == true )
			{
				// Updates every entry with a matching ID rather than stopping at the first, and
				// expects state_now to be set.
				for (int i = 0; i < m_MonsterTbl.Length; i++)
				{
					if (m_MonsterTbl[i].own_id == own_id)
					{
						m_MonsterTbl[i].state_now.HP = HP;
					}
				}
			}
		}

		public MonsterInfo GetOwnMonsterInfoByID( int own_id)
		{
			for( int i=0; i<GetOwnMonsterNum(); i++ )
			{
				MonsterInfo info = GetOwnMonsterInfo(i);
				if( info == null )
				{
					continue;
				}
				// The match is a copy, so changes to it are not stored.
				if( info.id == own_id )
				{
					return info;
				}
			}
			
			return null;
		}
		
		
		//---------------------------
		// ステータス情報をセットする系
		//---------------------------

		public void SetMonsterLock( int own_id, bool isLock )
		{
			if( edit == true )
			{
				if( m_MonsterTbl != null )
				{
					for (int i = 0; i < m_MonsterTbl.Length; i++)
					{
						if (m_MonsterTbl[i].own_id == own_id)
						{
							// Stops at the first matching ID, storing 1 for locked and 0 for
							// unlocked.
							m_MonsterTbl[i].is_lock = ( isLock == true ) ? 1 : 0;
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// The party-status setters ignore edit and return false only when no party status has been
		/// set.
		/// </summary>
		public bool SetStatusNow( QuestUserStatus data )
		{
			if( m_PartyStatus == null )
			{
				return false;
			}
			m_PartyStatus.now = data;
			return true;
		}
		public bool SetStatusMax( QuestUserStatus data )
		{
			if( m_PartyStatus == null )
			{
				return false;
			}
			m_PartyStatus.max = data;
			return true;
		}
		public bool SetHPNow( int val )
		{
			if( m_PartyStatus == null )
			{
				return false;
			}
			// Also assumes PartyStatus.now is set.
			m_PartyStatus.now.HP = val;
			return true;
		}
		public bool SetBaddyPowerNow( int val )
		{
			if( m_PartyStatus == null )
			{
				return false;
			}
			m_PartyStatus.now.BaddyPower = val;
			return true;
		}
		public bool SetBaddyExp( int val, int valNext)
		{
			if (m_PartyStatus == null)
			{
				return false;
			}
			m_PartyStatus.buddy_exp			= val;
			m_PartyStatus.next_level_exp	= valNext;
			return true;
		}

	}

	public class SystemInfo
	{
		private UserProfile.Gender	m_Gender;
		/// <summary>
		/// -1 means not logged in; isLogin checks exactly this value.
		/// </summary>
		private int					m_UserID			= -1;
		private string				m_UserName			= string.Empty;
		private int					m_NewDayLoginBonus	= -1;
		private string				m_LoginKey			= string.Empty;
		private int					m_Grade				= -1;

		public int UserID
		{
			get { return m_UserID; }
			set { if( edit == true ){ m_UserID = value; } }
		}
		public string LoginKey
		{
			get { return m_LoginKey; }
			set { if( edit == true ){ m_LoginKey = value; } }
		}
		public int NewDayLoginBonus
		{
			get { return m_NewDayLoginBonus; }
			set { if( edit == true ){ m_NewDayLoginBonus = value; } }
		}
		public string UserName
		{
			get { return m_UserName; }
			set { if( edit == true ){ m_UserName = value; } }
		}
		public UserProfile.Gender Gender
		{
			get { return m_Gender; }
			set { if( edit == true ){ m_Gender = value; } }
		}
		public bool isMale
		{
			get{ return ( Gender == UserProfile.Gender.Male ); } 
		}
		public bool isLogin
		{
			get { return ( m_UserID != -1 ); }
		}

		public int Grade
		{
			get { return m_Grade; }
			set { if( edit == true ){ m_Grade = value; } }
		}

	}

	public class SocialInfo
	{
		private int[] m_FriendTbl = null;

		public void SetFriendIdTbl( int[] array )
		{
			if( edit == true )
			{
				m_FriendTbl = array;
			}
		}

		/// <summary>
		/// Builds a new array one slot longer and puts the ID last. For example, 3 friends become
		/// 4. Duplicates are not rejected, so call CheckAlreadyFriend first if needed.
		/// </summary>
		public void AddFriendId( int id )
		{
			if( edit == true )
			{
				int num		= GetFriendNum();
				int[] newTbl= new int[num + 1];
				for( int i=0; i<num; i++ )
				{
					newTbl[i] = m_FriendTbl[i];
				}
				newTbl[num] = id;
				m_FriendTbl = newTbl;
			}
		}

		public int GetFriendNum()
		{
			if( m_FriendTbl == null )
			{
				return 0;
			}
			return m_FriendTbl.Length;
		}
		public int GetFriendID( int index )
		{
			if( GetFriendNum() <= index )
			{
				// Returns -1 for an index at or past the end.
				return -1;
			}
			return m_FriendTbl[index];
		}
		public bool CheckAlreadyFriend( int user_id )
		{
			if( m_FriendTbl == null )
			{
				return false;
			}
			for( int i=0; i<m_FriendTbl.Length; i++ )
			{
				if( user_id == m_FriendTbl[i] )
				{
					return true;
				}
			}
			return false;
		}
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

	//-------------------
	// Static members
	//-------------------
	public static GameInfo gameInfo = new GameInfo();
	public static SystemInfo systemInfo = new SystemInfo();
	public static SocialInfo socialInfo = new SocialInfo();

	public static void BeginEdit()
	{
		edit = true;
		// Clears any earlier monster-change mark, so only changes inside this window trigger
		// Setup.
		edit_monster = false;
	}
	public static void EndEdit()
	{
		edit = false;
		// Setup runs at most once per window, and only if the monster table was replaced or
		// re-flagged.
		if( edit_monster==true )
		{
			ResidentManager.Setup();
			edit_monster = false;
		}
	}
}

#endregion

/// <summary>
/// Downloads a flat int list of item ID and count pairs, for example [101, 3, 205, 1], which holds
/// two items, and GetNum(205) returns 1.
/// </summary>
public class UserItemList_Limit : MonoBehaviour
{
	private AppWeb		m_AppWeb;
	private int[]		m_ItemList;
	private bool		m_NetworkProcess;

	public bool isExec
	{
		get{ return m_NetworkProcess; }
	}
	public int[] itemList
	{
		get { return m_ItemList; }
	}
	public int itemNum
	{
		get
		{
			if( m_ItemList == null )
			{
				return 0;
			}
			// An odd trailing element is not counted as an item.
			return (m_ItemList.Length / 2);
		}
	}

	public void StartDownload( string path )
	{
		m_AppWeb = gameObject.AddComponent<AppWeb>();
		if( m_AppWeb==null )
		{
			return;
		}
		
		WWWForm form = new WWWForm();
		// The request carries only the current UserID, and the path is placed under Game2/.
		form.AddField("UserID", UserStatus.systemInfo.UserID );
		
		m_AppWeb.SetWWWForm( form );
		m_AppWeb.CodePath = "Game2/" + path;
		m_AppWeb.ExecRequest( GetSuccess, GetError, true );
		// isExec stays true until GetSuccess or GetError clears it.
		m_NetworkProcess = true;
	}
	
	public int GetNum( int itemId )
	{
		if( m_ItemList == null )
		{
			return 0;
		}
		for( int i=0; i<m_ItemList.Length / 2; i++ )
		{
			int findex = i * 2;
			if( m_ItemList[findex] != itemId )
			{
				continue;
			}
			// Returns the count of the first pair whose ID matches; a missing ID gives 0.
			return( m_ItemList[findex + 1] );
		}
		return 0;
	}

	private void Awake()
	{
		m_AppWeb		= null;
		m_ItemList		= null;
		m_NetworkProcess= false;
	}


	//--------------------
	private void GetSuccess(string text)
	{
		Util.Log( text );
		Destroy( m_AppWeb );
		m_AppWeb = null;
		m_NetworkProcess = false;
		// The response body must be a JSON array of ints in ID and count pairs.
		m_ItemList = LitJson.JsonMapper.ToObject<int[]>(text);
	}
	
	private void GetError(int err_no)
	{
		// A failure leaves any earlier item list in place.
		Util.Log( err_no );
		Destroy( m_AppWeb );
		m_AppWeb = null;
		m_NetworkProcess = false;
	}
}
