/*
 * A line shape with two endpoint coordinates and a transform attribute.
 */
namespace CRUISE.Rendering.SVG.Shapes {
    class Line : BasicShape {
        #region AttribBase Members

        public override string GetAttribList() {
            return "x1,y1,x2,y2,transform";
        }

        #endregion
    }
}
