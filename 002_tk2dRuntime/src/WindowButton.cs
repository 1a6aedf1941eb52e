/*
 * Creates MenuButton copies from one prefab, parents them to this object, and reports which one
 * was pressed. One or two buttons sit side by side around setPos, and three or more are stacked
 * vertically. Clear destroys the buttons.
 */
using UnityEngine;

public class WindowButton : MonoBehaviour
{
	public MenuButton PrefabBtn;
	
	private MenuButton[] m_Btn;
	private int m_BtnNum;

	public bool Initialize(string[] btnText, Camera guiCamera, Vector3 setPos)
	{
		if (btnText.Length <= 0){ return false; }

		// ボタン数取得
		m_BtnNum = btnText.Length;
		if (m_BtnNum <= 0){ return false; }
		
		m_Btn = new MenuButton[m_BtnNum];
		
		// 位置取得
		float initBtnPosX = m_BtnNum * 0.5f * -0.2f;
		float moveBtnPosY = 0.145f;
		// Example: 2 buttons give initBtnPosX -0.2 and x offsets -0.2 and 0.2. Example: 4 buttons
		// give initBtnPosY 0.145*0.5*2 = 0.145 and y offsets 0.145, 0, -0.145 and -0.29.
		float initBtnPosY = 0.0f + moveBtnPosY * 0.5f * (m_BtnNum * 0.5f);
		
		for(int btn=0; btn<m_BtnNum; btn++)
		{ 
			Vector3 tmpPosBtn = setPos;
			
			// 3つ以上は縦並びにする
			if (m_BtnNum > 1)
			{
				// 横並び（2つの時）
				if (m_BtnNum <= 2)
				{
					// A single button skips both branches and sits exactly at setPos.
					tmpPosBtn.x += initBtnPosX + btn * 0.4f;
				}
				// 縦並び(3つ以上）
				else
				{
					tmpPosBtn.y += initBtnPosY - btn * moveBtnPosY;
				} 
			}
			
			m_Btn[btn] = Instantiate(PrefabBtn) as MenuButton;
			m_Btn[btn].transform.position = tmpPosBtn;
			m_Btn[btn].transform.parent = transform;
			m_Btn[btn].SetText(btnText[btn]);
			m_Btn[btn].GuiCam = guiCamera;
		}
		return true;
	}

	// ボタンが押されてたらボタン番号を返す
	public int CheckBtnOn()
	{
		int btn_num = -1;
		for(int i=0; i<m_BtnNum; i++)
		{ 
			// Returns the lowest index whose CheckOn is true, or -1 if none is pressed.
			if (m_Btn[i].CheckOn()) { btn_num = i; break;}
		}
		return btn_num;
	}

	// ボタンを全て消す
	public void Clear()
	{
		if (m_Btn == null) { return; }
		for(int i=m_BtnNum-1; i>=0; i--)
		{
			if (m_Btn[i] != null) { Destroy(m_Btn[i].gameObject); }
		}
	}
	
}
