/*
 * Opens the event information window with a back button and a ranking button, filling its title
 * and summary from the manager's offer view data. Create must run before Update or InputCheck,
 * because both index m_Button without a null check. The owner calls InputCheck each frame and
 * reads the result through IsButtonDown.
 */
using UnityEngine;

/// <summary>
/// インフォメーション画面のボタン
/// </summary>
public class EventBattleInfoWindow : MonoBehaviour
{
	public enum eButton
	{
		Back,
		Ranking,

		Max,
	}

	public GameObject InfoWindowPrefab;
	private GameObject m_Window;

	private CommonUIButton[] m_Button;
	/// <summary>
	/// Tap flag per eButton, written by InputCheck.
	/// </summary>
	private bool[] m_ButtonDown;


	/// <summary>
	/// ウィンドウ生成(大枠)
	/// </summary>
	public void Create()
	{
		m_Window = Instantiate( InfoWindowPrefab ) as GameObject;
		m_Window.transform.parent = gameObject.transform;

		CreateButton();

		Tk2dUtil.SetText( m_Window, "Title ", EventBattleMain.eventBattleManager.offerViewData.Title );
		Tk2dUtil.SetText( m_Window, "Summary ", EventBattleMain.eventBattleManager.offerViewData.Summary );
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	private void CreateButton()
	{
		// Both arrays are sized by eButton.Max, so eButton values index them directly.
		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];

		// もどる
		GameObject _ButtonBase1 = CommonFunc.SearchChild( m_Window, "Btn_01" );
		GameObject _Btn1 = CommonFunc.SearchChild( _ButtonBase1, "Btn_Push" );
		m_Button[(int)eButton.Back] = new CommonUIButton();
		m_Button[(int)eButton.Back].Create( EventBattleMain.guiCamera, _Btn1, null, _ButtonBase1 );

		// ランキング
		GameObject _ButtonBase2 = CommonFunc.SearchChild( m_Window, "Btn_02" );
		GameObject _Btn2 = CommonFunc.SearchChild( _ButtonBase2, "Btn_Push" );
		m_Button[(int)eButton.Ranking] = new CommonUIButton();
		m_Button[(int)eButton.Ranking].Create( EventBattleMain.guiCamera, _Btn2, null, _ButtonBase2 );
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			if( m_Button[i] == null ) { continue; }
			m_Button[i].Exec( Time.deltaTime );
		}
	}

	/// <summary>
	/// 入力チェック
	/// </summary>
	public void InputCheck()
	{
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			m_ButtonDown[i] = false;

			// 無い場合は無視
			if( m_Button[i] == null ) { continue; }

			// タッチチェック
			if( !m_Button[i].HitCheck( true ) ) { continue; }

			m_ButtonDown[i] = true;
			// Scanning stops at the first tapped button, so this call sets at most one flag.
			return;
		}
	}

	/// <summary>
	/// 指定ボタンの押下情報
	/// </summary>
	/// <param name="Type"></param>
	/// <returns></returns>
	public bool IsButtonDown( eButton Type )
	{
		return m_ButtonDown[(int)Type];
	}
}
