// Stand-in for Unity's RectTransform and RectTransformUtility (UnityEngine): a UI element's rectangle around its pivot, with its anchors at the parent's centre.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>The rectangle in local space: sizeDelta around the pivot.</summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>The pivot's position from the anchor, the centre of a RectTransform parent's rect.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorPoint(); }
            set
            {
                Vector2 anchor = AnchorPoint();
                localPosition = new Vector3(value.x + anchor.x, value.y + anchor.y, localPosition.z);
            }
        }

        Vector2 AnchorPoint()
        {
            var parentRect = parent as RectTransform;
            if (parentRect == null) { return Vector2.zero; }
            Rect r = parentRect.rect;
            return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (a screen space overlay canvas) world positions are screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
