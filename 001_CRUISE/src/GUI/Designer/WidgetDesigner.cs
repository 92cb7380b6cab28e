/*
 * Declares a designer type built from a Widget, holding no state.
 */
using CRUISE.GUI;
using CRUISE.Input;

namespace CRUISE.GUI.Designer
{
    public class WidgetDesigner
    {
        public WidgetDesigner(Widget widget)
        {
            
        }
    }
}
