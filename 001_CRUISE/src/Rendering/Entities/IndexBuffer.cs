/*
 * Keeps a list of vertex indices in memory and copies it into an OpenGL element array buffer. It
 * uploads only when a change flag is set, and draws with glDrawElements. IndexBuffer stores 16-bit
 * indices, and in Debug mode it uploads a line list that VertexBuffer generates from them.
 * IndexBuffer32 overrides storage, upload and drawing to use 32-bit indices. Each mutator sets
 * _Changed, and Render binds the buffer before Upload because glBufferData writes to whichever
 * buffer is bound. Save and Load use a count followed by the indices.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using System.IO;
using System.Diagnostics;


namespace CRUISE.Rendering.Entities {
    public class IndexBuffer {
        #region Members
        #region Local Storage
        /// <summary> Unique id for this buffer created in ctor using glGenBuffers() </summary>
        protected int _BufferID;
        #endregion
        #endregion

        #region DrawMode
        protected DrawMode _DrawMode;
        public DrawMode DrawMode {
            get { return _DrawMode; }
            set {
                _DrawMode = value;
            }
        }
        #endregion

        protected bool _Changed = true;
        private List<ushort> _Indices = new List<ushort>();

        public IndexBuffer(DrawMode drawmode) {
            _DrawMode = drawmode;
            // The buffer name is generated here, so an OpenGL context must already be current.
            Gl.glGenBuffers(1, out _BufferID);
        }

        public virtual int Count {
            get { return _Indices.Count; }
        }

        public virtual void Render() {
            Gl.glBindBuffer(Gl.GL_ELEMENT_ARRAY_BUFFER, _BufferID);
            if (_Changed) Upload();
            // Draws the count saved by the last upload. In Debug mode this is the length of the
            // generated line list, not Count.
            Gl.glDrawElements(VertexBuffer<Object>.TransformDrawMode(_DrawMode,Debug), _RenderVertexCount, Gl.GL_UNSIGNED_SHORT, IntPtr.Zero);
        }

        public virtual void Add(params ushort[] index) {
            _Indices.AddRange(index);
            _Changed = true;
        }

        /// <summary>
        /// Each index is cast to ushort, so values above 65535 wrap; for example, 65536 becomes 0.
        /// </summary>
        public virtual void Add(params uint[] index) {
            ushort[] indices = new ushort[index.Length];
            for (int i = 0; i < index.Length; i++) {
                indices[i] = (ushort)index[i];
            }
            _Indices.AddRange(indices);
            _Changed = true;
        }

        /// <summary>
        /// Set by Upload and read by Render as the number of indices to draw.
        /// </summary>
        private int _RenderVertexCount = 0;
        protected virtual void Upload() {
            // Repeats Render's check, so calling Upload directly with nothing changed does
            // nothing.
            if (_Changed) {
                ushort[] data = _Indices.ToArray();
                if (Debug) {
                    data = VertexBuffer<Object>.GenerateDebugVertices(data, _DrawMode);
                }
                // Get Count Of Actual Vertices 
                _RenderVertexCount = data.Length;
                // 2 bytes per index of the data uploaded, which in debug mode is the line list.
                Gl.glBufferData(Gl.GL_ELEMENT_ARRAY_BUFFER, (IntPtr)(2 * data.Length), data, Gl.GL_STATIC_DRAW);
                _Changed = false;
            }
        }

        #region Save/Load
        /// <summary>
        /// Dumps buffer contents to stream. Format is as follows:
        /// int = number of elements, ushort[] = contents
        /// </summary>
        public virtual void Save(BinaryWriter w) {
            int count = this.Count;
            w.Write(count);
            for (int i = 0; i < count; i++) {
                w.Write(_Indices[i]);
            }
        }
        /// <summary>
        /// New indices are appended after any already held.
        /// </summary>
        public virtual void Load(BinaryReader r) {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++) {
                _Indices.Add(r.ReadUInt16());
            }
        }
        #endregion

        public virtual ushort[] ToArray() {
            return _Indices.ToArray();
        }

        /// <summary>
        /// Each value is a position in the list, and positions are removed from the last given to
        /// the first. Passing them in ascending order therefore stops earlier removals from
        /// shifting later ones. For example, Remove(1, 3) on [a,b,c,d,e] removes d, then b, leaving
        /// [a,c,e].
        /// </summary>
        public virtual void Remove(params ushort[] index) {
            for (int i = index.Length - 1; i >= 0; i--) {
                _Indices.RemoveAt(index[i]);
            }
            _Changed = true;
        }

        private bool _Debug = false;
        public bool Debug {
            get { return _Debug; }
            set {
                // Changing the mode forces a re-upload, because the data uploaded differs between
                // the two modes.
                if (_Debug != value)
                    _Changed = true;
                _Debug = value;
            }
        }

        public virtual void Clear() {
            _Indices.Clear();
            _Changed = true;
        }
    }
    /// <summary>
    /// 32-bit variant that keeps its own list; the base class's 16-bit list stays empty.
    /// </summary>
    public class IndexBuffer32 : IndexBuffer {
        /// <summary>
        /// Hides the base list; the overrides below read and write this one.
        /// </summary>
        private List<uint> _Indices = new List<uint>();

        public IndexBuffer32(DrawMode drawmode) : base(drawmode) {}

        public override int Count {
            get { return _Indices.Count; }
        }

        public override void Add(params uint[] index) {
            _Indices.AddRange(index);
            _Changed = true;
        }

        public override void Add(params ushort[] index) {
            uint[] indices = new uint[index.Length];
            for (int i=0; i< index.Length; i++){
                indices[i] = index[i];
            }
            _Indices.AddRange(indices);
            _Changed = true;
        }

        public override void Render() {
            Gl.glBindBuffer(Gl.GL_ELEMENT_ARRAY_BUFFER, _BufferID);
            if (_Changed) Upload();
            // Draws Count indices using the DrawMode value cast to int, without the
            // TransformDrawMode step or the Debug line list used by the base class.
            Gl.glDrawElements((int)_DrawMode, _Indices.Count, Gl.GL_UNSIGNED_INT, IntPtr.Zero);
        }

        /// <summary>
        /// Narrows each index to ushort, so values above 65535 wrap.
        /// </summary>
        public override ushort[] ToArray() {
            ushort[] ret = new ushort[_Indices.Count];
            for (int i = 0; i < _Indices.Count; i++ ){
                ret[i] = (ushort)_Indices[i];
            }
            return ret;
        }

        /// <summary>
        /// Four bytes per index. It uploads every time it is called, and Render calls it only when
        /// _Changed is set.
        /// </summary>
        protected override void Upload() {
            uint[] data = _Indices.ToArray();
            Gl.glBufferData(Gl.GL_ELEMENT_ARRAY_BUFFER, (IntPtr)(4 * _Indices.Count), data, Gl.GL_STATIC_DRAW);
            _Changed = false;
        }

        public override void Remove(params ushort[] index) {
            for (int i = index.Length - 1; i >= 0; i--) {
                _Indices.RemoveAt(index[i]);
            }
            _Changed = true;
        }

        public override void Clear() {
            _Indices.Clear();
            _Changed = true;
        }

        #region Save/Load
        /// <summary>
        /// Dumps buffer contents to stream. Format is as follows:
        /// int = number of elements, uint[] = contents
        /// </summary>
        public override void Save(BinaryWriter w) {
            // Writes uint values, so the data reads back through IndexBuffer32.Load but not
            // through the 16-bit base Load.
            int count = _Indices.Count;
            w.Write(count);
            for (int i = 0; i < count; i++) {
                w.Write(_Indices[i]);
            }
        }
        public override void Load(BinaryReader r) {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++) {
                _Indices.Add(r.ReadUInt32());
            }
        }
        #endregion
    }
}
