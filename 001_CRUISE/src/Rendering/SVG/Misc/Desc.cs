using System.Xml;

namespace CRUISE.Rendering.SVG.Misc
{
    /// <summary>
    /// Keeps the value of an SVG desc element for later use.
    /// </summary>
    public class Desc : SVGObject
    {
        /* From: http://www.w3.org/TR/SVG/struct.html#DescriptionAndTitleElements
         * 
         * The desc element can be used to provide a longer text description of container elements (g, ‘a’, 
         * switch, etc.) and graphics elements (containers and graphics elements that cause graphics to be 
         * drawn; refer to Structure module). The user agent may, for example, display the desc element's 
         * text as a pop-up tool tip or render the text into an audio form in order to enhance the accessiblity 
         * of SVG. This is an optional element. For more information about the desc element, see the 'desc element' 
         * sub-topic under Accessibility part 1 in the SVG Full 1.1 specification. 
            The content of desc is intended to be displayed to the user in some manner (tooltip, audio or other means). The title element should be used to provide the primary human-readable text alternative, such as the label (running title) of a link or the caption of an image (see 'title element').
            The desc element should describe important parts of images (such as a sign within a photograph), should describe the purpose of a link (such as destination of the traversal), and should describe the semantics of a structural element (such as a table).
            The desc element should have a value of "application/xhtml+xml; charset=utf-8" for the 'fileType' attribute. Animatable: no.


         */
        private string _Text;
        public override void Load(XmlElement tag)
        {
            base.Load(tag);

            // Runs after base.Load, so the common element handling is done before the text is
            // stored.
            _Text = tag.InnerText;
        }
        /// <summary>
        /// The list is empty because desc carries a description rather than presentation
        /// attributes.
        /// </summary>
        public override string GetAttribList()
        {
            return "";
        }
    }
}
