namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Whether resources outside the document must be loaded before the element is drawn.
    /// </summary>
    public class External : AttribBase
    {
        public override string GetAttribList()
        {
            return "externalResourcesRequired=false";
        }
    }
}
