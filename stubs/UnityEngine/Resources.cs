// Stand-in for the Unity engine (UnityEngine.dll): Resources, the assets packed with the game. A file under
// EngineLoop.ResourcesRoot named as the path plus any extension (.txt, .csv, .tsv, .bytes, ...) is a
// TextAsset; no prefabs are packed, so a GameObject is never found.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> s_Loaded = new Dictionary<string, TextAsset>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineLoop.ResourcesRoot == null || string.IsNullOrEmpty(path) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(EngineLoop.ResourcesRoot, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != name) continue;
				TextAsset asset;
				if (!s_Loaded.TryGetValue(file, out asset) || asset == null) s_Loaded[file] = asset = new TextAsset(name, File.ReadAllBytes(file));
				return asset;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }
	}
}
