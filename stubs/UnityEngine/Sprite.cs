// Stand-in for Unity's Sprite (UnityEngine): a rectangle of a texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>The pivot (0..1 of the rectangle) only places the sprite when drawn, which is not rebuilt.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }
}
