/*
 * Renders into a texture through an EXT framebuffer object whose colour buffer is a texture and
 * whose depth buffer is a 24-bit renderbuffer of the same size. The constructor builds the
 * framebuffer and then unbinds it. Bind redirects drawing to the framebuffer and saves the
 * viewport. Render draws through the base class and then restores the window framebuffer and the
 * saved viewport. Close frees the framebuffer and the renderbuffer after the base cleanup.
 */
using System;
using Tao.OpenGl;

namespace CRUISE.Rendering
{
    public class RenderTexture : RenderTarget
    {
        Texture _TargetTexture;
        public Texture TargetTexture
        {
            get
            {
                return _TargetTexture;
            }
        }

        int _FrameBufferID;
        int _DepthBufferID;

        public RenderTexture(int width, int height)
        {
			Width = width;
			Height = height;
            Gl.glGenFramebuffersEXT(1, out _FrameBufferID);
            _TargetTexture = Texture.Create(width, height);
            Gl.glGenRenderbuffersEXT(1, out _DepthBufferID);

            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, _FrameBufferID);

            _TargetTexture.Bind(0);

            // The default minifying filter samples mipmaps, which this texture never gets, so
            // without a linear filter the texture would be incomplete.
            Gl.glTexParameterf(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_LINEAR);
            // A zero data pointer allocates width × height RGBA8 storage without uploading any
            // pixels.
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA8, width, height, 0, Gl.GL_RGBA, Gl.GL_INT, new IntPtr());

            Gl.glFramebufferTexture2DEXT(Gl.GL_FRAMEBUFFER_EXT, Gl.GL_COLOR_ATTACHMENT0_EXT, Gl.GL_TEXTURE_2D, _TargetTexture.TextureID, 0);

            Gl.glBindRenderbufferEXT(Gl.GL_RENDERBUFFER_EXT, _DepthBufferID);
            Gl.glRenderbufferStorageEXT(Gl.GL_RENDERBUFFER_EXT, Gl.GL_DEPTH_COMPONENT24, width, height);
            Gl.glFramebufferRenderbufferEXT(Gl.GL_FRAMEBUFFER_EXT, Gl.GL_DEPTH_ATTACHMENT_EXT, Gl.GL_RENDERBUFFER_EXT, _DepthBufferID);
            Gl.glCheckFramebufferStatusEXT(Gl.GL_FRAMEBUFFER_EXT);

            // Both bindings are undone, so construction leaves the window framebuffer bound.
            _TargetTexture.UnBind(0);
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, 0);

            Clear = true;
        }

        /// <summary>
        /// Draws into TargetTexture. The viewport in use is saved here and put back by Unbind, so
        /// every Bind needs its Unbind.
        /// </summary>
        public override void Bind()
        {
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, _FrameBufferID);
            Gl.glPushAttrib(Gl.GL_VIEWPORT_BIT);
            base.Bind();
        }

        /// <summary>
        /// Needs a Bind first: Unbind pops the viewport attribute that Bind pushed.
        /// </summary>
        public override void Render()
        {
            base.Render();
            Unbind();
        }

        public override void Close()
        {
            base.Close();

            Gl.glDeleteFramebuffersEXT(1, ref _FrameBufferID);
            Gl.glDeleteRenderbuffersEXT(1, ref _DepthBufferID);
        }

        /// <summary>
        /// Undoes Bind: back to the window's framebuffer and the viewport saved by Bind.
        /// </summary>
        public void Unbind()
        {
            Gl.glBindFramebufferEXT(Gl.GL_FRAMEBUFFER_EXT, 0);
            Gl.glPopAttrib();
        }
    }
}
