// Stand-in for 2D Toolkit (tk2d): a text mesh. It keeps its text and settings; Commit draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] int _maxChars = 16;
	[SerializeField] tk2dFontData _font;
	[SerializeField] TextAnchor _anchor;
	[SerializeField] bool _kerning;
	[SerializeField] Vector3 _scale = Vector3.one;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	public TextAnchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public bool kerning
	{
		get { return _kerning; }
		set { _kerning = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
	}

	/// <summary>
	/// Applies the settings to the mesh; no text is drawn here.
	/// </summary>
	public void Commit()
	{
	}
}
