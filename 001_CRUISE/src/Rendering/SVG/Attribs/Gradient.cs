/*
 * Attribute group naming the gradient stop color and stop opacity.
 */
namespace CRUISE.Rendering.SVG.Attribs {
    public class Gradient : AttribBase {
        public override string GetAttribList() {
            return "stop-color,stop-opacity";
        }
    }
}
