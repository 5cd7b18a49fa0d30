// Stand-in for Unity's LayerMask (UnityEngine): layer names, the built-in ones and those the host sets.
namespace UnityEngine
{
    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

        internal static void Reset()
        {
            System.Array.Clear(names, 0, names.Length);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        static LayerMask() { Reset(); }
    }
}
