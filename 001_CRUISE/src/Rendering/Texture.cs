using System;
using Tao.DevIl;
using Tao.Sdl;
using Tao.OpenGl;

namespace CRUISE.Rendering
{
    /// <summary>
    /// Wraps an OpenGL texture name together with the filter, wrap and size settings tracked for it
    /// on the managed side.
    /// </summary>
    public class Texture
    {
        Int32 _TextureID;
        private MinFilterParameter _MinFilter = MinFilterParameter.NearestMipmapLinear;
        private MagFilterParameter _MagFilter = MagFilterParameter.Linear;
        private Wrap _WrapS = Wrap.Repeat;
        private Wrap _WrapT = Wrap.Repeat;
        private Color _BorderColor = new Color(0, 0, 0, 0);
        private String _Filename;
        private Int32 _Width;
        private Int32 _Height;
        private Single _Priority;

        public int TextureID { 
            get { 
                return _TextureID; 
            } 
        }

        public int Width { get { return _Width; } set { _Width = value; } }
        public int Height { get { return _Height; } set { _Height = value; } }

        /// <summary>
        /// Wraps an existing texture name without generating one, so the caller keeps ownership of
        /// the name and the filter fields stay at their defaults.
        /// </summary>
        public static Texture FromTexID(int texid, string filename)
        {
            Texture tex = new Texture();
            tex._TextureID = texid;
            tex._Filename = filename;
            return tex;
        }

        /// <summary>
        /// Generates a new texture name only; no storage is allocated here, and Width and Height
        /// are recorded values, not sizes sent to OpenGL.
        /// </summary>
        public static Texture Create(int Width, int Height)
        {
            Texture tex = new Texture();
            Gl.glGenTextures(1, out tex._TextureID);
            tex.Width = Width;
            tex.Height = Height;
            return tex;
        }

        /// <summary>
        /// Removes this texture from the current state machine.
        /// </summary>
        public void UnBind(int slot)
        {
            // Unit 0 is made active again afterwards, as the rest of the engine expects.
            Gl.glActiveTexture(Gl.GL_TEXTURE0 + slot);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glActiveTexture(Gl.GL_TEXTURE0);
        }

        /// <summary>
        /// Sets the desired texture slot to point to this texture.
        /// </summary>
        /// <param name="slot"></param>
        public void Bind(int slot)
        {
            Gl.glActiveTexture(Gl.GL_TEXTURE0 + slot);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, _TextureID);
        }

        /// <summary>
        /// The copy shares the same texture name, so a change made through either instance affects
        /// both.
        /// </summary>
        public Texture Copy()
        {
            Texture tex = Texture.FromTexID(this._TextureID, _Filename);
            tex.Width = this.Width;
            tex.Height = this.Height;
            return tex;
        }

        /// <summary>
        /// Set how the texture should act when minifying.
        /// </summary>
        public MinFilterParameter MinFilter 
        {
            get { return _MinFilter; }
            // Each parameter setter binds to slot 0 and then binds 0, so whatever texture was
            // bound there before is replaced and not restored afterwards.
            set
            {
                _MinFilter = value;
                Bind(0);
                // The enum value is cast straight to the GL constant, so the enum members must
                // carry the GL parameter values.
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, (int)value);
                UnBind(0);
            }
        }

        /// <summary>
        /// Set how the texture should act when magnifying.
        /// </summary>
        public MagFilterParameter MagFilter
        {
            get { return _MagFilter; }
            set
            {
                _MagFilter = value;
                Bind(0);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, (int)value);
                UnBind(0);
            }
        }

        /// <summary>
        /// Set how the texture should act horizontally outside the range of 0-1.
        /// </summary>
        public Wrap WrapS
        {
            get { return _WrapS; }
            set
            {
                _WrapS = value;
                Bind(0);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, (int)value);
                UnBind(0);
            }
        }

        /// <summary>
        /// Set how the texture should act vertically outside the range of 0-1.
        /// </summary>
        public Wrap WrapT
        {
            get { return _WrapT; }
            set
            {
                _WrapT = value;
                Bind(0);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, (int)value);
                UnBind(0);
            }
        }

        /// <summary>
        /// This is the color that is repeated for texture values outside of the 0-1 range.
        /// If WrapS or WrapT are set to Border, this is the color that will be displayed.
        /// </summary>
        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                Bind(0);
                Gl.glTexParameterfv(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_BORDER_COLOR, value.ToArray());
                UnBind(0);
            }
        }

        public float Priority
        {
            get
            {
                return _Priority;
            }
            set
            {
                // Stored only; nothing shown passes this value to OpenGL.
                _Priority = value;
            }
        }
    }
}
