/*
 * Lists id, xml:base, xml:lang and xml:space; absent ones are stored empty.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
    public class Core: AttribBase
    {
        public override string GetAttribList()
        {
            return "id,xml:base,xml:lang,xml:space";
        }
    }
}
