using UnityEngine;

namespace SharedCode
{
    /// <summary>
    /// One tap reading for touch screens and for the mouse in the editor.
    /// </summary>
    public static class MobileInput
    {
        /// <summary>
        /// True only on the frame the first touch begins or the left mouse button goes down.
        /// </summary>
        public static bool GetTapDown()
        {
            return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0);
        }
    }
}
