// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI (GUI, GUILayout, styles, skins, Event).
// Nothing is drawn: a button or toggle answers a press that the host made on its label (EngineLoop.Press), a
// text field answers the text that the host typed (EngineLoop.Type, once), sliders keep their value. What the
// last OnGUI pass drew (labels' text, buttons' and toggles' captions, text fields' values) is kept in order
// for the host (EngineLoop.Drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_Skin, s_DefaultSkin;
		static readonly Stack<Vector2> s_Origins = new Stack<Vector2>();
		internal static Vector2 s_Origin;
		internal static readonly List<string> s_Drawn = new List<string>();

		public static GUISkin skin
		{
			// With no skin set, a blank GUISkin is made once and returned after that; its styles
			// start empty, whereas Unity's default skin comes with the built-in styles.
			get { return s_Skin != null ? s_Skin : (s_DefaultSkin ?? (s_DefaultSkin = new GUISkin())); }
			set { s_Skin = value; }
		}
		public static int depth { get; set; }

		public static void Label(Rect position, string text) { Drew("label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drew("label", text); }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return EngineLoop.TakePress(Drew("button", text)); }
		public static bool Toggle(Rect position, bool value, string text) { return EngineLoop.TakePress(Drew("toggle", text)) ? !value : value; }
		public static string TextField(Rect position, string text) { return Drew("field", Typed(text, -1)); }
		public static string TextArea(Rect position, string text) { return Drew("field", Typed(text, -1)); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }

		// The window's contents are laid out inside it.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			PushOrigin(new Vector2(clientRect.x, clientRect.y));
			try { func(id); }
			finally { PopOrigin(); }
			// The rectangle comes back unchanged; in Unity a window dragged by the player returns
			// its moved rectangle.
			return clientRect;
		}

		internal static string Typed(string text, int maxLength)
		{
			string typed = EngineLoop.TakeTyped();
			if (typed == null) return text;
			return maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
		}

		internal static string Drew(string kind, string text)
		{
			s_Drawn.Add(kind + " " + (text ?? "").Replace('\n', ' '));
			return text;
		}

		internal static void PushOrigin(Vector2 offset)
		{
			s_Origins.Push(s_Origin);
			s_Origin = s_Origin + offset;
		}
		internal static void PopOrigin() { if (s_Origins.Count > 0) s_Origin = s_Origins.Pop(); }

		internal static void BeginFrame()
		{
			s_Origins.Clear();
			s_Origin = Vector2.zero;
			s_Drawn.Clear();
		}
		internal static void Reset()
		{
			BeginFrame();
			s_Skin = null;
			depth = 0;
		}
	}

	public class GUILayout
	{
		/// <summary>
		/// The option holds no width and every layout call ignores its options, so nothing here is
		/// sized by it; in Unity the option fixes the control's width.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { GUI.PushOrigin(new Vector2(screenRect.x, screenRect.y)); }
		public static void EndArea() { GUI.PopOrigin(); }
		/// <summary>
		/// Horizontal groups and flexible space do nothing here, so controls are not placed in rows
		/// as Unity would place them.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Drew("label", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return EngineLoop.TakePress(GUI.Drew("button", text)); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return EngineLoop.TakePress(GUI.Drew("button", text)); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return EngineLoop.TakePress(GUI.Drew("toggle", text)) ? !value : value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Drew("field", GUI.Typed(text, -1)); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Drew("field", GUI.Typed(text, maxLength)); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public class GUIContent
	{
		internal readonly string m_Text;
		public GUIContent(string text) { m_Text = text ?? ""; }
	}

	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle
	{
		readonly GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		readonly GUIStyleState m_OnNormal = new GUIStyleState(), m_OnHover = new GUIStyleState(), m_OnActive = new GUIStyleState(), m_OnFocused = new GUIStyleState();

		public GUIStyleState normal { get { return m_Normal; } }
		public GUIStyleState hover { get { return m_Hover; } }
		public GUIStyleState active { get { return m_Active; } }
		public GUIStyleState focused { get { return m_Focused; } }
		public GUIStyleState onNormal { get { return m_OnNormal; } }
		public GUIStyleState onHover { get { return m_OnHover; } }
		public GUIStyleState onActive { get { return m_OnActive; } }
		public GUIStyleState onFocused { get { return m_OnFocused; } }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		// The text's size in the default font (7 by 16 pixels a character), unless the style fixes it.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = content.m_Text.Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			return new Vector2(fixedWidth > 0f ? fixedWidth : 7f * longest, fixedHeight > 0f ? fixedHeight : 16f * lines.Length);
		}
	}

	public sealed class GUISettings
	{
		public Color cursorColor { get; set; }
	}

	public sealed class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();
		readonly GUISettings m_Settings = new GUISettings();

		public GUISettings settings { get { return m_Settings; } }
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!m_Styles.TryGetValue(styleName, out s)) m_Styles[styleName] = s = new GUIStyle();
			return s;
		}
	}

	public class GUIUtility
	{
		// From the current GUI area or window to the screen.
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint + GUI.s_Origin; }
	}

	public enum EventType { Repaint = 7 }

	// OnGUI runs once a frame, as the repaint.
	public sealed class Event
	{
		static readonly Event s_Current = new Event();
		public static Event current { get { return s_Current; } }
		public EventType type { get { return EventType.Repaint; } }
	}
}
