/*
 * Tracks tutorial progress as one static sequence number and moves it forward through per-point
 * transition tables. Each ExecutePoint value indexes one table of (src, dst) pairs.
 * IncreaseSequenceNo moves to dst only when the current number equals a src in that table, then
 * notifies the registered listeners with the new number. Stage numbers go up in hundreds, with
 * sub-steps in the last two digits. SetSequenceNo jumps directly and does not notify anyone.
 */
using UnityEngine;

public class IntroSequence
{
	/// <summary>
	/// Enum order must match the row order of s_NextStepTbl. Max sets that array's length and is
	/// not itself a valid point.
	/// </summary>
	public enum ExecutePoint {
		HomeMenuInit = 0,
		Tutorial,
		TutorialDetail,
		Party,
		PresentBox,
		PresentBoxRecieve,
		Tansaku,
		PresentBoxToHome,
		Equip,
		Max
	}

	/// <summary>
	/// One transition: when the sequence equals src, it becomes dst.
	/// </summary>
	private class NextStepData{
		public int src;
		public int dst;

		public NextStepData(int _src, int _dst) {
			src = _src;
			dst = _dst;
		}
	}

	/// <summary>
	/// Receives the sequence number just entered.
	/// </summary>
	public delegate void StateChangeListener(int seq_no);
	
	public const int None				= 0;
	public const int MonsterSel			= 1000;
	//　ホーム初期化
	public const int Nursery_01			= 10000;
	public const int Nursery_01_01		= 10001;
	public const int PartySet_00 		= 10100;
	public const int PartySet_01 		= 10101;
	public const int PartySet_02 		= 10102;
	public const int PartySet_03 		= 10103;
	public const int PartySet_04 		= 10104;
	//　プレゼントBOXから受け取る.
	public const int Nursery_02_00		= 10200;
	public const int Nursery_02_01		= 10201;
	public const int Nursery_02_02		= 10202;
	public const int Nursery_02_03		= 10203;
	//　チュートリアル終了→自由行動へ＆報酬プレゼントBOX表示.
	public const int Nursery_03			= 10300;
	//　冒険に出かけるへすすむ
	public const int Adventure_01		= 10400;
	//　雑魚で混乱
	public const int Zako_01			= 10500;
	public const int Boss_01			= 10600;
	//　プレゼントBOXから受け取る.
	public const int Nursery_04_00		= 10700;
	public const int Nursery_04_01		= 10701;
	public const int Nursery_04_02		= 10702;
	public const int Nursery_04_03		= 10703;
	//　チュートリアル終了→自由行動へ＆報酬プレゼントBOX表示.
	public const int Nursery_05			= 10800;
	//　クラフトへ行く
	public const int Craft_01			= 10900;
	//　プレゼントBOXから受け取る.
	public const int Nursery_06_00		= 11000;
	public const int Nursery_06_01		= 11001;
	public const int Nursery_06_02		= 11002;
	public const int Nursery_06_03		= 11003;
	//　チュートリアル終了→自由行動へ＆報酬プレゼントBOX表示.
	public const int Nursery_07			= 11100;
	//　冒険に出かける
	public const int Adventure_02		= 11200;
	public const int Adventure_02_01	= 11201;
	public const int Adventure_02_02	= 11202;
	//　召喚チュートリアル
	public const int Boss_02			= 11300;
	//　プレゼントBOXから受け取る.
	public const int Nursery_08_00		= 11400;
	public const int Nursery_08_01		= 11401;
	public const int Nursery_08_02		= 11402;
	public const int Nursery_08_03		= 11403;
	//　チュートリアル終了→自由行動へ＆報酬プレゼントBOX表示.
	public const int Nursery_09			= 11500;
	//　クラフトチュートリアル
	public const int Craft_02			= 11600;
	public const int Nursery_10_00		= 11700;
	public const int Nursery_10_01		= 11701;
	public const int Nursery_10_02		= 11702;
	public const int Nursery_10_03		= 11703;
	//　チュートリアル終了→自由行動へ＆報酬プレゼントBOX表示.
	public const int Nursery_11			= 11800;
	public const int Equip_01			= 11900;
	public const int Equip_01_Done		= 11901;
	public const int Nursery_12_00		= 12000;
	public const int Nursery_12_01		= 12001;
	public const int Nursery_12_02		= 12002;
	public const int Nursery_12_03		= 12003;
	public const int Nursery_13			= 12100;
	//　召喚チュートリアル
	public const int Summon_01			= 12200;
	public const int Nursery_14_00		= 12300;
	public const int Nursery_14_01		= 12301;
	public const int Nursery_14_02		= 12302;
	public const int Nursery_14_03		= 12303;
	public const int Nursery_15			= 12400;
	
