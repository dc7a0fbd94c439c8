// Stand-in for Unity's UI (UnityEngine.UI): the state of each widget that the scripts set; nothing
// is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }
}
