// Stand-in for 2D Toolkit (tk2d): a font's metrics, read by the game for text layout.
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
	public float lineHeight;
	public float largestWidth;
}
