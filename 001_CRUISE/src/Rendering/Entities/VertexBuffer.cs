/*
 * Keeps a list of vertex structs in memory and mirrors it into an OpenGL buffer object, uploading
 * only when the list has changed since the last upload. Rendering binds the buffer, turns on one
 * client array per binding from VertexBindInfo and points each at its byte offset within a vertex.
 * It then draws either through the attached index buffers or with glDrawArrays, and finally turns
 * the arrays off. In debug mode, filled primitives are rewritten as line pairs and drawn as lines,
 * giving a wireframe.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CRUISE.Rendering.Entities
{
    /// <summary>
    /// Values are the raw OpenGL primitive constants, so a member can be cast to int and passed
    /// straight to glDrawArrays. Line is the closed line loop through every vertex.
    /// </summary>
    public enum DrawMode
    {
        Points = Tao.OpenGl.Gl.GL_POINTS,
        Triangles = Tao.OpenGl.Gl.GL_TRIANGLES,
        TriangleStrip = Tao.OpenGl.Gl.GL_TRIANGLE_STRIP,
        TriangleFan = Tao.OpenGl.Gl.GL_TRIANGLE_FAN,
        Quads = Tao.OpenGl.Gl.GL_QUADS,
        Polygon = Tao.OpenGl.Gl.GL_POLYGON,
        Lines = Tao.OpenGl.Gl.GL_LINES,
        LineStrip = Tao.OpenGl.Gl.GL_LINE_STRIP,
        Line = Tao.OpenGl.Gl.GL_LINE_LOOP
    }

    /// <summary>
    /// The vertex type must be a struct whose tagged fields VertexBindInfo accepts; otherwise the
    /// constructor throws.
    /// </summary>
    public class VertexBuffer<Vertex> : Entity
    {
        List<Vertex> _Vertices = new List<Vertex>();
        /// <summary>
        /// When this holds any index buffers, each one draws itself and glDrawArrays is not used.
        /// </summary>
        List<IndexBuffer> _Indices = new List<IndexBuffer>();
        private int _BufferID;
        private int _VertexSize;
        private bool _Changed;
        private DrawMode _DrawMode;
        private VertexBindInfo[] _Bindings;
        /// <summary>
        /// The number of vertices actually sent to GL, which differs from Count in debug mode; for
        /// example, 6 triangle vertices upload as 12.
        /// </summary>
        private int _RenderVertexCount;

        public List<IndexBuffer> Indices
        {
            get { return _Indices; }
            set { _Indices = value; }
        }

        public int Count
        {
            get { return _Vertices.Count; }
        }

        public DrawMode DrawMode
        {
            get { return _DrawMode; }
            set { _DrawMode = value; }
        }

        public VertexBuffer()
            : this(DrawMode.Triangles)
        {
        }

        public VertexBuffer(DrawMode drawmode)
        {
            // Bindings are resolved before a buffer name is generated, so an unsupported vertex
            // type throws without taking a GL buffer; a current GL context is needed here.
            _Bindings = VertexBindInfo.GetBindingInfo(typeof(Vertex));
            Tao.OpenGl.Gl.glGenBuffersARB(1, out _BufferID);
            // The whole struct size is the stride between consecutive vertices in every pointer
            // call.
            _VertexSize = Marshal.SizeOf(typeof(Vertex));
            _DrawMode = drawmode;
        }

        protected override void _Render()
        {
            // Counts texture units: the n-th TexCoord binding uses GL_TEXTURE0 + n in both loops,
            // which is why the counter is reset before the second loop.
            int texcoord = 0;
            // Enable usage of each of the buffer components
            foreach (VertexBindInfo vertexbind in _Bindings)
            {
                switch (vertexbind.Type)
                {
                    case VertexMemberType.Position:
                        Tao.OpenGl.Gl.glEnableClientState(Tao.OpenGl.Gl.GL_VERTEX_ARRAY);
                        break;
                    case VertexMemberType.Color:
                        Tao.OpenGl.Gl.glEnableClientState(Tao.OpenGl.Gl.GL_COLOR_ARRAY);
                        break;
                    case VertexMemberType.EdgeFlag:
                        Tao.OpenGl.Gl.glEnableClientState(Tao.OpenGl.Gl.GL_EDGE_FLAG_ARRAY);
                        break;
                    case VertexMemberType.Normal:
                        Tao.OpenGl.Gl.glEnableClientState(Tao.OpenGl.Gl.GL_NORMAL_ARRAY);
                        break;
                    case VertexMemberType.TexCoord:
                        Tao.OpenGl.Gl.glClientActiveTexture(Tao.OpenGl.Gl.GL_TEXTURE0 + texcoord);
                        Tao.OpenGl.Gl.glEnableClientState(Tao.OpenGl.Gl.GL_TEXTURE_COORD_ARRAY);
                        texcoord++;
                        break;
                }
            }
            // Bind the vertex buffer to the context, plus upload if necessary
            Tao.OpenGl.Gl.glBindBuffer(Tao.OpenGl.Gl.GL_ARRAY_BUFFER, _BufferID);
            // Upload comes after the bind because glBufferData writes to whichever buffer is bound
            // to GL_ARRAY_BUFFER.
            if (_Changed)
            {
                Upload();
            }
            // Set up the buffer components

            unsafe
            {
                texcoord = 0;
                foreach (VertexBindInfo vertexbind in _Bindings)
                {
                    // With a buffer bound, the pointer argument is read as a byte offset into that
                    // buffer, not as a memory address.
                    IntPtr pntr = new IntPtr(vertexbind.Offset);
                    switch (vertexbind.Type)
                    {
                        case VertexMemberType.Position:
                            Tao.OpenGl.Gl.glVertexPointer(vertexbind.Count, vertexbind.GLType, _VertexSize, pntr);
                            break;
                        case VertexMemberType.Color:
                            Tao.OpenGl.Gl.glColorPointer(vertexbind.Count, vertexbind.GLType, _VertexSize, pntr);
                            break;
                        case VertexMemberType.EdgeFlag:
                            Tao.OpenGl.Gl.glEdgeFlagPointer(_VertexSize, pntr);
                            break;
                        case VertexMemberType.Normal:
                            Tao.OpenGl.Gl.glNormalPointer(vertexbind.GLType, _VertexSize, pntr);
                            break;
                        case VertexMemberType.TexCoord:
                            Tao.OpenGl.Gl.glClientActiveTexture(Tao.OpenGl.Gl.GL_TEXTURE0 + texcoord);
                            Tao.OpenGl.Gl.glTexCoordPointer(vertexbind.Count, vertexbind.GLType, _VertexSize, pntr);
                            texcoord++;
                            break;
                    }
                }
            }
            // Index buffers rely on the vertex pointers set above, and they receive the Debug flag
            // themselves, so no line conversion happens here.
            if (_Indices.Count > 0)
            {
                foreach (IndexBuffer ind in _Indices)
                {
                    ind.Render();
                }
            }
            else
            {
                // In debug mode, filled modes become GL_LINES to match the line pairs Upload
                // produced; the count is the uploaded count, not Count.
                Tao.OpenGl.Gl.glDrawArrays(TransformDrawMode(_DrawMode, Debug), 0, _RenderVertexCount);
            }
            // The arrays are switched off again, so a buffer of another layout drawn next does not
            // read this buffer's colours or texture coordinates.
            Tao.OpenGl.Gl.glDisableClientState(Tao.OpenGl.Gl.GL_VERTEX_ARRAY);
            Tao.OpenGl.Gl.glDisableClientState(Tao.OpenGl.Gl.GL_COLOR_ARRAY);
            Tao.OpenGl.Gl.glDisableClientState(Tao.OpenGl.Gl.GL_EDGE_FLAG_ARRAY);
            Tao.OpenGl.Gl.glDisableClientState(Tao.OpenGl.Gl.GL_NORMAL_ARRAY);
            // After the second loop, texcoord equals the number of TexCoord bindings, so exactly
            // the enabled units are switched off.
            for (int i = 0; i < texcoord; i++)
            {
                Tao.OpenGl.Gl.glClientActiveTexture(Tao.OpenGl.Gl.GL_TEXTURE0 + i);
                Tao.OpenGl.Gl.glDisableClientState(Tao.OpenGl.Gl.GL_TEXTURE_COORD_ARRAY);
            }
        }

        public Vertex this[int vertno]
        {
            get { return _Vertices[vertno]; }
            set
            {
                _Vertices[vertno] = value;
                _Changed = true;
            }
        }

        /// <summary>
        /// Expects this buffer to be bound to GL_ARRAY_BUFFER, as _Render does first; it does
        /// nothing unless a change is pending.
        /// </summary>
        public void Upload()
        {
            if (_Changed)
            {
                Vertex[] verts;
                // With index buffers present, the vertices go up unexpanded, since the Debug
                // setter hands the flag to the index buffers instead.
                if (Debug && Indices.Count == 0)
                {
                    // Generate out debug vertices now
                    verts = GenerateDebugVertices<Vertex>(_Vertices.ToArray(), _DrawMode);
                }
                else
                {
                    verts = _Vertices.ToArray();
                }

                _RenderVertexCount = verts.Length;

                // The array is pinned so the collector cannot move it while GL copies it, and it
                // is freed in finally even if the call throws; _Changed stays set in that case, so
                // the next render retries.
                GCHandle vertmem = GCHandle.Alloc(verts, GCHandleType.Pinned);
                try
                {
                    // The size in bytes is stride times uploaded count; for example, 12 vertices
                    // of a 28-byte struct give 336.
                    Tao.OpenGl.Gl.glBufferData(Tao.OpenGl.Gl.GL_ARRAY_BUFFER,
                                    new IntPtr(_VertexSize * _RenderVertexCount),
                                    vertmem.AddrOfPinnedObject(),
                                    Tao.OpenGl.Gl.GL_DYNAMIC_DRAW);
                }
                finally
                {
                    vertmem.Free();
                }

                _Changed = false;
            }
        }

        public static int TransformDrawMode(DrawMode mode, bool debug)
        {
            // Without debug, the enum value is already the GL constant. With debug, Triangles,
            // TriangleStrip, TriangleFan, Quads and Polygon become Lines, while Points and the
            // line modes pass through.
            if (!debug)
            { return (int)mode; }
            else
            {
                switch (mode)
                {
                    case DrawMode.Triangles:
                    case DrawMode.TriangleStrip:
                    case DrawMode.TriangleFan:
                    case DrawMode.Quads:
                    case DrawMode.Polygon:
                        return (int)DrawMode.Lines;
                    default:
                        return (int)mode;
                }
            }
        }

        /// <summary>
        /// Turns filled primitives into line pairs for a wireframe view. A triangle list of 6
        /// vertices gives 12 entries (3 edges of 2 per triangle), a quad list 8 per quad. Points
        /// and lines come back as they are. Polygon needs at least one vertex, and the fan and
        /// strip need at least two.
        /// </summary>
        public static T[] GenerateDebugVertices<T>(T[] input, DrawMode drawmode)
        {
            List<T> result = new List<T>();
            switch (drawmode)
            {
                // n vertices give 2n entries, with the last pair closing the outline; 4 vertices
                // give 8, and a single vertex gives that vertex twice.
                case DrawMode.Polygon:
                    T first = input[0];
                    for (int i = 1; i < input.Length; i++)
                    {
                        result.Add(input[i - 1]);
                        result.Add(input[i]);
                    }
                    result.Add(input[input.Length - 1]);
                    result.Add(first);
                    break;
                // A fan of n vertices gives 2 + 4(n - 2) entries: the first edge, then for each
                // further vertex a spoke from the root and a rim edge; 4 vertices give 10.
                case DrawMode.TriangleFan:
                    T root = input[0];
                    T prev = input[1];
                    result.Add(root);
                    result.Add(prev);
                    for (int i = 2; i < input.Length; i++)
                    {
                        // Line from root to current vertex
                        result.Add(root);
                        result.Add(input[i]);
                        // Line from the previous vertex to the current
                        result.Add(prev);
                        result.Add(input[i]);

                        prev = input[i];
                    }
                    break;
                case DrawMode.Triangles:
                    // A count that is not a multiple of 3 makes the last pass read past the end of
                    // the array and throw.
                    for (int i = 0; i < input.Length; i += 3)
                    {
                        result.Add(input[i + 0]);
                        result.Add(input[i + 1]);
                        result.Add(input[i + 1]);
                        result.Add(input[i + 2]);
                        result.Add(input[i + 2]);
                        result.Add(input[i + 0]);
                    }
                    break;
                // Each new vertex is joined to the two before it, which covers every edge of every
                // strip triangle; 4 vertices give 2 + 4 x 2 = 10 entries.
                case DrawMode.TriangleStrip:
                    T vert1 = input[0];
                    T vert2 = input[1];

                    result.Add(vert1);
                    result.Add(vert2);
                    for (int i = 2; i < input.Length; i++)
                    {
                        result.Add(vert1);
                        result.Add(input[i]);
                        result.Add(vert2);
                        result.Add(input[i]);

                        vert1 = vert2;
                        vert2 = input[i];
                    }
                    break;
                case DrawMode.Quads:
                    for (int i = 0; i < input.Length; i += 4)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            result.Add(input[i + j]);
                            // The modulo closes the quad: for j = 3 the edge runs from the fourth
                            // vertex back to the first.
                            result.Add(input[i + (j + 1) % 4]);
                        }
                    }
                    break;
                default:
                    // Points and the line modes are copied unchanged, and TransformDrawMode keeps
                    // their mode, so they draw as before.
                    result.AddRange(input);
                    break;
            }
            return result.ToArray();
        }

        public void Add(Vertex vertex)
        {
            // Every change only marks the buffer; the data reaches GL at the next render.
            _Vertices.Add(vertex);
            _Changed = true;
        }

        public void Add(Vertex[] vertices)
        {
            _Vertices.AddRange(vertices);
            _Changed = true;
        }

        public void Remove(int vertexno)
        {
            _Vertices.RemoveAt(vertexno);
            _Changed = true;
        }

        /// <summary>
        /// Returns the vertices as held, never the debug-expanded copy.
        /// </summary>
        public Vertex[] ToArray()
        {
            return _Vertices.ToArray();
        }

        public override bool Debug
        {
            get
            {
                return base.Debug;
            }
            set
            {
                // Acts only on a real change: index buffers get the flag passed on, and otherwise
                // the vertices are marked so the next upload rebuilds them with or without
                // expansion.
                if (base.Debug != value)
                {
                    if (Indices.Count > 0)
                    {
                        for (int i = 0; i < Indices.Count; i++)
                        {
                            Indices[i].Debug = value;
                        }
                    }
                    else
                    {
                        _Changed = true;
                    }
                }
                base.Debug = value;
            }
        }

        public void Clear()
        {
            _Changed = true;
            // After clearing, the next upload sends zero vertices and glDrawArrays draws nothing.
            // In debug mode, however, a polygon, fan or strip throws, because those read the first
            // vertex.
            _Vertices.Clear();
        }
    }
}
