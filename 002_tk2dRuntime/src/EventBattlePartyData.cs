/*
 * Holds a parsed event-party response: several member lists, the selected index, stats, cost and
 * state icons. Its helpers turn member IDs into owned monster records and add up their home cost.
 * Negative member IDs count as empty slots and are skipped.
 */
using UnityEngine;

// パーティのステート
public class EventBattleStateData
{
	public int	HP;
	public int	Attack;
	public int	Guard;
	public int	Critical;
	public int	Speed;

	public int	BaddyPower;		// モンスターハウスに入ってくる補正値
};

public class EventBattlePartyData
{
	public int ErrorCode;
	public string[] PosName;
	public int[] StateIcon;

	public MemberData[] PartyList;
	public int SelectPartyID;

	public EventBattleStateData State;
	public int Cost;

	public const int ThreePartyVer = 34;

	public enum Formation
	{
		/// <summary>
		/// Numbered from Main = 0 through State7 = 9, which puts Max at 10.
		/// </summary>
		Main = 0,
		Sub1,
		Sub2,
		// フレンドヘルプステート
		State1,
		State2,
		State3,
		State4,	// ver 5.4
		State5,	// ver 5.4
		State6,	// ver 5.4
		State7,	// ver 5.4
		// ここまで
		Max,
	};

	public int[] Party	// 選択されているパーティ
	{
		get
		{
			int id = 0;
			// Falls back to list 0 when SelectPartyID is out of range; for example, 5 with three
			// lists gives list 0. PartyList must hold at least one entry.
			if( 0 <= SelectPartyID && SelectPartyID < PartyList.Length )
			{
				id = SelectPartyID;
			}
			return PartyList[ id ].Member;
		}
	}

	public int[] GetParty(int partyID)
	{
		if (0 <= partyID && partyID < PartyList.Length)
			return PartyList[partyID].Member;

		// An out-of-range ID yields an empty array, so GetPartyMonsterInfo then returns an empty
		// array and GetPartyCost returns 0.
		return new int[0];
	}

	public MonsterInfo[] partyMonstrInfo
	{
		get
		{
			System.Collections.ArrayList al = new System.Collections.ArrayList();

			foreach( int monsterID in Party )
			{
				if( 0 <= monsterID )
				{
					al.Add( UserStatus.gameInfo.GetOwnMonsterInfoByID( monsterID ) );
				}
			}

			return (MonsterInfo[])al.ToArray( typeof( MonsterInfo ) );
		}
	}

	public MonsterInfo[] GetPartyMonsterInfo(int partyID)
	{
		System.Collections.ArrayList al = new System.Collections.ArrayList();

		foreach (int monsterID in GetParty(partyID))
		{
			if (0 <= monsterID)
			{
				al.Add(UserStatus.gameInfo.GetOwnMonsterInfoByID(monsterID));
			}
		}

		return (MonsterInfo[])al.ToArray(typeof(MonsterInfo));
	}

	public int GetPartyCost(int partyID)
	{
		MonsterInfo[] monsterInfo = GetPartyMonsterInfo(partyID);
		int cost = 0;
		foreach (MonsterInfo monster in monsterInfo)
		{
			// Lookups that came back null add nothing to the cost.
			if (monster != null)
				cost += monster.home_cost;
		}
		return cost;
	}

	public class MemberData
	{
		public int[] Member;
	}
	
	// フレンド援護が有効化されているか
	public bool canUseAssistMonster
	{
		get{
			// A null array, or one whose values are all negative, gives false; the first value of
			// 0 or above gives true.
			if( StateIcon == null )
			{
				return false;
			}

			for( int i = 0; i < StateIcon.Length; ++i )
			{
				if( 0 <= StateIcon[i] )
				{
					return true;
				}
			}
			
			return false;
		}
	}
};
