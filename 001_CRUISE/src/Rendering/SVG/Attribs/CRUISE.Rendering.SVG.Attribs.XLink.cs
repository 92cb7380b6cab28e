/*
 * Supplies the comma-separated names of the XLink attributes for SVG elements.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
    class XLink : AttribBase
    {
        public override string GetAttribList()
        {
            return "xlink:type,xlink:href,xlink:role,xlink:arcrole,xlink:title,xlink:show,xlink:actuate";
        }
    }

}
