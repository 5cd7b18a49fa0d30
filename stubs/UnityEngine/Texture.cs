// Stand-in for Unity's Texture and RenderTexture (UnityEngine): sizes and the active render target; no pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The target that ReadPixels reads from; null means the screen.</summary>
        public static RenderTexture active { get; set; }

        /// <summary>depth is the depth buffer's bits, which only the GPU would use.</summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
