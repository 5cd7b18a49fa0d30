// Stand-in for Unity's player loop (not Unity API): the scene's objects, messages, coroutines, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool buildingAsset;
        static int loadingDepth;
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> frameDestroys = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedTime;

        /// <summary>Every scene GameObject, roots in order, each followed by its children depth first.</summary>
        internal static List<GameObject> SceneObjects()
        {
            var all = new List<GameObject>();
            foreach (var root in roots.ToArray()) { AddTree(root.transform, all); }
            return all;
        }

        static void AddTree(Transform t, List<GameObject> all)
        {
            if (t.gameObject.destroyed) { return; }
            all.Add(t.gameObject);
            foreach (var child in t.children.ToArray()) { AddTree(child, all); }
        }

        static List<GameObject> Tree(GameObject go)
        {
            var all = new List<GameObject>();
            AddTree(go.transform, all);
            return all;
        }

        #region Loading
        /// <summary>While loading, Awake and OnEnable wait until every object and field is in place.</summary>
        internal static void BeginLoad() { loadingDepth++; }

        internal static void EndLoad()
        {
            if (--loadingDepth > 0) { return; }
            var pending = deferred.Distinct().ToList();
            deferred.Clear();
            foreach (var c in pending) { Refresh(c); }
        }

        internal static T BuildAsset<T>(Func<T> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = was; }
        }
        #endregion

        #region Activation
        internal static void Refresh(GameObject go)
        {
            foreach (var each in Tree(go))
            {
                foreach (var c in each.components.ToArray()) { Refresh(c); }
            }
        }

        /// <summary>Sends Awake on first activation, then OnEnable or OnDisable as the component goes live or not.</summary>
        internal static void Refresh(Component c)
        {
            var go = c.m_GameObject;
            if (c.destroyed || !go.inScene) { return; }
            if (loadingDepth > 0) { deferred.Add(c); return; }
            bool active = go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null, false);
                if (c.destroyed) { return; }
            }
            active = go.activeInHierarchy;
            bool live = active && (!(c is Behaviour) || ((Behaviour)c).enabled);
            if (live && !c.enableSent) { c.enableSent = true; Send(c, "OnEnable", null, false); }
            else if (!live && c.enableSent) { c.enableSent = false; Send(c, "OnDisable", null, false); }
            if (!active && c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c, r => true); }
        }

        static bool IsLive(Component c)
        {
            return !c.destroyed && c.enableSent && c.m_GameObject.activeInHierarchy;
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            return SceneObjects().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(IsLive).ToList();
        }
        #endregion

        #region Messages
        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) { return found; }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                if (found != null) { break; }
            }
            methods[key] = found;
            return found;
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        /// <summary>Calls the method by name, passing the value where it takes one; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Send(Component c, string name, object value, bool isSendMessage)
        {
            var method = Find(c.GetType(), name);
            if (method == null) { return false; }
            var result = Invoke(c, method, value);
            var routine = result as IEnumerator;
            if (routine != null && !isSendMessage && c is MonoBehaviour) { StartCoroutine((MonoBehaviour)c, routine, null); }
            return true;
        }

        internal static object Call(Component c, string name, object value)
        {
            var method = Find(c.GetType(), name);
            return method == null ? null : Invoke(c, method, value);
        }

        static object Invoke(Component c, MethodInfo method, object value)
        {
            try
            {
                return method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends the message to every live MonoBehaviour that declares it.</summary>
        internal static void Broadcast(string name, object value = null)
        {
            foreach (var c in LiveBehaviours())
            {
                if (IsLive(c) && Has(c, name)) { Send(c, name, value, false); }
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            coroutine.steppedFrame = Time.frameCount;
            try { coroutine.Step(); }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
            if (coroutine.done) { coroutines.Remove(coroutine); }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && ready(c)) { Step(c); }
            }
        }

        static bool ReadyAfterUpdate(Coroutine c)
        {
            if (c.steppedFrame == Time.frameCount) { return false; }
            switch (c.wait)
            {
                case Coroutine.Wait.Frame: return true;
                case Coroutine.Wait.Seconds: return Time.time >= c.resumeTime;
                case Coroutine.Wait.Routine: return c.waitingOn.done;
                case Coroutine.Wait.Load: return c.loading.isDone;
                default: return false;
            }
        }
        #endregion

        #region Destruction
        internal static void ScheduleDestroy(Object obj, float t)
        {
            obj.destroyPending = true;
            if (t > 0f) { timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
            else { frameDestroys.Add(obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) { return; }
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                var tree = Tree(go);
                var all = tree.SelectMany(g => g.components).ToList();
                foreach (var c in all.Where(c => c.enableSent)) { c.enableSent = false; Send(c, "OnDisable", null, false); }
                foreach (var c in all.Where(c => c.awoken)) { Send(c, "OnDestroy", null, false); }
                foreach (var c in all.OfType<MonoBehaviour>()) { StopCoroutines(c, r => true); }
                foreach (var c in all) { c.destroyed = true; }
                foreach (var g in tree) { g.destroyed = true; }
                if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
                roots.Remove(go);
            }
            else if (component != null)
            {
                // A Transform is left in place here without any message; Unity also refuses to
                // destroy a Transform component, but it logs an error telling you to destroy the
                // GameObject instead.
                if (component is Transform) { return; }
                if (component.enableSent) { component.enableSent = false; Send(component, "OnDisable", null, false); }
                if (component.awoken) { Send(component, "OnDestroy", null, false); }
                if (component is MonoBehaviour) { StopCoroutines((MonoBehaviour)component, r => true); }
                component.destroyed = true;
                component.m_GameObject.components.Remove(component);
            }
            else { obj.destroyed = true; }
        }

        static void ProcessDestroys()
        {
            foreach (var due in timedDestroys.Where(d => Time.time >= d.Value).ToList())
            {
                timedDestroys.Remove(due);
                frameDestroys.Add(due.Key);
            }
            var now = frameDestroys.ToList();
            frameDestroys.Clear();
            foreach (var obj in now) { DestroyNow(obj); }
        }
        #endregion

        #region Cloning
        /// <summary>Copies a GameObject's hierarchy with its components' fields; references inside the copy point at the copy.</summary>
        internal static Object Clone(Object original)
        {
            var sourceObject = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (sourceObject == null)
            {
                var copy = original.MemberwiseCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            BeginLoad();
            GameObject clone;
            try
            {
                clone = CloneTree(sourceObject, null, map);
                clone.name = sourceObject.name + "(Clone)";
                foreach (var copy in map.Values.OfType<Component>()) { Remap(copy, map); }
            }
            finally { EndLoad(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var kind = source.transform.GetType();
            var go = new GameObject(source.name, kind == typeof(Transform) ? new Type[0] : new[] { kind }) { layer = source.layer, tag = source.tag, isStatic = source.isStatic };
            // A RectTransform's own values (size, pivot) come across as they are.
            for (var t = kind; t != typeof(Transform); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) { field.SetValue(go.transform, field.GetValue(source.transform)); }
            }
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) { go.transform.SetParent(parent, false); }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            go.SetActive(source.activeSelf);
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.MemberwiseCopy();
                copy.m_GameObject = go;
                copy.awoken = copy.enableSent = copy.started = false;
                go.components.Add(copy);
                map[c] = copy;
                Refresh(copy);
            }
            foreach (var child in source.transform.children) { CloneTree(child.gameObject, go.transform, map); }
            return go;
        }

        static void Remap(Component copy, Dictionary<Object, Object> map)
        {
            for (var t = copy.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(copy);
                    var obj = value as Object;
                    if (!ReferenceEquals(obj, null) && map.ContainsKey(obj)) { field.SetValue(copy, map[obj]); }
                    else if (value is Array && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        var array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                        {
                            var item = array.GetValue(i) as Object;
                            if (!ReferenceEquals(item, null) && map.ContainsKey(item)) { array.SetValue(map[item], i); }
                        }
                        field.SetValue(copy, array);
                    }
                    else if (value is IList && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var list = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (var item in (IList)value)
                        {
                            var o = item as Object;
                            list.Add(!ReferenceEquals(o, null) && map.ContainsKey(o) ? map[o] : item);
                        }
                        field.SetValue(copy, list);
                    }
                }
            }
        }
        #endregion

        #region Frame
        static partial void Render();
        static partial void GUIPass();

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var c in LiveBehaviours().Where(c => !c.started))
                {
                    if (!IsLive(c) || c.started) { continue; }
                    c.started = true;
                    any = true;
                    Send(c, "Start", null, false);
                }
            }
        }

        /// <summary>One frame: fixed steps, Start, Update, coroutines, LateUpdate, rendering, OnGUI, end of frame, destruction.</summary>
        internal static void Frame(float seconds)
        {
            Time.BeginFrame(seconds);
            Input.BeginFrame();
            Application.AdvanceLoads();
            RunStarts();
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.UpdateTriggers();
                Resume(c => c.wait == Coroutine.Wait.FixedUpdate);
                Time.deltaTime = frameDelta;
            }
            Broadcast("Update");
            Resume(ReadyAfterUpdate);
            Broadcast("LateUpdate");
            Render();
            GUIPass();
            Resume(c => c.wait == Coroutine.Wait.EndOfFrame);
            // Objects destroyed with no delay are removed here only after rendering, OnGUI and the
            // end-of-frame coroutines. Unity removes them after the Update loop and before
            // rendering, so during this frame's render and OnGUI messages they are still found
            // here.
            ProcessDestroys();
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (var root in roots.ToArray()) { DestroyNow(root); }
            roots.Clear();
            deferred.Clear();
            coroutines.Clear();
            timedDestroys.Clear();
            frameDestroys.Clear();
            loadingDepth = 0;
            fixedTime = 0f;
            buildingAsset = false;
        }
        #endregion
    }
}
