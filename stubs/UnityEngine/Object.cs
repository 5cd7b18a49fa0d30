// Stand-in for Unity's Object (UnityEngine): names, destruction with its "fake null", cloning and finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            // Two destroyed objects compare equal here even when they are distinct; Unity then
            // compares instance IDs, so a destroyed object equals only itself.
            if (aNull || bNull) { return aNull && bNull; }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public override bool Equals(object other)
        {
            if (other == null) { return destroyed; }
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object MemberwiseCopy() { return (Object)MemberwiseClone(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Takes effect at the end of the frame, or once t seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) { return; }
            Runtime.ScheduleDestroy(obj, t);
        }

        /// <summary>Takes effect at once; Unity's way to destroy in edit mode.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) { return; }
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // A child object marks its whole root as kept here; Unity accepts only root objects or
            // components on them, and warns for any other.
            if (go != null) { go.transform.root.gameObject.keptOnLoad = true; }
        }

        public static Object Instantiate(Object original)
        {
            return Runtime.Clone(original);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>Components of active scene objects, and the active scene GameObjects themselves.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Runtime.SceneObjects())
            {
                if (!go.activeInHierarchy) { continue; }
                if (type.IsInstanceOfType(go)) { found.Add(go); }
                foreach (var c in go.components) { if (type.IsInstanceOfType(c) && !c.destroyed) { found.Add(c); } }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }
    }
}
