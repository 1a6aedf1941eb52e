// Stand-in for the Unity engine (UnityEngine.dll): the rendering assets Material, Shader, Texture, Texture2D
// (pixels kept in memory, real PNG encoding), RenderTexture, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// The shaders are not here: each name stands for one shader object, made the first time it is asked for.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Shaders)
			{
				Shader s;
				// Any name gives a shader in this stub, unlike Unity, where Shader.Find returns
				// null for a shader that is not in the build.
				if (!s_Shaders.TryGetValue(name, out s) || s == null) s_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		// A colour never set reads as white, the shaders' usual default.
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
	}

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public sealed class Texture2D : Texture
	{
		int m_Width, m_Height;
		Color[] m_Pixels;
		byte[] m_Image;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored here, so the texture has no mip levels and
		/// keeps only its size and pixel colours.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		// Blank (clear) until written.
		Color[] Pixels { get { return m_Pixels ?? (m_Pixels = new Color[m_Width * m_Height]); } }

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Width * m_Height)
				throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture size");
			m_Pixels = (Color[])colors.Clone();
		}
		// Nothing is rendered, so the screen reads as clear: the area copied into the texture becomes clear.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color[] p = Pixels;
			int w = (int)source.width, h = (int)source.height;
			for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
				for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
					p[y * m_Width + x] = Color.clear;
		}
		/// <summary>
		/// Apply does nothing here, while Unity uploads the pixels to the graphics card, so nothing
		/// that Apply would make visible takes effect.
		/// </summary>
		public void Apply() { }

		// Keeps the encoded image and takes its size from the PNG or JPEG header; the pixels are not decoded.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || !ReadImageSize(data, out w, out h)) return false;
			m_Image = (byte[])data.Clone();
			m_Width = w; m_Height = h; m_Pixels = null;
			return true;
		}
		static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		// An 8-bit RGBA PNG of the pixels (rows stored top first, so the bottom row of the texture comes last).
		public byte[] EncodeToPNG()
		{
			Color[] p = Pixels;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + m_Width * 4];
				for (int y = m_Height - 1; y >= 0; y--)
				{
					for (int x = 0; x < m_Width; x++)
					{
						Color32 c = p[y * m_Width + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, m_Width); PutInt(ihdr, 4, m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
			s.Write(tail, 0, 4);
		}
		static uint Crc(uint crc, byte[] b, int start, int count)
		{
			for (int i = start; i < start + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public sealed class RenderTexture : Texture
	{
		int m_Width, m_Height;

		/// <summary>
		/// Depth and format are ignored in this stub, and no render target is created, so only the
		/// width and height can be read back.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; }

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		public static RenderTexture active;
	}

	public sealed class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		// For Resources and asset bundles: an asset holding a file's bytes.
		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		// The bytes read as UTF-8 (a leading byte order mark is dropped).
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
	}
}
