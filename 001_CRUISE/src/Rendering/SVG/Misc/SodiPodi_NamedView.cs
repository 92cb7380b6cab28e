namespace CRUISE.Rendering.SVG.Misc
{
    /// <summary>
    /// Declares the plain attributes read from a sodipodi namedview element.
    /// </summary>
    class SodiPodi_NamedView : SVGObject
    {
        /* Example:
         * 
         * <namedview
                id="base"
                pagecolor="#ffffff"
                bordercolor="#666666"
                borderopacity="1.0"
                inkscape:pageopacity="0.0" 
                inkscape:pageshadow="2"
                inkscape:zoom="0.35"
                inkscape:cx="375"
                inkscape:cy="520"
                inkscape:document-units="mm"
                inkscape:current-layer="outlineLayer"
                inkscape:window-width="984"
                inkscape:window-height="816"
                inkscape:window-x="129"
                inkscape:window-y="66" />
        <svg
        xmlns="http://www.w3.org/2000/svg"
        width="210mm"
        height="297mm"
        id="svg2"
        version="1.1"
        inkscape:version="0.48.0 r9654"
        sodipodi:docname="Cube_Mount.svg">
        */
        public override string GetAttribList()
        {
            // Only unprefixed attributes are listed. The inkscape-prefixed ones in the example
            // belong to another namespace and are not among them.
            return "width,height,id,pagecolor,bordercolor,borderopacity";
        }
    }
}
