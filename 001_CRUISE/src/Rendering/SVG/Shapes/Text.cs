/*
 * Lists the attribute names an SVG text shape accepts, comma-separated, without values.
 */
using CRUISE.Rendering.SVG;

namespace CRUISE.Rendering.SVG.Shapes
{
    class Text : BasicShape
    {

        public override string GetAttribList()
        {
            return "x,y,dx,dy,rotate,textLength,lengthAdjust,transform";
        }


    }
}
