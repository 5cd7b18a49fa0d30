using UnityEngine;

namespace ScriptingLibrary
{
    /// <summary>
    /// Same rules as Singleton, but Awake registers and removes duplicates in edit mode too.
    /// </summary>
    public abstract class UISingleton<T> : UIBase where T : UISingleton<T>
    {
        private static T _Instance;
        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType(typeof(T)) as T;
                    if (_Instance == null)
                    {
                        _Instance = new GameObject("_Singleton_" + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    }
                }
                return _Instance;
            }
            private set { _Instance = value; }
        }

        /// <summary>
        /// Has this Singleton been added to the scene.
        /// </summary>
        public static bool isSetup
        {
            get { return _Instance != null; }
        }

        internal virtual void Awake()
        {
            // No Application.isPlaying check here, so duplicates are destroyed even while editing,
            // where Destroy is not permitted and DestroyImmediate is used instead.
            if (_Instance == null) { Instance = this as T; }
            else if (Instance.gameObject != this.gameObject)
            {
                gameObject.SendMessage("OnIsDuplicate", null, SendMessageOptions.DontRequireReceiver);
                if (Application.isPlaying) { Destroy(this); } else { DestroyImmediate(this); }
                return;
            }

            Initialize();
        }

        internal abstract void Initialize();
    }
}
