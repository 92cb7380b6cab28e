using CRUISE.Rendering.Pipeline;
using Tao.OpenGl;

namespace CRUISE.Rendering
{
    /// <summary>
    /// Somewhere to draw: a size, a camera looking at a pipe of stages, and the GL states the
    /// pipe is drawn with. The Engine renders every active target each frame.
    /// </summary>
    public class RenderTarget
    {
        #region Members
        private int _Width;
        private int _Height;
        private Camera _Camera = new Camera();
        private Pipe _Pipe = new Pipe();
        private bool _Active = true;
        private bool _Clear;
        private bool _DepthTest = true;
        private bool _LightingEnabled;
        private bool _Blending;
        private Color _BackColor = new Color(0, 0, 0, 1);
        #endregion

        #region Properties
        public int Width
        {
            get { return _Width; }
            protected set { _Width = value; }
        }

        public int Height
        {
            get { return _Height; }
            protected set { _Height = value; }
        }

        public Camera Camera
        {
            get { return _Camera; }
            set { _Camera = value; }
        }

        public Pipe Pipe
        {
            get { return _Pipe; }
        }

        /// <summary>
        /// Inactive targets still get FrameStart and FrameEnd, but are not drawn.
        /// </summary>
        public bool Active
        {
            get { return _Active; }
            set { _Active = value; }
        }

        /// <summary>
        /// When set, Render clears the colour and depth buffers to BackColor before drawing.
        /// </summary>
        public bool Clear
        {
            get { return _Clear; }
            set { _Clear = value; }
        }

        public bool DepthTest
        {
            get { return _DepthTest; }
            set { _DepthTest = value; }
        }

        public bool LightingEnabled
        {
            get { return _LightingEnabled; }
            set { _LightingEnabled = value; }
        }

        /// <summary>
        /// Blends by source alpha.
        /// </summary>
        public bool Blending
        {
            get { return _Blending; }
            set { _Blending = value; }
        }

        public Color BackColor
        {
            get { return _BackColor; }
            set { _BackColor = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Makes this target current: viewport, camera and GL states. It does not clear.
        /// </summary>
        public virtual void Bind()
        {
            Gl.glViewport(0, 0, _Width, _Height);
            _Camera.ApplyCamera(this);
            SetState(Gl.GL_DEPTH_TEST, _DepthTest);
            SetState(Gl.GL_LIGHTING, _LightingEnabled);
            SetState(Gl.GL_BLEND, _Blending);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            // Texture unit 0 samples whatever an entity binds; with nothing bound it leaves the
            // vertex colours as they are.
            Gl.glEnable(Gl.GL_TEXTURE_2D);
        }

        private static void SetState(int state, bool enabled)
        {
            if (enabled)
                Gl.glEnable(state);
            else
                Gl.glDisable(state);
        }

        public virtual void Render()
        {
            Bind();
            if (_Clear)
                ClearToBackColor();
            _Pipe.Render();
        }

        /// <summary>
        /// Clears the colour and depth buffers of the bound target to BackColor.
        /// </summary>
        public void ClearToBackColor()
        {
            Gl.glClearColor(_BackColor.R, _BackColor.G, _BackColor.B, _BackColor.A);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
        }

        public virtual void Close()
        {
        }

        public virtual void FrameStart(float TimeSinceLastFrame)
        {
            _Pipe.FrameStart(TimeSinceLastFrame);
        }

        public virtual void FrameEnd(float TimeSinceFrameStart)
        {
            _Pipe.FrameEnd(TimeSinceFrameStart);
        }
        #endregion
    }
}
