// Stand-in for the Unity engine (UnityEngine.dll): Debug, the engine's log, written to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("WARNING: ", message); }
		public static void LogError(object message) { Write("ERROR: ", message); }

		static readonly System.Collections.Generic.HashSet<string> s_Thrown = new System.Collections.Generic.HashSet<string>();

		// An exception thrown in a script: logged (the same one from the same place once, as the
		// engine's console collapses repeats), and the loop goes on.
		internal static void Exception(Exception e, object where)
		{
			// The engine's own reflection frames are left out of the stack trace.
			var lines = new System.Collections.Generic.List<string>();
			foreach (string line in e.ToString().Split('\n'))
				if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains("UnityEngine.EngineLoop.Invoke")) lines.Add(line.TrimEnd('\r'));
			string text = string.Join("\n", lines);
			lock (s_Thrown) if (!s_Thrown.Add(where + text)) return;
			Write("EXCEPTION in " + where + ": ", text);
		}

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (Console.Out) Console.Out.WriteLine(kind + text);
		}
	}
}
