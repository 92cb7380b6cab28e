/*
 * Attribute group listing the focus, activation, mouse and load event attributes.
 */
namespace CRUISE.Rendering.SVG.Attribs {
    public class GraphicalEvents : AttribBase {
        public override string GetAttribList() {
            return "onfocusin,onfocusout,onactivate,onclick,onmousedown,onmouseup,onmouseover,onmousemove,onmouseout,onload";
        }
    }
}
