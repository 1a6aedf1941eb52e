using UnityEngine;

/// <summary>
/// カウントダウンタイマーのクラス
/// 汎用性出すためにここに作る
/// </summary>

public class CountDownTimer {
	
	public CountDownTimer() {
	}
	
	private long m_CountTime;
	private long m_CountStartTime;

	/// <summary>
	/// タイマーをセットする
	/// </summary>
	/// <param name="CountTime">カウント時間</param>
	public void SetTimer( long CountTime ){
		m_CountTime = CountTime;
		// Uses whole epoch seconds, so the start time is truncated to the second.
		m_CountStartTime = CommonFunc.UnixEpochTimeNow();
	}
	
	/// <summary>
	/// 時間を0になるまで引いてく
	/// </summary>
	public long GetRemainingTime(){
		// Remaining = start + length - now; it can jump if the device clock changes.
		long Result = m_CountStartTime + m_CountTime - CommonFunc.UnixEpochTimeNow();
		//強制的に0までにする
		if( 0 > Result ){
			return( 0 );
		}
		return( Result );
	}
	
	/// <summary>
	/// タイマーを秒数を時分秒に変換して表示する
	/// </summary>
	public string GetRemainingTime_HHMMSS() {
		long T = GetRemainingTime();
		// The hour field is not wrapped; 3725 seconds give "01:02:05".
		return( ( T / ( 60 * 60 ) ).ToString("D2" ) + ":" + ( ( T % ( 60 * 60 ) ) / 60 ).ToString("D2" ) + ":" + ( T % 60 ).ToString("D2" ) );
	}

	/// <summary>
	/// タイマーを秒数を時分秒に変換して表示する(時間なし)
	/// 60分以上かかるとき用に作成
	/// </summary>
	public string GetRemainingTime_MMSS() {
		long T = GetRemainingTime();
		// Minutes are not wrapped at 60; 3725 seconds give "62:05".
		return( ( T / 60 ).ToString("D2" )  + ":" + ( T % 60 ).ToString("D2" ) );
	}

// end Of Class
}
