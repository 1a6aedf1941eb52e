/*
 * Circles this object on the horizontal plane around the position it had when Initialize ran,
 * turning its yaw with the angle.
 */
#define ENABLE_LOG

using UnityEngine;

/*
	円移動
*/
[AddComponentMenu("Tansaku/TansakuScreen_MoveRound")]

public class TansakuScreen_MoveRound : MonoBehaviour {

	Vector3 m_BasePos;
	float m_Rad;
	float m_RotSpd;
	float m_RotNow;

	public bool Initialize(float rad, float roundSec){
		m_Rad = rad;
		// Degrees per second; for example, roundSec 4 gives 90°/s.
		m_RotSpd = 360f / roundSec;
		m_BasePos = transform.position;

		return true;
	}



	void Update(){
		Exec_Move();

	}

	void Exec_Move(){
		m_RotNow += m_RotSpd * Time.deltaTime;
		if(360f <= m_RotNow){
			m_RotNow -= 360f;
		}


		float angNow = m_RotNow * 0.017453292f;		// PI / 180	(degree ⇒ radian) 
		Vector3 vecPos = new Vector3(Mathf.Cos(angNow), 0, Mathf.Sin(angNow))  * m_Rad;


		transform.position = m_BasePos + vecPos;
		
		Vector3 angle = transform.localEulerAngles;
		angle.y = -m_RotNow;
		transform.localEulerAngles = angle;
	}

}
