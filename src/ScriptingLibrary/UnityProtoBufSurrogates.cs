/*
 * Holds Unity Rect, Vector2 and Vector3 values in plain public float fields marked with protobuf
 * member numbers, so protobuf-net can write them. Each class is built from its Unity value through
 * a constructor and turned back by its To method.
 */
using ProtoBuf;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace ScriptingLibrary
{
    [Serializable, ProtoContract]
    public class RectProtoBuf
    {
        /// <summary>
        /// The numbers, not the field names, identify each value in the saved data, so renumbering
        /// would read older files into the wrong fields.
        /// </summary>
        [ProtoMember(1)]
        public float x;
        [ProtoMember(2)]
        public float y;
        [ProtoMember(3)]
        public float width;
        [ProtoMember(4)]
        public float height;

        /// <summary>
        /// An empty constructor gives the serializer an instance to fill field by field.
        /// </summary>
        public RectProtoBuf() { }
        public RectProtoBuf(Rect rect) : this(rect.x, rect.y, rect.width, rect.height) { }
        public RectProtoBuf(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect ToRect()
        {
            return new Rect(x, y, width, height);
        }
    }

    [Serializable, ProtoContract]
    public class Vector2ProtoBuf
    {
        [ProtoMember(1)]
        public float x;
        [ProtoMember(2)]
        public float y;

        public Vector2ProtoBuf() { }
        public Vector2ProtoBuf(Vector2 vect) : this(vect.x, vect.y) { }
        public Vector2ProtoBuf(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }
    }

    [Serializable, ProtoContract]
    public class Vector3ProtoBuf
    {
        /// <summary>
        /// The same numbering rule applies here, with z taking 3 after x and y.
        /// </summary>
        [ProtoMember(1)]
        public float x;
        [ProtoMember(2)]
        public float y;
        [ProtoMember(3)]
        public float z;

        public Vector3ProtoBuf() { }
        public Vector3ProtoBuf(Vector3 vect) : this(vect.x, vect.y, vect.z) { }
        public Vector3ProtoBuf(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }
    }
}
