/*
 * Holds one State per tutorial index, in a table of 128 entries that starts at None. SetStateText
 * parses a state string, one digit per index, and then marks the table loaded.
 */
using UnityEngine;
using LitJson;

public class TutorialAchieve : MonoBehaviour 
{
	public enum State {
		None,
		BonusExist,
		Finish,
	}
	
	// NGホーク
	public static int NUM_MAX = 128;
		
	// 初期化されたのか
	private bool m_IsLoaded;
	public bool isLoaded { get { return m_IsLoaded; } }

	// 通信処理中にエラーが起きた？
	private bool m_Error;
	public bool isError { get { return m_Error; } }

	private State[] m_StateTbl = new State[ NUM_MAX ];
	public State[] StateTbl { get { return m_StateTbl; } }

	///////////////////////////////////////////////////
	//
	// 公開メソッド
	//
	///////////////////////////////////////////////////
	
	/// <summary>
	/// （HomeMenuのパターン）状態変数を文字列で渡す
	/// </summary>
	public void SetStateText( string list ) {
		MakeStateTbl( list );
		m_IsLoaded = true;
	}
	
	///////////////////////////////////////////////////
	//
	// 非公開メソッド
	//
	///////////////////////////////////////////////////
	/// <summary>
	/// Start system call function
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// system call function
	/// </summary>
	void Update () {
	}
	
	///////////////////////////////////////////////////
	//
	// ファクトリメソッド
	//
	///////////////////////////////////////////////////

	/// <summary>
	/// 通信が全て完了した後でステートを作成する
	/// </summary>
	private void MakeStateTbl( string list ) {
		// ね、文字列で分割してフラグを取得する機能なんかないのです。言語が辛い
		for( int i = 0; i < list.Length; ++i ) {
			// Each character becomes one entry: "0" None, "1" BonusExist, "2" Finish. For example,
			// "021" gives None, Finish, BonusExist. A non-digit character makes int.Parse throw,
			// and a string longer than 128 characters runs past the table.
			m_StateTbl[i] = (State)( int.Parse( list.Substring(i,1) ) );
		}
	}
}
