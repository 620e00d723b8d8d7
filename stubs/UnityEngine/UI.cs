// Stand-in for Unity's UI package (UnityEngine.UI): the widgets the game's scripts read and set.
// Written for this project from the scripts' calls; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>Sizes the rect to the sprite at 100 pixels a unit.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt)
            {
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 40;

        /// <summary>An estimate from the text's length: half the font size a character.</summary>
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class Slider : Behaviour
    {
        float sliderValue;
        public RectTransform fillRect;

        public float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp01(value); } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool inertia = true;
        public float elasticity = 0.1f;
    }
}
