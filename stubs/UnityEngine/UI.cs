// Stand-in for Unity's uGUI components (UnityEngine.UI: Graphic, Text, Image, Selectable, Button,
// InputField) and UnityEngine.CanvasGroup/FontStyle (plain; only the members this project calls).
// Nothing is drawn: each component just keeps the values it is given.
using UnityEngine.Events;

namespace UnityEngine
{
    // this holds the one style the scripts set
    public enum FontStyle
    {
        Normal
    }

    // this keeps the alpha that a screen fades
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    // this is the base of the visible UI pieces: a colour, and an OnEnable subclasses extend
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        protected virtual void OnEnable()
        {
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public FontStyle fontStyle = FontStyle.Normal;
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    // this is the base of the controls a user can work
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";

        // this is true between ActivateInputField and DeactivateInputField
        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }
    }
}
