using Tao.OpenGl;

namespace CRUISE.Rendering
{
    /// <summary>
    /// Texture minifying filters; each value is the GL constant handed to glTexParameteri.
    /// </summary>
    public enum MinFilterParameter
    {
        Nearest = Gl.GL_NEAREST,
        Linear = Gl.GL_LINEAR,
        NearestMipmapNearest = Gl.GL_NEAREST_MIPMAP_NEAREST,
        LinearMipmapNearest = Gl.GL_LINEAR_MIPMAP_NEAREST,
        NearestMipmapLinear = Gl.GL_NEAREST_MIPMAP_LINEAR,
        LinearMipmapLinear = Gl.GL_LINEAR_MIPMAP_LINEAR
    }

    /// <summary>
    /// Texture magnifying filters, as GL constants.
    /// </summary>
    public enum MagFilterParameter
    {
        Nearest = Gl.GL_NEAREST,
        Linear = Gl.GL_LINEAR
    }

    /// <summary>
    /// How texture coordinates outside 0..1 are treated, as GL constants.
    /// </summary>
    public enum Wrap
    {
        Repeat = Gl.GL_REPEAT,
        Clamp = Gl.GL_CLAMP,
        Border = Gl.GL_CLAMP_TO_BORDER
    }

    /// <summary>
    /// Fog falloff, as the GL constant for GL_FOG_MODE.
    /// </summary>
    public enum FogMode
    {
        Linear = Gl.GL_LINEAR,
        Exp = Gl.GL_EXP,
        Exp2 = Gl.GL_EXP2
    }
}
