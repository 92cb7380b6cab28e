/*
 * Filter attributes, with defaults written as name=value, such as the 120% width and height.
 */
namespace CRUISE.Rendering.SVG.Misc {
    public class Filter : SVGObject {
        public override string GetAttribList() {
            return "x=-10%,y=-10%,width=120%,height=120%,filterRes,filterUnits=objectBoundingBox,primitiveUnits=userSpaceOnUse";
        }
    }
}
