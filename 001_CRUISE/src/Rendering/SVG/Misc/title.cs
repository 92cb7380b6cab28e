/*
 * Declares the title element as an SVGObject whose attribute list names nothing.
 */
using CRUISE.Rendering;
using CRUISE.Rendering.SVG;
using CRUISE.Rendering.SVG.Filters;
using CRUISE.Rendering.SVG.Shapes;
using CRUISE.Rendering.SVG.Attribs;
using CRUISE.Rendering.SVG.Containers;

namespace CRUISE.Rendering.SVG.Misc
{
	class Title : SVGObject
	{
		public override string GetAttribList()
		{
			return "";
		}
	}
}
