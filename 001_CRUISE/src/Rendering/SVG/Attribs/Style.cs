/*
 * Attribute group for the inline style and class attributes.
 */
namespace CRUISE.Rendering.SVG.Attribs {
    public class Style : AttribBase {
        #region AttribBase Members

        public override string GetAttribList() {
            return "style,class";
        }

        #endregion
    }
}
