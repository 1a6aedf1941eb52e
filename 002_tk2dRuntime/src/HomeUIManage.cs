/*
 * Attaches the main menu to the child named Main_MenuBtn and the quick menu to this object, builds
 * both with the GUI camera, and toggles them together.
 */
using UnityEngine;

public class HomeUIManage : MonoBehaviour
{	
	private HomeMainMenu m_MainMenu;
	private HomeQuickMenu m_QuickMenu;

	public void Create(Camera guiCamera)
	{
		GameObject obj = CommonFunc.SearchChild(gameObject, "Main_MenuBtn ");
		m_MainMenu = obj.AddComponent<HomeMainMenu>();
		m_MainMenu.Create (guiCamera);

		m_QuickMenu = gameObject.AddComponent<HomeQuickMenu>();
		m_QuickMenu.Create(guiCamera);
	}

	public void SetUIActive(bool IsActive)
	{
		m_MainMenu.SetUIActive(IsActive);
		m_QuickMenu.SetUIActive(IsActive);
	}
}
