/*
 * Creates a native web view as a child of Panel, fits it to Panel's screen rectangle through
 * margins, and loads either a remote URL or a local page copied from streaming assets into
 * persistent storage. The view starts hidden. SetVisible shows it after a short delay and hides it
 * at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class SampleWebView : MonoBehaviour
{
	public string Url;

	public RectTransform Panel;

	public Text DebugText;

    WebViewObject webViewObject;

    // this is the show that SetVisible(true) started and that is still waiting, if any.
    Coroutine showing;

	IEnumerator Start()
	{
		webViewObject =
			(new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.gameObject.transform.parent = Panel;

		// On page load, the injected script calls back through Unity.call with the browser's user
		// agent, which arrives in cb and is logged.
		webViewObject.Init(
			cb: (msg) =>
			{
				Debug.Log(string.Format("CallFromJS[{0}]", msg));
			},
			err: (msg) =>
			{
				Debug.Log(string.Format("CallOnError[{0}]", msg));
			},
			ld: (msg) =>
			{
				Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
				webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
			},
			enableWKWebView: true,
			started: (msg) =>
			{
				Debug.Log(string.Format("CallOnStarted[{0}]", msg));
			}
		);

        // GetWorldCorners gives bottom-left first and top-right third, so the margins are
        // distances to the screen edges. On a 1080x1920 screen, a panel from (100, 200) to (980,
        // 1700) gives left 100, right 100, top 220 and bottom 200.
        Vector3[] corners = new Vector3[4];
        Panel.GetWorldCorners(corners);

        int left = (int) corners[0].x;
        int right = Screen.width - ((int) corners[2].x);
        int top = Screen.height - ((int) corners[2].y);
        int bottom = (int) corners[0].y;

        if (DebugText != null)
        {
            DebugText.text = "Screen: " + Screen.height + " x " + Screen.width + "\n";
            DebugText.text += "left: " + left + "\n";
            DebugText.text += "right: " + right + "\n";
            DebugText.text += "top: " + top + "\n";
            DebugText.text += "bottom: " + bottom + "\n";
        }

        webViewObject.SetMargins(left, top, right, bottom);
        webViewObject.SetVisibility(false);

		if (Url.StartsWith("http"))
		{
			webViewObject.LoadURL(Url.Replace(" ", "%20"));
		}
		else
		{
			// A non-http Url names an .html file under StreamingAssets. The .jpg and .js files
			// with the same base name are copied beside it first, because loading the page ends
			// the loop.
			var exts = new string[]{
				".jpg",
				".js",
				".html"  // should be last
			};
			foreach (var ext in exts)
			{
				var url = Url.Replace(".html", ext);
				var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);
				var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
				byte[] result = null;
				// Sources containing "://" cannot be read with File methods, so they are fetched
				// with WWW and awaited across frames.
				if (src.Contains("://"))
				{  // for Android
					var www = new WWW(src);
					yield return www;
					result = www.bytes;
					www.Dispose();
				}
				else
				{
					result = System.IO.File.ReadAllBytes(src);
				}
				System.IO.File.WriteAllBytes(dst, result);
				if (ext == ".html")
				{
					webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
					break;
				}
			}
		}
		yield break;
	}

    public void SetVisible(bool visibility)
    {
        if(visibility)
        {
           // Shown after half a second; hiding is immediate and drops a show still waiting.
           showing = StartCoroutine(WaitForVisibility(0.5f, true));
        }
        else
        {
            if(showing != null)
                StopCoroutine(showing);
            webViewObject.SetVisibility(visibility);
        }
    }

    /// <summary>
    /// Runs as a coroutine so SetVisible can cancel a pending show with StopCoroutine.
    /// </summary>
    IEnumerator WaitForVisibility(float seconds, bool visibility)
    {
        yield return new WaitForSeconds(seconds);
        webViewObject.SetVisibility(visibility);
    }
}
