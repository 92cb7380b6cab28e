/*
 * A container whose own attribute list holds only transform.
 */
using CRUISE.Rendering.SVG.Attribs;

namespace CRUISE.Rendering.SVG.Containers {
    class Switch : BasicContainer {
        public override string GetAttribList() {
            return "transform";
        }
    }
}
