/*
 * Keeps four quick buttons pinned to the left screen edge and turns presses into scene loads.
 * Create must run before Update does anything. It builds a CommonUIButton per slot from the flash
 * and hit-area name tables, caches each base object, and measures the first base's sprite. Each
 * frame while active, Update repositions the bases and runs the flash. A Status hit loads
 * EventBattleSetting and a Hori hit loads HomeStorage; other hits do nothing.
 */
using UnityEngine;

public class HomeQuickMenu : MonoBehaviour {

	enum eButtonType
	{
		Status,
		Hori,
		Present,
		Config,
		
		Max,
	}

	static string[] s_ButtonBaseName =
	{
		"Quick_BtnBase01 ",
		"Quick_BtnBase02 ",
		"Quick_BtnBase03 ",
		"Quick_BtnBase04 ",
	};

	static string[] s_ButtonFlashAName =
	{
		"Quick_Light01 ",
		"Quick_Light02 ",
		"Quick_Light03 ",
		"Quick_Light04 ",
	};
	
	static string[] s_ButtonJdgName =
	{
		"Quick_StatusBtn ",
		"Quick_HoruBtn ",
		"Quick_PresentBtn ",
		"Quick_SetteitBtn ",
	};

	bool m_Create = false;
	bool m_UIActive = false;

	CommonUIButton[] m_Button;
	GameObject[] m_ButtonBase;

	float m_SpriteSize;

	public HomeQuickMenu()
	{
		m_ButtonBase = new GameObject[(int)eButtonType.Max];
		m_Button = new CommonUIButton[(int)eButtonType.Max];
	}

	public void Create(Camera guiCamera)
	{
		for (int i = 0; i < (int)eButtonType.Max; i++)
		{
			GameObject UI_Flash = CommonFunc.SearchChild(gameObject,s_ButtonFlashAName[i]);
			GameObject UI_Jdg = CommonFunc.SearchChild(gameObject,s_ButtonJdgName[i]);
			
			m_Button[i] = new CommonUIButton();
			m_Button[i].Create(guiCamera,UI_Flash,null,UI_Jdg);
			
			m_ButtonBase[i] = CommonFunc.SearchChild(gameObject,s_ButtonBaseName[i]);
		}
		
		tk2dSprite sprite = m_ButtonBase[0].GetComponent<tk2dSprite>();
		tk2dSpriteDefinition def = sprite.Collection.spriteDefinitions[sprite.spriteId];
		
		// Absolute x difference between the first sprite's boundsData entries 1 and 0, which
		// FixPos uses as the size for every base.
		m_SpriteSize = Mathf.Abs(def.boundsData[1].x - def.boundsData[0].x);
		
		m_UIActive = true;
		m_Create = true;
	}

	public void SetUIActive(bool IsActive)
	{
		m_UIActive = IsActive;
	}

	void Update()
	{
		if (!m_Create || !m_UIActive) return;

		FixPos ();

		// フラッシュ処理
		foreach(CommonUIButton button in m_Button)
		{
			button.Exec (Time.deltaTime);
		}

		int select = CheckAllButton ();

		// 戦闘
		switch(select)
		{
		case (int)eButtonType.Status:
			BMApplication.LoadLevel("EventBattleSetting");
			break;
		case (int)eButtonType.Hori:
			BMApplication.LoadLevel("HomeStorage");
			break;
		}
	}

	/// <summary>
	/// ボタン入力をチェック
	/// </summary>
	/// <returns></returns>	
	int	CheckAllButton()
	{
		// Returns the lowest-indexed button hit this frame, or -1 when none is.
		for( int i = 0 ; i < (int)eButtonType.Max ; i ++ ){
			if( m_Button[i].HitCheck( true ) )
			{
				return i;
			}
		}
		return -1;
	}

	void FixPos()
	{
		for (int i = 0; i < 4; i++)
		{
			Vector3 temp = m_ButtonBase[i].transform.position;
            // サイドめり込み防止
			temp.x = CommonFunc.ScreenPosXToTk2DPosX(0) + m_SpriteSize * 0.5f; 
			m_ButtonBase[i].transform.position = temp;
		}
	}
}
