// Stand-in for Unity's UI, TextMeshPro and EventSystems: the values the scripts set, drawn nowhere.

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Outline : Behaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This is built with no EventSystem here, unlike Unity, whose constructor takes one.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
