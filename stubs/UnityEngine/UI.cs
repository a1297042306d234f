// Stand-in of the Unity engine: UI components, drawing state only.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Component
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
