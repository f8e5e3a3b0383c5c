// Stand-in for UnityEngine.Renderer and Material: they keep what is set on them; nothing is drawn.
// The frame loop sends OnBecameVisible/OnBecameInvisible as a renderer enters or leaves the view.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public bool isVisible
        {
            get { return Engine.IsVisible(this); }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public int sortingLayerID { get; set; }

        public Material material { get; set; } = new Material();

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }

    public partial class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public void SetColor(string property, Color value)
        {
            color = value;
        }

        public Color GetColor(string property)
        {
            return color;
        }

        public void SetFloat(string property, float value)
        {
        }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }
}
