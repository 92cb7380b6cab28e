/*
 * Supplies SVG paint attributes as one comma-separated string of name=value pairs, giving each
 * attribute a starting value.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
    public class Paint : AttribBase
    {


        public override string GetAttribList()
        {
            return "color=black,fill=black,fill-rule=nonzero,stroke=none,stroke-dasharray=none,stroke-dashoffset=0,stroke-linecap=butt,stroke-linejoin=miter,stroke-miterlimit=4,stroke-width=1,color-interpolation=sRGB,color-rendering=auto";
        }

    }
}
