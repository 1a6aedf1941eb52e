// Stand-in for the Unity engine (UnityEngine.dll): WWW and WWWForm, real HTTP through HttpClient (GET, or POST
// of the form's bytes with the headers the caller sets; file:// reads a local file), and AssetBundle. A request
// started in a frame is complete when the next frame begins: the loop waits for it (EngineLoop.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		sealed class Result { internal int Status; internal string Error; internal byte[] Bytes = new byte[0]; }

		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> s_InFlight = new List<WWW>();
		static readonly Dictionary<(string, int), byte[]> s_Cache = new Dictionary<(string, int), byte[]>();

		readonly string m_Url;
		readonly Task<Result> m_Task;
		(string, int)? m_CacheKey;
		bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Task = Fetch(url, postData, headers);
			s_InFlight.Add(this);
		}
		WWW(string url, byte[] cached)
		{
			m_Url = url;
			m_Task = Task.FromResult(new Result { Status = 200, Bytes = cached });
			s_InFlight.Add(this);
		}

		// An asset bundle kept by URL and version once downloaded.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			byte[] cached;
			// The cache is a dictionary held in memory for this process only, unlike Unity's disk
			// cache, which is kept between runs.
			if (s_Cache.TryGetValue((url, version), out cached)) return new WWW(url, cached);
			WWW www = new WWW(url);
			www.m_CacheKey = (url, version);
			return www;
		}

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Result r = new Result();
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(7));
					if (File.Exists(path)) { r.Status = 200; r.Bytes = await File.ReadAllBytesAsync(path).ConfigureAwait(false); }
					else r.Error = "Couldn't open file " + path;
					return r;
				}
				Uri uri;
				if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				{
					r.Error = "<url> malformed";
					return r;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
					{
						if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							if (req.Content == null) continue;
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
				{
					r.Status = (int)res.StatusCode;
					r.Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) r.Error = r.Status + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				r.Error = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			return r;
		}

		// Called as a frame begins: every request in flight finishes first (up to 30 s of real time).
		internal static void CompleteAll()
		{
			if (s_InFlight.Count == 0) return;
			WWW[] all = s_InFlight.ToArray();
			s_InFlight.Clear();
			Task[] tasks = new Task[all.Length];
			for (int i = 0; i < all.Length; i++) tasks[i] = all[i].m_Task;
			// The game blocks here until every request ends or 35 s pass. The client's 30 s
			// timeout ends requests that Unity's WWW, which has no timeout, would leave running.
			try { Task.WaitAll(tasks, TimeSpan.FromSeconds(35)); } catch (AggregateException) { }
			foreach (WWW w in all)
			{
				Result r = w.m_Task.IsCompletedSuccessfully ? w.m_Task.Result : new Result { Error = "Request timeout" };
				w.m_Error = r.Error;
				w.m_Bytes = r.Bytes;
				w.m_Done = true;
				if (r.Error == null && w.m_CacheKey.HasValue) s_Cache[w.m_CacheKey.Value] = r.Bytes;
				Debug.Log("WWW " + w.m_Url + " -> " + (r.Status != 0 ? r.Status.ToString() : r.Error) + " " + r.Bytes.Length + " bytes");
			}
		}

		internal static void Forget() { s_InFlight.Clear(); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 here, while Unity reports the download's progress as it goes.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		public int size { get { return m_Bytes.Length; } }
		public string text
		{
			get
			{
				if (!m_Done) return "";
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		// A texture from the downloaded image (its size from the image's header).
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				if (m_Done) t.LoadImage(m_Bytes);
				return t;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && m_Done && m_Error == null && m_Bytes.Length > 0) m_Bundle = new AssetBundle(m_Url, m_Bytes);
				return m_Bundle;
			}
		}

		public void Dispose()
		{
			// Once dropped from the in-flight list, the object is never marked done and its
			// HttpClient task is not cancelled, whereas Unity aborts the download.
			s_InFlight.Remove(this);
			m_Bytes = new byte[0];
			m_Bundle = null;
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		// The fields URL-encoded: name=value&name=value.
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (var f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}

	// A downloaded asset bundle: it holds the bytes; its assets are blank prefabs named as asked.
	public sealed class AssetBundle : Object
	{
		readonly byte[] m_Bytes;
		readonly Dictionary<string, GameObject> m_Assets = new Dictionary<string, GameObject>();
		bool m_Unloaded;

		internal AssetBundle(string url, byte[] bytes)
		{
			name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
			m_Bytes = bytes;
		}

		public Object mainAsset { get { return Load(name); } }
		public Object Load(string name)
		{
			if (m_Unloaded || name == null) return null;
			GameObject go;
			if (!m_Assets.TryGetValue(name, out go) || go == null) m_Assets[name] = go = new GameObject(name, true);
			return go;
		}
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Object asset = type == null || type.IsAssignableFrom(typeof(GameObject)) ? Load(name) : null;
			return new AssetBundleRequest(asset);
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (GameObject go in m_Assets.Values) EngineLoop.DestroyNow(go);
			m_Assets.Clear();
			m_Unloaded = true;
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_Asset;
		internal AssetBundleRequest(Object asset) { m_Asset = asset; m_IsDone = true; }
		public Object asset { get { return m_Asset; } }
	}
}
