/*
 * Base component for UI objects that finds sibling UI components on first use and keeps them, then
 * builds helpers on top of them. The helpers toggle interactivity, convert the rect's corners,
 * centre and pivot to 0–1 viewport coordinates, place the rect from a viewport point, and wait in
 * unscaled time. Viewport reads go through GetCornerViewportPositions, which needs a Canvas on
 * this object or one of its parents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ScriptingLibrary
{

    [RequireComponent(typeof(Hierarchy))]
    public class UIBase : MonoBehaviour
    {
        [Header("UI Base Settings")]
        public bool isUsingUnscaledTime = true;


        #region Components
        //
        // Public Accessors
        //
        public RectTransform rectTransform
        {
            get
            {
                // The as-cast yields null when the transform is not a RectTransform.
                return transform as RectTransform;
            }
        }
        /// <summary>
        /// Each getter below looks its component up once and reuses it. Unity's overloaded null
        /// check means a destroyed component is looked up again. A missing component stays null, so
        /// the lookup repeats on every access.
        /// </summary>
        public CanvasGroup canvasGroup
        {
            get
            {
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }
        public Graphic graphic
        {
            get
            {
                if (_graphic == null)
                {
                    _graphic = GetComponent<Graphic>();
                }
                return _graphic;
            }
        }
        public Image image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
        }
        public RawImage rawImage
        {
            get
            {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                return _rawImage;
            }
        }
        public Text text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
        }
        public Button button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                }
                return _button;
            }
        }
        public Toggle toggle
        {
            get
            {
                if (_toggle == null)
                {
                    _toggle = GetComponent<Toggle>();
                }
                return _toggle;
            }
        }
        public InputField inputField
        {
            get
            {
                if (_inputField == null)
                {
                    _inputField = GetComponent<InputField>();
                }
                return _inputField;
            }
        }
        public LayoutElement layoutElement
        {
            get
            {
                if (_layoutElement == null)
                {
                    _layoutElement = GetComponent<LayoutElement>();
                }
                return _layoutElement;
            }
        }

        public Canvas canvas
        {
            get
            {
                if (_canvas == null)
                {
                    // Walks from this transform up to the root and keeps the nearest Canvas, which
                    // may be a nested one. If none is found, the search runs again on the next
                    // access.
                    Transform parentObject = transform;

                    while (parentObject != null)
                    {
                        _canvas = parentObject.GetComponent<Canvas>();

                        if (_canvas != null)
                        {
                            break;
                        }
                        else
                        {
                            parentObject = parentObject.parent;
                        }
                    }
                }
                return _canvas;
            }
        }
        public UIFadeGroup fadeGroup
        {
            get
            {
                if (_fadeGroup == null)
                {
                    _fadeGroup = GetComponent<UIFadeGroup>();
                }
                return _fadeGroup;
            }
        }
        public Hierarchy hierarchy
        {
            get
            {
                if (_hierarchy == null)
                {
                    _hierarchy = GetComponent<Hierarchy>();
                    // Unlike the other getters, this one never returns null: it adds a Hierarchy
                    // when the object has none.
                    if (_hierarchy == null)
                    {
                        _hierarchy = gameObject.AddComponent<Hierarchy>();
                    }
                }
                return _hierarchy;
            }
        }
        public UIRectPercent rectPercent
        {
            get
            {
                if (_rectPercent == null)
                {
                    _rectPercent = GetComponent<UIRectPercent>();
                }
                return _rectPercent;
            }
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Backing caches for the lazy getters above; they are filled on first access, not in
        /// Awake.
        /// </summary>
        private CanvasGroup _canvasGroup;
        private Graphic _graphic;
        private Image _image;
        private RawImage _rawImage;
        private Text _text;
        private Button _button;
        private Toggle _toggle;
        private InputField _inputField;
        private LayoutElement _layoutElement;
        private Canvas _canvas;
        private UIFadeGroup _fadeGroup;
        private Hierarchy _hierarchy;
        private UIRectPercent _rectPercent;
        #endregion

        public virtual void SetInteractable(bool isInteractable)
        {
            // A CanvasGroup both gates interaction and stops raycasts, so a disabled group no
            // longer catches clicks meant for objects behind it. A Button, if present, is set as
            // well; both may be changed together.
            if (canvasGroup != null)
            {
                canvasGroup.interactable = isInteractable;
                canvasGroup.blocksRaycasts = isInteractable;
            }
            if (button != null)
            {
                button.interactable = isInteractable;
            }
        }

        /// <summary>
        /// The first four values are in the same order as RectTransform.GetWorldCorners
        /// (bottom-left, top-left, top-right, bottom-right), so their integer value indexes the
        /// corner list directly.
        /// </summary>
        public enum UIPoints
        {
            CornerBottomLeft,
            CornerTopLeft,
            CornerTopRight,
            CornerBottomRight,
            Pivot,
            Center
        }
        
        /// <summary>
        /// This function gets a specific poisiton of the current UIobject
        /// You can select multiple points, like 'bottom right,' 'Center,' and 'Pivot'
        /// It will return where this point would be in the Viewport
        /// Will return a Vector2 ranging (0,0) to (1,1)
        /// Where (0,0) would be the bottom left; (1,1) would be top right
        /// </summary>
        /// <param name="Point"> Corner that the UIobject returns. 
        /// For an UIobject with this rectTransform
        ///__1                             2__
        ///  |                               |
        ///  |                               |
        ///  |                               |
        ///――0						   3――
        /// (0 → 3 is counter-clockwise) </param>
        /// <returns> A value between (0,0) to (1,1) Starting at the bottom-left last to the top-right. </returns>
        public Vector2 GetViewportPosition(UIPoints Point)
        {
            List<Vector2> Position = GetCornerViewportPositions();
            switch (Point)
            {
                case UIPoints.CornerBottomLeft:
                case UIPoints.CornerTopLeft:
                case UIPoints.CornerTopRight:
                case UIPoints.CornerBottomRight:
                    // Relies on the enum order matching the corner order; reordering the enum
                    // would return the wrong corners.
                    return Position[(int)Point];

                case UIPoints.Center:
                    // The midpoint of the bottom-left and top-right corners; for corners (0.2,0.2)
                    // and (0.6,0.6) this gives (0.4,0.4).
                    return new Vector2((Position[0].x + Position[2].x) / 2,
                                        (Position[0].y + Position[2].y) / 2);

                case UIPoints.Pivot:
                    Vector2 Pivot = rectTransform.pivot;
                    // Bilinear interpolation of the four corners by the pivot fraction, so it also
                    // holds for rotated rects. For a pivot of (0.5,0.5) and corners from (0.2,0.2)
                    // to (0.6,0.6), x = (0.2·0.5+0.2·0.5)·0.5 + (0.6·0.5+0.6·0.5)·0.5 = 0.4, and y
                    // is 0.4 in the same way.
                    return new Vector2((Position[0].x * (1 - Pivot.y) + Position[1].x * Pivot.y) * (1 - Pivot.x) +
                                        (Position[3].x * (1 - Pivot.y) + Position[2].x * Pivot.y) * (Pivot.x),
                                       (Position[0].y * (1 - Pivot.x) + Position[3].y * Pivot.x) * (1 - Pivot.y) +
                                        (Position[1].y * (1 - Pivot.x) + Position[2].y * Pivot.x) * (Pivot.y));
            }
            // Reached only for an integer cast to UIPoints that matches none of the named values.
            return Vector2.zero;
        }

        /// <summary>
        /// This function returns a list of the UIobject's corners
        /// relative in the viewport position.
        /// </summary>
        /// <returns> List containing all the positions relative in the viewport </returns>
        public List<Vector2> GetCornerViewportPositions()
        {
            //Retrieve the viewport position of the corners
            List<Vector2> Position = new List<Vector2>();
            // GetWorldCorners fills this four-element array in place, in bottom-left, top-left,
            // top-right, bottom-right order.
            Vector3[] Corners = new Vector3[4];
            rectTransform.GetWorldCorners(Corners);

            for (int i = 0; i < 4; i++)
            {
                // Converts each world corner to screen pixels through the canvas's camera, then
                // divides by the screen size to get a 0–1 fraction; x 960 on a 1920-pixel-wide
                // screen becomes 0.5. The z component is dropped when the point is added as a
                // Vector2.
                Corners[i] = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, Corners[i]);
                Corners[i].x /= Screen.width;
                Corners[i].y /= Screen.height;

                Position.Add(Corners[i]);
            }
            return Position;
        }

        /// <summary>
        /// This function sets the position of this UIobject by the viewport's position.
        /// </summary>
        /// <param name="ViewportPosition"> A Vector2 contain values from (0,0) to (1,1)
        /// Where (0,0) is the bottom-left corner; (1,1) is the top-right corner. </param>
        public void SetPositionByViewport(Vector2 ViewportPosition)
        {
            //Clamp Position Value inbetween 0-1
            ViewportPosition = new Vector2(Mathf.Clamp01(ViewportPosition.x), Mathf.Clamp01(ViewportPosition.y));

            //Set Position
            Vector2 CanvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
            // Scales the clamped fraction by the canvas rect's size; (0.5, 0.25) on a 1920×1080
            // canvas gives (960, 270). The result is an offset from this rect's anchors, because
            // anchoredPosition is measured from them.
            rectTransform.anchoredPosition = new Vector2(ViewportPosition.x * CanvasSize.x, ViewportPosition.y * CanvasSize.y);
        }

        #region Wait for Unscaled Time
        /// <summary>
        /// Polls once per frame against Time.unscaledTime, so the wait keeps running while
        /// Time.timeScale is 0. A wait time of zero or less ends without yielding a frame.
        /// </summary>
        internal IEnumerator WaitForUnscaledSeconds(float WaitTime)
        {
            float endTime = Time.unscaledTime + WaitTime;
            while (Time.unscaledTime < endTime)
            {
                yield return null;
            }
        }
        #endregion
    }
}
