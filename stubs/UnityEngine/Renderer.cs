// Stand-in for Unity's Renderer, its kinds and DynamicGI (UnityEngine): enabled, shared and own materials, and world bounds; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] slots = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set
            {
                if (slots.Length == 0) { slots = new Material[1]; }
                slots[0] = value;
            }
        }

        /// <summary>This renderer's own copy of its first material, made from the shared one on first read.</summary>
        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { sharedMaterial = value; }
        }

        /// <summary>This renderer's own copies of its materials; each slot is copied once, on the first read after it was set.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] != null && slots[i].owner != this) { slots[i] = new Material(slots[i]) { name = slots[i].name + " (Instance)", owner = this }; }
                }
                return (Material[])slots.Clone();
            }
        }

        /// <summary>The world box of a unit cube around the object, through its transform (meshes are not kept).</summary>
        public Bounds bounds
        {
            get { return transform.WorldBox(Vector3.zero, Vector3.one); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public static class DynamicGI
    {
        /// <summary>Would recompute the renderer's emission for global illumination, which is not rebuilt.</summary>
        public static void UpdateMaterials(Renderer renderer) { }
    }
}
