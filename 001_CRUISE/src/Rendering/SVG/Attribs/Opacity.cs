namespace CRUISE.Rendering.SVG.Attribs
{
    /// <summary>
    /// Declares the three SVG opacity property names this attribute group accepts.
    /// </summary>
    public class Opacity : AttribBase
    {
        /*From: http://www.w3.org/TR/SVG/painting.html#StrokeOpacity

	        'stroke-opacity'
		        opacity of the stroke (not filled objects).
		        Value: <paint> | inherit
		        Initial: 1
		        Applies to: all shapes and text content elements
		        Inherited: yes
		        Animatable: yes

	        'fill-opacity'
		        opacity of the fill (not the stroke).
		        Value: <paint> | inherit
		        Initial: 1
		        Applies to: shapes and text content elements
		        Inherited: yes.
		        Animatable: yes.

	        'opacity'
		        defines the opacity of an element as a value between 0 and 1. This property is composited after filters are applied.
		        Value: <alphavalue> | inherit
		        Initial: 1
		        Applies to: container elements, graphics elements, and text content elements
		        Inherited: no.
		        Animatable: yes. 
         */
        public override string GetAttribList()
        {
            // Comma-separated names with no spaces; the =1 on stroke-opacity and fill-opacity
            // matches the initial value 1 listed above for both.
            return "opacity,stroke-opacity=1,fill-opacity=1";
        }
    }
}
