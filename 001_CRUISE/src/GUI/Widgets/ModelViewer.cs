using System;
using CRUISE.Rendering;

namespace CRUISE.GUI.Widgets
{
	public class ModelViewer : Widget
	{
		/// <summary>
		/// This field hides the private base texture of the same name. It is never assigned here,
		/// so Target stays null.
		/// </summary>
		public RenderTexture Target { get { return _Target; } }

		private RenderTexture _Target;

		public override void Paint(Graphics graphics)
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}
}
