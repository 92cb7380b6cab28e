/*
 * A base for GUI elements that have a position relative to a parent container, a size, visibility
 * and a theme, and that paint themselves into a cached render texture. Invalidate marks a widget
 * and its parent chain for repainting. OnPaint runs the subclass's Paint again only while the
 * widget is marked; otherwise it draws the cached texture as a quad at X, Y. Load and Save map
 * these settings to XML attributes through typed helpers that supply defaults. HandleMouse passes
 * each mouse event to the virtual handlers.
 */
using System;
using Tao.Sdl;
using Tao.OpenGl;
using CRUISE;
using CRUISE.Rendering;
using CRUISE.Math3D;
using CRUISE.Input;
using System.Xml;

namespace CRUISE.GUI
{
	public abstract class Widget
	{
		private string _ToolTip = "";
		private string _Anchor = "Left,Top";
		private Theme _Theme;
		private Manager _Manager;
		private int _X;
		private int _Y;
		private int _Width;
		private int _Height;
		private bool _Visible = true;
		private Container _Parent;
		/// <summary>
		/// Starts true, so the first OnPaint creates the texture and renders into it.
		/// </summary>
		private bool _Invalidated = true;
		private string _ThemeName = "";
		/// <summary>
		/// Holds the widget's last painted image; OnPaint replaces it whenever the widget's size no
		/// longer matches it.
		/// </summary>
		private RenderTexture _Target;

		public Theme Theme
		{
			get { return _Theme; }
			set { _Theme = value; }
		}

		public Manager Manager
		{
			get { return _Manager; }
			set { _Manager = value; }
		}

		public string ToolTip
		{
			get { return _ToolTip; }
			set { _ToolTip = value; }
		}

		public string Anchor
		{
			get { return _Anchor; }
			set { _Anchor = value; }
		}

		public bool Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}

		/// <summary>
		/// Absolute position, the sum of X along the parent chain. The setter works backwards: with
		/// a parent at RealX 50, setting RealX to 70 stores X as 20.
		/// </summary>
		public int RealX
		{
			get
			{
				return Parent == null ? X : Parent.RealX + X;
			}
			set
			{
				if (Parent == null)
					X = value;
				else
					X = value - Parent.RealX;
			}
		}

		public int RealY
		{
			get
			{
				return Parent == null ? Y : Parent.RealY + Y;
			}
			set
			{
				if (Parent == null)
					Y = value;
				else
					Y = value - Parent.RealY;
			}
		}

		public int X
		{
			get { return _X; }
			set { _X = value; }
		}

