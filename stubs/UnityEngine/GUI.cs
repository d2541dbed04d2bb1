// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent): each
// OnGUI pass records what it draws as the frame's screen, and queued clicks, grid choices, typing
// and hovering are answered by the controls they name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class GUINode
	{
		public string kind, text, tooltip;
		public bool greyed;
		public int index, selected;
		public string[] cells;
		public readonly List<GUINode> children = new List<GUINode>();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin current, builtin;
		public static GUISkin skin { get { return current ?? (builtin = builtin ?? new GUISkin()); } set { current = value; } }
		public static Color color = Color.white;
		public static string tooltip = string.Empty;

		internal static List<GUINode> frame = new List<GUINode>(), last = new List<GUINode>();
		static readonly Stack<GUINode> open = new Stack<GUINode>();
		static string clickText, hoverText, typeText;
		static int typeField = -1, gridNumber = -1, gridIndex, fields, grids;
		/// <summary>What the last queued click hit, or null if nothing drawn answered it.</summary>
		public static string clicked;

		internal static void Reset() { frame = new List<GUINode>(); last = new List<GUINode>(); clickText = hoverText = typeText = null; typeField = gridNumber = -1; current = null; }

		public static void QueueClick(string text) { clickText = text; clicked = null; }
		public static void QueueHover(string text) { hoverText = text; }
		/// <summary>Types into the field-th text field, if the last frame drew one; false if it did not.</summary>
		public static bool QueueType(int field, string text)
		{
			if (!last.Any(n => HasField(n, field))) return false;
			typeField = field; typeText = text;
			return true;
		}
		static bool HasField(GUINode n, int field) { return n.kind == "field" && n.index == field || n.children.Any(c => HasField(c, field)); }
		public static void QueueGrid(int grid, int index) { gridNumber = grid; gridIndex = index; }

		internal static void BeginFrame() { frame = new List<GUINode>(); fields = grids = 0; }
		internal static void BeginCall() { current = null; color = Color.white; open.Clear(); tooltip = string.Empty; }
		internal static void EndCall() { open.Clear(); }
		internal static void EndFrame()
		{
			last = frame;
			if (clickText != null) { clicked = clicked ?? string.Empty; clickText = null; }
			typeField = gridNumber = -1;
		}

		internal static GUINode Add(string kind, string text)
		{
			GUINode node = new GUINode { kind = kind, text = text ?? string.Empty };
			if (open.Count > 0) open.Peek().children.Add(node); else frame.Add(node);
			return node;
		}
		internal static void Push(GUINode node) { open.Push(node); }
		internal static void Pop() { if (open.Count > 0) open.Pop(); }

		static bool Matches(string want, GUIContent content)
		{
			if (want == null) return false;
			string text = content.text != string.Empty ? content.text : content.image != null ? content.image.name : string.Empty;
			return text == want || text.Split('\n')[0].Trim() == want.Trim();
		}

		internal static bool Button(GUIContent content, GUIStyle style)
		{
			GUINode node = Add("button", Shown(content) + (content.text != string.Empty && content.image != null ? " <" + content.image.name + ">" : string.Empty));
			node.tooltip = content.tooltip;
			if (hoverText != null && Matches(hoverText, content)) tooltip = content.tooltip ?? string.Empty;
			if (clicked == null && clickText != null && Matches(clickText, content)) { clicked = Shown(content); return true; }
			return false;
		}

		internal static bool Toggle(bool value, string text)
		{
			if (clicked == null && clickText != null && text == clickText) { clicked = text; value = !value; }
			Add("toggle", text).selected = value ? 1 : 0;
			return value;
		}

		internal static string Field(string text, int maxLength)
		{
			int k = fields++;
			if (k == typeField) { text = typeText; typeField = -1; }
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			Add("field", text).index = k;
			return text;
		}

		internal static int Grid(int selected, string[] cells)
		{
			int k = grids++;
			if (k == gridNumber) { selected = gridIndex; gridNumber = -1; }
			int hit = clicked == null && clickText != null ? Array.IndexOf(cells, clickText) : -1;
			if (hit >= 0) { clicked = clickText; selected = hit; }
			GUINode node = Add("grid", string.Empty);
			node.index = k; node.cells = cells; node.selected = selected;
			return selected;
		}

		static string Shown(GUIContent content) { return content.text != string.Empty ? content.text : content.image != null ? content.image.name : string.Empty; }

		/// <summary>
		/// The position is ignored and the label joins the layout as GUILayout.Label would add it,
		/// whereas Unity's GUI.Label draws at the given rectangle.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { GUILayout.Label(text, style); }

		/// <summary>The last frame's GUI as indented text.</summary>
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUINode n in last) Write(sb, n, 0);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, GUINode n, int depth)
		{
			string pad = new string(' ', depth * 2);
			switch (n.kind) {
				case "window":
					sb.Append(pad).Append("== ").Append(n.text).AppendLine(" ==");
					foreach (GUINode c in n.children) Write(sb, c, depth + 1);
					break;
				case "group":
					foreach (GUINode c in n.children) Write(sb, c, depth);
					break;
				case "row":
					string line = string.Join("  |  ", Flatten(n).Select(c => Inline(c)).Where(s => s != string.Empty));
					if (line != string.Empty) sb.Append(pad).AppendLine(line);
					break;
				default:
					string s = Inline(n);
					if (s != string.Empty) sb.Append(pad).AppendLine(s.Replace("\n", "\n" + pad));
					break;
			}
		}

		static IEnumerable<GUINode> Flatten(GUINode n)
		{
			foreach (GUINode c in n.children)
				if (c.kind == "row" || c.kind == "group") foreach (GUINode d in Flatten(c)) yield return d;
				else yield return c;
		}

		static string Inline(GUINode n)
		{
			switch (n.kind) {
				case "label": return n.text + (n.greyed ? " (greyed)" : string.Empty);
				case "button": return "[" + n.text + "]";
				case "field": return "{" + n.index + ": " + n.text + "}";
				case "toggle": return (n.selected == 1 ? "[x] " : "[ ] ") + n.text;
				case "grid": return "grid " + n.index + ": " + string.Join(" ", n.cells.Select((c, i) => i == n.selected ? "<" + c + ">" : c));
				case "window": return "== " + n.text + " ==";
			}
			return string.Empty;
		}
	}

	public sealed class GUILayoutOption
	{
		internal string kind; internal float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
		public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption("minheight", height); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandwidth", expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandheight", expand ? 1 : 0); }

		/// <summary>
		/// The options are ignored and screenRect comes back unchanged, whereas Unity lays the
		/// window out from its contents and returns the resulting rectangle.
		/// </summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUINode node = GUI.Add("window", text);
			GUI.Push(node);
			string tip = GUI.tooltip;
			try { func(id); } finally { GUI.Pop(); GUI.tooltip = tip; }
			return screenRect;
		}

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Add("label", text).greyed = style != null && style.normal.textColor == Color.gray;
		}

		/// <summary>
		/// Every Button overload drops its layout options, and the style is only passed to
		/// GUI.Button, which never reads it; Unity sizes and draws the button with both.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new GUIContent(text), GUI.skin.button); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(new GUIContent(text), style); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Button(content, GUI.skin.button); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(content, style); }

		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text, -1); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text, maxLength); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text, -1); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Toggle(value, text); }

		/// <summary>
		/// xCount and the layout options are ignored, so the cells form one flat list, unlike
		/// Unity, which places xCount cells in each row.
		/// </summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Grid(selected, texts); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Grid(selected, images.Select(i => i != null ? i.name : string.Empty).ToArray());
		}

		/// <summary>
		/// Both spacing calls are empty, while Unity's insert a fixed or a flexible gap into the
		/// layout.
		/// </summary>
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { GUI.Push(GUI.Add("row", string.Empty)); }
		public static void EndHorizontal() { GUI.Pop(); }
		public static void BeginVertical(params GUILayoutOption[] options) { GUI.Push(GUI.Add("group", string.Empty)); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginVertical(options); }
		public static void EndVertical() { GUI.Pop(); }
		public static void BeginArea(Rect screenRect) { GUI.Push(GUI.Add("group", string.Empty)); }
		public static void EndArea() { GUI.Pop(); }
		/// <summary>
		/// The position is handed back unchanged, while Unity's returns the position after any
		/// scrolling done during that pass.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { GUI.Push(GUI.Add("group", string.Empty)); return scrollPosition; }
		public static void EndScrollView() { GUI.Pop(); }
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public string tooltip = string.Empty;
		public GUIContent(string text) { this.text = text ?? string.Empty; }
		public GUIContent(string text, Texture image) { this.text = text ?? string.Empty; this.image = image; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
	}

	/// <summary>
	/// Only three of Unity's nine anchor values exist here.
	/// </summary>
	public enum TextAnchor { UpperLeft, MiddleRight, LowerCenter }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public GUIStyle() { }
		/// <summary>
		/// Copies only the name, the alignment and the normal text colour, where Unity's copy
		/// constructor copies all of the style's settings.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			name = other.name; alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
		/// <summary>A style named by a string is the current skin's style of that name.</summary>
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	[Serializable]
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle[] customStyles = { new GUIStyle { name = "toolbarbutton" } };

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, button, textField, textArea, toggle, window }.Concat(customStyles))
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			// After the warning this returns a new style with the requested name, where Unity's
			// GetStyle returns the skin's error style.
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle { name = styleName };
		}
	}

	public class ScriptableObject : Object { }
}
