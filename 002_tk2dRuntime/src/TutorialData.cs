/*
 * Holds one tutorial entry's texts, beginner level and reward, and a static table of all entries
 * fetched from a server script. Initialize creates a Loader, whose constructor builds a GameObject
 * with an AppWeb component and sends the request at once. IsLoaded is then polled: it returns
 * false until the loader has text, then maps that text with LitJson into the TutorialData array
 * exposed by Tbl. After a request error, the next poll replaces the loader with a new one, which
 * sends again. Once the table is set, IsLoaded returns true without looking at the loader.
 */
using UnityEngine;
using LitJson;

public class TutorialData {
	// 報酬タイプ
	public enum Bonus {
		None,						// なし
		Monster,					// モンスター
		Gold,						// ゴールド
		SummonPoint,				// 召喚ポイント
		Item,						// アイテム
	}

	// チュートリアルID //
	public int id;

	// ビギナー段階（0〜出ないと意味がない）
	// -1は見せないから教えない
	public int		beginner_lv;

	// 項目名
	public string	category_name;
	// インデックス
	public int		category_idx;

	// タイトルテキスト
	public string	title_text;
	// 詳細テキスト
	public string	detail_text;

	// 表示条件（準備中）
	public int		disp_condition;

	// 報酬タイプ
	public int			bonus_type;
	// 報酬データID
	public int			bonus_id;
	// 報酬数
	public int			bonus_num;

	//==================================================================//
	// property
	//==================================================================//
	public int BeginnerLv{
		get{ return	this.beginner_lv; }
	}
	public string CategoryName{
		get{ return	this.category_name; }
	}
	public int CategoryIdx{
		get{ return	this.category_idx; }
	}
	public string TitleText{
		get{ return	this.title_text; }
	}
	public string Detail_text{
		get{ return	this.detail_text; }
	}
	public int DispCondition{
		get{ return this.disp_condition; }
	}
	public Bonus BonusType{
		// The stored int is cast without a check, so a value outside the enum's range matches none
		// of the named Bonus cases.
		get{ return (Bonus)this.bonus_type; }
	}
	public int BonusID{
		get{ return this.bonus_id; }
	}
	public int BonusNum{
		get{ return this.bonus_num; }
	}

	// constructor (constではないけど編集エディタようにひとまず…)
	public TutorialData(int _id,
						int			_beginner_lv,
						string		_category_name,
						int			_category_idx,
						string		_title_text,
						string		_detail_text,
						int			_disp_condition,
						Bonus		_bonus_type,
						int			_bonus_id,
						int			_bonus_num){
		this.id				= _id;
		this.beginner_lv	= _beginner_lv;
		this.category_name	= _category_name;
		this.category_idx	= _category_idx;
		this.title_text		= _title_text;
		this.detail_text	= _detail_text;
		this.disp_condition	= _disp_condition;
		// The reward type is kept as its int value, the same form the JSON mapping in IsLoaded
		// writes into bonus_type.
		this.bonus_type		= (int)_bonus_type;
		this.bonus_id		= _bonus_id;
		this.bonus_num		= _bonus_num;
	}
	/// <summary>
	/// LitJson's ToObject builds each array element through this parameterless constructor and then
	/// fills the public fields by name.
	/// </summary>
	public TutorialData(){}

	private static TutorialData[] s_Data;
	private static Loader s_Loader = null;

	// 静的プロパティ
	public static TutorialData[] Tbl{ get{ return s_Data; } }

	//==================================================================//
	// 静的メソッド
	//==================================================================//
	public static void Initialize(){
		// Any table already loaded is dropped and a new request starts immediately; Tbl is null
		// until a later IsLoaded call parses the reply.
		s_Loader = new Loader();
		s_Data = null;
	}

	// テーブルをロード
	public static bool IsLoaded(){
		if(s_Data != null){
			return true;
		}
		if(s_Loader == null){
			return false;
		}
		// A failed loader is swapped for a new one, which issues a fresh request, and this poll
		// still reports not loaded.
		if(s_Loader.isError){
			s_Loader = new Loader();
			return false;
		}
		if(s_Loader.Text == null){
			return false;
		}

		// Parsing happens on the first poll after the reply arrives; from then on the check at the
		// top short-circuits.
		s_Data = JsonMapper.ToObject< TutorialData[] >(s_Loader.Text);
		return true;
	}

	//==================================================================//
	// 内部クラス
	//==================================================================//
	// ローダー
	private class Loader {
		private GameObject	m_Obj = null;
		private AppWeb		m_AppWeb = null;

		private string		m_Text = null;
		private bool		m_ReadCacheFlag = false;
		private bool		m_Error = false;

		/// <summary>
		/// Used both as the request path and as the key passed to WriteCacheText.
		/// </summary>
		private string m_Uri = "Game2/Tutorial/TutorialData.php";

		public Loader(){
			m_Obj		= new GameObject("TutorialDataLoader");
			m_AppWeb	= m_Obj.AddComponent< AppWeb >();

			m_ReadCacheFlag			= false;

			m_AppWeb.CodePath		= m_Uri;

			WWWForm form			= new WWWForm();
			m_AppWeb.SetWWWForm(form);

			m_AppWeb.ExecRequest(InfoSuccess, InfoError, true);
		}

		public string Text{ get{ return m_Text; } }
		public bool isError{ get{ return m_Error; } }

		private void InfoSuccess(string text){
			// The reply is written to AppWeb's cache under m_Uri unless m_ReadCacheFlag is set or
			// the text is null.
			if(!this.m_ReadCacheFlag && text != null){
				m_AppWeb.WriteCacheText(m_Uri, text);
			}
			this.m_Text = text;

			// Only the GameObject carrying AppWeb is destroyed; the Loader itself is a plain
			// object, so Text stays readable for IsLoaded.
			GameObject.Destroy(this.m_Obj);
		}
		private void InfoError(int err_no){
			this.m_Error = true;
		}
	}
};
