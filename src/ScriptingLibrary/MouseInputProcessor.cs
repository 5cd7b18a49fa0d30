/*
 * Publishes the mouse position each frame and logs mouse button presses. Update stores the screen
 * position in MousePosition and passes it to screen-position subscribers. It also passes the
 * position, divided by the screen width and height, to viewport subscribers. OnGUI logs each
 * pressed button with its click count and the time, at a different log level for left, right and
 * middle. Subscribing the same handler twice has no extra effect.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ScriptingLibrary {
    public class MouseInputProcessor : Singleton<MouseInputProcessor> {
        /// <summary>
        /// The values match Unity's mouse button indices, which lets them be cast to int for
        /// GetMouseButtonDown.
        /// </summary>
        public enum MouseClicks { Left = 0x00, Right = 0x01, Middle = 0x02 }

        #region Class Variables
        CommonDelegates.Vector2Handler MouseScreenPositionCaller, MouseViewportPositionCaller;
        #endregion
        #region Class Properties
        public Vector2 MousePosition { get; private set; }
        #endregion

        #region Class Events
        public event CommonDelegates.Vector2Handler MouseScreenPositionEvent {
            add { if (MouseScreenPositionCaller == null || !MouseScreenPositionCaller.GetInvocationList().Contains(value)) { MouseScreenPositionCaller += value; } }
            remove { MouseScreenPositionCaller -= value; }
        }

        public event CommonDelegates.Vector2Handler MouseViewportPositionEvent {
            add { if (MouseViewportPositionCaller == null || !MouseViewportPositionCaller.GetInvocationList().Contains(value)) { MouseViewportPositionCaller += value; } }
            remove { MouseViewportPositionCaller -= value; }
        }
        #endregion
        #region Nested Delegates
        public delegate void MouseClickHandler(Vector2 Position, MouseClicks MouseClick);
        #endregion
        internal override void Initialize() { }

        private void OnGUI() {
            // OnGUI runs once per GUI event, so only mouse events go on to the button checks.
            if (Event.current.isMouse) {
                if (Input.GetMouseButtonDown((int)MouseClicks.Left)) { Debug.Log("Left click x" + Event.current.clickCount + Environment.NewLine + "@" + Time.time.ToString("f2")); }
                if (Input.GetMouseButtonDown((int)MouseClicks.Right)) { Debug.LogWarning("Right click x" + Event.current.clickCount + Environment.NewLine + "@" + Time.time.ToString("f2")); }
                if (Input.GetMouseButtonDown((int)MouseClicks.Middle)) { Debug.LogError("Middle click x" + Event.current.clickCount + Environment.NewLine + "@" + Time.time.ToString("f2")); }
            }
        }

        private void Update() {
            MousePosition = Input.mousePosition;
            if (MouseScreenPositionCaller != null) { MouseScreenPositionCaller(Input.mousePosition); }
            // Example: a cursor at 960, 540 on a 1920 by 1080 screen gives 0.5, 0.5; the Vector3
            // position converts to Vector2, which drops z.
            if (MouseViewportPositionCaller != null) { MouseViewportPositionCaller(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height)); }
        }
    }
}
