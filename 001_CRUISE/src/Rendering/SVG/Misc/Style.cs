/*
 * An SVG object whose only listed attribute is type.
 */
using Tao.OpenGl;
using CRUISE.Math3D;

namespace CRUISE.Rendering.SVG.Misc
{
	class Style : SVGObject
	{
		public override string GetAttribList ()
		{
			return "type";
		}
	}
}
