// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour, the base of the game's scripts; the player
// loop (EngineLoop) calls their messages; coroutines run by the loop (Coroutines.cs).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		// The named method (public or not) returning IEnumerator, with the value if it takes one.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value, true);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new[] { EngineLoop.ConvertArg(value, m.GetParameters()[0].ParameterType) };
			IEnumerator routine = EngineLoop.Invoke(this, m, args) as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
