using System;
using CRUISE.Rendering;
using Tao.OpenGl;

namespace CRUISE.GUI.Widgets
{
	public class ModelViewer : Widget
	{
		/// <summary>
		/// The texture whose Pipe, seen through its Camera, the viewer shows; apart from the base
		/// widget's own texture. It is made on first use at the widget's size.
		/// </summary>
		public RenderTexture Target { get { return _Target ?? (_Target = new RenderTexture(Width, Height)); } }

		private RenderTexture _Target;

		/// <summary>
		/// Renders the Target's pipe into its texture and draws that over the whole widget.
		/// </summary>
		public override void Paint(Graphics graphics)
		{
			graphics.Push(Target);
			Target.Pipe.Render();
			graphics.Pop();
			// In white, so that the colour the pipe's last entity left does not tint it.
			Gl.glColor4f(1, 1, 1, 1);
			Target.TargetTexture.Bind(0);
			Gl.glBegin(Gl.GL_QUADS);
			{
				// Flipped vertically like Widget.OnPaint's quad.
				Gl.glTexCoord2f(0, 1);
				Gl.glVertex2f(0, 0);
				Gl.glTexCoord2f(1, 1);
				Gl.glVertex2f(Width, 0);
				Gl.glTexCoord2f(1, 0);
				Gl.glVertex2f(Width, Height);
				Gl.glTexCoord2f(0, 0);
				Gl.glVertex2f(0, Height);
			}
			Gl.glEnd();
			Target.TargetTexture.UnBind(0);
		}
	}
}
