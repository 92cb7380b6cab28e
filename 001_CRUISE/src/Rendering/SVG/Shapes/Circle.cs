/*
 * Describes the SVG circle: its own attributes cx, cy, r and transform, plus the shared attribute
 * sets returned by OtherAttribs.
 */
namespace CRUISE.Rendering.SVG.Shapes
{
	public class Circle : BasicShape
	{
		public override CRUISE.Rendering.SVG.Attribs.AttribBase[] OtherAttribs
		{
			get
			{
				return _Attribs;
			}
		}
		
		public override string GetAttribList ()
		{
			return "cx,cy,r,transform";
		}
		
		/// <summary>
		/// Created once and shared by all circles, so OtherAttribs hands every caller this same
		/// array and its same objects.
		/// </summary>
		private static Attribs.AttribBase[] _Attribs = new CRUISE.Rendering.SVG.Attribs.AttribBase[]{
				new CRUISE.Rendering.SVG.Attribs.Core(),
				new CRUISE.Rendering.SVG.Attribs.Conditional(),
				new CRUISE.Rendering.SVG.Attribs.Style(),
				new CRUISE.Rendering.SVG.Attribs.Paint(),
				new CRUISE.Rendering.SVG.Attribs.Color(),
				new CRUISE.Rendering.SVG.Attribs.Opacity(),
				new CRUISE.Rendering.SVG.Attribs.Graphics(),
				new CRUISE.Rendering.SVG.Attribs.Clip(),
				new CRUISE.Rendering.SVG.Attribs.Mask(),
				new CRUISE.Rendering.SVG.Attribs.Filter(),
				new CRUISE.Rendering.SVG.Attribs.GraphicalEvents(),
				new CRUISE.Rendering.SVG.Attribs.Cursor(),
				new CRUISE.Rendering.SVG.Attribs.External()
			};
	}
}
