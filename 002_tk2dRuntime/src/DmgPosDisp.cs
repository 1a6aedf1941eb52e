/*
 * Each frame, labels the player's side relative to the enemy. It adds the enemy model's z rotation
 * to the player's Move value and normalizes the sum with AdjustRot. It disables itself when the
 * debug GUI flag is off or no GUIText is attached.
 */
using UnityEngine;

public class DmgPosDisp : MonoBehaviour {

	private GUIText m_GuiText;
	// Use this for initialization
	void Start () {
		
		if( TestDataManage.Data.DebugGUIDisp == false ){
			CommonFunc.SetActive( gameObject,false );
			return;
		}
		
		m_GuiText = GetComponent<GUIText>();
		
		if( ( m_GuiText == null ) ){
			CommonFunc.SetActive( gameObject,false );
			return;
		}
	}
	
	// Update is called once per frame
	void Update () {
		BattleChara ply = BattleCommon.Instance.GetFgt(0);
		BattleChara enm = BattleCommon.Instance.GetFgt(1);
		
		if( ( ply == null ) || ( enm == null ) ) return;

		float rot = enm.GetMonster().transform.localEulerAngles.z;
		rot += ply.GetMove().Move;
		rot = BattleCommonFunc.AdjustRot( rot );
		
		m_GuiText.material.color = Color.yellow;
		
		// Uses 90-degree sectors centred on 0, 90, 180 and 270; for example, 100 falls in 45 to
		// 135 and shows "Right".
		if( rot >= 315 || rot < 45 )
			m_GuiText.text = "Back";
		else if( rot >= 45 && rot < 135 )
			m_GuiText.text = "Right";
		else if( rot >= 135 && rot < 225 )
			m_GuiText.text = "Front";
		else if( rot >= 225 && rot < 315 )
			m_GuiText.text = "Left";
		else {
			m_GuiText.material.color = Color.red;
			m_GuiText.text = "Errer!";
		}
	}
}
