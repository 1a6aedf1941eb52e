/*
 * Drives the event battle's main info window: it shows the boss title, the current plan and a
 * countdown, plus one plan-change button. Create fills in the text, builds the button, and starts
 * a coroutine that waits for the offer banner to load and then hangs it under the boss image node.
 * After that, Update re-runs InfoUpdate every frame and ticks the button. InputCheck records
 * whether the button was hit, and callers read that through IsButtonDown. Both read the shared
 * battle data held by EventBattleMain.eventBattleManager.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//!*********************************************************************************
//!	@file			EventBattleMainWindow.cs
//!	@brief			イベントバトルメインウインドウ
//!*********************************************************************************
public class EventBattleMainWindow : MonoBehaviour
{
		/// <summary>
		/// Max gives the size of the button arrays, so Undef, which comes after it, has no slot in
		/// them.
		/// </summary>
		public enum eButton{
		ChangeOwnerPlan,//作戦変更
		Max,
		Undef,
	};
	
	/// <summary>
	/// Indexed by eButton. A slot stays null when its button is not built, and Update and
	/// InputCheck skip null slots.
	/// </summary>
	CommonUIButton[] m_Button;
	bool[] m_ButtonDown;
	
	public void Create()
	{
		InfoUpdate();
		
		CreateButton();
		
		// The boss image renderers stay hidden while the banner is fetched, and the loaded banner
		// is parented under this same node.
		CommonFunc.SearchChildAndRenderEnabled( gameObject, "BossImage001", false );
		int loadId = BannerManager.instance.AddLoadData( EventBattleMain.eventBattleManager.eventBaseData.offer_img, EventBattleMain.eventBattleManager.eventBaseData.offer_img_ver );	// 開始アナウンスBannerロードセット
		StartCoroutine( LoadOfferImg( loadId ) );
	}
	
	private IEnumerator LoadOfferImg(int LoadID)
	{
	    // Polls the banner manager once per frame until the load for this ID reports finished.
	    while (!BannerManager.instance.CheckLoad(LoadID))
	    {
	        yield return 0;
	    }
		
	    GameObject Parent		= CommonFunc.SearchChild( gameObject, "BossImage001" );
		GameObject Obj			= BannerManager.instance.CreateObj( LoadID );
		Obj.transform.parent	= Parent.transform;
		// Zeroing the local position and rotation makes the banner sit exactly on the parent's
		// origin after it is reparented.
		CommonFunc.LocalPosAndRotIsZero( Obj );
	}
	
	private void CreateButton()
	{
		Camera cam		= EventBattleMain.guiCamera;
		// The arrays are allocated before the null-data return, so Update and InputCheck can still
		// index them when no battle data exists.
		m_Button 		= new CommonUIButton[ (int)eButton.Max ];
		m_ButtonDown	= new bool[ (int)eButton.Max ];
				
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		bool bCreateButton = true;
		// True when the battle's owner user ID differs from the local user's ID. In that case the
		// change controls are hidden and no button is built.
		bool bHost	= (I.Unique.UserID != UserStatus.systemInfo.UserID);
		
		if( I.Unique.State != EventBattleData.eState.Battle )
			bCreateButton = false;
		
		GameObject objBase	= CommonFunc.SearchChild( gameObject, "Icon_Sakusen " );
		GameObject objBtn	= CommonFunc.SearchChild( objBase, "Btn_Henkou " );
		GameObject objPush	= CommonFunc.SearchChild( objBase, "Btn_Push " );
		GameObject objText	= CommonFunc.SearchChild( objBase, "Text_Henkou " );
		GameObject objBaseTop = CommonFunc.SearchChild( gameObject, "BaseBG" );
		GameObject objWindow		= CommonFunc.SearchChild( objBaseTop, "Base_Sakusen" );
		GameObject objWindowShadow	= CommonFunc.SearchChild( objBaseTop, "Base2_Sakusen" );
		GameObject objText2	= CommonFunc.SearchChild( objBaseTop, "Text_Sakusen" );
		CommonFunc.SetActiveRecursively( objBase, true );
		Tk2dUtil.SetText( objText, AllText.GetString( AllText.EventBattleChangePlan ) );
		Tk2dUtil.SetText( objText2, AllText.GetString( AllText.EventBattleNowPlan ) );
		
		if( bHost )
		{
			CommonFunc.SetActiveRecursively( objBtn, false );
			CommonFunc.SetActiveRecursively( objPush, false );
			CommonFunc.SetActiveRecursively( objText, false );		
		}
		
		// Outside the Battle state, the whole plan panel is hidden: the icon group, the window,
		// its shadow and the label.
		if( !bCreateButton )
		{
			CommonFunc.SetActiveRecursively( objBase, false );
			CommonFunc.SetActiveRecursively( objWindow, false );		
			CommonFunc.SetActiveRecursively( objWindowShadow, false );		
			CommonFunc.SetActiveRecursively( objText2, false );		
		}
		
				
		// The button only exists when both conditions hold. Otherwise slot ChangeOwnerPlan stays
		// null and IsButtonDown keeps returning false for it.
		if( bCreateButton && !bHost )
		{
			m_Button[(int)eButton.ChangeOwnerPlan] = new CommonUIButton();
			m_Button[(int)eButton.ChangeOwnerPlan].Create( cam, objPush, null, objBtn );
		}
		
		
		Tk2dUtil.SetText( objBtn, "Text_Henkou", AllText.GetString( AllText.EventBattleChangePlan ) );
			
	}
	
	private void InfoUpdate()
	{
		EventBattleData I = EventBattleMain.eventBattleManager.eventBattleData;
		if( I == null )
			return;
		
		// This is a reference comparison, so the title, plan and end-timer block is rebuilt only
		// when the manager hands over a different data object, not when fields inside the same
		// object change.
		if( I != m_OldData )
		{
			GameObject objTextTitle2	= CommonFunc.SearchChild( gameObject, "Base_Title02 " );
			CommonFunc.SetActiveRecursively( objTextTitle2, false );
			
			string strBossName			= MonsterTbl.Instance.GetMonsterName( I.Base.BossID, I.Base.BossOpHead, I.Base.BossOpTail );
			string strTitle				= string.Format( AllText.GetString( AllText.EventBattleAppear ), strBossName );
			
			Tk2dUtil.SetText( gameObject, "Text_Title01 ", strTitle );

			// The plan value indexes both the plan-name strings and the four-entry colour table,
			// so it must lie in 0..3.
			int	p = I.Unique.Plan;
			
			GameObject objSakusen		= CommonFunc.SearchChild( gameObject, "Icon_Sakusen" );
			Tk2dUtil.SetText( objSakusen, "Text_Sakusen ", AllText.GetString( AllText.EventBattlePlan )[p] );
			
			GameObject objPlate 		= CommonFunc.SearchChild( objSakusen, "Base_Sakusen" );
			Tk2dUtil.SetSpriteColor( objPlate, m_PlanPlateColor[p] );
			
			GameObject objTime			= CommonFunc.SearchChild( gameObject, "Pct_TextBG " );
			// The end-time background is shown only while the battle is in the Win state.
			bool bEndTimeShow			= ( I.Unique.State == EventBattleData.eState.Win );
			CommonFunc.SetActiveRecursively( objTime, bEndTimeShow );
			
			
			m_OldData = I;
		}

		// m_OldTime caches the last displayed value so the label is rewritten only when the number
		// changes. In the Win state, a non-negative win-bonus time is shown instead of the normal
		// remaining time.
		if( I.Unique.Timer.GetRemainingTime() != m_OldTime )
		{
			if( I.Unique.State == EventBattleData.eState.Win && I.Unique.WinRemainingTime >= 0 )//勝利ボーナスタイマー表示
			{
				m_OldTime						= I.Unique.WinRemainingTime;
				Tk2dUtil.SetText( gameObject, "Text_Title03 ", CommonFunc.SecondCountToString( I.Unique.WinRemainingTime ) );
			}
			else ///有効時間のカウント
			{
				m_OldTime						= I.Unique.Timer.GetRemainingTime();
				Tk2dUtil.SetText( gameObject, "Text_Title03 ", I.Unique.Timer.GetRemainingTime_HHMMSS() );
			}
		}
		
	}
	
	void Update () {

		InfoUpdate();
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			if( m_Button[i] == null )
				continue;

			m_Button[i].Exec( Time.deltaTime );
		}
	}
	
	public void InputCheck()
	{
		// Each flag is cleared before its button is tested. The loop stops at the first button
		// whose hit check passes.
		for( int i = 0; i < (int)eButton.Max; i++ )
		{
			m_ButtonDown[i] = false;
			if( m_Button[i] == null )
				continue;
			
			if( m_Button[i].HitCheck( true ) == false )
				continue;
			
			m_ButtonDown[i] = true;
			return;
		}
	}
	
	public bool IsButtonDown( eButton Type )
	{
		return m_ButtonDown[(int)Type];
	}
	
	/// <summary>
	/// Start values that force the first InfoUpdate to refresh: null never equals real data, and -1
	/// differs from a normal remaining time.
	/// </summary>
	EventBattleData	m_OldData           = null;
	long            m_OldTime           = -1;
	
	//作戦名プレート色
	Color[] m_PlanPlateColor = 	{
									Util.ConvColor255ToColor(255,0,0),
									Util.ConvColor255ToColor(240,135,0),
									Util.ConvColor255ToColor(0,190,255),
									Util.ConvColor255ToColor(145,100,255),
								};

}
