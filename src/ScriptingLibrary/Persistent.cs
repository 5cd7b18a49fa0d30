/*
 * Keeps its GameObject alive across scene loads and, on each scene transition raised by
 * SceneManager, either destroys it or detaches it to the scene root. ExclusionScenes lists scenes
 * to be destroyed in by default, or the only scenes to survive into when isInclusionListInstead is
 * set; isDestroyingOnLoad destroys it on the next transition whatever the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptingLibrary
{
    public class Persistent : MonoBehaviour
    {
        public bool isDestroyingOnLoad;
        public bool isInclusionListInstead;
        public bool isDestroyingIfDuplicate = true;
        public List<SceneManager.SceneInfo> ExclusionScenes = new List<SceneManager.SceneInfo>();

        void Awake()
        {
            Singleton<SceneManager>.Instance.OnSceneTransition += CheckDeletion;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (Singleton<SceneManager>.isSetup)
                Singleton<SceneManager>.Instance.OnSceneTransition -= CheckDeletion;
        }

        /// <summary>
        /// Receives the OnIsDuplicate message that SceneManager sends to its own GameObject when
        /// that component is not the singleton instance.
        /// </summary>
        void OnIsDuplicate()
        {
            if (isDestroyingIfDuplicate)
                Destroy(gameObject);
        }

        void CheckDeletion(SceneManager.SceneInfoExtended NextScene, SceneManager.SceneInfoExtended CurrentScene, bool isLoadingAdditively)
        {
            // The inequality flips the list's meaning: in list mode false, a listed NextScene
            // gives false != true and is destroyed; in inclusion mode, a listed scene gives true
            // != true and survives.
            if (isDestroyingOnLoad || isInclusionListInstead != ExclusionScenes.Contains(NextScene))
            {
                Destroy(gameObject);
            }
            else if (RequiresMove(transform.parent))
            {
                // UI objects are reparented with SetParent and worldPositionStays false, keeping
                // their local layout values.
                var rt = GetComponent<RectTransform>();
                if (rt != null)
                    rt.SetParent(null, false);
                else
                    transform.parent = null;
            }
        }

        /// <summary>
        /// Walks upward from the parent: reaching the root means no ancestor is Persistent and the
        /// object should detach; an ancestor with Persistent keeps it nested so it moves with that
        /// ancestor.
        /// </summary>
        bool RequiresMove(Transform ToCheck)
        {
            if (ToCheck == null)
                return true;

            if (ToCheck.gameObject.GetComponent<Persistent>() != null)
                return false;

            return RequiresMove(ToCheck.parent);
        }
    }
}
