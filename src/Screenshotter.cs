/*
 * Pressing P saves a screenshot into a Screenshots folder beside Assets, named by a running
 * counter and the current puzzle's name.
 */
using UnityEngine;

public class Screenshotter : MonoBehaviour
{
    public int index = 0;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            string path = Application.dataPath;     // Sourcecode Folder + Unity Asset Graphics
            // Removing "/Assets" leaves the parent folder of the data path.
            path = path.Replace("/Assets", string.Empty);
            ScreenCapture.CaptureScreenshot(path + "/Screenshots/" + index + " - " + PuzzleDataManager.instance.CurrentPuzzle.Name + ".png");
            index++;
        }
    }
}
