/*
 * Declares clip and overflow, defaulting to auto and visible when absent.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
    public class Clip : AttribBase
    {
        public override string GetAttribList()
        {
            return "clip=auto,overflow=visible";
        }
    }
}
