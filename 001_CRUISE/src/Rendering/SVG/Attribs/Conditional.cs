namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Conditional processing attributes, which decide whether an element is drawn at all.
    /// </summary>
    public class Conditional : AttribBase
    {
        public override string GetAttribList()
        {
            return "requiredFeatures,requiredExtensions,systemLanguage";
        }
    }
}
