/*
 * Runs a two-state machine, A and B, on the StateBehaviour base: Start registers an init, exec and
 * exit method for each state, and Update advances it every frame through UpdateState. Each handler
 * logs its own name, and a left mouse press on the GAME input layer inside either exec method
 * switches to the other state.
 */
using UnityEngine;

public class DebugStateBehaviour : StateBehaviour
{
	private enum State : int
	{
		A,
        B
	}
	
	void Start()
	{
		// The trailing argument 0 equals (int)State.A.
		SetStateFuncs(new StateFuncs[] {
                      new StateFuncs(
                               (int)State.B,
							   new InitFunc(InitState_B),
							   new ExecFunc(ExecState_B),
							   new ExitFunc(ExitState_B)
							   ),
                      new StateFuncs(
							   (int)State.A,
							   new InitFunc(InitState_A),
							   new ExecFunc(ExecState_A),
							   new ExitFunc(ExitState_A)
                               )
                      },
                      0
					 );
	}

	void Update()
	{
		UpdateState();
	}

	void InitState_A()
	{
		Util.Log("InitState_A");
	}

	void ExecState_A()
	{
		Util.Log("ExecState_A");

        if (GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME))
        {
            ChangeState((int)State.B);
        }
	}

	void ExitState_A()
	{
		Util.Log("ExitState_A");
	}

	void InitState_B()
	{
		Util.Log("InitState_B");
	}

	void ExecState_B()
	{
		Util.Log("ExecState_B");

        if (GameInput.GetMouseButtonDown(0, GameInput.Layer.GAME))
        {
            ChangeState((int)State.A);
        }
	}

	void ExitState_B()
	{
		Util.Log("ExitState_B");
	}
}
