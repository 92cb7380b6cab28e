/*
 * A polyline shape whose attributes are its point list and a transform.
 */
namespace CRUISE.Rendering.SVG.Shapes {
    class Polyline : BasicShape {
        #region AttribBase Members

        public override string GetAttribList() {
            return "points,transform";
        }

        #endregion
    }
}
