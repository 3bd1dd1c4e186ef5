// Stand-in for Unity's UI package (UnityEngine.UI): the Text, Image, Button and Slider members the
// game's scripts call. Nothing is drawn; the host's show command prints what each holds.
namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public sealed class Button : Behaviour
    {
        public bool interactable = true;

        /// <summary>
        /// The Image on the button's object.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }
}
