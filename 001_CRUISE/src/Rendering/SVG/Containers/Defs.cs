/*
 * Declares the defs container as a BasicContainer whose attribute list holds only transform.
 */
using CRUISE.Rendering;
using CRUISE.Rendering.SVG;
using CRUISE.Rendering.SVG.Filters;
using CRUISE.Rendering.SVG.Shapes;
using CRUISE.Rendering.SVG.Attribs;
using CRUISE.Rendering.SVG.Misc;

namespace CRUISE.Rendering.SVG.Containers
{
	class Defs : CRUISE.Rendering.SVG.Containers.BasicContainer
	{
		public override string GetAttribList()
		{
			return "transform";
		}
	}
}
