using UnityEngine;

namespace ScriptingLibrary
{
    /// <summary>
    /// Base class used for creating singleton scripts. If setup properly, quick access to the references.
    /// Must be an instance of a MonoBehavior class.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _Instance;
		/// <summary>
		/// The first read may search the scene, and if nothing is found it creates a new GameObject
		/// carrying T. An abstract T, such as ScreenFadeManager, cannot be created, so test isSetup
		/// before reading it.
		/// </summary>
		public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType<T>();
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
		/// Has this Singleton been added to the scene for the GAME.  Will return false when in edit mode, too.
		/// </summary>
		public static bool isSetup
		{
			// Unlike Instance, this never searches or creates, so it is safe to test before the
			// singleton exists.
			get { return _Instance != null; }
		}
		
        internal virtual void Awake()
        {
            if (Application.isPlaying)
            {
                // In edit mode the instance is never registered or checked for duplicates;
                // Initialize still runs.
                if (_Instance == null) { Instance = this as T; }
                else if (Instance.gameObject != this.gameObject)
                {
                    // Lets other components on a duplicate react before only this component is
                    // removed; the GameObject itself survives.
                    gameObject.SendMessage("OnIsDuplicate", null, SendMessageOptions.DontRequireReceiver);
                    Destroy(this);
                    return;
                }
            }

            Initialize();
        }
        
        internal abstract void Initialize();
    }
}
