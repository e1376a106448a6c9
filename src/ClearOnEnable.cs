/*
 * Empties the assigned input field's text every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearOnEnable : MonoBehaviour
{
    public InputField InputFieldToClear = null;

    private void OnEnable()
    {
        InputFieldToClear.text = string.Empty;
    }
}
