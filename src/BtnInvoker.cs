using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// this holds the button that is pressed when the dialog it sits on is closed by ScreenManager.CloseCurrentOpenDialog.
/// </summary>
public class BtnInvoker : MonoBehaviour
{
    // this is the button to press.
    public Button BtnToInvoke;
}
