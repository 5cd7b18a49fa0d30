using System;
using System.Collections.Generic;

namespace ScriptingLibrary
{
    /// <summary>
    /// Two values held together; pairs with equal values are equal and share a hash code.
    /// </summary>
    [Serializable]
    public struct Pair<T1, T2>
    {
        public T1 First;
        public T2 Second;

        public Pair(T1 First, T2 Second) { this.First = First; this.Second = Second; }

        public override bool Equals(object obj)
        {
            if (!(obj is Pair<T1, T2>)) { return false; }
            var Other = (Pair<T1, T2>)obj;
            return EqualityComparer<T1>.Default.Equals(First, Other.First) && EqualityComparer<T2>.Default.Equals(Second, Other.Second);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(First) * 397 ^ EqualityComparer<T2>.Default.GetHashCode(Second);
        }
    }
}