	/// <summary>
	/// CheckFinish tests for this value. No table has it as a dst, so only SetSequenceNo can reach
	/// it.
	/// </summary>
	public const int AllEnd = 20000;
	
	public const int TutorialQuestID_Adv01 = 10001;
	public const int TutorialQuestID_Adv02 = 10002;
	
	public static int GetTutorialQuestID()
	{
		// Only the two exact adventure stages map to quest IDs. Sub-steps such as Adventure_02_01
		// give -1.
		if ( s_No == Adventure_01 ) return TutorialQuestID_Adv01;
		if ( s_No == Adventure_02 ) return TutorialQuestID_Adv02;
		
		return -1;
	}
	
	/// <summary>
	/// Process-wide state shared by every caller. It starts at 0, the same value as None.
	/// </summary>
	private static int s_No = 0;
	
	public static void Initialize()
	{
		s_No = 0;
	}
	
	// 現在のシーケンス番号を取得.
	public static int GetSequenceNo()
	{
		return s_No;
	}
	
	// チュートリアルが終了したかどうか取得.
	public static bool CheckFinish()
	{
		return ( s_No == AllEnd );
	}
	
	public static void SetSequenceNo (int no)
	{
		// Sets the number directly, without listener calls and without checking any table.
		s_No = no;
	}

	private static StateChangeListener s_Listener = null;

	public static void AddChangeListener(StateChangeListener func) {
		// Standard multicast delegate combining: adding the same method twice makes it run twice,
		// and each removal takes one copy away.
		s_Listener += func;
	}

	public static void DecChangeListener(StateChangeListener func) {
		s_Listener -= func;
	}

	// 次ステップTBL ※コード側の接続として、一応残しています
	private static NextStepData[] s_NextStepTbl_HomeMenuInit = new NextStepData[3] 
	{
		new NextStepData( 0 /* Nursery_01 にすすみたい*/				,Nursery_01), 
		new NextStepData( MonsterSel/* Nursery_01 に遷移後を想定*/	,Nursery_01),
		new NextStepData( Nursery_01/* 次の命令を待つ */				,Nursery_01_01),
	};
	
	/// <summary>
	/// Steps taken at the Tutorial point. Within a table the first matching src wins, so each src
	/// should appear only once.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_Tutorial = new NextStepData[15] 
	{
		new NextStepData(Nursery_01		,Nursery_01_01),
		new NextStepData(Nursery_02_00	,Nursery_02_01),
		new NextStepData(Nursery_02_03	,Nursery_03),
		new NextStepData(Nursery_03		,Adventure_01),

		new NextStepData(Nursery_04_00	,Nursery_04_01),
		new NextStepData(Nursery_04_03	,Nursery_05),

		new NextStepData(Nursery_06_00	,Nursery_06_01),
		new NextStepData(Nursery_06_03	,Nursery_07),

		new NextStepData(Nursery_08_00	,Nursery_08_01),
		new NextStepData(Nursery_08_03	,Nursery_09),
		
		new NextStepData(Nursery_10_00	,Nursery_10_01),
		new NextStepData(Nursery_10_03	,Nursery_11),
		
		new NextStepData(Nursery_12_00	,Nursery_12_01),
		new NextStepData(Nursery_12_03	,Nursery_13),
		
		new NextStepData(Nursery_14_00	,Nursery_14_01),
	};
	
	/// <summary>
	/// Moves each end-of-stage state on to its next activity, for example Nursery_05 to Craft_01.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_TutorialDetail = new NextStepData[7] 
	{
		new NextStepData(Nursery_01_01	,PartySet_00),
		new NextStepData(Nursery_03		,Adventure_01),
		new NextStepData(Nursery_05		,Craft_01),
		new NextStepData(Nursery_07		,Adventure_02),
		new NextStepData(Nursery_09		,Craft_02),
		new NextStepData(Nursery_11		,Equip_01),
		new NextStepData(Nursery_13		,Summon_01),
	};

