/*
 * Builds a textured quad over the unit square (0,0) to (1,1) at depth -100; its texture
 * coordinates run against y, so y=0 takes v=1 and y=1 takes v=0.
 */
using CRUISE.Math3D;

namespace CRUISE.Rendering.Entities
{
	public class FullScreen : VertexBuffer<FullScreenVertex>
	{
		public FullScreen(Texture tex)
			:base(DrawMode.Quads)
		{
			this.Textures.Add(tex);
			this.Add(new FullScreenVertex(new Vector(0,0,0 - 100),new Point(0,1)));
			this.Add(new FullScreenVertex(new Vector(1,0,0 - 100),new Point(1,1)));
			this.Add(new FullScreenVertex(new Vector(1,1,0 - 100),new Point(1,0)));
			this.Add(new FullScreenVertex(new Vector(0,1,0 - 100),new Point(0,0)));
		}
	}

	public struct FullScreenVertex
	{
		public FullScreenVertex(Vector pos, Point tex)
		{
			this._Pos = pos;
			this._Tex = tex;
		}

		#region vars
		/// <summary>
		/// The attributes mark the position and texture-coordinate fields for the vertex layout.
		/// </summary>
		[VertexMemberAttrib(VertexMemberType.Position)]
		private Vector _Pos;

		[VertexMemberAttrib(VertexMemberType.TexCoord)]
		private Point _Tex;
		#endregion
	}
}
