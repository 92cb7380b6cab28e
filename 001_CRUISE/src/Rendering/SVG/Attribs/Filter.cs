namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// The filter property, naming the filter element applied to the element.
    /// </summary>
    public class Filter : AttribBase
    {
        public override string GetAttribList()
        {
            return "filter=none";
        }
    }
}
