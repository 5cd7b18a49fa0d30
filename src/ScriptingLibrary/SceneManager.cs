/*
 * Tracks the current, loading and previous scene as SceneLibrary entries and loads scenes by
 * load-order index with Unity's async level loading, holding activation until
 * isAllowingSceneTransition is set. Requests for scenes missing from the library are rejected, and
 * a load already running or a target equal to the current scene makes the request fail. The load
 * coroutine reports progress, fires a preload callback at 0.9, then once allowed raises
 * OnSceneTransition, swaps the current and last records, calls the completion callback and lets
 * the scene activate. OnSceneLoad is raised from OnLevelWasLoaded, and directly for additive
 * loads. Scenes are identified by the Scenes enum plus an index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace ScriptingLibrary
{
    public class SceneManager : Singleton<SceneManager>
    {
        /// <summary>
        /// Every loadable scene must appear here. Lookups compare only Scene and SceneIndex, so
        /// Find returns the first of any entries sharing that pair.
        /// </summary>
        public List<SceneInfoExtended> SceneLibrary = new List<SceneInfoExtended>();
        public ThreadPriority AsyncLoadingPriority = ThreadPriority.BelowNormal;

        /// <summary>
        /// Resolved against SceneLibrary on the first read of SceneInfoCurrent.
        /// </summary>
        [SerializeField]
        private SceneInfo SceneStart;
        private SceneInfoExtended _SceneInfoCurrent;
        /// <summary>
        /// Gate for activation: DoLoadSceneAsync resets it to false when a load starts and waits
        /// for true after preloading; LoadSceneWithFade's preload callback and OnLoadComplete set
        /// it.
        /// </summary>
        [NonSerialized]
        public bool isAllowingSceneTransition;

        private bool isSceneInfoCurrentSetup;
        private Coroutine AsyncLoadCoroutine;
        private Coroutine OnLoadCompleteCoroutine;

        /// <summary>
        /// With activation held, Unity's AsyncOperation progress stops at 0.9, so reaching it means
        /// loaded but not yet activated.
        /// </summary>
        public const float SCENE_PRELOADED = 0.9f;

        public event OnSceneTransitionHandler OnSceneTransition
        {
            add
            {
                // Delegate equality (same target and method) makes a repeated subscription of the
                // same handler a no-op; removal is plain.
                if (OnSceneTransitionCaller == null || !OnSceneTransitionCaller.GetInvocationList().Contains(value))
                    OnSceneTransitionCaller += value;
            }
            remove
            {
                OnSceneTransitionCaller -= value;
            }
        }

        /// <summary>
        /// Backing store the add and remove accessors maintain; the loader raises events through it
        /// directly.
        /// </summary>
        private event OnSceneTransitionHandler OnSceneTransitionCaller;

        public event OnSceneLoadHandler OnSceneLoad
        {
            add
            {
                if (OnSceneLoadCaller == null || !OnSceneLoadCaller.GetInvocationList().Contains(value))
                    OnSceneLoadCaller += value;
            }
            remove
            {
                OnSceneLoadCaller -= value;
            }
        }

        private event OnSceneLoadHandler OnSceneLoadCaller;

        /// <summary>
        /// SceneAfter steps to the next member with Scene + 1, so member order matters; DoesExist
        /// never counts Unknown.
        /// </summary>
        [Serializable]
        [ProtoBuf.ProtoContract]
        public enum Scenes
        {
            [System.ComponentModel.Description("Main")] Main,
            [System.ComponentModel.Description("Unknown")] Unknown
        }

        public SceneInfoExtended SceneInfoCurrent
        {
            get
            {
                // The flag is set even when no match is found, so the lookup and its error happen
                // once and later reads return the unset field.
                if (!isSceneInfoCurrentSetup)
                {
                    var foundScene = SceneLibrary.Find(sc => sc.Equals(SceneStart));
                    if (foundScene == null)
                        Debug.LogError("The SceneInfoCurrent from the inspector (" + SceneStart + ") doesn't match a valid scene in the SceneLibrary.");
                    else
                        _SceneInfoCurrent = foundScene;
                    isSceneInfoCurrentSetup = true;
                }
                return _SceneInfoCurrent;
            }
            private set { _SceneInfoCurrent = value; }
        }

        /// <summary>
        /// Set from the start of DoLoadSceneAsync until the transition step clears it;
        /// isSceneLoading reads it.
        /// </summary>
        public SceneInfoExtended SceneInfoLoading { get; private set; }
        public SceneInfoExtended SceneInfoLast { get; private set; }
        public Scenes SceneCurrent { get { return SceneInfoCurrent.Scene; } }
        public int SceneIndexCurrent { get { return SceneInfoCurrent.SceneIndex; } }
        public bool isSceneLoading { get { return SceneInfoLoading != null; } }
        public LoadingStates LoadingState { get; private set; }
        public bool isLoadingAdditively { get; private set; }

        internal override void Initialize() { }

        void OnLevelWasLoaded(int Level)
        {
            // A SceneManager on another GameObject tells that object's components it is a
            // duplicate and removes itself before raising any event.
            if (Singleton<SceneManager>.Instance.gameObject != gameObject)
            {
                gameObject.SendMessage("OnIsDuplicate", null, SendMessageOptions.DontRequireReceiver);
                Destroy(this);
                return;
            }

            // With a load still recorded as in progress it is reported as current against
            // SceneInfoCurrent as past; otherwise the records DoLoadSceneAsync already swapped are
            // reported.
            if (OnSceneLoadCaller != null)
            {
                if (SceneInfoLoading != null)
                    OnSceneLoadCaller(SceneInfoLoading, SceneInfoCurrent, isLoadingAdditively);
                else
                    OnSceneLoadCaller(SceneInfoCurrent, SceneInfoLast, isLoadingAdditively);
            }
        }

        /// <summary>
        /// Tries the next index in the same enum member, then index 0 of the next member; (Main, 2)
        /// yields (Main, 3) if present, else (Unknown, 0), else null.
        /// </summary>
        void SceneAfterImplementation(SceneInfo Scene, ref SceneInfoExtended After)
        {
            After = SceneLibrary.Find((SceneInfoExtended sc) => sc.Equals(new SceneInfo(Scene.Scene, Scene.SceneIndex + 1)));

            if (After == null)
                After = SceneLibrary.Find(sc => sc.Equals(new SceneInfo(Scene.Scene + 1, 0)));
        }

        public RequireInputHandling ActiveSceneInputHandling()
        {
            return null;
        }

        public Action<GUIStyle, GUIStyle> ActiveMinigameDeveloperConsole()
        {
            return null;
        }

        public SceneInfoExtended SceneAfter(SceneInfo Scene)
        {
            SceneInfoExtended After = null;

            SceneAfterImplementation(Scene, ref After);
            return After;
        }

        public SceneInfoExtended SceneAfter()
        {
            return SceneAfter(SceneInfoCurrent);
        }

        public SceneInfoExtended SceneAfter(Scenes Scene, int SceneIndex)
        {
            return SceneAfter(new SceneInfo(Scene, SceneIndex));
        }

        /// <summary>
        /// False when no library entry matches or the match belongs to Unknown.
        /// </summary>
        public bool DoesExist(SceneInfo Scene)
        {
            var foundScene = SceneLibrary.Find(sc => sc.Equals(Scene));
            if (foundScene == null || foundScene.Scene == Scenes.Unknown)
                return false;
            return true;
        }

        public bool DoesExist(Scenes Scene, int SceneIndex)
        {
            return DoesExist(new SceneInfo(Scene, SceneIndex));
        }

        /// <summary>
        /// A refused load still calls the completion delegate with false, which fades out as well.
        /// </summary>
        public void LoadSceneWithFade(SceneInfo Scene, bool isUnsubscribingMinigame = true)
        {
            if (!SceneLibrary.Exists(sc => sc.Equals(Scene)))
            {
                Debug.LogError("Attempted to load " + Scene.ToString() + ", but scene does not exist in the SceneLibrary.");
                return;
            }

            // ScreenFadeManager is abstract, so Instance cannot create one: with none placed the
            // scene loads without a fade.
            LoadSceneAsync(Scene, null, delegate { if (Singleton<ScreenFadeManager>.isSetup) { Singleton<ScreenFadeManager>.Instance.FadeIn(delegate { isAllowingSceneTransition = true; }); } else { isAllowingSceneTransition = true; } }, delegate(bool isSuccess) { if (Singleton<ScreenFadeManager>.isSetup) { Singleton<ScreenFadeManager>.Instance.FadeOut(null); } }, isUnsubscribingMinigame);
        }

        public void LoadSceneWithFade(Scenes Scene, int SceneIndex, bool isUnsubscribingMinigame = true)
        {
            LoadSceneWithFade(new SceneInfo(Scene, SceneIndex), isUnsubscribingMinigame);
        }

        /// <summary>
        /// An unknown scene only logs and never calls OnLoadCompletion; a busy loader or a request
        /// for the current scene calls it with false at once.
        /// </summary>
        public void LoadSceneAsync(SceneInfo Scene, Action<float, LoadingStates> LoadingPercentUpdate, Action OnPreloadCompletion, Action<bool> OnLoadCompletion, bool isUnsubscribingMinigame)
        {
            SceneInfoExtended foundScene = SceneLibrary.Find(sc => sc.Equals(Scene));

            if (foundScene == null)
            {
                Debug.LogError("Attempted to load " + Scene.ToString() + ", but scene does not exist in the SceneLibrary.");
                return;
            }

            if (!isSceneLoading && !foundScene.Equals(SceneInfoCurrent))
                AsyncLoadCoroutine = StartCoroutine(DoLoadSceneAsync(false, foundScene, LoadingPercentUpdate, OnPreloadCompletion, OnLoadCompletion, isUnsubscribingMinigame));
            else if (OnLoadCompletion != null)
                OnLoadCompletion(false);
        }

        public void LoadSceneAsync(Scenes Scene, int SceneIndex, Action<float, LoadingStates> LoadingPercentUpdate, Action OnPreloadCompletion, Action<bool> OnLoadCompletion, bool isUnsubscribingMinigame)
        {
            LoadSceneAsync(new SceneInfo(Scene, SceneIndex), LoadingPercentUpdate, OnPreloadCompletion, OnLoadCompletion, isUnsubscribingMinigame);
        }

        /// <summary>
        /// Same checks as LoadSceneAsync, so an additive load is refused while any load runs or for
        /// the current scene.
        /// </summary>
        public void LoadSceneAdditiveAsync(SceneInfo Scene, Action<float, LoadingStates> LoadingPercentUpdate, Action OnPreloadCompletion, Action<bool> OnLoadCompletion, bool isUnsubscribingMinigame)
        {
            SceneInfoExtended foundScene = SceneLibrary.Find(sc => sc.Equals(Scene));

            if (foundScene == null)
            {
                Debug.LogError("Attempted to load " + Scene.ToString() + ", but scene does not exist in the SceneLibrary.");
                return;
            }

            if (!isSceneLoading && !foundScene.Equals(SceneInfoCurrent))
                AsyncLoadCoroutine = StartCoroutine(DoLoadSceneAsync(true, foundScene, LoadingPercentUpdate, OnPreloadCompletion, OnLoadCompletion, isUnsubscribingMinigame));
            else if (OnLoadCompletion != null)
                OnLoadCompletion(false);
        }

        public void LoadSceneAdditiveAsync(Scenes Scene, int SceneIndex, Action<float, LoadingStates> LoadingPercentUpdate, Action OnPreloadCompletion, Action<bool> OnLoadCompletion, bool isUnsubscribingMinigame)
        {
            LoadSceneAdditiveAsync(new SceneInfo(Scene, SceneIndex), LoadingPercentUpdate, OnPreloadCompletion, OnLoadCompletion, isUnsubscribingMinigame);
        }

        IEnumerator DoLoadSceneAsync(bool isAdditive, SceneInfoExtended Scene, Action<float, LoadingStates> LoadingPercentUpdate, Action OnPreloadCompletion, Action<bool> OnLoadCompletion, bool isUnsubscribingMinigame)
        {
            isLoadingAdditively = isAdditive;
            SceneInfoLoading = Scene;

            Application.backgroundLoadingPriority = AsyncLoadingPriority;

            // Loads by LoadOrderIndex, not by SceneName.
            AsyncOperation loadLevelAsync = isAdditive ? Application.LoadLevelAdditiveAsync(Scene.LoadOrderIndex) : Application.LoadLevelAsync(Scene.LoadOrderIndex);
            // Activation is held and the gate closed in one statement, so a true left over from an
            // earlier load cannot let this one through early.
            loadLevelAsync.allowSceneActivation = isAllowingSceneTransition = false;

            LoadingState = LoadingStates.Loading;

            while (!loadLevelAsync.isDone)
            {
                // Yields first, so progress is read after at least one frame.
                yield return null;

                if (LoadingState == LoadingStates.Loading)
                {
                    // The approximate compare catches progress sitting at 0.9, which may not
                    // compare exactly.
                    if (loadLevelAsync.progress > SCENE_PRELOADED || Mathf.Approximately(loadLevelAsync.progress, SCENE_PRELOADED))
                    {
                        LoadingState = LoadingStates.Preloaded;
                        if (OnPreloadCompletion != null)
                            OnPreloadCompletion();
                    }
                }

                if (LoadingPercentUpdate != null)
                    LoadingPercentUpdate(loadLevelAsync.progress, LoadingState);

                // Runs once, since LoadingState moves to Completed inside. Subscribers to
                // OnSceneTransition still see the old current scene; the records swap before
                // OnLoadCompletion, so completion code sees the new one; activation is allowed
                // last.
                if (LoadingState == LoadingStates.Preloaded && isAllowingSceneTransition)
                {
                    if (OnSceneTransitionCaller != null)
                        OnSceneTransitionCaller(Scene, SceneInfoCurrent, isAdditive);

                    if (isUnsubscribingMinigame)
                    {
                        RequireInputHandling activeInput = ActiveSceneInputHandling();
                        if (activeInput != null)
                            activeInput.UnsubscribeInput();
                    }

                    LoadingState = LoadingStates.Completed;
                    SceneInfoLoading = null;
                    SceneInfoLast = SceneInfoCurrent;
                    SceneInfoCurrent = Scene;

                    if (OnLoadCompletion != null)
                        OnLoadCompletion(true);

                    loadLevelAsync.allowSceneActivation = true;
                    // isLoadingAdditively still equals isAdditive here, so additive loads report
                    // the swapped records.
                    if(isAdditive && OnSceneLoadCaller != null)
                        OnSceneLoadCaller(SceneInfoCurrent, SceneInfoLast, isLoadingAdditively);
                }
            }

            AsyncLoadCoroutine = null;
        }

        void CompleteLoad(Action NextCall)
        {
            if (NextCall == null)
                return;

            if (!isSceneLoading)
                NextCall();

            // A newer request replaces any pending one, so only the latest NextCall waits for a
            // load.
            if (OnLoadCompleteCoroutine != null)
                StopCoroutine(OnLoadCompleteCoroutine);

            OnLoadCompleteCoroutine = StartCoroutine(OnLoadComplete(NextCall));
        }

        /// <summary>
        /// Subscribes a handler that only sets a local flag, opens the transition gate so a load
        /// waiting at preload proceeds, waits for the next OnSceneLoad, unsubscribes, waits one
        /// more frame, then runs NextCall.
        /// </summary>
        IEnumerator OnLoadComplete(Action NextCall)
        {
            bool isCompleting = false;
            OnSceneLoadHandler loader = (cur, past, isAdd) => isCompleting = true;
            OnSceneLoad += loader;
            isAllowingSceneTransition = true;

            while (!isCompleting)
                yield return null;

            // Removal works because the same delegate instance that was added is passed back.
            OnSceneLoad -= loader;

            yield return null;

            if (NextCall != null)
                NextCall();
        }

        public void ExitGame(bool isForcingQuit = false)
        {
            Debug.Log("Attempting exit");
            
            // Quits from Main or when forced; anywhere else it returns to (Main, 0) with a fade.
            if (SceneInfoCurrent.Scene == Scenes.Main || isForcingQuit)
            {
                Application.Quit();
            }
            else
            {
                // While a load runs LoadSceneAsync would refuse the request, so the return is
                // queued through CompleteLoad.
                if (isSceneLoading)
                {
                    CompleteLoad(() => LoadSceneWithFade(Scenes.Main, 0));
                }
                else
                {
                    LoadSceneWithFade(Scenes.Main, 0);
                }
            }
        }

        /// <summary>
        /// Within one load the state moves Loading, Preloaded, Completed, and stays Completed until
        /// the next load starts.
        /// </summary>
        public enum LoadingStates
        {
            Loading,
            Preloaded,
            Completed
        }

        /// <summary>
        /// Identity is the (Scene, SceneIndex) pair. SceneInfoExtended inherits this Equals, so a
        /// library entry equals a plain SceneInfo with the same pair, which every library lookup
        /// relies on; ProtoInclude lets protobuf-net serialize the subtype through this base.
        /// </summary>
        [Serializable]
        [ProtoBuf.ProtoContract]
        [ProtoBuf.ProtoInclude(100, typeof(SceneInfoExtended))]
        public class SceneInfo : IEquatable<SceneInfo>, IComparable<SceneInfo>
        {
            [ProtoBuf.ProtoMember(1)]
            [Tooltip("The minigame type for the level (SceneManager.Scenes Scene).")]
            public Scenes Scene;

            [ProtoBuf.ProtoMember(2)]
            [Tooltip("The index of the scene used for loading different stages from a type (int SceneIndex).")]
            public int SceneIndex;

            public SceneInfo() { }
            /// <summary>
            /// Copies only the pair.
            /// </summary>
            public SceneInfo(SceneInfo SceneInfoToCopy)
            {
                Scene = SceneInfoToCopy.Scene;
                SceneIndex = SceneInfoToCopy.SceneIndex;
            }

            public SceneInfo(Scenes Scene, int SceneIndex)
            {
                this.Scene = Scene;
                this.SceneIndex = SceneIndex;
            }

            public bool Equals(SceneInfo Other)
            {
                if (Other == null)
                    return false;
                return Other.Scene == Scene && Other.SceneIndex == SceneIndex;
            }

            public override bool Equals(object obj)
            {
                var other = obj as SceneInfo;
                if (other != null)
                    return Equals(other);
                return false;
            }

            public override int GetHashCode()
            {
                // Equal pairs give equal hashes; (Unknown, 3) gives 1 * 100 + 3 = 103.
                return ((int)Scene) * 100 + SceneIndex;
            }

            /// <summary>
            /// Null or any non-SceneInfo object sorts before this one.
            /// </summary>
            public int CompareTo(object obj)
            {
                var other = obj as SceneInfo;
                if (other != null)
                    return CompareTo(other);
                return 1;
            }

            /// <summary>
            /// Orders by enum value, then index; OtherScene must not be null.
            /// </summary>
            public int CompareTo(SceneInfo OtherScene)
            {
                if (Scene != OtherScene.Scene)
                    return ((int)Scene).CompareTo((int)OtherScene.Scene);

                if (SceneIndex != OtherScene.SceneIndex)
                    return SceneIndex.CompareTo(OtherScene.SceneIndex);

                return 0;
            }

            public override string ToString()
            {
                return Scene.GetDescription() + " #" + SceneIndex;
            }
        }

        [Serializable]
        [ProtoBuf.ProtoContract]
        public class SceneInfoExtended : SceneInfo, IComparable<SceneInfoExtended>
        {
            [ProtoBuf.ProtoMember(3)]
            [Tooltip("The name of the stage, used for displays to the user (string StageName).")]
            public string StageName;

            [Tooltip("The order of the scene in the Application's load order, used for Unity Application load calls (int LoadOrderIndex).")]
            public int LoadOrderIndex;

            [Tooltip("The name of the .unity Scene file (string SceneName).")]
            public string SceneName;

            public SceneInfoExtended() : base() { }
            public SceneInfoExtended(Scenes Scene, int SceneIndex, int LoadOrderIndex, string SceneName, string StageName = null) : base(Scene, SceneIndex)
            {
                this.LoadOrderIndex = LoadOrderIndex;
                this.SceneName = SceneName;
                this.StageName = StageName;
            }

            /// <summary>
            /// Hides the base overload: two extended entries use the load-order tiebreak, anything
            /// else the base comparison.
            /// </summary>
            public new int CompareTo(object obj)
            {
                var other = obj as SceneInfoExtended;
                if (other != null)
                    return CompareTo(other);
                return base.CompareTo(obj);
            }

            /// <summary>
            /// Entries that Equals treats as the same scene still get a fixed order through
            /// LoadOrderIndex.
            /// </summary>
            public int CompareTo(SceneInfoExtended OtherScene)
            {
                if (Scene != OtherScene.Scene)
                    return ((int)Scene).CompareTo((int)OtherScene.Scene);

                if (SceneIndex != OtherScene.SceneIndex)
                    return SceneIndex.CompareTo(OtherScene.SceneIndex);

                return LoadOrderIndex.CompareTo(OtherScene.LoadOrderIndex);
            }

            public override string ToString()
            {
                // A null or empty StageName uses the short form.
                return Scene.GetDescription() + (!string.IsNullOrEmpty(StageName) ? ": " + StageName + " (#" + SceneIndex + ")" : " #" + SceneIndex);
            }
        }

        /// <summary>
        /// The transition handler gets (next, current) before the swap; the load handler gets
        /// (current, past) after it.
        /// </summary>
        public delegate void OnSceneTransitionHandler(SceneInfoExtended NextScene, SceneInfoExtended CurrentScene, bool isLoadingAdditively);
        public delegate void OnSceneLoadHandler(SceneInfoExtended CurrentScene, SceneInfoExtended PastScene, bool isLoadingAdditively);

        public enum GUIStates
        {
            Inactive,
            FadingIn,
            Active,
            FadingOut
        }
    }
}
