/*
 * Shows a home-screen panel for an old event's unclaimed award. Init finds the panel and hides it,
 * UpdateInfo rebuilds it from a HomeMenuInfo, and Update polls its button. Each UpdateInfo call
 * drops back to Sleep and hides the panel. Only an award count above zero builds the button and
 * moves to OldAward mode. A press while input is enabled stores the event ID in RankingManager and
 * fades into the TargetAward scene.
 */
using UnityEngine;

public class HomeOldEventAwardMenu : MonoBehaviour
{
	private enum eMode
	{
		Sleep,
		OldAward,
		Banner
	}

	eMode m_Mode;
	
	Camera m_Camera;

	GameObject m_OldAwardBase;

	CommonUIButton m_ButtonGet;

	int m_EventID = 0;

	bool m_EnableInput = true;
	
	HomeMenuInfo m_Info;
	

	public bool IsEnableInput()
	{
		return m_EnableInput;
	}
	
	public void SetEnableInput(bool flag)
	{
		m_EnableInput = flag;
	}

	// 初期化
	public void Init(Camera camera, GameObject ui_obj)
	{
		GameObject right_menu = null;
		m_Camera = camera;

		// Only direct children are scanned, and the first one named R wins. Without it the panel
		// stays null and UpdateInfo does nothing.
		foreach (Transform t in ui_obj.transform)
		{
			if (t.name.Equals("R"))
			{ // 縦
				right_menu = t.gameObject;
				break;
			}
		}

		if (right_menu == null) return;

		m_OldAwardBase = CommonFunc.SearchChildNameStrict(right_menu, "Info2");
		
		if (m_OldAwardBase != null)
		{
			CommonFunc.SetActiveRecursively(m_OldAwardBase,false);	
		}
	}
	
	// 情報更新
	public void UpdateInfo(HomeMenuInfo info)
	{
		m_Mode = eMode.Sleep;
		m_ButtonGet = null;

		if ((m_OldAwardBase == null) || info == null)
		{
			return;
		}

		CommonFunc.SetActiveRecursively(m_OldAwardBase,false);	

		m_Info = info;

		if (m_Info.ev_old_award_data.Num <= 0) return;

		CreateOldAwardMode();
	}

	void CreateOldAwardMode ()
	{
		GameObject right_menu;
		m_Mode = eMode.OldAward;

		CommonFunc.SetActiveRecursively(m_OldAwardBase,true);	

		// 貰える数を表示
		right_menu = CommonFunc.SearchChild(m_OldAwardBase,"Base_Number");
		Tk2dUtil.SetText(right_menu,"Text_01",m_Info.ev_old_award_data.Num.ToString());
		// 受け取る期限の日付を表示
		string date_str = m_Info.ev_old_award_data.EndTime.Split(' ')[0];
		string[] date = date_str.Split('-');
		Tk2dUtil.SetText(m_OldAwardBase,"Text_News",string.Format(AllText.GetString(AllText.HomOldEventAward),date[0],date[1],date[2]));

		right_menu = CommonFunc.SearchChild(m_OldAwardBase,"Btn_Arrow");
		GameObject push = CommonFunc.SearchChild(right_menu,"Btn_Push");
		
		right_menu = CommonFunc.SearchChild(m_OldAwardBase,"Info2");
		m_ButtonGet = new CommonUIButton();
		m_ButtonGet.Create(m_Camera,push,null,right_menu);

		m_EventID = m_Info.ev_old_award_data.EventID;
	}

	// 更新
	void Update()
	{
		switch ( m_Mode )
		{
		case eMode.OldAward	    : UpdateOldAwardMode(); break;
		}
	}

	void UpdateOldAwardMode()
	{
		if (m_ButtonGet == null) return;

		// フラッシュ処理
		m_ButtonGet.Exec (Time.deltaTime);
		
		if (m_EnableInput && m_ButtonGet.HitCheck())
		{			
			RankingManager.eventID = m_EventID;
			BMApplication.FadeoutLoadLevel("TargetAward",m_Camera);
		} 
	}
}
