/*
 * Declares an internal designer host type whose constructor does nothing.
 */
namespace CRUISE.GUI.Designer
{
	internal class DesignerHost
	{
		public DesignerHost()
		{
		}

	}
}
