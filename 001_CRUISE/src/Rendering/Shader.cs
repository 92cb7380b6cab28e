using System;
using Tao.Cg;

namespace CRUISE.Rendering
{
    /// <summary>
    /// A Cg program for one profile (vertex or fragment), made in the ShaderManager's context.
    /// </summary>
    public class Shader
    {
        #region Members
        private IntPtr _Context;
        private int _Profile;
        private string _Source;
        private IntPtr _Program;
        #endregion

        #region Constructors
        public Shader(IntPtr context, int profile)
        {
            _Context = context;
            _Profile = profile;
        }
        #endregion

        #region Properties
        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        public int Profile
        {
            get { return _Profile; }
        }

        public IntPtr Program
        {
            get { return _Program; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the program from Source with entry point "main" and loads it into GL.
        /// </summary>
        public void Compile()
        {
            _Program = Cg.cgCreateProgram(_Context, Cg.CG_SOURCE, _Source, _Profile, "main", null);
            CgGl.cgGLLoadProgram(_Program);
        }

        public void Bind()
        {
            CgGl.cgGLEnableProfile(_Profile);
            CgGl.cgGLBindProgram(_Program);
        }
        #endregion
    }
}
