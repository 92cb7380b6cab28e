/*
 * An SVG rect shape. It declares its own attributes and attribute groups, then traces its outline
 * on a brush. The outline is four edges joined by elliptical arcs when a corner radius is set, and
 * the path is closed at the end.
 */
using CRUISE.Rendering.SVG.HTML;
using CRUISE.Rendering.SVG.Attribs;
using CRUISE.Rendering.OpenGL;
using CRUISE.Math3D;
using CRUISE.Rendering.Entities;

namespace CRUISE.Rendering.SVG.Shapes {
    public class Rect : BasicShape {
        #region Members
        #region Local Storage
        /// <summary>
        /// One static array shared by every Rect and returned through OtherAttribs.
        /// </summary>
        static private AttribBase[] _Attribs = new AttribBase[] {
            new Core(),
            new Conditional(),
            new Style(),
            new Paint(),
            new CRUISE.Rendering.SVG.Attribs.Color(),
            new Opacity(),
            new Graphics(),
            new Clip(),
            new Mask(),
            new Filter(),
            new GraphicalEvents(),
            new Cursor(),
            new External()
        };
        #endregion
        #endregion
        
        #region AttribBase Members

        public override AttribBase[] OtherAttribs {
            get { return _Attribs; }
        }

        public override string GetAttribList() {
            // Entries with "=value" carry defaults; width, height, rx and ry have none.
            return "x=0,y=0,width,height,rx,ry,transform";
        }

        #endregion

        protected override void _Render(SVGBrush brush) {
            float x = Attribs.GetFloat("x");
            float y = Attribs.GetFloat("y");
            float height = Attribs.GetFloat("height");
            float width = Attribs.GetFloat("width");
            // A radius that is not given takes the other's value; with neither, corners are sharp.
            string rxs = Attribs["rx"], rys = Attribs["ry"];
            // Example: rx="5" with no ry gives rx 5 and ry 5, and ry="3" alone gives 3 and 3.
            float rx = rxs.Length > 0 ? Attribs.GetFloat("rx") : rys.Length > 0 ? Attribs.GetFloat("ry") : 0;
            float ry = rys.Length > 0 ? Attribs.GetFloat("ry") : rx;
            // Construct Rect path similar to the code for BasicShape's render algorithm
            brush.MoveTo(new Point(x + rx, y), false);
            brush.LineTo(new Point(x + width - rx, y),false);
            if (rx > 0 || ry > 0) {
                // Ends at (x + width, y + ry), where the right edge starts. For example, x=0, y=0,
                // width=100 and ry=10 give (100, 10).
                brush.EllipticalArc(rx, ry, 0.0f, 0, 1, x + width, y + ry);
            }
            brush.LineTo(new Point(x + width, y + height - ry),false);
            if (rx > 0 || ry > 0) {
                brush.EllipticalArc(rx, ry, 0.0f, 0, 1, x + width - rx, y + height);
            }
            brush.LineTo(new Point(x + rx, y + height),false);
            if (rx > 0 || ry > 0) {
                brush.EllipticalArc(rx, ry, 0.0f, 0, 1, x, y + height - ry);
            }
            brush.LineTo(new Point(x, y + ry),false);
            if (rx > 0 || ry > 0) {
                brush.EllipticalArc(rx, ry, 0.0f, 0, 1, x + rx, y);
            }
            // After the last arc or edge the pen is back at (x + rx, y), the starting point, and
            // ClosePath ends the figure there.
            brush.ClosePath();
        }
    }
}
