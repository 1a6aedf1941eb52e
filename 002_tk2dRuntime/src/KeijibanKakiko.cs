/*
 * Lets the player type a board message and post it to an owner's board, using a state machine that
 * Update advances. A tap inside the rectangle that KakikoPosUpdate and OnGUI compute opens the
 * touch keyboard. While the keyboard is open, its text is copied every frame and TextUpdate
 * rebuilds the shown text along with its wrap, length and tag flags. Pressing the post button runs
 * grade, tag and content checks, then a blacklist check (only for another player's board) and a
 * profanity check. Their callbacks move the state on until CreateEntry is sent. Each dialog
 * disables key input and moves the shared window to a layer until DialogClose restores both.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class KeijibanKakiko : MonoBehaviour {
	/// <summary>
	/// States run by Update; the check callbacks only switch to Profanity or BlackListOk, and the
	/// next Update does the actual work for that state.
	/// </summary>
	private enum EKeijibanState{
		EKeijiban_Kakiko,								// 書き込み
		EKeijiban_Keyboard,								// キーボード入力中
		EKeijiban_Profanity,							// 書き込みフィルター
		EKeijiban_BlackListOk,							// ブラックリストフィルター終
		EKeijiban_Dailog,								// 警告ダイアログ表示中
		EKeijiban_DialogGradeError,						// トレーナーレベルエラーダイアログ表示中
	}
	
    public GameObject KakikoBtn;
	public GameObject MessageText;						// 書き込み汎用テキスト
	public GameObject WindowObj;						// 書き込みウィンドウ
	public Camera	cam2d;
	private Camera mWindowCam;
	
	// Private.
	private string		m_ErrorStr;								// 警告文字
	/// <summary>
	/// Set by TextUpdate when the raw text contains a tag-like run; m_ErrorStr then holds the
	/// matched run.
	/// </summary>
	private bool		m_ErrorStrFlg;
	private bool		m_ReplacedStrFlg;
	private string		m_KakikoString = string.Empty;			// 書き込み文字列
	/// <summary>
	/// Last text TextUpdate processed; the view is rebuilt only when m_KakikoString differs from
	/// it.
	/// </summary>
	private string		m_KakikoStringOld = string.Empty;		// 書き込み文字列
	/// <summary>
	/// Input with newlines stripped, one newline put back after 20 elements and cut to 41 elements;
	/// this is what is shown and posted.
	/// </summary>
	private string 		m_KakikoStringView = string.Empty;		// 表示用文字列
	private string		m_DefaultString = AllText.GetString(AllText.KeijibanDefaultMessage);
	private string 		m_WriteOk       = AllText.GetString(AllText.KeijibanWriteOk);
	private string 		m_OverWarnning  = AllText.GetString(AllText.KeijibanOverWarning);
	private string 		m_NotString     = AllText.GetString(AllText.KeijibanStringDenied);
	private string 		m_ReplacedString= AllText.GetString(AllText.KeijibanStringError);
	/// <summary>
	/// Snapshot taken at posting time, so the draft can be cleared while the checks and CreateEntry
	/// still use this text.
	/// </summary>
	private string		m_KakikoBuff;
	/// <summary>
	/// Limit on visible text elements; the view keeps m_StrMax+1 elements because one of them is
	/// the inserted newline.
	/// </summary>
	private int			m_StrMax     = 40;
	private bool		m_StrOverFlg;

	/// <summary>
	/// Top-left-origin screen rectangle of the tap area, recomputed each frame by KakikoPosUpdate;
	/// m_GuiRect is its screen-point form that OnKeyboard hit-tests.
	/// </summary>
	private Rect m_Rect = new Rect();
	private Rect m_GuiRect = new Rect();
	private CommonUIButton m_Button;
	private GUIStyle m_ButtonStyle = new GUIStyle();
	/// <summary>
	/// Counts text elements, so a surrogate pair or combining sequence counts as one character for
	/// the wrap and length limits.
	/// </summary>
	private System.Globalization.StringInfo m_si = new System.Globalization.StringInfo();
	/// <summary>
	/// Set only when CreateEntry reports success; callers poll IsKakiko and reset it with
	/// ClrKakiko.
	/// </summary>
	private bool m_KakikoFlg;
	
	private bool m_BlackListOk;
	private bool m_ProfanityOk;
	private bool m_NetworkAccess;
	
	private bool	 m_KeyboardPut;
	/// <summary>
	/// -1 until ownerId is set; compared with the player's own platform ID to decide whether the
	/// blacklist check runs.
	/// </summary>
	private int		 m_OwnerID = -1;
	private TouchScreenKeyboard m_TouchKeyboard;
	
	private EKeijibanState m_state;
	private float m_HomeOrgPos;
	/// <summary>
	/// Holds an offset until Start turns it into an absolute home y, the original y plus 0.15.
	/// </summary>
	private float m_HomeOffset = 0.15f;
	
	private bool m_KeyEnable;
	
	// ウィンドウのレイヤー.
	private int m_Layerbuff;
	/// <summary>
	/// Layer the shared window moves to while a dialog is open; m_Layerbuff keeps its previous
	/// layer for DialogClose.
	/// </summary>
	private int m_KeijibanLayer = 21; 
	
	/*
	 カメラのセット.
	 */
	public void SetCamera( Camera cam, Camera wincam ){
		cam2d = cam;
		mWindowCam = wincam;
	}
	/*
	 ポジション設定.
	 */
	public void SetPosition( Vector3 pos ){
		base.gameObject.transform.localPosition = pos;
	}
	
	/*
	 Home.
	 */
	public  void Home(){
	}
	
	/*
	 書き込みありかどうか.
	 */
	public	bool IsKakiko(){
		return m_KakikoFlg;
	}
	
	/*
	 書き込みあり情報のクリア.
	 */
	public	void	ClrKakiko(){
		m_KakikoFlg = false;
	}
	
	/*
	 キー入力許可.
	 */
	public	void KeyEnable(){
		m_KeyEnable = true;
	}
	
	/*
	 キー入力不許可.
	 */
	public	void KeyDisable(){
		m_KeyEnable = false;
	}
	
	/*
	 キーボード入力中か.
	 */
	public bool	IsKeyboard(){
		// Also true whenever the state is not the input state, so callers treat open dialogs and
		// pending checks as busy.
		bool	ret = m_KeyboardPut;
		
		if( m_state != EKeijibanState.EKeijiban_Kakiko ){
			ret = true;
		}
		
		return ret;
	}
	
	/*
	 書き込みオーナーのID設定.
	 */
	public int	ownerId{
		set{ m_OwnerID = value; }
	}
		
	//_____________________________________________________________________________
	void Awake(){
		m_KakikoFlg = false;
		m_KeyboardPut = false;
		m_KeyEnable = true;
		
	}	
	void OnDestroy() {
		// Hides the touch keyboard so it does not stay on screen after this object is gone.
		if(m_TouchKeyboard != null) m_TouchKeyboard.active = false;
	}
	
	void Start () {
		
		m_ButtonStyle.normal.background = null;
		
		m_Button = new CommonUIButton();
		m_Button.Create( cam2d, CommonFunc.SearchChild(KakikoBtn, "Btn_Push"), null, KakikoBtn );
		
		Tk2dUtil.SetText( KakikoBtn, "Text_Btn", AllText.GetString(AllText.KeijibanBtnText) );

		Vector3 pos;
		
		pos = MessageText.transform.localPosition;
		pos.y = 0.0f;
		MessageText.transform.localPosition = pos;
		
		pos = base.transform.localPosition;
		m_HomeOrgPos = pos.y;
		m_HomeOffset = m_HomeOrgPos + m_HomeOffset; // ホーム位置.
		
		// Starts out showing the placeholder text at half alpha.
		SetTextAlpha();
		
		m_state = EKeijibanState.EKeijiban_Kakiko;
	}

	// Update is called once per frame
	void Update () {
		
		if( m_NetworkAccess ) return;
		
		switch(m_state){
		case	EKeijibanState.EKeijiban_Kakiko:
			Kakiko();
			break;
		case	EKeijibanState.EKeijiban_Keyboard:
			KeyboardInput();
			// When the keyboard closes, the state returns to input and the text copied last frame
			// stays as the draft.
			if( m_TouchKeyboard.active == false ){
				m_KeyboardPut = false;
				m_state = EKeijibanState.EKeijiban_Kakiko;
			}
			break;
		case	EKeijibanState.EKeijiban_Profanity:
			// Reached only after the profanity callback succeeded; the entry is sent and the
			// success dialog opens at once, while the post result arrives later in
			// CallbackCreateEntry.
			MobageMessageBox.CreateEntry(
					m_OwnerID,
					PlatformAccountManager.GetPlatformID(),
					m_KakikoBuff,
					CallbackCreateEntry);
			
			WindowManage.SetText_OK( m_WriteOk, mWindowCam, false);
			WindowManage.ReqOpen();
			KeyDisable();
			ChangeWindowLayer( m_KeijibanLayer );
			m_state = EKeijibanState.EKeijiban_Dailog;
			// Only the common window layer keeps input until DialogClose clears the restriction.
			GameInput.SetDisableLayerWithoutOne( GameInput.Layer.COMMON_WINDOW );
			break;
		case	EKeijibanState.EKeijiban_BlackListOk:
			// The state is reset before the request, so a callback that fires during the call is
			// not overwritten; on failure the state simply stays at input.
			m_state = EKeijibanState.EKeijiban_Kakiko;
			MobageMessageBox.CheckMessageProfanity( m_KakikoBuff, CallbackMessageProfanity );
			m_BlackListOk = false;
			break;
		case	EKeijibanState.EKeijiban_Dailog:
			// Any button closes this dialog, whereas the grade error dialog below closes only on
			// button 0.
			if( WindowManage.CheckBtnOn() >= 0 ){
				DialogClose();
			}
			break;
		case	EKeijibanState.EKeijiban_DialogGradeError:
			if( WindowManage.CheckBtnOn() == 0 ){
				DialogClose();
			}
			break;
		default:
			break;
		}
	}
	
	/*
	 キーボード制御.
	 */
	void OnGUI(){
		if( m_KeyEnable == false ) return;
		
		GUI.skin.settings.cursorColor = Color.clear;  //  カーソル色を非表示に
		
		// The TextField style belongs to the shared GUI skin, so every change made below is undone
		// at the end of this method.
		GUIStyle textFieldStyle = GUI.skin.GetStyle( "TextField" );
		
		// 退避.
		Texture2D backupNormalBackground = textFieldStyle.normal.background;
		Texture2D backupHoverBackground = textFieldStyle.hover.background;
		Texture2D backupActiveBackground = textFieldStyle.active.background;
		Texture2D backupOnNormalBackground = textFieldStyle.onNormal.background;
		Texture2D backupOnHoverBackground = textFieldStyle.onHover.background;
		Texture2D backupOnActiveBackground = textFieldStyle.onActive.background;
		Texture2D backupFocusedBackground = textFieldStyle.focused.background;
		Texture2D backupOnFocusedBackground = textFieldStyle.onFocused.background;
		
		Color backupNormalTextColor = textFieldStyle.normal.textColor;
		Color backupHoverTextColor = textFieldStyle.hover.textColor;
		Color backupActiveTextColor = textFieldStyle.active.textColor;
		Color backupOnNormalTextColor = textFieldStyle.onNormal.textColor;
		Color backupOnHoverTextColor = textFieldStyle.onHover.textColor;
		Color backupOnActiveTextColor = textFieldStyle.onActive.textColor;
		Color backupFocusedTextColor = textFieldStyle.focused.textColor;
		Color backupOnFocusedTextColor = textFieldStyle.onFocused.textColor;
		
		// 透明化
		textFieldStyle.normal.background = null;
		textFieldStyle.normal.textColor = Color.clear;
		textFieldStyle.hover.background = null;
		textFieldStyle.hover.textColor = Color.clear;
		textFieldStyle.active.background = null;
		textFieldStyle.active.textColor = Color.clear;
		textFieldStyle.onNormal.background = null;
		textFieldStyle.onNormal.textColor = Color.clear;
		textFieldStyle.onHover.background = null;
		textFieldStyle.onHover.textColor = Color.clear;
		textFieldStyle.onActive.background = null;
		textFieldStyle.onActive.textColor = Color.clear;
		textFieldStyle.focused.background = null;
		textFieldStyle.focused.textColor = Color.clear;
		textFieldStyle.onFocused.background = null;
		textFieldStyle.onFocused.textColor = Color.clear;
		
		//サイズ指定
		textFieldStyle.fixedWidth = m_ButtonStyle.fixedWidth;
		textFieldStyle.fixedHeight = m_ButtonStyle.fixedHeight;
		
		Vector2 pos = new Vector2(0.0f, 0.0f);
		pos.x = m_Rect.x;
		pos.y = m_Rect.y;
		// Turns the rectangle's corner and size into screen points for OnKeyboard; the area itself
		// draws nothing and only the rectangle is used.
		Vector2 buff = GUIUtility.GUIToScreenPoint( pos );
		m_GuiRect.x = buff.x;
		m_GuiRect.y = buff.y;
		
		pos.x = m_Rect.width;
		pos.y = m_Rect.height;
		buff = GUIUtility.GUIToScreenPoint( pos );
		m_GuiRect.width  = buff.x;
		m_GuiRect.height = buff.y;
		
		GUILayout.BeginArea( m_Rect );
		
		GUILayout.EndArea();
		
		// バックアップしていた設定を元に戻す
		textFieldStyle.normal.background = backupNormalBackground;
		textFieldStyle.normal.textColor = backupNormalTextColor;
		textFieldStyle.hover.background = backupHoverBackground;
		textFieldStyle.hover.textColor = backupHoverTextColor;
		textFieldStyle.active.background = backupActiveBackground;
		textFieldStyle.active.textColor = backupActiveTextColor;
		textFieldStyle.onNormal.background = backupOnNormalBackground;
		textFieldStyle.onNormal.textColor = backupOnNormalTextColor;
		textFieldStyle.onHover.background = backupOnHoverBackground;
		textFieldStyle.onHover.textColor = backupOnHoverTextColor;
		textFieldStyle.onActive.background = backupOnActiveBackground;
		textFieldStyle.onActive.textColor = backupOnActiveTextColor;
		textFieldStyle.focused.background = backupFocusedBackground;
		textFieldStyle.focused.textColor = backupFocusedTextColor;
		textFieldStyle.onFocused.background = backupOnFocusedBackground;
		textFieldStyle.onFocused.textColor = backupOnFocusedTextColor;
		
		// ボタンのサイズを元に戻す
		textFieldStyle.fixedWidth = 0;
		textFieldStyle.fixedHeight = 0;
	}
	
	/*
	 掲示板書き込み.
	 */
	void Kakiko(){
		
		// Input is ignored while a dialog has called KeyDisable.
		if( m_KeyEnable == false ) return;
		
		// Tap detection runs before the rectangle and text are refreshed, and the checks below
		// read the flags that TextUpdate just set.
		OnKeyboard();
		
		KakikoPosUpdate();
		
		TextUpdate();
		
		if( m_KeyboardPut == false ){
			m_Button.Exec(Time.deltaTime);
			
			// キーボード中は書き込み文字数オーバーを弾く.
			if( m_StrOverFlg ){
				WindowManage.SetText_OK( m_OverWarnning, mWindowCam, false);
				WindowManage.ReqOpen();
				KeyDisable();
				ChangeWindowLayer( m_KeijibanLayer );
				m_KakikoString = m_KakikoString.Remove( m_StrMax );
				m_StrOverFlg = true;
				m_state = EKeijibanState.EKeijiban_Dailog;
			}
		}
		
		if( (m_KeyboardPut == false) && m_Button.HitCheck() ){
			
			// Runs once; each failed check breaks out, skipping the later checks and the send.
			do{
				// ネット接続エラー.
				if(  MobageBucketTestLoginAny.RequestAny()) {
					break;
				}
				// At grade 1 or below, at most 12 width units are allowed; for example 6
				// full-width characters (12) pass, and 7 (14) open the grade error dialog.
				if( 1 >= UserStatus.systemInfo.Grade ){
					int len = CountStringLen( m_KakikoString );
					if( 12 < len ){
						string buf = string.Format( AllText.GetString( AllText.KeijibanGradeError), m_ErrorStr );
						WindowManage.SetText_OK( buf, mWindowCam, false);
						WindowManage.ReqOpen();
						KeyDisable();
						ChangeWindowLayer( m_KeijibanLayer );
						m_state = EKeijibanState.EKeijiban_DialogGradeError;
						break;
					}
				}
				// タグ文字入力禁止
				if( m_ErrorStrFlg ){
					// The denial message is formatted with the tag text that IsHtml matched.
					string tmps = string.Format(m_NotString, m_ErrorStr);
					WindowManage.SetText_OK( tmps, mWindowCam, false);
					WindowManage.ReqOpen();
					KeyDisable();
					ChangeWindowLayer( m_KeijibanLayer );
					m_state = EKeijibanState.EKeijiban_Dailog;
					break;
				}
				// 置き換えられた文字.
				if( m_ReplacedStrFlg ){
					WindowManage.SetText_OK( m_ReplacedString, mWindowCam, false);
					WindowManage.ReqOpen();
					KeyDisable();
					ChangeWindowLayer( m_KeijibanLayer );
					m_state = EKeijibanState.EKeijiban_Dailog;
					break;
				}
				// 書き込む文字の有無
				if( IsWrite() ){
					
					// Cleared before sending, so only this post's CreateEntry result can set it
					// again.
					m_KakikoFlg = false;
					// The busy indicator stays on until a check fails or CallbackCreateEntry runs.
					CircleIndicator.SetEnable( true );

					m_KakikoBuff = string.Copy( m_KakikoStringView );
					
					//-------------------------------------------
					// ブラックリスト対応
					//  他人の部屋への書き込みはブラックリストを確認してから
					//  不適切語チェックを行う.
					//  自分の部屋への書き込みは不適切語チェックのみ.
					if( m_OwnerID != PlatformAccountManager.GetPlatformID() ){
						// ブラックリストフィルター
						MobageMessageBox.CheckBlackList(
				        			m_OwnerID,							
				        			PlatformAccountManager.GetPlatformID(), 
				            		CallbackBlackList
						);

					}else{
						MobageMessageBox.CheckMessageProfanity( m_KakikoBuff, CallbackMessageProfanity );
						
					}
					//-------------------------------------------

					m_KakikoString = string.Empty;
					
				}
			}while(false);
		}
	}
	
	/*
	 キーボード入力.
	 */
	void KeyboardInput(){
		
		if( m_KeyEnable == false ) return;
		
		// The keyboard's text replaces the draft every frame, so the keyboard owns the text while
		// it is open.
		m_KakikoString = m_TouchKeyboard.text;
		
		KakikoPosUpdate();
		
		TextUpdate();
	}
	
	/*
	 キーボード表示.
	 */
	void OnKeyboard(){
		
		if( Input.GetMouseButtonDown(0) ){
			Vector3 position = Input.mousePosition;
			// Input.mousePosition has its origin at the bottom left, so y is flipped to match the
			// top-left GUI rectangle.
			position.y = Screen.height - position.y;
  			if( position.x >= m_GuiRect.x 			   && 
  				position.x <= m_GuiRect.x + m_GuiRect.width && 
  				position.y >= m_GuiRect.y               && 
  				position.y <= m_GuiRect.y + m_GuiRect.height){
  				
				TouchScreenKeyboard.hideInput = false; // 3.2掲示板有効化
				// Opens with the current draft, so editing continues where it left off.
				m_TouchKeyboard = TouchScreenKeyboard.Open(m_KakikoString);
				m_KeyboardPut = true;
				m_state = EKeijibanState.EKeijiban_Keyboard;
			}
		}
	}
	
	/*
	 キーボード用ボタン位置更新.
	 */
	void KakikoPosUpdate(){
		
		// WindowObjにメッシュを埋め込んでいる.
		Mesh mesh = WindowObj.GetComponent<MeshFilter>().mesh;
		// Mesh.vertices returns a copy, so raising the corners by 0.15 changes only these local
		// values, not the mesh.
		Vector3[] vertices = mesh.vertices;
		
		vertices[0].y += 0.15f;
		vertices[3].y += 0.15f;
		
		// スケールはかかるが位置はかからない.
		//                 左上          右下
		Vector3 worldpos = new Vector3( vertices[0].x, vertices[0].y, 0.0f);
		Vector3 worldpos_RightDown = new Vector3( vertices[3].x, vertices[3].y, 0.0f);
		float sw = vertices[3].x - vertices[0].x;
		float sh = vertices[3].y - vertices[0].y;

		// 親と自分のスケールを反映させる.
		Vector3 selfscale = MessageText.transform.localScale;
		Vector3 selfpos = MessageText.transform.localPosition;
		// The corner is mapped through MessageText's local scale and position, then through its
		// parent's scale and world position; only one parent level is applied.
		worldpos.x = worldpos.x * selfscale.x + selfpos.x;
		worldpos.y = worldpos.y * selfscale.y + selfpos.y;
		
		worldpos_RightDown.x = worldpos_RightDown.x * selfscale.x + selfpos.x;
		worldpos_RightDown.y = worldpos_RightDown.y * selfscale.y + selfpos.y;
		
		sw *= selfscale.x;
		sh *= selfscale.y;
		
		Vector3 parentscale = MessageText.transform.parent.localScale;
		Vector3 parentpos = MessageText.transform.parent.position;
		worldpos.x = worldpos.x * parentscale.x + parentpos.x;
		worldpos.y = worldpos.y * parentscale.y + parentpos.y;
		worldpos_RightDown.x = worldpos_RightDown.x * parentscale.x + parentpos.x;
		worldpos_RightDown.y = worldpos_RightDown.y * parentscale.y + parentpos.y;
		
		// Scales by at most 1, so the rectangle shrinks along with the Blind rate but never grows.
		float to2DRate = Mathf.Min( 1f, Blind.GetToDefaultRate() );		// Blindの具合に合せてサイズや位置を修正する
		worldpos *= to2DRate;

		Vector3 tmp = cam2d.WorldToViewportPoint( worldpos );
		float sx = 0.05f;
		float sy = 0.1f;
		sx = tmp.x;
		// Viewport y grows upward while GUI y grows downward, hence the 1 minus.
		sy = 1.0f - tmp.y;

		// Size is 200x35 at a 480-pixel screen height; for example, 960 pixels at rate 1 give
		// ratio 2 and a 400x70 rectangle.
		float ratio = Screen.height / 480f * to2DRate;
	
		// A negative viewport x is mirrored to positive.
		if( sx <= 0 ){
			sx = -sx;
		}

		m_Rect.x = Screen.width  * sx;
		m_Rect.y = Screen.height * sy;
		m_Rect.width  = 200f * ratio;
		m_Rect.height = 35f  * ratio;
		
		m_ButtonStyle.fixedWidth = 200f * ratio;
		m_ButtonStyle.fixedHeight = 35f * ratio;
	}
	
	/*
	 文字テキスト反映.
	 */
	void TextUpdate(){
		
		// 改行/非表示
		if( string.CompareOrdinal( m_KakikoString, m_KakikoStringOld ) != 0 ){
			
			m_KakikoStringView = m_KakikoString;
			// Typed newlines are dropped, so the only line break is the one InsertLF adds.
			m_KakikoStringView = m_KakikoStringView.Replace( "\n", string.Empty );
			m_si.String = m_KakikoStringView;
			// 改行を挿入.
			InsertLF(m_si.LengthInTextElements);

			m_StrOverFlg = false;
			// The limit is checked after the newline is added, so 41 elements means 40 characters;
			// 45 typed characters give 46 elements, which are cut to the first 41 with the
			// overflow flag set.
			if( m_si.LengthInTextElements > (m_StrMax+1) ){
				m_KakikoStringView = m_KakikoStringView.Remove( m_StrMax+1 );
				m_si.String = m_KakikoStringView;
				m_StrOverFlg = true;
			}

			// タグ文字確認
			m_ErrorStrFlg = false;
			// Checked on the raw text, before newlines are removed.
			if( IsHtml( m_KakikoString ) ){
				m_ErrorStrFlg = true;
			}
			
			tk2dTextMesh tm;
			tm = MessageText.GetComponent<tk2dTextMesh>();
			tm.text = m_KakikoStringView;
			SetTextNormal();
			tm.Commit();
			
			m_ReplacedStrFlg = false;
			
			m_KakikoStringOld = m_KakikoString;
		}
		// キーボードのバッファが初期化されてしまったとき.
		if( m_si.LengthInTextElements <= 0 ){
			SetTextAlpha();
		}else{
		}
	}

	/*
	 改行挿入.
	 */
	void InsertLF( int strnum ){
		// 21文字以上入ったら自動改行挿入
		if( strnum >= 21 ){
			char buff;
			buff = m_KakikoStringView[20];
			if( buff != '\n' ){
				m_KakikoStringView = m_KakikoStringView.Insert(20, "\n");
				m_si.String = m_KakikoStringView;
			}
		}
	}

	/*
	 テキスト透過.
	 */
	void SetTextAlpha(){
		tk2dTextMesh tm;
		tm = MessageText.GetComponent<tk2dTextMesh>();
		Color buff = tm.color;
		// Half alpha marks the placeholder; SetTextNormal sets full alpha again when real text is
		// shown.
		buff.a = 0.5f;
		tm.color = buff;
		tm.text = m_DefaultString;
		tm.Commit();
	}
	
	/*
	 テキスト透過解除.
	 */
	void SetTextNormal(){
		tk2dTextMesh tm;
		tm = MessageText.GetComponent<tk2dTextMesh>();
		Color buff = tm.color;
		buff.a = 1.0f;
		tm.color = buff;
	}
    
	/*
	 ウィンドウレイヤー変更.
	 */
	public	void	ChangeWindowLayer( int layer ){
		
		// FadeObjの検索.
		GameObject FadeObj;
		FadeObj = WindowManage.GetInstance();
		
		// Saves the previous layer for DialogClose; a second call before closing replaces the
		// saved value.
		m_Layerbuff = FadeObj.layer;
		
		FadeObj.layer = layer;
		
		// GetComponentsInChildren includes the object itself but skips inactive children.
		Transform[] hoge = FadeObj.GetComponentsInChildren<Transform>();
		foreach( Transform target in hoge ){
			target.gameObject.layer = layer;
		}
	}
	
	/*
	 テキストが有効かどうか.
	 */
	bool	IsWrite(){
		bool ret = true;
		
		// デフォルト文字.
		if( string.CompareOrdinal( m_KakikoStringView, m_DefaultString ) == 0 ){
			ret = false;
		}
		// 文字無し.
		if( m_si.LengthInTextElements <= 0 ){
			ret = false;
		}
		return ret;
	}
	
	/*
	 特殊文字入力の確認.
		@param str 調べたい文字列
	 */
	bool IsHtml(string str)
	{
	    bool isHtml = false;
	    // The lazy match finds the first shortest <...> run; '.' does not cross a newline, so a
	    // run split over lines is not matched.
	    Regex r = new Regex("<.*?>", RegexOptions.IgnoreCase);
	    Match m = r.Match(str);
	    if (m.Success) {
	        m_ErrorStr = m.Value;
	        isHtml = true;
	    }
	    return isHtml;
	}
	
	/*
	 書き込みコールバック.
	 */
	void CallbackCreateEntry(bool success)
	{
		// Hides the indicator whether or not the post succeeded.
		CircleIndicator.SetEnable(false);
		if( success ){
			m_KakikoFlg = true;
		}
	}
	
	/**
	 * 不適切語チェック用コールバック関数
	 */
	void CallbackMessageProfanity(bool ok)
	{
	    if (ok) {
			m_ProfanityOk = true;
			m_state = EKeijibanState.EKeijiban_Profanity;
	    } else {
			CircleIndicator.SetEnable( false );
	    }
	}
	
	/**
	 * ブラックリストチェック用コールバック関数
	 */
	void CallbackBlackList(bool ok)
	{
	    if (ok) {
			m_BlackListOk = true;
			m_state = EKeijibanState.EKeijiban_BlackListOk;
	    } else {
			CircleIndicator.SetEnable( false );
	    }
	}
	
	/**
	 * ダイアログを閉じる
	 */
	void	DialogClose(){
		// Restores the layer saved by the last ChangeWindowLayer, re-enables input and lifts any
		// input-layer restriction.
		ChangeWindowLayer( m_Layerbuff );
		WindowManage.ReqClose();
		KeyEnable();
		m_state = EKeijibanState.EKeijiban_Kakiko;
		GameInput.ClearDisableLayer();
	}
	
	
	/*
	 半角判定
	 文字が半角かどうかを調べる
	 [半角]0020-007E 
	 [半角]FF61-FF9F[半角カナ] [半角]FFE8-FFEE
	 これ以外はすべて全角とします
	 @param a 調べたい文字
	 @return 半角なら true
	 */
	bool CheckChar_HalfWidth(char a)
	{
	    int ucode;
	    
	    // 文字コードを取得
	    ucode = (int)a;
	    // Upper bounds are exclusive, so 0x20–0x7E, 0xFF61–0xFF9F and 0xFFE8–0xFFEE count as half
	    // width.
	    if ( ( ucode >= 0x20 && ucode < 0x7F) ||
	        ( ucode >= 0xFF61 && ucode < 0xFFA0) ||
	        ( ucode >= 0xFFE8 && ucode < 0xFFEF ) )
	    {
	    	Util.Log("half width");
	        return true;
	    }
	    return false;
	}
	
	/// <summary>
	/// Sums display width: 1 per half-width char and 2 for any other, including a newline; for
	/// example, two ASCII letters plus one kana give 4, and a surrogate pair adds 4.
	/// </summary>
	int CountStringLen( string str ){
		int ans = 0;
		for( int i = 0; i < str.Length; i++ ){
			if( CheckChar_HalfWidth( str[i] ) ){
				ans += 1;
			}else{
				ans += 2;
			}
		}
		return ans;
	}
}
