/*
 * Shows a news-scene label and a HOME button that loads the HomeMain level.
 */
using UnityEngine;



public class HomeNewsRoot : MonoBehaviour
{
	//-------------------------------------
	// MonoBehaviour.
	//-------------------------------------
	void	Start() {;}
	void	Update() {;}
	void	OnGUI()
	{
		GUI.Label(new Rect(10, 10, 100, 30), "NEWS SCENE");
		// GUI.Button returns true only when the user clicks it.
		if(GUI.Button(new Rect(10, 100, 80, 60), "HOME")) {
			BMApplication.LoadLevel("HomeMain");
		}
	}
	
}
