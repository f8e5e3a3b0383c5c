// Stand-in for the canvas parts of Unity's UI: Canvas and CanvasGroup (namespace UnityEngine),
// GraphicRaycaster and GridLayoutGroup (UnityEngine.UI). They hold their values; no layout is done.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float opacity = 1f;

        public float alpha
        {
            get { return opacity; }
            set { opacity = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        public int constraintCount { get; set; } = 2;
    }
}
