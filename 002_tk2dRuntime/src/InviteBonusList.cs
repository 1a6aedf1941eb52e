/*
 * Fetches the invite bonus list once and keeps it in one persistent instance that static accessors
 * read. Awake keeps the first instance and destroys later ones, Start posts an empty form, and the
 * success or error callback sets the state. ConvDataToText turns one entry into display text.
 */
using UnityEngine;

using LitJson;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 招待ボーナスのリスト
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class InviteBonusList : MonoBehaviour {
//!メンバ変数
	/// <summary>静的インスタンス</summary>
	private static InviteBonusList s_Inst = null;

	/// <summary>通信</summary>
	private AppWeb m_AppWeb;
	/// <summary>状態</summary>
	private enum State {
		None,
		/// <summary>
		/// Set in Awake and held until a callback arrives.
		/// </summary>
		Connect,
		Success,
		Error,
	};
	/// <summary>状態</summary>
	private State m_State;

	/// <summary>JSON変換用クラス</summary>
	public class Data {
		/// <summary>
		/// LitJson fills these fields by name, so they must match the keys in the response's JSON
		/// array.
		/// </summary>
		public int    num;
		public int    item_a;
		public int    item_a_type;
		public int    item_a_num;
		public int    item_b;
		public int    item_b_type;
		public int    item_b_num;
	};
	/// <summary>受信データ</summary>
	private Data[]	m_DataList;

//!関数群
	/// <summary>エラー、かどうかを返す</summary>
	///
	/// <returns>エラーなら true を返す</returns>
	public bool IsError() {
		// Reads the static instance rather than this one; with no instance it reports an error.
		if( !s_Inst )	return( true );
		return( State.Error == s_Inst.m_State );
	}

	/// <summary>受信出来たかどうか</summary>
	///
	/// <returns>受信出来たら true を返す</returns>
	public static bool IsSuccess() {
		// False until ListSuccess runs, including while the request is pending.
		if( !s_Inst )	return( false );
		return( State.Success == s_Inst.m_State );
	}

	/// <summary>受信した内容を返す</summary>
	///
	/// <returns>受信した内容を返す</returns>
	public static Data[] GetList() {
		if( !s_Inst )	return( null );
		
		// Null until a successful response has been parsed.
		return( s_Inst.m_DataList );
	}

	/// <summary>受信データをテキストに変換するユーティリティ</summary>
	///
	/// <param name="d">受信データ</param>
	/// <returns>テキスト化したデータを返す</returns>
	public static string ConvDataToText( Data d ) {
		// Worked example: item_a_num 3 and item_b -1 give "name of item_a×3"; item_a_num 1, item_b
		// 5 and item_b_num 2 give "name of item_a＋name of item 5×2". A count of 1 or less omits
		// the multiplier, and a negative item_b drops the second part.
		if( null == d )	return( string.Empty );
		string ret;
		//・数が２以上よがどうかで分岐
		if( 1 < d.item_a_num ) {
			ret = ItemTbl.GetData( d.item_a ).Base.Name + "×" + d.item_a_num.ToString();
		}else {
			ret = ItemTbl.GetData( d.item_a ).Base.Name;
		}
		//・二つ目のアイテムがあるかどうかで分岐
		if( 0 <= d.item_b ) {
			ret = ret + "＋";
			//数が２以上よがどうかで分岐
			if( 1 < d.item_b_num ) {
				ret = ret + ItemTbl.GetData( d.item_b ).Base.Name + "×" + d.item_b_num.ToString();
			}else {
				ret = ret + ItemTbl.GetData( d.item_b ).Base.Name;
			}
		}
		return( ret );
	}

	//========================================
	/// <summary>活動開始</summary>
	//----------------------------------------
	private void Awake() {
		// 二重生成回避
		if( null != s_Inst ) {
			// A second copy destroys its own object and returns before touching s_Inst, so the
			// first instance and its data stay.
			Destroy( gameObject );
			return;
		}
		s_Inst = this;

		m_State = State.Connect;
		// Keeps the object, and so the received list, alive across scene loads.
		DontDestroyOnLoad( gameObject );
	}

	//========================================
	/// <summary>開始したときに1回だけ実行</summary>
	//----------------------------------------
	private void Start() {
		//・招待ボーナス一覧を取得
		m_AppWeb = gameObject.AddComponent<AppWeb>();

		// The form carries no fields; the state changes only through ListSuccess or ListError.
		m_AppWeb.CodePath = "Game2/Invite/GetInviteBonusList.php";
		WWWForm form = new WWWForm();
		m_AppWeb.SetWWWForm( form );
		m_AppWeb.ExecRequest(
			new AppWebBase.CallbackSuccessBase( ListSuccess ),
			new AppWebBase.CallbackErrorBase( ListError ),
			true );
	}

	//========================================
	/// <summary>起動毎に実行</summary>
	//----------------------------------------
	private void Update() {
	}


	//========================================
	/// <summary>招待ボーナス一覧成功</summary>
	///
	/// <param name="text">文字列データ</param>
	//----------------------------------------
	private void ListSuccess( string text ) {
		m_State = State.Success;
		//・JSONをオブジェクトに変換
		m_DataList = JsonMapper.ToObject<Data[]>( text );
	}
	//========================================
	/// <summary>招待ボーナス一覧失敗</summary>
	///
	/// <param name="err_no">エラー番号</param>
	//----------------------------------------
	private void ListError( int err_no ) {
		// The error number is not kept, and IsError returns true from now on.
		m_State = State.Error;
	}
}
