/*
 * Builds the help-request dialog under this object and reports which of its buttons was tapped.
 * Create counts the held items with ID c_ItemID and, from that count, wires either a use button or
 * a buy button into the same Btn_01 slot. In the buy case it also adds a legal-notice button and a
 * coin button. Update drives every created button each frame, and the owner polls InputCheck for
 * the tapped eButton index; before Create runs, InputCheck only returns -1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 助っ人要請ウィンドウ
/// </summary>
public class EventBattleAskHelpWindow : MonoBehaviour
{
	public enum eButton
	{
		Use,	// つかう
		Buy,	// 買う
		Close,	// 閉じる
		
		Max,
	}

	/// <summary>
	/// The held count of this item ID decides whether the dialog offers use or buy, and it is shown
	/// in Text_01.
	/// </summary>
	private const int c_ItemID = 3000;

	/// <summary>
	/// Indexed by eButton, and only the entries Create fills are non-null, so Use and Buy are never
	/// both set.
	/// </summary>
	private CommonUIButton[] m_Button;

	public GameObject WindowAPrefab;
	public GameObject WindowApuls03Prefab;
	public GameObject LegalButtonPrefab;
	public MobageCoinButton CoinButtonPrefab;

	private EventBattleItemData m_ItemList;
	private GameObject m_Window;

	private bool m_IsClose = false;

	private bool m_IsContinue = false;

	private MobageCoinButton m_CoinBtn;

	/// <summary>
	/// ウィンドウ生成
	/// </summary>
	/// <param name="List"></param>
	/// <param name="guiCamera"></param>
	public void Create( EventBattleItemData List, Camera guiCamera )
	{
		m_ItemList = List;
		m_Window = Instantiate( WindowAPrefab ) as GameObject;
		m_Window.transform.parent = transform;

		var obj = Instantiate( WindowApuls03Prefab ) as GameObject;
		obj.transform.parent = m_Window.transform;

		// 個数
		int ItemNum = m_ItemList.CountItemID( c_ItemID );

		Tk2dUtil.SetText( obj, "Text_00", AllText.GetString( AllText.EventBattleAskHelp ) );
		Tk2dUtil.SetText( obj, "Text_01", string.Format( AllText.GetString( AllText.BattleContinueItemNum ), ItemNum ) );

		m_Button = new CommonUIButton[(int)eButton.Max];

		// 閉じる
		GameObject _ButtonBase1 = CommonFunc.SearchChild( obj, "Btn_Close" );
		GameObject _Btn1 = CommonFunc.SearchChild( _ButtonBase1, "Btn_Push" );
		m_Button[(int)eButton.Close] = new CommonUIButton();
		m_Button[(int)eButton.Close].Create( guiCamera, _Btn1, null, _ButtonBase1 );

		// つかう or 買う
		_ButtonBase1 = CommonFunc.SearchChild( obj, "Btn_01" );
		_Btn1 = CommonFunc.SearchChild( _ButtonBase1, "Btn_Push" );
		// With a count of 2 the slot becomes a use button and the not-held notice is hidden. With
		// 0 it becomes a buy button instead, so exactly one of m_Button[Use] and m_Button[Buy]
		// exists.
		if( 0 < ItemNum )
		{
			m_Button[(int)eButton.Use] = new CommonUIButton();
			m_Button[(int)eButton.Use].Create( guiCamera, _Btn1, null, _ButtonBase1 );
			Tk2dUtil.SetText( _ButtonBase1, "Text_Btn", AllText.GetString( AllText.CommonUse ) );

			// 持ってるよ
			GameObject NotHaveBase = CommonFunc.SearchChild( obj, "Base_Nothave" );
			CommonFunc.SetActiveRecursively( NotHaveBase, false );
		}
		else
		{
			m_Button[(int)eButton.Buy] = new CommonUIButton();
			m_Button[(int)eButton.Buy].Create( guiCamera, _Btn1, null, _ButtonBase1 );
			Tk2dUtil.SetText( _ButtonBase1, "Text_Btn", AllText.GetString( AllText.QuestRecoverButtonTextNoItem ) );

			// 法定表記ボタン
			GameObject _LegalButton = Instantiate( LegalButtonPrefab ) as GameObject;
			if( _LegalButton )
			{
				MobageLegalButton _MobageLegalButton = gameObject.AddComponent<MobageLegalButton>();
				// Returning here also skips creating the coin button below.
				if( null == _MobageLegalButton ) { return; } 

				_MobageLegalButton.Create( _LegalButton, guiCamera, false );
				_LegalButton.transform.parent = transform;
			}

			// コイン
			m_CoinBtn = Instantiate( CoinButtonPrefab ) as MobageCoinButton;
			if( null != m_CoinBtn )
			{
				m_CoinBtn.Show( guiCamera, Screen.height * 0.092708334f, Screen.width * 0.0140625f, 0 );
				m_CoinBtn.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Null until Create has run.
		if( m_Button == null ) { return; }

		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			if( m_Button[i] == null ) { continue; }
			m_Button[i].Exec( Time.deltaTime );
		}
	}

	/// <summary>
	/// 入力チェック
	/// </summary>
	public int InputCheck()
	{
		if( m_Button == null ) { return -1; }

		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			if( m_Button[i] == null ) { continue; }
			// Scans in enum order Use, Buy, Close, so the first hit wins and the int can be cast
			// back to eButton; -1 means no tap this frame.
			if( m_Button[i].HitCheck( true ) ) { return i; }
		}

		return -1;
	}
}
