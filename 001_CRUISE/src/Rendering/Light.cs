/*
 * Holds one fixed-function OpenGL light: Bind uploads its colors and position to slot GL_LIGHT0
 * plus the given index and enables it, and UnBind disables that slot. It starts with black ambient
 * and white diffuse and specular.
 */
using System;
using Tao.OpenGl;

namespace CRUISE.Rendering
{
	public class Light
	{
		public Light()
		{
			this._Ambient = new Color(0,0,0,1);
			this._Diffuse = new Color(1,1,1,1);
			this._Specular = new Color(1,1,1,1);
		}

		#region Vars
		private Color _Ambient;
		private Color _Diffuse;
		private Color _Specular;

		private Math3D.Vector _Position;
		#endregion

		#region Properties
		public Color Ambient
		{
			get { return this._Ambient; }
			set { this._Ambient = value; }
		}

		public Color Diffuse
		{
			get { return this._Diffuse; }
			set { this._Diffuse = value; }
		}

		public Color Specular
		{
			get { return this._Specular; }
			set { this._Specular = value; }
		}

		public Math3D.Vector Position
		{
			get { return this._Position; }
			set { this._Position = value; }
		}
		#endregion

		#region Methods
		public void Bind(Int32 lightid)
		{
			// E.g. index 2 selects GL_LIGHT2.
			lightid += Gl.GL_LIGHT0;
			Gl.glLightfv(lightid,Gl.GL_AMBIENT,this._Ambient.ToArray());
			Gl.glLightfv(lightid,Gl.GL_SPECULAR,this._Specular.ToArray());
			Gl.glLightfv(lightid,Gl.GL_DIFFUSE,this._Diffuse.ToArray());
			// A w of 1 makes a positional light, placed by the modelview matrix current when Bind
			// runs.
			Gl.glLightfv(lightid,Gl.GL_POSITION,new float[]{this._Position.X,this._Position.Y,this._Position.Z,1});

			Gl.glEnable(lightid);
		}

		public void UnBind(Int32 lightid)
		{
			lightid += Gl.GL_LIGHT0;
			Gl.glDisable(lightid);
		}
		#endregion
	}
}
