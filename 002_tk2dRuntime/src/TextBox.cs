/*
 * Renders multi-line text as one tk2dTextMesh child object per line, stacked and centred
 * vertically on this object. Initialize splits the text on '\n', creates the child objects with
 * the font material, and sets the state to Init. The next Update then places and fills each mesh
 * once and moves to DispOn, whose handler does nothing. ClearText destroys the children and puts
 * the object back at the position saved in Awake, undoing any SetPosCorrect shifts.
 */
using UnityEngine;

public class TextBox : MonoBehaviour
{
	public tk2dFontData FontData;
	public Material FontMaterial;
	public bool Kerning;

	public enum eState
	{
		Init,
		DispOn,
		DispOff,
		None
	};

	public enum eAnchorType
	{
		Left,
		Center,
		Right,
	};

	/// <summary>
	/// None keeps Update idle until an Initialize call succeeds.
	/// </summary>
	private eState m_State = eState.None;
	private eAnchorType m_AnchorType = eAnchorType.Center;
	private Vector3 m_PosBase;

	private string[] m_TextArray = null;
	private tk2dTextMesh[] m_TextMeshArray = null;
	private int m_LineNum;
	
	/// <summary>
	/// Returns false with nothing changed if the font data, material or text is null. If a
	/// component lookup fails partway, it returns false with children already created and m_State
	/// unchanged.
	/// </summary>
	public bool Initialize(string text, eAnchorType type)
	{
		if (FontData == null){ return false; }
		if (FontMaterial == null){ return false; }
		
		if (text == null){ return false; }
		m_AnchorType = type;
		
		// This must run before m_LineNum is recomputed, because ClearText loops over the previous
		// line count.
		if (m_TextMeshArray != null){ ClearText(); }
		
		// テキストは改行区切りのため、改行コードで文字列を分かれた数だけのレイヤーを作成する。
		m_LineNum = this.GetStringLineNum(text);
		
		// １行ずつの文字列を格納する為の配列
		m_TextArray = new string[m_LineNum];
		
		int length = text.Length;
		int lineChars = 0;
		int arrayIdx = 0;
		int startIdx = 0;
		
		// Example: for "ab\ncd", the newline at index 2 stores "ab" and restarts at index 3, and
		// "cd" is stored after the loop.
		for (int par = 0; par < length; par++)
		{
			// 改行
			if (text[par] == '\n')
			{
				m_TextArray[arrayIdx] = text.Substring(startIdx, lineChars);
				
				startIdx = par + 1;
				lineChars = 0;
				arrayIdx++;
			}
			// 行末文字列
			else
			{
				lineChars++;
			}
		}
		
		// The last line has no newline after it, so it is stored here. Text ending in '\n' leaves
		// an empty last line, which matches the extra line GetStringLineNum counts.
		m_TextArray[arrayIdx] = text.Substring(startIdx, lineChars);
		
		
		// m_TextArray に行ごとの文字列が格納
		// この分だけテキストメッシュを作成します
		m_TextMeshArray = new tk2dTextMesh[m_LineNum];

		// Each line gets its own child object, put on the layer named GUI, with its renderer using
		// FontMaterial.
		for (int par = 0; par < m_LineNum; par++)
		{
			// 新規にゲームオブジェクトを作成。
			GameObject meshObj = new GameObject();
			if (meshObj != null)
			{
				meshObj.AddComponent<MeshRenderer>();
				meshObj.AddComponent<MeshFilter>();
				meshObj.AddComponent<tk2dTextMesh>();
			}
				
			// ペアレント
			meshObj.transform.parent = gameObject.transform;
			
			// レイヤー設定
			meshObj.layer = LayerMask.NameToLayer("GUI");
				
			// マテリアル・フォント設定
			MeshRenderer meshRenderer = meshObj.GetComponent("MeshRenderer") as MeshRenderer;
			if (meshRenderer == null){
				return false;
			}
			
			meshRenderer.material = FontMaterial;
			
			// TextMeshの取得
			m_TextMeshArray[par] = meshObj.GetComponent("tk2dTextMesh") as tk2dTextMesh;
			if (m_TextMeshArray[par] == null){ return false; }
			
			m_TextMeshArray[par].font = FontData;
		}
		
		// Placement and text assignment wait for the next Update, in Exec_Init.
		m_State = eState.Init;
		return true;
	}

	/// <summary>
	/// Loops over m_LineNum from the last Initialize. It expects m_TextMeshArray to be set, which
	/// Initialize checks before calling it.
	/// </summary>
	public void ClearText()
	{
		for (int par = 0; par < m_LineNum; par++)
		{
			Destroy(m_TextMeshArray[par].gameObject);
		}
		
		m_TextMeshArray = null;
		
		// 初期位置へ戻す
		transform.position = m_PosBase;
	}
	