	/// <summary>
	/// Party setup chain; PartySet_03 hands off to the first present-box stage.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_Party = new NextStepData[4] 
	{
		new NextStepData(PartySet_00,PartySet_01),
		new NextStepData(PartySet_01,PartySet_02),
		new NextStepData(PartySet_02,PartySet_03),
		new NextStepData(PartySet_03,Nursery_02_00),
	};

	/// <summary>
	/// The PresentBox point moves each stage from sub-step 01 to 02.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_PresentBox = new NextStepData[7] 
	{
		new NextStepData(Nursery_02_01,Nursery_02_02),
		new NextStepData(Nursery_04_01,Nursery_04_02),
		new NextStepData(Nursery_06_01,Nursery_06_02),
		new NextStepData(Nursery_08_01,Nursery_08_02),
		new NextStepData(Nursery_10_01,Nursery_10_02),
		new NextStepData(Nursery_12_01,Nursery_12_02),
		new NextStepData(Nursery_14_01,Nursery_14_02),
	};

	/// <summary>
	/// The PresentBoxRecieve point moves sub-step 02 to 03.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_PresentBoxRecieve = new NextStepData[7]  
	{
		new NextStepData(Nursery_02_02,Nursery_02_03),
		new NextStepData(Nursery_04_02,Nursery_04_03),
		new NextStepData(Nursery_06_02,Nursery_06_03),
		new NextStepData(Nursery_08_02,Nursery_08_03),
		new NextStepData(Nursery_10_02,Nursery_10_03),
		new NextStepData(Nursery_12_02,Nursery_12_03),
		new NextStepData(Nursery_14_02,Nursery_14_03),
	};

	/// <summary>
	/// Adventure chains: the first ends at Boss_01, and the second passes through two sub-steps
	/// before Boss_02.
	/// </summary>
	private static NextStepData[] s_NextStepTbl_Tansaku = new NextStepData[5] 
	{
		new NextStepData(Adventure_01,Zako_01),
		new NextStepData(Zako_01,Boss_01),
		
		new NextStepData(Adventure_02,Adventure_02_01),
		new NextStepData(Adventure_02_01,Adventure_02_02),
		new NextStepData(Adventure_02_02,Boss_02),
	};
	
	private static NextStepData[] s_NextStepTbl_PresentBoxToHome = new NextStepData[1] 
	{
		new NextStepData(Nursery_14_03,Nursery_15),
	};
	
	private static NextStepData[] s_NextStepTbl_Equip = new NextStepData[1] 
	{
		new NextStepData(Equip_01		,Equip_01_Done),
	};
	
	/// <summary>
	/// Row i serves ExecutePoint i, and nine rows fill the Max-sized array.
	/// </summary>
	private static NextStepData[][] s_NextStepTbl = new NextStepData[(int)ExecutePoint.Max][] 
	{
		s_NextStepTbl_HomeMenuInit,
		s_NextStepTbl_Tutorial,
		s_NextStepTbl_TutorialDetail,
		s_NextStepTbl_Party,
		s_NextStepTbl_PresentBox,
		s_NextStepTbl_PresentBoxRecieve,
		s_NextStepTbl_Tansaku,
		s_NextStepTbl_PresentBoxToHome,
		s_NextStepTbl_Equip,
	};
	
	// 次の判定ポイントに進める
	public static void IncreaseSequenceNo(ExecutePoint point)
	{
		// The point must be below Max, or the index falls outside the array.
		NextStepData[] tbl = s_NextStepTbl[(int)point];
		
		if(tbl == null) {
			return;
		}

		int seq_no = GetSequenceNo();

		// シーケンスTBLから次を検索
		for (int i=0; i<tbl.Length; i++) 
		{
			// For example, at PartySet_02 with point Party, the number becomes PartySet_03 and
			// listeners get 10103. With no matching src, nothing changes and no one is notified.
			if (seq_no == tbl[i].src)
			{
				Util.Log("src:" + tbl[i].src + "   dst:" + tbl[i].dst);
				SetSequenceNo(tbl[i].dst);
				// The null check covers the case with no listeners registered.
				if (s_Listener != null) {
					s_Listener(tbl[i].dst);
				}
				break;
			}
		}
	}
}
