namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Groups the SVG paint properties fill, stroke and color described below.
    /// </summary>
    public class Color : AttribBase 
    {
        /*From: http://www.w3.org/TR/SVG/painting.html#SpecifyingPaint

	        'fill'
		        the interior of the object.
		        Value: <paint> | inherit
		        Initial: black
		        Applies to: shapes and text content elements
		        Inherited: yes
		        Animatable: yes

	        'stroke'
		        the outline of the stroke.
		        Value: <paint> | inherit
		        Initial: none
		        Applies to: shapes and text content elements
		        Inherited: yes
		        Animatable: yes

	        'color'
		        the current color.
		        Value: <color> | inherit
		        Initial: depends on user agent
		        Applies to: all elements
		        Inherited: yes
		        Animatable: yes
        */
        public override string GetAttribList()
        {
            // An empty list declares none of the three properties through this class.
            return "";
        }
    }
}
