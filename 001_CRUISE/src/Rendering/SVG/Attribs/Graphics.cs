namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Graphics properties of an element, with their SVG initial values.
    /// </summary>
    public class Graphics : AttribBase
    {
        public override string GetAttribList()
        {
            return "display=inline,image-rendering=auto,pointer-events=visiblePainted,shape-rendering=auto,text-rendering=auto,visibility=visible";
        }
    }
}
