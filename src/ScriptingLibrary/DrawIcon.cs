/*
 * Holds inspector settings for a gizmo icon: its texture, whether it keeps a fixed size, and
 * whether a selected variant is used.
 */
using UnityEngine;

namespace ScriptingLibrary
{
    public class DrawIcon : GizmoBase
    {
        private const string SelectedSuffix = "_Selected";

        #region Public Variables
        [Header("Display Settings")]
        public Texture2D GizmoIcon;
        public bool isFixedSize;
        public bool UseSelectedGraphic = true;
        #endregion
    }
}
