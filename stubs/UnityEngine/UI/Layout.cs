// Stand-in for Unity's UI layout (UnityEngine.UI): LayoutElement's sizes and the preferred width they give; text is not measured.
using System.Linq;

namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public static class LayoutUtility
    {
        /// <summary>The largest min or preferred width that an enabled LayoutElement on the object sets; 0 when none does.</summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            return rect.GetComponents<LayoutElement>().Where(e => e.isActiveAndEnabled)
                .Aggregate(0f, (width, e) => Mathf.Max(width, Mathf.Max(e.minWidth, e.preferredWidth)));
        }
    }
}
