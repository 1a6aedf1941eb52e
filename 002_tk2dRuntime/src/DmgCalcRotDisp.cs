using UnityEngine;

public class DmgCalcRotDisp : MonoBehaviour {
	private GUIText m_GuiText;
	// Use this for initialization
	void Start () {
		m_GuiText = GetComponent<GUIText>();
	}
	
	// Update is called once per frame
	void Update () {
		// Shows DmgCalc.GetRotSub as text every frame.
		m_GuiText.text = DmgCalc.GetRotSub().ToString();
	}
}
