/*
 * Abstract SVGObject base adding no members; Path and Use derive from it.
 */
namespace CRUISE.Rendering.SVG.Shapes
{
    public abstract class BasicShape : SVGObject
    {
    }
}
