/*
 * Supplies the default SVG marker attributes, with no marker at the start, middle or end of a
 * path.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
    class Marker : AttribBase 
    {
        public override string GetAttribList()
        {
            return "marker-start=none,marker-mid=none,marker-end=none";
        }

    }
}
