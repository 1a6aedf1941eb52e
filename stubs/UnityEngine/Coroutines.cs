// Stand-in for the Unity engine (UnityEngine.dll): coroutines and what they wait for (YieldInstruction,
// Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation; a WWW waits until it is done). A coroutine
// runs at once to its first yield, then after Update on later frames (WaitForEndOfFrame: after OnGUI), in the
// order the coroutines yielded; a yielded IEnumerator runs nested. A coroutine stops when its script's object
// is destroyed or made inactive.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly CoroutineRun m_Run;
		internal Coroutine(CoroutineRun run) { m_Run = run; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
	}

	sealed class CoroutineRun
	{
		internal MonoBehaviour Owner;
		internal string Name;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal float WaitUntil;
		internal int LastFrame, LastEndFrame = -1;
		internal bool Done;
	}

	static class Coroutines
	{
		static readonly List<CoroutineRun> s_Runs = new List<CoroutineRun>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			CoroutineRun run = new CoroutineRun { Owner = owner, Name = name };
			run.Stack.Push(routine);
			s_Runs.Add(run);
			Step(run, false);
			return new Coroutine(run);
		}

		static void Step(CoroutineRun run, bool endOfFrame)
		{
			run.LastFrame = EngineLoop.FrameCount;
			if (endOfFrame) run.LastEndFrame = EngineLoop.FrameCount;
			run.Wait = null;
			while (run.Stack.Count > 0 && !run.Done)
			{
				IEnumerator top = run.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.Exception(e, "coroutine " + run.Owner.GetType().Name + "." + (run.Name ?? top.GetType().Name));
					run.Done = true;
					return;
				}
				if (run.Done) return;
				if (!more) { run.Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { run.Stack.Push((IEnumerator)y); continue; }
				run.Wait = y;
				if (y is WaitForSeconds) run.WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				// Coroutines resume in the order they yielded.
				s_Runs.Remove(run);
				s_Runs.Add(run);
				return;
			}
			run.Done = true;
		}

		static bool Ready(CoroutineRun run, bool endOfFrame)
		{
			object w = run.Wait;
			if (w is WaitForEndOfFrame) return endOfFrame && run.LastEndFrame != EngineLoop.FrameCount;
			if (endOfFrame || run.LastFrame == EngineLoop.FrameCount) return false;
			if (w is WaitForSeconds) return Time.s_Time >= run.WaitUntil;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).m_IsDone;
			if (w is Coroutine) return ((Coroutine)w).m_Run.Done;
			return true;   // null, a number or anything else: the next frame
		}

		internal static void Run(bool endOfFrame)
		{
			foreach (CoroutineRun run in s_Runs.ToArray())
				if (!run.Done && !run.Owner.m_Destroyed && Ready(run, endOfFrame)) Step(run, endOfFrame);
			s_Runs.RemoveAll(r => r.Done || r.Owner.m_Destroyed);
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (CoroutineRun run in s_Runs)
				if (run.Owner == owner && run.Name == name) run.Done = true;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (CoroutineRun run in s_Runs)
				if (ReferenceEquals(run.Owner, owner)) run.Done = true;
		}

		internal static void Clear() { s_Runs.Clear(); }
	}
}
