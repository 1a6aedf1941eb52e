using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Helpers the job tests share (`using static GameTestKit;`): frame waits, requests through the game's own AppWeb
// classes against the server stand-in, the login, and reflection on the members and states the screens keep private.
public static class GameTestKit
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Fresh global objects. A HomeMain load elsewhere holds the loading object until HomeRoot lets it go, which
	/// would stop every later scene change.</summary>
	public static void Fresh()
	{
		ServerFixture.NewGlobals();
		BMLoadingObj.SetEnableDestroy(true);
	}

	/// <summary>Frames run until done() holds, within the frame budget.</summary>
	public static void Wait(Func<bool> done, int frames = 600) { Assert.True(EngineLoop.RunUntil(done, frames)); }

	/// <summary>An AppWebBase request run to its end, which must not be an error.</summary>
	public static T Run<T>(T web, Action<T> request, int frames = 600) where T : AppWebBase
	{
		request(web);
		Wait(() => web.IsDone(), frames);
		Assert.False(web.IsError());
		return web;
	}

	/// <summary>A form of name, value pairs posted to a server path (Game2/...) through AppWeb; the reply's text.</summary>
	public static string Post(string path, params object[] fields)
	{
		AppWeb web = new GameObject("Post").AddComponent<AppWeb>();
		web.CodePath = path;
		WWWForm form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2) form.AddField((string)fields[i], fields[i + 1].ToString());
		web.SetWWWForm(form);
		string reply = null;
		Run(web, w => w.ExecRequest(t => reply = t, null, true), 300);
		return reply;
	}

	/// <summary>A user logged in through AppWebLogin: login.php, then the master tables (without loadTables the login
	/// object is gone once login.php has answered, so no table is loaded); with a starter slot (0 on) the user also
	/// holds that intro slot's starter monster.</summary>
	public static int LogIn(int user_id, string name, int starter = -1, int gender = 0, bool loadTables = true)
	{
		GameObject obj = new GameObject("Login");
		AppWebLogin login = obj.AddComponent<AppWebLogin>();
		login.Request(user_id, name, gender);
		if (loadTables) Wait(() => login.IsDone() || AppWebLogin.DownloadError);
		else Wait(() => UserStatus.systemInfo.LoginKey != string.Empty || AppWebLogin.DownloadError, 300);
		Assert.False(AppWebLogin.DownloadError);
		UnityEngine.Object.Destroy(obj);
		if (starter >= 0) Post("Game2/Home/SetIntroSelectMonster.php", "user_id", user_id, "select_idx", starter);
		return user_id;
	}

	/// <summary>The platform (Mobage stand-in) signs in the user MOBAGE_USER_ID/MOBAGE_NICKNAME name, as the login scene does.</summary>
	public static void SignIn(int platform_id, string nickname = null, int frames = 600)
	{
		Environment.SetEnvironmentVariable("MOBAGE_USER_ID", platform_id.ToString());
		Environment.SetEnvironmentVariable("MOBAGE_NICKNAME", nickname);
		try
		{
			PlatformAccountManager.PlatformInitialize();
			PlatformAccountManager.Initialize();
			PlatformAccountManager.PauseLoginDlg(false);
			Wait(() => PlatformAccountManager.GetPlatformID() == platform_id, frames);
		}
		finally
		{
			Environment.SetEnvironmentVariable("MOBAGE_USER_ID", null);
			Environment.SetEnvironmentVariable("MOBAGE_NICKNAME", null);
		}
	}

	// A layout prefab (an inspector reference, set in the editor): the parts at the given paths, each with a text
	// mesh and a sprite.
	public static GameObject Layout(params string[] paths)
	{
		GameObject prefab = EngineLoop.NewPrefab("Layout");
		foreach (string path in paths)
		{
			Transform parent = prefab.transform;
			foreach (string name in path.Split('/'))
			{
				Transform part = parent.Find(name);
				if (part == null)
				{
					GameObject o = new GameObject(name);
					o.AddComponent<tk2dTextMesh>();
					o.AddComponent<tk2dSprite>();
					o.transform.parent = parent;
					part = o.transform;
				}
				parent = part;
			}
		}
		return prefab;
	}

	/// <summary>The text that the named part of a layout shows.</summary>
	public static string Text(GameObject layout, string name) { return CommonFunc.SearchChild(layout, name).GetComponent<tk2dTextMesh>().text; }

	// Reflection on a member of the object's class or a base class; a Type stands for its static members.
	static FieldInfo FindField(object o, string name)
	{
		for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Any);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}

	public static object Get(object o, string name) { return FindField(o, name).GetValue(o is Type ? null : o); }

	public static T Get<T>(object o, string name) { return (T)Get(o, name); }

	public static void Set(object o, string name, object value) { FindField(o, name).SetValue(o is Type ? null : o, value); }

	public static object Call(object o, string name, params object[] args)
	{
		for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, Any);
			if (m != null) return m.Invoke(o is Type ? null : o, args);
		}
		throw new MissingMethodException(name);
	}

	/// <summary>What the engine logged while the body ran (results that a screen only logs).</summary>
	public static string LogOf(Action body)
	{
		System.IO.TextWriter old = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		try { body(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	/// <summary>The state a StateBehaviour is in.</summary>
	public static int StateOf(StateBehaviour sb) { return (int)typeof(StateBehaviour).GetField("m_State", Any).GetValue(sb); }

	/// <summary>A StateBehaviour sent to a state as its own code does (applied in its LateUpdate).</summary>
	public static void ChangeState(StateBehaviour sb, int state) { typeof(StateBehaviour).GetMethod("ChangeState", Any).Invoke(sb, new object[] { state }); }
}
