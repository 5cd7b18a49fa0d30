// Stand-in for Unity's GameObject (UnityEngine): components, activation, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool keptOnLoad;
        bool _activeSelf = true;
        Transform _transform;

        /// <summary>
        /// Any int is kept here; Unity allows only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the project
        /// is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            inScene = !Runtime.buildingAsset;
            _transform = new Transform { m_GameObject = this };
            this.components.Add(_transform);
            if (inScene) { Runtime.roots.Add(this); }
            foreach (var type in components) { AddComponent(type); }
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf) { return false; }
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) { return; }
            _activeSelf = value;
            Runtime.Refresh(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// Only whole names match here; Unity also accepts a path with '/' to search down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Runtime.SceneObjects())
            {
                if (go.activeInHierarchy && go.name == name) { return go; }
            }
            return null;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    // An abstract requirement (such as Collider) cannot be added; the scene supplies it.
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) { AddComponent(needed); }
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            if (component is Transform) { ReplaceTransform((Transform)component); return component; }
            components.Add(component);
            Runtime.Refresh(component);
            return component;
        }

        /// <summary>A RectTransform takes the plain Transform's place: same parent, sibling index, children and local position, rotation and scale.</summary>
        void ReplaceTransform(Transform replacement)
        {
            var old = _transform;
            var parent = old.parent;
            int index = old.GetSiblingIndex();
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            components[components.IndexOf(old)] = replacement;
            _transform = replacement;
            if (parent != null)
            {
                parent.children.Remove(old);
                replacement.SetParent(parent, false);
                replacement.SetSiblingIndex(index);
            }
            foreach (var child in old.children.ToArray()) { child.SetParent(replacement, false); }
            old.destroyed = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        /// <summary>Depth first, this object first; inactive objects only when asked for.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) { return; }
            found.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.children.ToArray()) { Collect(child.gameObject, type, includeInactive, found); }
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) { continue; }
                var c = t.gameObject.GetComponent(type);
                if (c != null) { return c; }
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        /// <summary>Calls the method by name on every MonoBehaviour of this object, disabled ones too.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!c.destroyed && Runtime.Send(c, methodName, value, true)) { received = true; }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
