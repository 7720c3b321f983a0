// Stand-in for the Unity engine's 2D rendering types (not Unity's code): they hold what the scripts set; nothing is drawn.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        // Only the main texture ("_MainTex") is kept.
        public void SetTextureOffset(string propertyName, Vector2 value)
        {
            if (propertyName == "_MainTex")
            {
                mainTextureOffset = value;
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public bool flipX;
        Material instance;

        // Each renderer gets its own material on first use, as reading Renderer.material does in Unity.
        public Material material
        {
            get { return instance ?? (instance = new Material()); }
            set { instance = value; }
        }
    }
}
