/*
 * Shows a row of plan or guest-type choice buttons whose layout prefab, button count and labels
 * all depend on the eMode passed to Create. CreateButton picks ButtonsPrefab by mode index, so
 * that array's order must match eMode. Update animates the buttons each frame. The owner calls
 * InputCheck to latch this frame's taps into m_ButtonDown, then reads them through IsButtonDown.
 */
using UnityEngine;

/// <summary>
/// ボタンウィンドウ
/// </summary>
public class EventBattleButtonWindow : MonoBehaviour
{
	public enum eButton
	{
		A,
		B,
		C,
		D,
		E,

		Max,
	}

	public enum eMode
	{
		SelectOwnerPlan,	// オーナープラン選択
		SelectGuestPlan,	// ゲストプラン選択
		SelectGuestType,	// ゲストタイプ (またはやめる)
	}

	public GameObject WindowBasePrefab;
	public GameObject[] ButtonsPrefab;

	private eMode m_Mode;

	// ボタンウィンドウゲームオブジェクト
	private GameObject m_WindowButtons;

	// ボタンギミック
	private CommonUIButton[] m_Button;
	/// <summary>
	/// Tap flag per slot from the last InputCheck; every slot is reset on each call, and several
	/// can be true at once.
	/// </summary>
	private bool[] m_ButtonDown;

	/// <summary>
	/// ウィンドウ生成
	/// </summary>
	/// <param name="Mode">モード</param>
	public void Create( eMode Mode )
	{
		m_Mode = Mode;

		GameObject _WindowBase = Instantiate( WindowBasePrefab ) as GameObject;
		_WindowBase.transform.parent = transform;

		// ウィンドウボタン生成
		CreateButton();
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	private void CreateButton()
	{
		m_WindowButtons = Instantiate( ButtonsPrefab[(int)m_Mode] ) as GameObject;
		m_WindowButtons.transform.parent = transform;

		m_Button = new CommonUIButton[(int)eButton.Max];
		m_ButtonDown = new bool[(int)eButton.Max];

		Tk2dUtil.SetText( m_WindowButtons, "Text_00", AllText.GetString( AllText.EventBattleOwnerPlanLabel ) );

		// モード毎の生成数量
		int[] CreateNum = { (int)eButton.E, (int)eButton.Max, (int)eButton.D };
		// Maps mode to a count: SelectOwnerPlan makes eButton.E = 4 buttons, SelectGuestPlan
		// eButton.Max = 5, SelectGuestType eButton.D = 3. Slots past the count stay null and are
		// skipped by Update and InputCheck.
		int Num = CreateNum[(int)m_Mode];

		// 各ボタンの名前
		string[] SlotListPosName = { "Btn_01", "Btn_02", "Btn_03", "Btn_04", "Btn_05" };

		// One label array per mode in eMode order, each indexed by button.
		string[][] Str =
		{
			AllText.GetString( AllText.EventBattleOwnerPlan),
			AllText.GetString( AllText.EventBattleGuestPlan),
			AllText.GetString( AllText.EventBattleGuestType)
		};

		for( int i = 0; i < Num; i++ )
		{
			GameObject Base = CommonFunc.SearchChild( m_WindowButtons, SlotListPosName[i] );
			GameObject _Btn = CommonFunc.SearchChild( Base, "Btn_Push" );
			m_Button[i] = new CommonUIButton();
			m_Button[i].Create( EventBattleMain.guiCamera, _Btn, null, Base );
			m_Button[i].PushSE = eCommonSE.Selection;

			Tk2dUtil.SetText( Base, "Text_Btn", Str[(int)m_Mode][i] );
		}

		// In guest-type mode the last created button (index 2, eButton.C) plays the back sound
		// instead of the selection sound.
		if( m_Mode == eMode.SelectGuestType )
		{
			// 戻る系へチェンジ
			m_Button[Num - 1].PushSE = eCommonSE.NoBackEtc;
		}
	}

	/// <summary>
	/// 更新関数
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
	/// ボタン入力チェック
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
