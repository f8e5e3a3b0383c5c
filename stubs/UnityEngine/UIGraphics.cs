// Stand-in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Text and Image. They keep the
// values set on them; nothing is drawn. Text.preferredHeight is an estimate from the font size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string value = "";

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;

        public float lineSpacing { get; set; } = 1f;

        // Lines wrap at the rect's width, a character taking about half the font size.
        public float preferredHeight
        {
            get
            {
                if (value.Length == 0)
                {
                    return 0f;
                }
                float width = Mathf.Max(rectTransform.rect.width, fontSize);
                int lines = 0;
                foreach (string line in value.Split('\n'))
                {
                    lines += Mathf.Max(1, Mathf.CeilToInt(line.Length * fontSize * 0.5f / width));
                }
                return lines * fontSize * lineSpacing * 1.15f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        float fill = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
