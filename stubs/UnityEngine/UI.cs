// Stand-in for Unity's UI components: Canvas, CanvasGroup and UnityEngine.UI.Image. Nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set; } = 1f;
    }
}
