namespace CRUISE.Rendering.SVG.Shapes
{
    /// <summary>
    /// Declares the SVG attribute names accepted by the image element.
    /// </summary>
    class Image : BasicShape
    {
        /*From: http://www.w3.org/TR/SVG/struct.html#ImageElement
         *  A raster image, specified by an href. The following additional attributes and property values are available on image:

            'x'
	            See x in the shapes attribute table (supporting text on defs element). Animatable: yes.
            'y'
	            See y in the shapes attribute table (supporting text on defs element). Animatable: yes.
            'width'
	            See width in the shapes attribute table (supporting text on defs element). Animatable: yes.
            'height'
	            See height in the shapes attribute table (supporting text on defs element). Animatable: yes.
            <attribute .../>
	            The href attribute on the image element creates a reference to a file with a JPEG or PNG image. When 'xlink:type' has a value of "simple", this can be done using the same syntax as SVG's xlink:href (if you don't know what this means, get information about XPointers; it will be worth the effort). However, since URLs can contain XPointers, you don't need to do it this way: Just put the URL in the href. On a user agent that can only handle href-as-URL, the href value is used.
	            See Attributes common to all elements for attribute definitions.

            The value of the href attribute is an IRI - see Link target element reference IRIs, Link target document facet reference IRIs, Link target element facet reference IRIs for externally referenced elements - to the object that contains the raster image data. The 'xlink:title' attribute may be a human-readable title of the image. Animatable: yes.
            preserveAspectRatio
	            See Attributes common to all elements for more preserveAspectRatio information. The align case-sensitive keyword is not allowed on the preserveAspectRatio attribute on the ‘image’ element.



         */
        public override string GetAttribList()
        {
            // Names keep their exact SVG spelling, including the mixed-case preserveAspectRatio,
            // because XML attribute names are case-sensitive.
            return "x,y,width,height,preserveAspectRatio,transform";
        }
    }
}
