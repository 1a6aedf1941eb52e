//! URLジャンプコード情報クラス
public class URLJumpCodeData
{
	/// <summary>
	/// Pairs a user ID with a jump code.
	/// </summary>
	public string UserID;            //!< ユーザID
	public string Code;              //!< コード
}
