/*
 * Shows one board entry, made of poster name, date, message text and an optional monster portrait,
 * and reports taps on its "Win_01" child. The owner fills it through the setters and
 * SetMonsterInfo, then calls CreateThumnail with a portrait prefab, and polls InputCheck to detect
 * a tap.
 */
using UnityEngine;

public class KeijibanList : MonoBehaviour {
	
	public GameObject	BaseMonsterCover;			// モンスター外枠
	public GameObject	MarkMyFriend;				// マイフレンドマーク
	public GameObject	MessageText;				// 掲示板コメントテキスト
	public GameObject	NameText;					// 名前テキスト
	public GameObject	DateText;					// 日付テキスト
	public Camera GuiCamera;
	
	private MonsterInfo m_MonsterInfo;
	private MonsterPortrait m_Portrait;
	private CommonUIButton m_Button = null;
	/// <summary>
	/// Stays -1 until SetUserID is called.
	/// </summary>
	private int m_UserID = -1;				// 登録したユーザーのユーザーID.
	
	/*
	スタート.
	 */
	void Start () {
		// Created in Start, so InputCheck returns false until then.
		m_Button = new CommonUIButton();
		GameObject Win_01 = CommonFunc.SearchChild(gameObject, "Win_01" );
		m_Button.CreateSimple( GuiCamera, Win_01 );
	}
	
	/*
	更新.
	 */
	void Update () {
		
	}
	
	/*
	モンスターの見た目切り替え.
		@param index ぬいぐるみIDの配列番号.
	*/
	public void SetKemono( int index ){
	}
	
	/*
	名前テキスト設定.
	 */
	public void SetName( string name ){
		tk2dTextMesh tm;
		tm = NameText.GetComponent<tk2dTextMesh>();
		tm.text = name;
		
		// Commit applies the new text to the mesh; the other setters follow the same pattern.
		tm.Commit();
	}
	
	/*
	日付テキスト設定.
	 */
	public void SetDate( string date ){
		tk2dTextMesh tm;
		tm = DateText.GetComponent<tk2dTextMesh>();
		tm.text = date;
		
		tm.Commit();
	}

	/*
	掲示板コメントテキスト設定.
	 */
	public void SetText( string txt ){
		tk2dTextMesh tm;
		tm = MessageText.GetComponent<tk2dTextMesh>();
		tm.text = txt;
		
		tm.Commit();
	}
	
	/*
	書き込みを行ったユーザーのユーザーID.
	 */
	public void SetUserID( int user_id ){
		m_UserID = user_id;
	}

	/*
	書き込みを行ったユーザーのユーザーID.
	 */
	public int GetUserID(){
		return m_UserID;
	}
		
	/**
	 * モンスター
	 */
	public void SetMonsterInfo( MonsterInfo info ) {
		m_MonsterInfo = info;
	}
	
	/// <summary>
	/// Stays false after CreateThumnail when no monster info was set, because no portrait is made
	/// in that case.
	/// </summary>
	public bool IsThumnailCreated() {
		return m_Portrait != null;
	}
	
	/**
	 * 実際にサムネイルを生成します
	 */
	public void CreateThumnail( MonsterPortrait MonsterPortraitPrefab ) {
		
		// モンスター情報があればモンスターを生成してみます
		if ( m_MonsterInfo != null ) {
			// The portrait becomes a child of this entry and is initialised with the cover and
			// card objects found by name.
			m_Portrait = Instantiate( MonsterPortraitPrefab ) as MonsterPortrait;
			m_Portrait.transform.parent = transform;
			
			GameObject BaseMonsterCover = CommonFunc.SearchChild( gameObject, "Base_Monster_Cover01" );
			GameObject MonsterPortraitParentObj = CommonFunc.SearchChild( gameObject, "Base_MonsterCards" );
			m_Portrait.Init( BaseMonsterCover, MonsterPortraitParentObj, m_MonsterInfo, MonsterPortrait.eType.Normal );
		}
		
		// ボックスカバーを非表示にしておきます
		else {
			// Without monster info, the cover and its children are deactivated instead.
			GameObject BaseMonsterCover = CommonFunc.SearchChild( gameObject, "Base_Monster_Cover01" );
			CommonFunc.SetActiveRecursively( BaseMonsterCover, false );
		}
	}
	

	/*
	 入力チェック.
	 */
	public	bool	InputCheck(){
		bool	ret = false;
		
		// m_Button is null before Start runs.
		if( m_Button != null ){
			if( m_Button.HitCheck() ){
				ret = true;
			}
		}
		
		return ret;
	}
	
}	// end of public class KeijibanList
