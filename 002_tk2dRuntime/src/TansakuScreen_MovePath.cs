/*
 * Moves this object along a table of points as a per-frame state machine. Initialize stores the
 * table and speed and calls SetWait, so Update first parks the object at a wait position. Once
 * SetMove has been called and the table is set, the object snaps to node 0 and steers toward each
 * following node in turn. It always advances along its own forward axis, so its path follows its
 * rotation, and its turn rate ramps up over time. CheckReachTarget reports when the last node has
 * been reached.
 */
#define ENABLE_LOG

using UnityEngine;

/*
	ノードを順に辿る通常の移動パス
*/
[AddComponentMenu("Tansaku/TansakuScreen_MovePath")]

public class TansakuScreen_MovePath : MonoBehaviour {

	/// <summary>
	/// WaitInit and MoveInit each last one frame and then hand over to Wait and Move. None is the
	/// starting value, and Update does nothing in it until Initialize or SetWait runs.
	/// </summary>
	enum eState{
		WaitInit,
		Wait,

		MoveInit,
		Move,

		None,
	};
	Vector3[] m_PathTbl;	// ノード配列
	float m_MoveSpd;
	float m_RotSpd;
	int m_NodeIdx;
	/// <summary>
	/// Set by SetMove and cleared by both SetWait overloads. Wait only moves on to MoveInit while
	/// this is true.
	/// </summary>
	bool m_MoveReq;
	Quaternion m_DestRot = Quaternion.identity;
	Vector3 m_PosStart = Vector3.zero;
	Vector3 m_MoveStart = Vector3.zero;
	Vector3 m_MoveTarget = Vector3.zero;
	Vector3 m_WaitPos = Vector3.zero;
	eState m_State = eState.None;

	public bool Initialize(Vector3[] pathTbl, float speed){
		m_PathTbl = pathTbl;
		m_MoveSpd = speed;

		m_PosStart = Vector3.zero;

		SetWait();

		return true;
	}

	public void SetWait(float heightCorrect = 0f){
		m_State = eState.WaitInit;
		// Default wait position; heightCorrect shifts only y, e.g. 1.5 gives y = 13.
		m_WaitPos = new Vector3(7.5f, 11.5f + heightCorrect, 18f);
		m_MoveReq = false;
	}
	public void SetWait(Vector3 pos){
		m_State = eState.WaitInit;
		m_WaitPos = pos;
		m_MoveReq = false;
	}

	public void SetMove(){
		m_MoveReq = true;
	}

	/// <summary>
	/// Puts y back to 11.5, keeps x and z, and re-enters WaitInit. m_MoveReq is not cleared, so if
	/// a move was pending, the next Wait frame restarts the path from node 0.
	/// </summary>
	public void SetDeadGround(){
		m_State = eState.WaitInit;
		Vector3 pos_wait = m_WaitPos;
		pos_wait.y = 11.5f;
		m_WaitPos = pos_wait;
	}

	public bool CheckReachTarget(){
		// True once the index reaches the last node. m_PathTbl must already be set.
		if(m_NodeIdx >= (m_PathTbl.Length-1)){
			return true;
		}

		return false;
	}

	void Update(){
		switch(m_State){
		case eState.WaitInit:	Exec_WaitInit();	break;
		case eState.Wait:		Exec_Wait();		break;

		case eState.MoveInit:	Exec_MoveInit();	break;
		case eState.Move:		Exec_Move();		break;

		default:break;
		}
	}

	void Exec_WaitInit(){
		Vector3 pos = m_WaitPos;
		transform.position = pos;
		transform.rotation = Quaternion.identity;
		m_State = eState.Wait;
	}
	void Exec_Wait(){
		if(m_PathTbl == null){
			return;
		}
		// 移動リクエストがあるなら
		if(m_MoveReq){
			m_State = eState.MoveInit;
		}
	}

	void Exec_MoveInit(){
		// Reads index 0 and then index 1, so the table needs at least two nodes.
		m_PosStart = m_PathTbl[0];

		m_NodeIdx = 0;
		m_MoveStart = m_PosStart;
		m_MoveTarget = m_PathTbl[m_NodeIdx+1];

		m_RotSpd = 0.005f;
		m_DestRot = Quaternion.LookRotation(m_MoveTarget - m_MoveStart);

		transform.position = m_MoveStart;
		transform.rotation = Quaternion.LookRotation(m_MoveTarget - m_MoveStart);

		m_State = eState.Move;
	}

	void Exec_Move(){
		Vector3 direction = (m_MoveTarget - transform.position);
		float sqrLen = direction.sqrMagnitude;
		float deltaTime = Time.smoothDeltaTime;

		// Re-aims only while more than 2 units (squared 4) from the target, so the heading stops
		// chasing the point while it is being reached.
		if(Mathf.Pow(2f, 2f) < sqrLen){
			m_DestRot = Quaternion.LookRotation(direction);
		}

		// 回転.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, m_DestRot, deltaTime * m_RotSpd);

		// 移動.
		float speed = deltaTime * m_MoveSpd;
		// If this frame's step is shorter than the remaining distance, the object moves along
		// forward; otherwise it snaps onto the target.
		if(Mathf.Pow(speed,2f) < sqrLen){
			transform.position += transform.forward * speed;
		}else{
			transform.position = m_MoveTarget;
		}


		direction = (m_MoveTarget - transform.position);
		// Within 0.4 units (squared 0.16) counts as arrival. Past the last node the target no
		// longer changes, so m_NodeIdx keeps growing on later frames; CheckReachTarget's >= still
		// holds.
		if(Mathf.Pow(0.4f, 2f) > direction.sqrMagnitude){
			m_NodeIdx++;
			if(m_NodeIdx < (m_PathTbl.Length-1)){
				m_MoveStart = transform.position;
				m_MoveTarget = m_PathTbl[m_NodeIdx+1];
			}
		}

		// The turn rate in degrees per second grows by 45 per second and is capped at 120.
		// Starting from 0.005 it reaches 45 after 1 s and the cap after about 2.67 s. Only
		// MoveInit resets it.
		m_RotSpd += deltaTime * 45f;
		m_RotSpd = Mathf.Clamp(m_RotSpd, 0f, 120f);

	}

}
