/*
 * Holds a width and height pair that protobuf and Unity can serialize, with value equality against
 * itself, Unity Resolution and Vector2. Instances order by width first and then by height, and can
 * convert back to a Resolution.
 */
using UnityEngine;
using ProtoBuf;

namespace ScriptingLibrary
{
    [ProtoContract(), System.Serializable()]
    public class ResolutionInfo : System.IEquatable<ResolutionInfo>, System.IComparable<ResolutionInfo>
    {
        /// <summary>
        /// The protobuf field numbers 1 and 2 identify these fields in serialized data, so changing
        /// them breaks reading data already written.
        /// </summary>
        [ProtoMember(1)]
        public int Width;
        [ProtoMember(2)]
        public int Height;

        public ResolutionInfo(Resolution Dimensions) : this(Dimensions.width, Dimensions.height) { }
        public ResolutionInfo(int Width, int Height)
        {
            this.Width = Width;
            this.Height = Height;
        }
        /// <summary>
        /// Leaves both dimensions at 0, which isInvalid reports as invalid.
        /// </summary>
        public ResolutionInfo() { }

        /// <summary>
        /// Only width and height are set on the returned Resolution.
        /// </summary>
        public Resolution GetResolution() { return new Resolution() { width = Width, height = Height }; }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }

            // Boxed Resolution and Vector2 values are compared by their fields, not by reference.
            if (obj is ResolutionInfo) { return Equals((ResolutionInfo)obj); }
            else if (obj is Resolution) { return Equals((Resolution)obj); }
            else if (obj is Vector2) { return Equals((Vector2)obj); }

            return false;
        }
        public bool Equals(ResolutionInfo Other)
        {
            if (Other == null) { return false; }
            return Width == Other.Width && Height == Other.Height;
        }
        public bool Equals(Resolution Other)
        {
            return Other.width == Width && Other.height == Height;
        }
        public bool Equals(Vector2 Other)
        {
            // The float comparison is exact, so (1920, 1080.5) does not equal 1920 x 1080.
            return Other.x == Width && Other.y == Height;
        }
        public override int GetHashCode()
        {
            // The hash is built from the same two fields that Equals compares, so equal instances
            // hash alike.
            return new System.Tuple<int, int>(Width, Height).GetHashCode();
        }

        public int CompareTo(ResolutionInfo Other)
        {
            // Null sorts below any instance.
            if (Other == null) { return 1; }

            // If other width is less then this width, return will be positive. Meaning this one is higher.
            var compareWidth = Width.CompareTo(Other.Width);
            // Width alone decides when it differs: 1920x1080 sorts above 1600x1200 despite its
            // smaller height.
            if (compareWidth != 0) { return compareWidth; }

            // Undoubtably resulting in right return.
            return Height.CompareTo(Other.Height);
        }

        public bool isInvalid()
        {
            return Width <= 0 || Height <= 0;
        }
        public override string ToString()
        {
            return Width + " x " + Height;
        }

        public static bool operator ==(ResolutionInfo Res1, ResolutionInfo Res2)
        {
            if (object.ReferenceEquals(Res1, Res2)) { return true; }
            // The object casts avoid calling this operator again recursively.
            if ((object)Res1 == null || (object)Res2 == null) { return false; }
            return Res1.Equals(Res2);
        }
        public static bool operator !=(ResolutionInfo Res1, ResolutionInfo Res2) { return !(Res1 == Res2); }
    }
}
