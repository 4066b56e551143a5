// Stand-in for the device's web view (unity-webview plug-in): no page is shown; it prints what it was
// asked and keeps the URL, margins and visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int[] Margins { get; private set; } = new int[4];

	// cb would receive messages from the page; no page runs here, so it is never called.
	public void Init(Action<string> cb = null)
	{
		Debug.Log("[WebView] Init");
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("[WebView] LoadURL " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
		Debug.Log(string.Format("[WebView] SetMargins {0} {1} {2} {3}", left, top, right, bottom));
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
		Debug.Log("[WebView] SetVisibility " + v);
	}
}
