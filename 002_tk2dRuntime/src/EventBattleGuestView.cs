/*
 * Fills one participant row of the event battle list from an EventBattleEntryData. For rows of
 * other users, it makes the row tappable so that a tap opens that user's home scene. Create sets
 * the icon, name, damage and attack count. Update animates the row button, InputCheck acts on a
 * tap, and SetActive hides the tap parts on rows without a button.
 */
using UnityEngine;

/// <summary>
/// ゲスト参加者表示
/// </summary>
public class EventBattleGuestView : MonoBehaviour
{
	private CommonUIButton m_Button;
	private int m_UserID;  // ユーザID

	public EventBattleGuestView()
	{
	}

	/// <summary>
	/// Indexed by Data.Plan; a plan outside 0..4 leaves the prefab's icon unchanged.
	/// </summary>
	private static string[] s_IconName = new string[] {
		"Icon_GlayFace",	// プランA
		"Icon_SandWatch",	// プランB
		"Icon_GanGan",		// プランC
		"Icon_Good",		// プランD
		"Icon_Otsukare",	// プランE
	};

	/// <summary>
	/// 生成
	/// </summary>
	public void Create( EventBattleEntryData Data )
	{
		Color color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );

		// 参加方法
		tk2dSprite icon = CommonFunc.SearchChild( gameObject, "Icon_List01" ).GetComponent<tk2dSprite>();

		// A guest whose ID equals the owner's is the owner: the owner icon is used, and all three
		// texts take the highlight colour instead of white.
		if( Data.OwnerID == Data.GuestID )
		{
			color = new Color( 1.0f, 0.8627451f, 0.0f, 1.0f );
			icon.spriteId = CommonFunc.SearchSpriteID( icon.Collection.spriteDefinitions, "Icon_Owner" );
		}
		else if( Data.Plan < s_IconName.Length && 0 <= Data.Plan )
		{
			icon.spriteId = CommonFunc.SearchSpriteID( icon.Collection.spriteDefinitions, s_IconName[Data.Plan] );
		}

		// 名前
		Tk2dUtil.SetTextAndColor( gameObject, "Text_PC_Name01", Data.GuestName, color );
		// 合計ダメージ
		Tk2dUtil.SetTextAndColor( gameObject, "Text_PC_Dam01", Data.TotalDMG.ToString(), color );
		// 攻撃回数
		Tk2dUtil.SetTextAndColor( gameObject, "Text_PC_No01", Data.AttackCount.ToString(), color );

		// No button is made for the local user's own row, so m_Button stays null there and Update
		// and InputCheck do nothing.
		if( Data.GuestID != UserStatus.systemInfo.UserID )
		{
			GameObject TapBase = CommonFunc.SearchChild( gameObject, "Base1" );
			GameObject btn = CommonFunc.SearchChild( gameObject, "Btn_Push" );

			m_Button = new CommonUIButton();
			m_Button.Create( EventBattleMain.guiCamera, btn, null, TapBase );
			m_UserID = Data.GuestID;
		}
	}

	private void Update()
	{
		if( m_Button == null ) { return; }

		m_Button.Exec( Time.deltaTime );
	}

	public void InputCheck()
	{
		if( m_Button == null ) { return; }

		// 追加ゲストが無い時のみ
		bool IsAbsent = EventBattleMain.eventBattleManager.addGuestData == null;

		// Taps are ignored while an added guest is pending.
		if( m_Button.HitCheck( true ) && IsAbsent )
		{
			if( FriendListUtil.CraeteOtherUserIdObj( m_UserID ) )
			{

				// 大重要！！！
				// これが無いとダブルクリックで落ちる。
				if( BMApplication.isNowLoadingLevel() ) { return; }
				BMApplication.FadeoutLoadLevel( "HomeOther", EventBattleMain.guiCamera );
			}
		}
	}

	public void SetActive(bool isActive)
	{
		CommonFunc.SetActiveRecursively( gameObject, isActive );

		if( m_Button == null )
		{
			// 本物のユーザーじゃない場合は表示を消す
			CommonFunc.SearchChildAndActive( gameObject, "Base1", false );
			CommonFunc.SearchChildAndActive( gameObject, "Btn_Push", false );
		}
	}
}
