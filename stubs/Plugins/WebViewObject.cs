// Stand-in for the native web view plugin's WebViewObject (plain; only the members this project
// calls). Nothing is shown or fetched: it keeps what it was told, and LoadURL reports started and
// loaded through the callbacks at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> onStarted;
    private Action<string> onLoaded;

    public string Url { get; private set; }
    public bool Visible { get; private set; }
    // this is left, top, right, bottom
    public int[] Margins { get; private set; } = new int[4];
    public List<string> EvaluatedJS { get; } = new List<string>();

    // this keeps the callbacks; cb (calls from the page's script) and err are never raised here
    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false, Action<string> started = null)
    {
        onLoaded = ld;
        onStarted = started;
    }

    public void LoadURL(string url)
    {
        Url = url;
        onStarted?.Invoke(url);
        onLoaded?.Invoke(url);
    }

    public void EvaluateJS(string js)
    {
        EvaluatedJS.Add(js);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        Margins = new[] { left, top, right, bottom };
    }

    public void SetVisibility(bool v)
    {
        Visible = v;
    }
}
