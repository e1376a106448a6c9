/*
 * On start, asks the assigned ContentManager to fetch content for clientName, without a completion
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour {

    public ContentManager contentManager;

    public string clientName = "GARDEREL";

	void Start() {
        contentManager.GetContentFromServer(clientName);
	}
}
