using System.Collections.Generic;
using CRUISE.Input;
using System.Xml;
using CRUISE.Rendering.Text;

namespace CRUISE.GUI {
    /// <summary>
    /// Widget that owns child widgets and forwards painting, resizing and mouse input to them.
    /// </summary>
    public abstract class Container : Widget {
        private List<Widget> _Children = new List<Widget>();
        public List<Widget> Children {
            get { return _Children; }
            set { _Children = value; }
        }

        public override void Paint(Graphics graphics) {
            // Iterates over a snapshot, so children added or removed while painting do not break
            // the loop.
            foreach (Widget w in _Children.ToArray()) {
                w.OnPaint(graphics);
            }
        }

        public override void OnResize() {
            base.OnResize();
            foreach(Widget w in _Children.ToArray()){
                w.OnParentResize();
            }
        }

        public override void Load(System.Xml.XmlElement element) {
            base.Load(element);
            foreach (XmlNode n in element.ChildNodes) {
                // A Theme child is this widget's own theme, read by Widget.Load.
                if (n.NodeType == XmlNodeType.Element && n.Name != "Theme") {
                    // The XML element name chooses the widget type, and the child gets this
                    // manager and this parent before it loads, so it inherits this theme. An
                    // element that names no widget type is skipped.
                    Widget w = Manager.CreateWidget(n.Name);
                    if (w == null)
                        continue;
                    w.Manager = Manager;
                    w.Parent = this;
                    w.Load((XmlElement)n);
                    _Children.Add(w);
                }
            }
        }

        public override bool HandleMouse(int x, int y, MouseState buttons) {
            
            bool handled = false;
            // First pass the event on to the children, if the child's range lies in the coords of the click
            foreach (Widget child in _Children) {
                // The bounds check is inclusive on both edges, and the child receives coordinates
                // relative to its own origin.
                if (child.X <= x && x <= child.X + child.Width
                    && child.Y <= y && y <= child.Y + child.Height
                    && child.HandleMouse(x-child.X,y-child.Y,buttons)) { 
                    // The first child that handles the event stops the search, so the list order
                    // decides which child wins.
                    handled = true;
                    break;
                }
            }
            if (handled) return true;
            // Only reached when no child handled the event.
            return base.HandleMouse(x,y,buttons);
        }

        
    }
}
