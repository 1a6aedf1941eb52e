// Stand-in for the native web view plugin (WebViewObject). There is no browser here: each call is
// logged and its state kept; no page runs, so no message comes back through the callback.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;
	string m_Url;
	int m_Left, m_Top, m_Right, m_Bottom;
	bool m_Visible;
	readonly List<string> m_Scripts = new List<string>();

	public void Init(Action<string> callback)
	{
		m_Callback = callback;
		Debug.Log("WebView: init");
	}

	public void LoadURL(string url)
	{
		m_Url = url;
		m_Scripts.Clear();
		Debug.Log("WebView: load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_Left = left;
		m_Top = top;
		m_Right = right;
		m_Bottom = bottom;
		Debug.Log("WebView: margins " + left + "," + top + "," + right + "," + bottom);
	}

	public void SetVisibility(bool visible)
	{
		m_Visible = visible;
		Debug.Log("WebView: " + (visible ? "shown" : "hidden") + " " + m_Url);
	}

	public void EvaluateJS(string js)
	{
		m_Scripts.Add(js);
		Debug.Log("WebView: evaluate script " + m_Scripts.Count + " (" + js.Length + " chars) on " + m_Url);
	}
}
