/*
 * Describes how each tagged field of a vertex struct maps to an OpenGL client array: its role,
 * byte offset, size, field type, component count and GL data type. GetBindingInfo builds the list
 * by reflection the first time a vertex type is seen and caches it by the type's full name, so
 * later calls return the same array. The vertex buffer reads these properties when it enables its
 * arrays and points them at the data.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CRUISE.Rendering.Entities
{
    class VertexBindInfo
    {
        VertexMemberType _Type;
        int _Offset;
        int _Length;
        Type _RealType;
        int _Count;
        int _GLType;

        /// <summary>
        /// Keyed by full type name and filled only after a type has been fully evaluated, so a type
        /// that throws is never stored and fails again on each call.
        /// </summary>
        static Dictionary<string, VertexBindInfo[]> bindings = new Dictionary<string, VertexBindInfo[]>();
        public static VertexBindInfo[] GetBindingInfo(Type vertex)
        {
            // Was it cached?
            if (bindings.ContainsKey(vertex.FullName))
            { return bindings[vertex.FullName]; }

            // Otherwise, evaluate the Vertex to get the specifics

            List<VertexBindInfo> info = new List<VertexBindInfo>();
            // Only tagged fields advance the offset, so untagged fields are assumed absent or
            // placed after the tagged ones; otherwise the offsets drift. Field order from
            // reflection is taken as memory order. Private fields are tagged too (FullScreenVertex).
            FieldInfo[] fields = vertex.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            int offset = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                // Marshal.SizeOf gives the field's unmanaged size, which becomes both its Length
                // and the step to the next tagged field's offset; a second tagged field therefore
                // starts at exactly the first field's size.
                int fieldlength = Marshal.SizeOf(fields[i].FieldType);
                // Only the first VertexMemberAttrib on a field is used, and inherited attributes
                // count too.
                VertexMemberAttrib[] attribs = (VertexMemberAttrib[])fields[i].GetCustomAttributes(typeof(VertexMemberAttrib), true);
                if (attribs != null && attribs.Length > 0)
                {
                    VertexBindInfo current = new VertexBindInfo();
                    current.Type = attribs[0].MemberType;
                    current.RealType = fields[i].FieldType;
                    current.Length = fieldlength;
                    current.Offset = offset;


                    int count = 0;
                    int gltype = 0;
                    // The match is on the short type name only, so any type named Vector, Color or
                    // Point qualifies whatever its namespace; all three are read as floats with 3,
                    // 4 and 2 components.
                    switch (current.RealType.Name)
                    {
                        case "Vector":
                            count = 3;
                            gltype = Tao.OpenGl.Gl.GL_FLOAT;
                            break;
                        case "Color":
                            count = 4;
                            gltype = Tao.OpenGl.Gl.GL_FLOAT;
                            break;
                        case "Point":
                            count = 2;
                            gltype = Tao.OpenGl.Gl.GL_FLOAT;
                            break;
                        default:
                            throw new Exception("Unknown VertexBuffer binding for type " + current.RealType.ToString());
                    }

                    current.Count = count;
                    current.GLType = gltype;

                    info.Add(current);

                    offset += fieldlength;
                }
            }

            bindings[vertex.FullName] = info.ToArray();

            return bindings[vertex.FullName];
        }

        public VertexMemberType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public int Offset
        {
            get { return _Offset; }
            set { _Offset = value; }
        }

        public int Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public Type RealType
        {
            get { return _RealType; }
            set { _RealType = value; }
        }

        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        public int GLType
        {
            get { return _GLType; }
            set { _GLType = value; }
        }

    }
}
