/*
 * Drives a monster's feeding reactions at home with a small state machine. Update runs the handler
 * for m_Act; when the handler changes m_Act, the matching Init method runs in the same frame and
 * starts that state's animation. Wait maps m_Reaction to EatHappy, EatHate or Full. Each of those
 * plays animations on m_Monster and returns to Wait when they finish. SetMonster must be called
 * before Update runs. An IMGUI Back button shown during Wait destroys the menu, and OnDestroy then
 * puts the monster back on animation 0.
 */
using UnityEngine;

public class HomeFeedMenu : MonoBehaviour
{
	public GUISkin ButtonSkin;
	public HomeFoodFactory FoodFactory;
	
	public void SetMonster( HomeMonster monster )
	{
		if( null == monster ) { return; }
		m_Monster = monster;
	}
	
	private HomeMonster m_Monster;
	
	private void Start()
	{
		// The food factory clone becomes a child of this menu, so it is destroyed along with it.
		m_FoodFactory = Instantiate( FoodFactory, Vector3.zero, Quaternion.identity ) as HomeFoodFactory;
		if( m_FoodFactory ) {
			m_FoodFactory.transform.parent = transform;
		}
	}
	
	private void OnDestroy()
	{
		m_Monster.PlayAnim( 0, true, true );
	}

	private enum Act
	{
		Wait,
		EatHappy,
		EatHate,
		Full,
		Max,
	}
	
	/// <summary>
	/// Starts as Wait, the enum's first value, without InitWait being called.
	/// </summary>
	private Act m_Act;
	
	private void Update()
	{
		// Init runs only when the state changes, so staying in a state never restarts its
		// animation.
		Act prev = m_Act;
		switch( m_Act ) {
		case Act.Wait: UpdateWait();break;
		case Act.EatHate:UpdateEatHate();break;
		case Act.EatHappy:UpdateEatHappy();break;
		case Act.Full:UpdateFull();break;
		}
		if( prev != m_Act ) {
			InitAct( m_Act );
		}
	}
	
	private HomeFoodFactory m_FoodFactory;
	
	private HomeMonster.EatReaction m_Reaction = HomeMonster.EatReaction.Max;
	
	private void OnGUI()
	{
		if( null == m_Monster ) { return; }
		if( Act.Wait != m_Act ) { return; }
		
		float h_max = Screen.height * 0.05f;
		GUILayout.BeginArea( new Rect( Screen.width * 0.1f, Screen.height * 0.7f, Screen.width * 0.8f, Screen.height * 0.2f ) );
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if( GUILayout.Button( "Back", GUILayout.Height( h_max ), GUILayout.Width( Screen.width * 0.2f ) ) ) {
			Destroy( gameObject );
			return;
		}

		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	private void InitAct( Act act )
	{
		switch( act ) {
		case Act.Wait: InitWait(); break;
		case Act.EatHate: InitEatHate(); break;
		case Act.EatHappy: InitEatHappy(); break;
		case Act.Full: InitFull(); break;
		}
	}
	
	private void InitWait()
	{
		m_Monster.PlayAnim( 0, true, true );
	}
	
	private void UpdateWait()
	{
		// Any other reaction, Max included, keeps the state at Wait. The reaction is cleared every
		// frame, so each one is acted on once.
		switch( m_Reaction ) {
		case HomeMonster.EatReaction.Happy: m_Act = Act.EatHappy; break;
		case HomeMonster.EatReaction.Hate: m_Act = Act.EatHate; break;
		case HomeMonster.EatReaction.Full:  m_Act = Act.Full; break;
		}
		m_Reaction = HomeMonster.EatReaction.Max;
	}
	
	private void InitEatHappy()
	{
		m_Monster.PlayAnim( 1 ,false, true);
		m_Monster.ResetEatTime();
	}
	
	private void UpdateEatHappy()
	{
		// Works in two stages. When animation 1 ends, the food is removed and animation 4 starts.
		// When that non-1 animation ends, the state returns to Wait.
		if( 1 == m_Monster.GetAnimNo() ) {
			if( m_Monster.IsAnimEnd() ) {
				m_Monster.DeleteFoodObj();
				m_Monster.PlayAnim( 4, false, true );
			}
		}
		else {
			if( m_Monster.IsAnimEnd() ) {
				m_Act = Act.Wait;
			}
		}
	}
	
	private float m_EatCnt;
	
	private void InitEatHate()
	{
		m_Monster.PlayAnim( 1 ,false, true);
		m_Monster.ResetEatTime();
		
		m_EatCnt = 0.0f;
	}
	
	private void UpdateEatHate()
	{
		if( 1 == m_Monster.GetAnimNo() ) {
			// Leaves animation 1 when it ends or once m_EatCnt passes 25/30 s (about 0.83 s after
			// InitEatHate). Unlike the happy path, the food is removed only after the second
			// animation ends.
			if( 25.0f / 30.0f < m_EatCnt || m_Monster.IsAnimEnd() ) {
				m_Monster.PlayAnim( 2, false );
			}						
		}
		else {
			if( m_Monster.IsAnimEnd() ) {
				m_Monster.DeleteFoodObj();
				m_Act = Act.Wait;
			}
		}
		// The time is added after the check, so the first frame compares against 0.
		m_EatCnt += Time.deltaTime;
	}
	
	private void InitFull()
	{
		m_Monster.PlayAnim( 2, false, true );
	}
	
	private void UpdateFull()
	{
		if( m_Monster.IsAnimEnd() ) {
			m_Act = Act.Wait;
		}
	}
}
