/*
 * Declares the marker container, listing its six attributes as one comma-separated string: units,
 * reference point, size and orientation.
 */
using CRUISE.Rendering;
using CRUISE.Rendering.SVG;
using CRUISE.Rendering.SVG.Filters;
using CRUISE.Rendering.SVG.Shapes;
using CRUISE.Rendering.SVG.Attribs;
using CRUISE.Rendering.SVG.Misc;

namespace CRUISE.Rendering.SVG.Containers
{
	class Marker : CRUISE.Rendering.SVG.Containers.BasicContainer
	{
		public override string GetAttribList()
		{
			return "markerUnits,refX,refY,markerWidth,markerHeight,orient";
		}
	}
}