		public int Y
		{
			get { return _Y; }
			set { _Y = value; }
		}

		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}

		public int Height
		{
			get { return _Height; }
			set { _Height = value; }
		}

		public Container Parent
		{
			get { return _Parent; }
			set { _Parent = value; }
		}

		public void Invalidate()
		{
			// Only a change from valid to invalid walks up to the parent, so a widget that is
			// already marked ends the walk and repeated calls do little work.
			if (!_Invalidated)
			{
				_Invalidated = true;
				if (Parent != null)
					Parent.Invalidate();
			}
		}

		#region Paint Methods

		public void OnPaint(Graphics graphics)
		{
			if (Visible)
			{
				if (_Invalidated)
				{
					// A new texture is needed on the first paint or after a size change, and the
					// old one is closed first. Its orthographic camera and disabled depth test,
					// lighting and blending make Paint draw flat 2D.
					if (_Target == null || _Target.Width != _Width || _Target.Height != _Height)
					{
						if (_Target != null)
							_Target.Close();
						_Target = new RenderTexture(_Width, _Height);
						_Target.Camera.Orthogonal = true;
						_Target.DepthTest = false;
						_Target.LightingEnabled = false;
						_Target.Blending = false;
						_Target.Camera.NearDistance = 0;
						_Target.Camera.FarDistance = 1000000;
						if (this.Theme != null)
							_Target.BackColor = this.Theme.Backcolor;
					}
					// Paint draws into the texture between Push and Pop. glFlush sends the queued
					// commands before the target is switched back, and only after that is the
					// widget marked valid.
					graphics.Push(_Target);
					Paint(graphics);
					Gl.glFlush();
					graphics.Pop();
					_Invalidated = false;
				}
				// Drawn at X and Y, not RealX and RealY, so the quad is placed relative to the
				// current transform; in white, so that the colour the scene left does not tint it.
				Gl.glColor4f(1, 1, 1, 1);
				_Target.TargetTexture.Bind(0);
				Gl.glBegin(Gl.GL_QUADS);
				{
					// Texture rows are flipped: v 1 goes to the top edge at Y and v 0 to the
					// bottom at Y plus Height.
					Gl.glTexCoord2f(0, 1);
					Gl.glVertex2f(X, Y);
					Gl.glTexCoord2f(1 ,1);
					Gl.glVertex2f(X + Width, Y);
					Gl.glTexCoord2f(1, 0);
					Gl.glVertex2f(X + Width, Y + Height);
					Gl.glTexCoord2f(0, 0);
					Gl.glVertex2f(X, Y + Height);
				}
				Gl.glEnd();
				// Unbound again, so that untextured drawing after it, such as the next frame's
				// scene, is not tinted by it.
				_Target.TargetTexture.UnBind(0);
			}
		}

		public abstract void Paint(Graphics graphics);

		public void OnParentResize()
		{
		}

		public virtual void OnResize()
		{
			Invalidate();
		}

		#endregion

		#region Save and Load

		/// <summary>
		/// Missing attributes take defaults: position 0, 0, size 100 by 100, visible, and anchored
		/// Left,Top. Each call builds a new Theme.
		/// </summary>
		public virtual void Load(XmlElement element)
		{
			X = GetAttribute(element, "X", 0);
			Y = GetAttribute(element, "Y", 0);
			Width = GetAttribute(element, "Width", 100);
			Height = GetAttribute(element, "Height", 100);
			Visible = GetAttribute(element, "Visible", true);
			Anchor = GetAttribute(element, "Anchor", "Left,Top");
			ToolTip = GetAttribute(element, "Tooltip", "");
			_ThemeName = GetAttribute(element, "Theme", "");
			_Theme = new Theme();
			// With no theme name, the theme inherits from the parent's theme, so Parent must be
			// set before Load. Otherwise the theme refers to its parent by name, and each child
			// Theme element is then loaded into it.
			if (_ThemeName.Length == 0)
			{
				if (Parent != null)
					_Theme.Parent = Parent.Theme;
			}
			else
				_Theme.ParentName = _ThemeName;

			if (element.HasChildNodes)
				foreach (XmlNode node in element.ChildNodes)
					if (node.Name == "Theme")
						_Theme.Load((XmlElement)node);
		}

		/// <summary>
		/// Uses the attribute names Load reads, but stores the theme only by name; the theme's
		/// child settings are not written.
		/// </summary>
		public virtual void Save(XmlElement element)
		{
			SetAttribute(element, "X", X);
			SetAttribute(element, "Y", Y);
			SetAttribute(element, "Width", Width);
			SetAttribute(element, "Height", Height);
			SetAttribute(element, "Visible", Visible);
			SetAttribute(element, "Anchor", Anchor);
			SetAttribute(element, "Theme", _ThemeName);
			SetAttribute(element, "Tooltip", ToolTip);
		}

		public void SetAttribute(XmlElement element, string name, int value)
		{
			element.SetAttribute(name, value.ToString());
		}

		public void SetAttribute(XmlElement element, string name, bool value)
		{
			element.SetAttribute(name, value.ToString());
		}

		public void SetAttribute(XmlElement element, string name, string value)
		{
			element.SetAttribute(name, value);
		}

		public void SetAttribute(XmlElement element, string name, Color value)
		{
			element.SetAttribute(name, value.ToWebColor());
		}

		public string GetAttribute(XmlElement element, string name, string Default)
		{
			if (element.HasAttribute(name))
				return element.Attributes[name].Value;
			return Default;
		}

		public int GetAttribute(XmlElement element, string name, int Default)
		{
			// A value that is present but malformed makes int.Parse throw; it does not fall back
			// to the default.
			if (element.HasAttribute(name))
				return int.Parse(element.Attributes[name].Value);
			return Default;
		}

		public bool GetAttribute(XmlElement element, string name, bool Default)
		{
			if (element.HasAttribute(name))
				return bool.Parse(element.Attributes[name].Value);
			return Default;
		}

		public Color GetAttribute(XmlElement element, string name, Color Default)
		{
			if (element.HasAttribute(name))
				return new Color(element.Attributes[name].Value);
			return Default;
		}

		/// <summary>
		/// The local position is set before the handlers run and reset after them. The handlers
		/// fire in a fixed order: move, down, up, click, double-click. Several can fire in one
		/// call, and the method always returns true.
		/// </summary>
		public virtual bool HandleMouse(int x, int y, MouseState buttons)
		{
			buttons.SetLocalPosition(x, y, this);
			if (buttons.Moved)
				OnMouseMove(buttons);
			if (buttons.ButtonPressed)
				OnMouseDown(buttons);
			if (buttons.ButtonReleased)
				OnMouseUp(buttons);
			if (buttons.ButtonClicked)
				OnMouseClick(buttons);
			if (buttons.ButtonDoubleClicked)
				OnMouseDoubleClick(buttons);
			buttons.ResetLocalPosition();
			return true;
		}

		public virtual void OnMouseDoubleClick(MouseState buttons)
		{
			Console.WriteLine("OnMouseDoubleClick");
		}

		public virtual void OnMouseClick(MouseState buttons)
		{
			Console.WriteLine("OnMouseClick");
		}

		public virtual void OnMouseUp(MouseState buttons)
		{
			Console.WriteLine("OnMouseUp");
		}

		public virtual void OnMouseDown(MouseState buttons)
		{
			Console.WriteLine("OnMouseDown");
		}

		public virtual void OnMouseMove(MouseState buttons)
		{
			Console.WriteLine("OnMouseMove");
		}

		public virtual void AbortClick()
		{
			Console.WriteLine("AbortClick");
		}

		#endregion
	}
}
