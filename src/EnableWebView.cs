using UnityEngine;

public class EnableWebView : MonoBehaviour 
{
    public SampleWebView WebView;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// The web view is visible only while this object is enabled. Showing it goes through
    /// SetVisible, which delays it.
    /// </summary>
    void OnEnable()
    {
        WebView.SetVisible(true);
    }

    void OnDisable()
    {
        WebView.SetVisible(false);
    }
}
