// Stand-in for the Unity engine's UI: texts and buttons with their sprites.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Image image = new Image();
        public SpriteState spriteState;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, disabledSprite;
    }
}
