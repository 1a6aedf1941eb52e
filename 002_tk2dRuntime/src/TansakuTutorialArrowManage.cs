/*
 * Shows a tutorial arrow on request and hides it once a caller-supplied condition returns true.
 * Disp stores the request, the Wait state picks it up on a later Update and switches to Disp,
 * whose entry places the shared TutorialArrow and whose exit turns it off and clears the request.
 */
using UnityEngine;
using System;
  
public class TansakuTutorialArrowManage : StateBehaviour
{
	public event Func<bool> m_Func;
	public GameObject prefab_TutorialArrow;

	private GameObject m_TargetObj;
	private string m_NodeName;

	private bool m_Disp;
	private Vector3 m_Offset;
	private float m_Scale;

	//======================================
	// チュートリアル矢印
	//======================================
	public void Disp( GameObject gameObj, string nodeName, Func<bool> func, Vector3 offset, float scale = 1f )
	{
		m_TargetObj = gameObj;
		m_NodeName = nodeName;
		// Assignment replaces any earlier handler rather than adding to it.
		m_Func = func;
		m_Offset = offset;
		m_Scale = scale;
		m_Disp = true;
	}

	public bool CheckDisp()
	{
		// 1 is the value of eState.Disp.
		return ( m_State == 1 );	// StateがDISPの場合はtrueを返す
	}

	//======================================
	// StateMachine用
	//======================================
	private enum eState
	{
		Wait = 0,
		Disp,
	}

	void Awake()
	{
		ParamInit();
		SetStateFuncs( new StateFuncs[] {
			new StateFuncs( (int)eState.Wait,  null,				Exec_Wait,	null ),
			new StateFuncs( (int)eState.Disp,  Init_Disp,	Exec_Disp,		Exit_Disp ),
		}, (int)eState.Wait );
	}

	void Start()
	{
		if( prefab_TutorialArrow != null){
		Instantiate( prefab_TutorialArrow );
	}
	}

	// Update is called once per frame
	void Update()
	{
		UpdateState();
	}

	void OnDestroy()
	{
		TutorialArrow.Delete();
	}

	void Exec_Wait()
	{
		if (prefab_TutorialArrow == null) {
			return;
		}
		if( !m_Disp ){
			return;
		}
		// A request with no condition is dropped, since Exec_Disp calls m_Func every frame.
		if( m_Func == null ){
			m_Disp = false;
			return;
		}
		ChangeState((int)eState.Disp);
	}

	void Init_Disp()
	{
		TutorialArrow.arrowScale = new Vector3( m_Scale, m_Scale, m_Scale );
		TutorialArrow.defPos = m_Offset;
		TutorialArrow.On( m_TargetObj, m_NodeName );
	}

	void Exec_Disp()
	{
		if( m_Func() ){
			ChangeState((int)eState.Wait);
		}
	}

	void Exit_Disp()
	{
		// ParamInit sets m_Scale back to 1, so the next line restores the arrow to unit scale
		// (1,1,1).
		ParamInit();
		TutorialArrow.arrowScale = new Vector3( m_Scale, m_Scale, m_Scale );
		TutorialArrow.Off();
	}

	void ParamInit()
	{
		m_Func = null;
		m_TargetObj = null;
		m_NodeName = null;
		m_Disp = false;
		m_Scale = 1f;
		m_Offset = Vector3.zero;
	}
}
