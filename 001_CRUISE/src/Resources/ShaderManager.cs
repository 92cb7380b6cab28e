/*
 * Loads Cg shader source through the engine file system and compiles it in one Cg context shared
 * by every shader this manager creates. Close destroys each cached program, then that context.
 */
using System;
using Tao.Cg;
using System.IO;

namespace CRUISE.Resources
{
	public class ShaderManager : ResourceManager<CRUISE.Rendering.Shader>
	{
		private IntPtr _CgContext;
		private int _VertexProfile;
		private int _FragmentProfile;

		public ShaderManager()
		{
			_CgContext = Cg.cgCreateContext();
			_VertexProfile = CgGl.cgGLGetLatestProfile(CgGl.CG_GL_VERTEX);
			_FragmentProfile = CgGl.cgGLGetLatestProfile(CgGl.CG_GL_FRAGMENT);
			CgGl.cgGLSetOptimalOptions(_VertexProfile);
			CgGl.cgGLSetOptimalOptions(_FragmentProfile);
		}

		protected override Rendering.Shader _Load(string filename)
		{
			CRUISE.IO.FileSystem fs = CRUISE.IO.FileSystem.FindFile(filename);
			Stream file = fs.Open(filename, FileMode.Open);
			StreamReader reader = new StreamReader(file);
			string ShaderSource = reader.ReadToEnd();
			reader.Close();
			file.Close();

			//Determine the shader type.
			int ExtentedProfile = 0;
			// The extension check ignores case: ".vs" selects the vertex profile, ".ps" the
			// fragment one, and any other extension leaves the profile at 0.
			if (filename.ToLower().EndsWith(".vs"))
				ExtentedProfile = this._VertexProfile;
			if (filename.ToLower().EndsWith(".ps"))
				ExtentedProfile = this._FragmentProfile;


			CRUISE.Rendering.Shader res = new CRUISE.Rendering.Shader(_CgContext, ExtentedProfile);
			res.Source = ShaderSource;
			res.Compile();
			return res;
		}

		public void Close()
		{
			// An exception while destroying one program is swallowed, so the remaining programs
			// and the context are still destroyed.
			foreach (CRUISE.Rendering.Shader s in this._Values.Values)
				try
				{
					Cg.cgDestroyProgram(s.Program);

				}
				catch
				{

				}
			Cg.cgDestroyContext(this._CgContext);
		}
	}
}
