// Stand-in for the Unity engine: its UI components, and the two namespaces the scripts only name.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        RectTransform rect;

        public RectTransform rectTransform { get { return rect ?? (rect = new RectTransform()); } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
