// Stand-in for UnityEngine.SpriteRenderer, LineRenderer and TrailRenderer: they keep what is set on
// them (sprite, colours, points, widths); nothing is drawn. Material gets its texture offset here.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public float widthMultiplier { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < points.Length)
            {
                points[index] = position;
            }
            else
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public partial class Material
    {
        public Vector2 mainTextureOffset { get; set; }
    }
}
