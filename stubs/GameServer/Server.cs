// Stand-in for the game's server: an in-process HTTP listener on localhost that answers the game's
// POSTs to /appli/bm/php/<path>.php and its downloads (version lists, bundles, textures, web pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
	public sealed class Server
	{
		/// <summary>The server version the client must send as SERVER_VER (GameGlobalObj.m_ServerVersion).</summary>
		public const int Version = 33;
		/// <summary>Set by a test only: every .php request is answered with the maintenance error.</summary>
		public static bool Maintenance;
		/// <summary>Set by a test only: days the server's calendar runs ahead of today (the daily login bonus reads it).</summary>
		public static int DayShift;
		/// <summary>The bank's word on a transaction id; the platform bank stand-in never pays, so nothing is paid
		/// unless a test sets this.</summary>
		public static Func<string, bool> IsPaidTransaction = id => false;

		const string PhpDir = "/appli/bm/php/";
		static readonly object s_Lock = new object();
		static Server s_Running;

		readonly HttpListener m_Listener = new HttpListener();
		readonly Store m_Store;

		Server(string prefix)
		{
			m_Store = new Store(Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "GameServerData"));
			m_Listener.Prefixes.Add(prefix);
		}

		/// <summary>Starts listening (once per process: a second call returns the running server).</summary>
		public static Server Start(string prefix = "http://localhost:80/")
		{
			lock (s_Lock)
			{
				if (s_Running != null) return s_Running;
				Server s = new Server(prefix);
				s.m_Listener.Start();
				new Thread(s.Loop) { IsBackground = true, Name = "GameServer" }.Start();
				s_Running = s;
				return s;
			}
		}

		public void Stop()
		{
			lock (s_Lock)
			{
				if (s_Running == this) s_Running = null;
				try { m_Listener.Stop(); m_Listener.Close(); } catch (ObjectDisposedException) { }
			}
		}

		void Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = m_Listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			int status = 200;
			byte[] body;
			string type = "text/plain; charset=utf-8";
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				if (path.StartsWith(PhpDir) && path.EndsWith(".php"))
				{
					Request req = Request.Read(ctx.Request, path.Substring(PhpDir.Length));
					string text;
					lock (m_Store) text = Answer(req);
					body = Encoding.UTF8.GetBytes(text);
				}
				else
				{
					body = m_Store.Download(path.TrimStart('/'), out type);
					if (body == null)
					{
						Console.WriteLine("GameServer: unknown download " + path);
						status = 404;
						body = Encoding.UTF8.GetBytes("err not found");
					}
				}
			}
			catch (ArgumentException e)		// a request naming what the user does not have
			{
				Console.WriteLine("GameServer: " + e.Message);
				body = Encoding.UTF8.GetBytes("err " + e.Message);
			}
			catch (Exception e)
			{
				Console.WriteLine("GameServer: " + e);
				body = Encoding.UTF8.GetBytes("err " + e.GetType().Name);
			}
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		/// <summary>The checks every script makes (maintenance, version, login key), then the route.</summary>
		string Answer(Request req)
		{
			if (Maintenance)
				return "game_server_error/maintenance/" + m_Store.Setting("maintenance").ToJsonString();
			string ver = req.Str("SERVER_VER", null);
			if (ver != null ? ver != Version.ToString() : !Routes.WithoutLogin(req.Path))
				return "game_server_error/version";
			if (!Routes.WithoutLogin(req.Path))
			{
				req.User = m_Store.FindUser(req.Int("LOGIN_ID", -1));
				if (req.User == null || string.IsNullOrEmpty(req.User.Key) || req.User.Key != req.Str("LOGIN_KEY", ""))
					return "game_server_error/login_data";
			}
			req.Store = m_Store;
			string answer = Routes.Answer(req);
			if (answer == null)
			{
				Console.WriteLine("GameServer: unknown path " + req.Path);
				return "err unknown path " + req.Path;
			}
			return answer;
		}
	}

	/// <summary>One POST: the script path (without "Game2/"), the form fields and the query string.</summary>
	sealed class Request
	{
		public string Path;
		public User User;
		internal Store Store;
		readonly Dictionary<string, List<string>> m_Fields = new Dictionary<string, List<string>>();

		internal static Request Read(HttpListenerRequest http, string path)
		{
			Request r = new Request { Path = path.StartsWith("Game2/") ? path.Substring(6) : path };
			// The game appends "?ACLUID=.." to a path that may already hold "?transactionId=..".
			string raw = http.RawUrl;
			int q = raw.IndexOf('?');
			if (q >= 0) r.AddPairs(raw.Substring(q + 1).Replace('?', '&'));
			string body;
			using (StreamReader sr = new StreamReader(http.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
			string ctype = http.ContentType ?? "";
			int b = ctype.IndexOf("boundary=");
			if (b >= 0) r.AddMultipart(body, ctype.Substring(b + 9).Trim('"'));
			else r.AddPairs(body);
			return r;
		}

		void Add(string k, string v)
		{
			if (!m_Fields.TryGetValue(k, out List<string> l)) m_Fields[k] = l = new List<string>();
			l.Add(v);
		}

		void AddPairs(string s)
		{
			foreach (string pair in s.Split('&'))
			{
				if (pair.Length == 0) continue;
				int e = pair.IndexOf('=');
				Add(HttpUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e)), e < 0 ? "" : HttpUtility.UrlDecode(pair.Substring(e + 1)));
			}
		}

		void AddMultipart(string body, string boundary)
		{
			foreach (string part in body.Split("--" + boundary))
			{
				int n = part.IndexOf("name=\"");
				int h = part.IndexOf("\r\n\r\n");
				if (n < 0 || h < 0) continue;
				string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
				string v = part.Substring(h + 4);
				Add(name, v.EndsWith("\r\n") ? v.Substring(0, v.Length - 2) : v);
			}
		}

		public string Str(string name, string def = "")
		{
			return m_Fields.TryGetValue(name, out List<string> l) ? l[0] : def;
		}

		public int Int(string name, int def = 0)
		{
			return int.TryParse(Str(name, null), out int v) ? v : def;
		}

		public int[] Ints(string name)
		{
			List<int> r = new List<int>();
			if (m_Fields.TryGetValue(name, out List<string> l))
				foreach (string s in l) if (int.TryParse(s, out int v)) r.Add(v);
			return r.ToArray();
		}
	}
}
