/*
 * A radial gradient element. It lists its own attributes with defaults, such as the 50% centre and
 * radius and the pad spread method. It also adds five shared attribute groups, held in one static
 * array for all instances.
 */
using CRUISE.Rendering.SVG.Attribs;

namespace CRUISE.Rendering.SVG.Misc {
    class RadialGradient : SVGObject {
        #region Members
        #region Local Storage
        static private AttribBase[] _Attribs = new AttribBase[] {
            new Core(),
            new Style(),
            new Gradient(),
            new XLink(),
            new External()
        };
        #endregion
        #endregion
        #region AttribBase Members

        public override AttribBase[] OtherAttribs {
            get { return _Attribs; }
        }

        public override string GetAttribList() {
            return "cx=50%,cy=50%,r=50%,fx,fy,gradientUnits=objectBoundingBox,gradientTransform,spreadMethod=pad";
        }

        #endregion
    }
}
