// Stand-in for the Unity engine (UnityEngine.dll): the bridge to Android's Java classes. There is no Java
// here: a call is logged and does nothing.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly string m_ClassName;
		internal AndroidJavaObject(string className) { m_ClassName = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + m_ClassName + "." + methodName + " (no Java here)");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
