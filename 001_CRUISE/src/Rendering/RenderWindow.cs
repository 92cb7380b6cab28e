using System;
using Tao.OpenGl;
using Tao.Sdl;

namespace CRUISE.Rendering
{
    /// <summary>
    /// The SDL window with its OpenGL context; it clears every frame and shows the frame by
    /// swapping buffers in FrameEnd.
    /// </summary>
    public class RenderWindow : RenderTarget
    {
        #region Members
        private string _Caption;
        #endregion

        #region Constructors
        /// <summary>
        /// Opens the OpenGL video mode. SDL must be initialised first. The parent handle is not
        /// used: SDL 1.2 only embeds a window through SDL_WINDOWID before its video starts.
        /// </summary>
        public RenderWindow(string caption, int width, int height, int depth, bool fullscreen, bool resizeable, IntPtr parent)
        {
            Width = width;
            Height = height;
            Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DOUBLEBUFFER, 1);
            Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DEPTH_SIZE, 24);
            int flags = Sdl.SDL_OPENGL;
            if (fullscreen)
                flags |= Sdl.SDL_FULLSCREEN;
            if (resizeable)
                flags |= Sdl.SDL_RESIZABLE;
            if (Sdl.SDL_SetVideoMode(width, height, depth, flags) == IntPtr.Zero)
                throw new Exception("Could not set the video mode: " + Sdl.SDL_GetError());
            Caption = caption;
            Clear = true;
        }
        #endregion

        #region Properties
        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value;
                Sdl.SDL_WM_SetCaption(value, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws on the window's own framebuffer, even after a render texture was bound.
        /// </summary>
        public override void Bind()
        {
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, 0);
            base.Bind();
        }

        public override void FrameEnd(float TimeSinceFrameStart)
        {
            base.FrameEnd(TimeSinceFrameStart);
            Sdl.SDL_GL_SwapBuffers();
        }
        #endregion
    }
}
