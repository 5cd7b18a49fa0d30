using System;
using System.Reflection;
using System.Collections;

namespace ScriptingLibrary
{
    /// <summary> Base class to use for other classes and structures that need deep copy instances. </summary>
    /// <typeparam name="T"> A class or structure that will extend this base. </typeparam>
	public abstract class Cloneable<T> : ICloneable
    {
        /// <summary> Create a shallow copy of this instance. </summary>
        /// <returns> A copy of this instance with all of the fields either referencing the same object or a shallow copy dependent on its ICloneable implementation. </returns>
        public object Clone()
        {
            //Create a new instance via reflection that's just like this one
            T newInstance = (T)Activator.CreateInstance(GetType());

            //For each field in this instance/newInstance...
            FieldInfo[] NewFields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            // Idx pairs each field of the runtime type with itself in NewFields.
            int Idx = 0;
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                //Check if this field implements the ICloneable interface
                Type t = field.FieldType.GetInterface(typeof(ICloneable).ToString(), true);

                //If it does, then we call its Clone() method
                if (t != null)
                {
                    ICloneable clone = (ICloneable)field.GetValue(this);
                    // A null field value stays null instead of throwing on Clone().
                    NewFields[Idx].SetValue(newInstance, clone != null ? clone.Clone() : null);
                }
                //If it doesn't, then direct assign (value type or reference type that doesn't implement ICloneable); a list or dictionary gets its own copy to fill below
                else
                {
                    object value = field.GetValue(this);
                    NewFields[Idx].SetValue(newInstance, value is IList || value is IDictionary ? Activator.CreateInstance(value.GetType(), value) : value);
                }
                t = field.FieldType.GetInterface(typeof(IEnumerable).ToString(), true);
                if (t != null)
                {
                    IEnumerable enums = (IEnumerable)field.GetValue(this);

                    Type TList = NewFields[Idx].FieldType.GetInterface(typeof(IList).ToString(), true);
                    Type TDict = NewFields[Idx].FieldType.GetInterface(typeof(IDictionary).ToString(), true);

                    int InnerEnum = 0;
                    if (enums == null) { }
                    else if (TList != null)
                    {
                        // The list in the copy is the one just assigned above, its own copy or
                        // clone. Items are replaced in place by index, so the list must already
                        // hold as many items as the source.
                        IList listNew = (IList)NewFields[Idx].GetValue(newInstance);
                        foreach (object Obj in enums)
                        {
                            // A null element stays null.
                            t = Obj != null ? Obj.GetType().GetInterface(typeof(ICloneable).ToString(), true) : null;
                            if (t != null)
                            {
                                ICloneable InnerClone = (ICloneable)Obj;
                                listNew[InnerEnum] = InnerClone.Clone();
                            }
                            InnerEnum++;
                        }
                    }
                    else if (TDict != null)
                    {
                        IDictionary dictNew = (IDictionary)NewFields[Idx].GetValue(newInstance);
                        InnerEnum = 0;
                        foreach (DictionaryEntry Ent in (IDictionary)enums)
                        {
                            t = Ent.Value != null ? Ent.Value.GetType().GetInterface(typeof(ICloneable).ToString(), true) : null;
                            if (t != null)
                            {
                                ICloneable InnerClone = (ICloneable)Ent.Value;
                                // Only values are cloned; keys are kept as is.
                                dictNew[Ent.Key] = InnerClone.Clone();
                            }
                            InnerEnum++;
                        }
                    }
                }
                Idx++;
            }

            return newInstance;
        }

        /// <summary> Create a deep copy by utilizing the ICloneable implementations of each field for obtaining their deep copies equivalent. </summary>
        /// <returns> A deep copy of the source instance. </returns>
        public T DeepCopyClone() { return (T)Clone(); }
    }
}