	public int GetLineNum()
	{
		return m_LineNum;
	}
	
	public float GetLineHeight()
	{
		return FontData.lineHeight;
	}
	
	// 位置調整
	public void SetPosCorrect(int lineNum)
	{
		// Moves the whole box by lineNum line heights, and negative values move it down. Example:
		// lineHeight 0.1 and lineNum 2 raise it by 0.2.
		Vector3 pos = transform.position;
		pos.y += GetLineHeight() * lineNum;
		transform.position = pos;
	}

	/// <summary>
	/// Saves the starting world position once, before any SetPosCorrect, as the point ClearText
	/// returns to.
	/// </summary>
	void Awake()
	{
		m_PosBase = transform.position;
	}
	
	void Update()
	{
		switch (m_State)
		{
		case eState.Init:		Exec_Init();	break;
		case eState.DispOn:		Exec_DispOn();	break;
		case eState.DispOff:	Exec_DispOff();	break;
		}
	}
	
	/// <summary>
	/// Runs once per Initialize. It places each line, assigns its text and commits the mesh, then
	/// switches to DispOn so later frames skip this work.
	/// </summary>
	private void Exec_Init()
	{
		if (m_TextMeshArray != null)
		{
			// アンカー設定
			TextAnchor anchor = TextAnchor.MiddleCenter;
			Vector3 posOffset = Vector3.zero;
			switch (m_AnchorType)
			{
			case eAnchorType.Left:
				anchor = TextAnchor.MiddleLeft;
				posOffset.x -= 0.4f;
				break;
			case eAnchorType.Right:
				anchor = TextAnchor.MiddleRight;
				posOffset.x += 0.4f;
				break;
			}
			
			// 全体を中央に整える為に必要な値
			float textptop = FontData.lineHeight * (m_LineNum - 1) * 0.5f;
			
			for (int par = 0; par < m_LineNum; par++)
			{
				// textptop is half the height of the whole block. Example: 3 lines with lineHeight
				// 0.1 give textptop 0.1, so the lines sit at y 0.1, 0 and -0.1.
				posOffset.y = textptop - (FontData.lineHeight * par);
				m_TextMeshArray[par].transform.localPosition = posOffset;

				m_TextMeshArray[par].font = FontData;
				// maxChars is exactly the line length, so each mesh has room for every character
				// of its line.
				m_TextMeshArray[par].maxChars = m_TextArray[par].Length;
				m_TextMeshArray[par].text = m_TextArray[par];
				m_TextMeshArray[par].kerning = Kerning;

				// 参照アンカー、アライメント位置
				// === アンカー構成 ===
				//   6 7 8
				//   3 4 5
				//   0 1 2
				m_TextMeshArray[par].anchor = anchor;
				
				m_TextMeshArray[par].Commit();
			}
			
			m_State = eState.DispOn;
		}
	}
	
	private void Exec_DispOn()
	{}
	
	private void Exec_DispOff()
	{}
	
	// 改行コード改行コード数を調べ、行数を求めます
	// 戻り値：行数
	// 引数：text ... テキスト
	private int GetStringLineNum(string text)
	{
		// Counts '\n' characters plus one, so "" is one line and "a\nb\n" is three.
		if (text == null){ return 0; }
		
		int lineNum = 1;
		
		int length = text.Length;
		for (int par = 0; par < length; par++)
		{
			if (text[par] == '\n'){ lineNum++; }
		}

		return lineNum;
	}
	
	// ゲームオブジェクト新規生成
	private GameObject CreateTextMesh()
	{
		// 新規にゲームオブジェクトを作成。
		GameObject meshObj = new GameObject();
		// Builds one child with a renderer, a filter and a tk2dTextMesh at this object's position.
		// It destroys the child and returns null if no MeshRenderer is found. Initialize builds
		// its children inline instead of calling this.
		if (meshObj == null){ return null; }
		
		// 位置の設定（画面左上)
		meshObj.transform.position = gameObject.transform.position;
			
		// ペアレント
		meshObj.transform.parent = gameObject.transform;
			
		// レイヤー設定
		meshObj.layer = LayerMask.NameToLayer("GUI");
		
		meshObj.AddComponent<MeshRenderer>();
		meshObj.AddComponent<MeshFilter>();
		meshObj.AddComponent<tk2dTextMesh>();
		
		MeshRenderer meshRenderer = meshObj.GetComponent("MeshRenderer") as MeshRenderer;
		if (meshRenderer == null){
			Destroy(meshObj);
			return null;
		}
		
		return meshObj;
	}

}
