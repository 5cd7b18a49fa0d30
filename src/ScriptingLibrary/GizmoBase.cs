/*
 * Shared offset and height settings for gizmo components; Awake removes the component as soon as
 * its object wakes.
 */
using UnityEngine;

namespace ScriptingLibrary
{
    public abstract class GizmoBase : MonoBehaviour
    {
        #region Public Variables
        public Vector3 Offset;
        [Header("Position Settings")]
        public float Height = 1.1f;
        #endregion

        void Awake()
        {
            Destroy(this);
        }
    }
}
