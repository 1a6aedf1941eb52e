/*
 * Counts down to the next automatic HP recovery, checking the clock about once per second in
 * Update. Init takes the rate, interval and first delay from a RecvTimer. When the deadline
 * passes, Update works out how many intervals have elapsed and RecvHP heals the main and sub
 * monsters and stores their HP total for the user. SetTimer then restarts the countdown with the
 * leftover time. GetDispTime returns the mm:ss text that Update last built.
 */
using UnityEngine;

/// <summary>
/// HP回復自動ユーザステータスタイマーObj
/// </summary>
public class RecvTimerObject : MonoBehaviour
{
	/// <summary>
	/// タイマーチェック間隔（秒）
	/// </summary>
	private const float CHECK_TURN_SEC = 1f;

	/// <summary>
	/// タイマー秒数
	/// </summary>
	private long m_CountTime = 0;

	/// <summary>
	/// タイマー開始現在時間
	/// </summary>
	private long m_CountStartTime = 0;

	/// <summary>
	/// HP回復間隔時間（秒数総栓）
	/// </summary>
	private long m_IntervalTime = 0;

	/// <summary>
	/// チェック念の為のフロートカウント
	/// </summary>
	private float m_CheckCntFlt = 0f;

	/// <summary>
	/// HP回復率
	/// </summary>
	private float m_RecvRate = 0f;

	/// <summary>
	///  操作表示期間中のHP回復上限回数
	/// </summary>
	private int m_RecvTimesMax = 0;

	/// <summary>
	/// タイマ秒数文字
	/// </summary>
	private string m_DispTimeStr = "00:00";

	public bool Init( RecvTimer info )
	{
		if ( info == null )
		{
			return false;
		}

		m_RecvRate = info.Percent * 0.01f;
		m_IntervalTime = info.IntervalSec;
		// Integer division: Percent 30 gives 100 / 30 = 3, times 2 = 6 recoveries at most per
		// catch-up.
		m_RecvTimesMax = 100 / info.Percent * 2;	//最大ＭＡＸ２倍まで回復
		SetTimer( info.RemainSec );
		return true;
	}

	public void Update()
	{
		// 一定間隔でタイマーチェック
		if ( m_CheckCntFlt > 0f )
		{
			m_CheckCntFlt -= Time.deltaTime;
			return;
		}

		m_CheckCntFlt = CHECK_TURN_SEC;

		// タイマー文字作る
		long countTime = CommonFunc.UnixEpochTimeNow();
		// Negative while the countdown runs, its magnitude being the seconds left; zero or more
		// once due, counting the seconds past the deadline.
		long remainTime = countTime - (m_CountStartTime + m_CountTime);

		// 時間チェック
		if ( remainTime <= 0 )
		{
			long remain = -remainTime;
			m_DispTimeStr = ( remain / 60 ).ToString( "D2" ) + ":" + ( remain % 60 ).ToString( "D2" );
		}

		if ( remainTime < 0 )
		{
			// まだ回復してない
			return;
		}

		// 経過していればＨＰ回復
		int passedTimes = 1;
		// Example with interval 300 and 650 seconds overdue: loop 2, so passedTimes is 3 (the due
		// tick plus two whole intervals) and the next countdown is 300 - (650 - 600) = 250. Above
		// the cap, passedTimes becomes m_RecvTimesMax itself.
		long loop = remainTime / m_IntervalTime;

		if ( loop > m_RecvTimesMax )
		{
			passedTimes = m_RecvTimesMax;
		}
		else
		{
			passedTimes += (int)loop;
		}

		// HP回復データ送信
		RecvHP( passedTimes );

		// タイマー再セット
		long nextCountTime = m_IntervalTime - (remainTime - (m_IntervalTime * loop));

		// 次の回復までの時間。ちょうど回復した場合は回復間隔時間分
		if ( nextCountTime == 0 )
		{
			nextCountTime = m_IntervalTime;
		}

		SetTimer( nextCountTime );
	}

	/// <summary>
	/// タイマーセット
	/// </summary>
	private void SetTimer( long countTime )
	{
		m_CountTime = countTime;
		m_CountStartTime = CommonFunc.UnixEpochTimeNow();
	}

	/// <summary>
	/// HP回復処理
	/// </summary>
	private void RecvHP( int passedTimes )
	{
		// ユーザステータスを更新
		// OWNモンIDをとり、データ取得
		int[] mon_list = new int[]
		{
			QuestMonsterOwnID.Data.Main,
			QuestMonsterOwnID.Data.Sub_A,
			QuestMonsterOwnID.Data.Sub_B,
		};

		int now_hp = 0;
		int max_hp = 0;
		int recv_hp = 0;

		for ( int i = 0; i < mon_list.Length; i++ )
		{
			// いない
			if ( mon_list[i] < 0 )
			{
				continue;
			}

			// ＨＰデータ入力
			MonsterInfo moninfo = UserStatus.gameInfo.GetOwnMonsterInfoByID( mon_list[i] );
			now_hp = moninfo.state_now.HP;
			max_hp = moninfo.state_max.HP;

			// 全快でなければＨＰ回復
			if ( now_hp < max_hp )
			{
				UserStatus.BeginEdit();
				// Heal per tick is floored before multiplying: max 120 at rate 0.3 gives 36, so
				// three ticks add 108, then the result is clamped to max.
				now_hp += Mathf.FloorToInt( max_hp * m_RecvRate ) * passedTimes;
				if ( max_hp < now_hp )
				{
					now_hp = max_hp;
				}
				UserStatus.gameInfo.SetHP( mon_list[i], now_hp );
				UserStatus.EndEdit();
			}

			// 回復後のＨＰを足し込み
			recv_hp += now_hp;
		}

		/////// ユーザのＨＰデータ
		UserStatus.BeginEdit();
		UserStatus.gameInfo.SetHPNow( recv_hp );
		UserStatus.EndEdit();
	}

	/// <summary>
	/// 表示時間取得
	/// </summary>
	public string GetDispTime()
	{
		return m_DispTimeStr;
	}
}
