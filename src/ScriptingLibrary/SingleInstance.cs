using UnityEngine;
using System.Collections.Generic;

namespace ScriptingLibrary
{
    /// <summary>
    /// Quick instance prefab checker. Searches for other SingleInstance prefabs in the scene that have the same ID.
    /// If Other ID is found, then this instance is deleted.
    /// </summary>
    [ExecuteInEditMode()]
    public class SingleInstance : MonoBehaviour
    {
        /// <summary>
        /// IDs are matched across every SingleInstance alive in play, so prefabs meant to coexist
        /// need distinct IDs.
        /// </summary>
        [SerializeField()]
        private string _ID;
        public string ID
        {
            get { return _ID; }
        }

        private bool isIDInList;

        /// <summary>
        /// Static, so it outlives scene loads, which is what lets a copy in a newly loaded scene
        /// find an earlier one.
        /// </summary>
        private static List<string> InstancedIDs = new List<string>();

        private void Awake()
        {
            if (InstancedIDs.Contains(ID))
            {
                // A duplicate never sets isIDInList, so its OnDestroy leaves the first holder's
                // entry in place.
                Destroy(gameObject);
            }
            else
            {
                InstancedIDs.Add(ID);
                isIDInList = true;
            }
        }

        private void OnDestroy()
        {
            // Skipped in edit mode, so IDs recorded while editing are never removed from the list.
            if (!Application.isPlaying) { return; } // It will destroy the container if it thinks it still alive.

            if (isIDInList) { InstancedIDs.Remove(ID); }
        }
    }
}
