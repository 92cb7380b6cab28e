/*
 * A Container whose painting is only its children's painting.
 */
using CRUISE.Rendering.Text;

namespace CRUISE.GUI {
    class Window : Container {
        public override void Paint(Graphics graphics) {
            base.Paint(graphics);
        }
    }
}
