/*
 * An SVG attribute set whose attribute string is fixed as mask=none.
 */
namespace CRUISE.Rendering.SVG.Attribs
{
	public class Mask : AttribBase
	{
		public override string GetAttribList ()
		{
			return "mask=none";
		}
	}
}
