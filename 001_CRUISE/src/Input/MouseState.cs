/*
 * Collects raw mouse input for one frame and turns it into per-button state for the GUI.
 * UpdateLocation and UpdateButton record motion and button changes. SetLocalPosition matches each
 * press and release with the widget under the pointer to detect clicks and double clicks.
 * FrameStart clears the one-frame flags before the next frame. Each per-button store holds eight
 * slots indexed by the MouseButton value, and a stopwatch started at construction times the
 * clicks.
 */
using System;
using System.Diagnostics;
using System.Text;
using CRUISE.GUI;
using CRUISE.Math3D;

namespace CRUISE.Input
{
	/// <summary>
	/// Keeps track of the mouse position and keystate.
	/// This exists to decouple the raw mouse from the 
	/// mouse used by the GUI
	/// </summary>
	public class MouseState
	{
		/// <summary>
		/// Every store has eight slots, so MouseButton values must stay below 8.
		/// </summary>
		public MouseState ()
		{
			this._MouseButtonClickCount = new Byte[8];
			this._MouseButtonUpTimer = new Int64[8];
			this._MouseDownWidgets = new Widget[8];
			this._LastButtons = new MouseButtons(8);
			this._MouseDownButtons = new MouseButtons(8);
			this._MousePressedButtons = new MouseButtons(8);
			this._MouseReleasedButtons = new MouseButtons(8);
			this._MouseClickedButtons = new MouseButtons(8);
			this._MouseDoubleClickedButtons = new MouseButtons(8);
			this._Timer.Start();
		}

		/// <summary>
		/// Must run once per frame before new input arrives, because the pressed, released,
		/// clicked and double-clicked flags, and the summary flags, only last one frame.
		/// </summary>
		public void FrameStart()
		{
			//reset relative position
			this._RelativePosition = new Point(0,0);
			//reset pressed/released/clicked and the summary flags
			this._MousePressedButtons.Clear();
			this._MouseReleasedButtons.Clear();
			this._MouseClickedButtons.Clear();
			this._MouseDoubleClickedButtons.Clear();
			this._Moved = this._ButtonPressed = this._ButtonReleased = this._ButtonClicked = this._ButtonDoubleClicked = false;
		}

		#region Private Classes
		/// <summary>
		/// One flag per button, indexed by its integer value; a value outside the array throws.
		/// </summary>
		private class MouseButtons
		{
			public MouseButtons(Int32 buttoncount)
			{
				this.buttons = new Boolean[buttoncount];
			}

			public Boolean IsSet(MouseButton i)
			{
				return this.buttons[(Int32)i];
			}

			public void Set(MouseButton i)
			{
				this.Set(i,true);
			}

			public void Set(MouseButton i, Boolean val)
			{
				this.buttons[(Int32)i] = val;
			}


			public void Clear()
			{
				for(Int32 i = 0; i < this.buttons.Length; i++)
				{
					this.buttons[i] = false;
				}
			}

			public void Clear(Int32 i)
			{
				this.buttons[i] = false;
			}

			/// <summary>
			/// Writes each slot as name = flag followed by ' : ', all inside angle brackets.
			/// </summary>
			public override string ToString ()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("<");
				for(Int32 i = 0; i < this.buttons.Length; i++)
				{
					sb.Append((MouseButton)i);
					sb.Append(" = ");
					sb.Append(this.buttons[i]);
					sb.Append(" : ");
				}
				sb.Append(">");
				return sb.ToString();
			}

			#region Members
			private Boolean[] buttons;
			#endregion
		}
		#endregion

		public Point MinPosition
		{
			get { return this._MinPosition; }
			set { this._MinPosition = value; }
		}

		public Point MaxPosition
		{
			get { return this._MaxPosition; }
			set { this._MaxPosition = value; }
		}

		public Boolean Moved
		{
			get { return this._Moved; }
		}

		public Boolean ButtonPressed
		{
			get { return this._ButtonPressed; }
		}

		public Boolean ButtonReleased
		{
			get { return this._ButtonReleased; }
		}

		public Boolean ButtonClicked
		{
			get { return this._ButtonClicked; }
		}

		public Boolean ButtonDoubleClicked
		{
			get { return this._ButtonDoubleClicked; }
		}

		#region Vars
		private Int32 _RealX;
		private Int32 _RealY;
		private Int32 _LocalX = 0;
		private Int32 _LocalY = 0;
		private MouseButtons _LastButtons;
		/// <summary>
		/// Stopwatch time in milliseconds of each button's last click, which starts its
		/// double-click window.
		/// </summary>
		private Int64[] _MouseButtonUpTimer;
		/// <summary>
		/// Clicks in the current chain of quick clicks, per button.
		/// </summary>
		private Byte[] _MouseButtonClickCount;
		private Boolean _Moved;
		private Boolean _ButtonPressed;
		private Boolean _ButtonReleased;
		private Boolean _ButtonClicked;
		private Boolean _ButtonDoubleClicked;
		/// <summary>
		/// The widget each button was pressed over, cleared when that button is released.
		/// </summary>
		private Widget[] _MouseDownWidgets;
		private Point _AbsolutePosition;
		private Point _RelativePosition;
		private MouseButtons _MousePressedButtons;
		private MouseButtons _MouseReleasedButtons;
		private MouseButtons _MouseClickedButtons;
		private MouseButtons _MouseDoubleClickedButtons;
		private MouseButtons _MouseDownButtons;
		#endregion

		#region Properties
		public Point AbsolutePosition
		{
			get { return this._AbsolutePosition; }
			set { this._AbsolutePosition = value; }
		}

		public Point RelativePosition
		{
			get { return this._RelativePosition; }
			set { this._RelativePosition = value; }
		}
		#endregion

		//only return true if it the button is pressed this frame
		public Boolean IsButtonPressed(MouseButton button)
		{
			return this._MousePressedButtons.IsSet(button);
		}

		public Boolean IsButtonReleased(MouseButton button)
		{
			return this._MouseReleasedButtons.IsSet(button);
		}

		public Boolean IsButtonClicked(MouseButton button)
		{
			return this._MouseClickedButtons.IsSet(button);
		}

		public Boolean IsButtonDown(MouseButton button)
		{
			return this._MouseDownButtons.IsSet(button);
		}

		public Boolean IsButtonDoubleClicked(MouseButton button)
		{
			return this._MouseDoubleClickedButtons.IsSet(button);
		}

		
		/// <summary>
		/// Reads the flags set by UpdateButton, so it acts only if called after the frame's button
		/// updates and before FrameStart clears them. A release over the widget recorded at press
		/// is a click; a release over another widget calls AbortClick on the pressing one.
		/// </summary>
		public void SetLocalPosition(Int32 x, Int32 y, Widget widget)
		{
			Int64 now = this._Timer.ElapsedMilliseconds;
			this._LocalX = x;
			this._LocalY = y;

			for(Int32 i = 0; i < _MouseDownWidgets.Length; i++)
			{
				if(this._MousePressedButtons.IsSet((MouseButton)i))
				{
					this._MouseDownWidgets[i] = widget;
				}
				if(this._MouseReleasedButtons.IsSet((MouseButton)i))
				{
					if(this._MouseDownWidgets[i] == widget)
					{
						this._MouseClickedButtons.Set((MouseButton)i);
						this._ButtonClicked = true;
						// Within 250 ms of the last click it is also a double click: clicks at
						// 1000 and 1200 ms give a double click and a count of 2, while a third at
						// 1600 ms is 400 ms late and resets the count to 1.
						if(now - this._MouseButtonUpTimer[i] <= this._MouseClickThreshold)
						{
							this._ButtonDoubleClicked = true;
							this._MouseDoubleClickedButtons.Set((MouseButton)i);
							this._MouseButtonClickCount[i]++;
						}
						else
						{
							this._MouseButtonClickCount[i] = 1;
						}
						this._MouseButtonUpTimer[i] = now;
					}
					else if(this._MouseDownWidgets[i] != null)
					{
						this._MouseDownWidgets[i].AbortClick();
					}
					// The press record is dropped on every release, clicked or not.
					this._MouseDownWidgets[i] = null;
				}
			}
		}

		/// <summary>
		/// Puts the local position back to the stored real coordinates.
		/// </summary>
		public void ResetLocalPosition()
		{
			this._LocalX = this._RealX;
			this._LocalY = this._RealY;
		}

		/// <summary>
		/// The relative position sums the motions of the frame. The absolute sum is clamped to the
		/// min and max bounds. Both bounds start at (0,0), so the position stays at the origin
		/// until MaxPosition is set.
		/// </summary>
		public void UpdateLocation (Int32 relx, Int32 rely)
		{
			this._RelativePosition += new Point(relx,rely);
			this._Moved = true;
			this._AbsolutePosition += new Point(relx,rely);
			this._AbsolutePosition = this._AbsolutePosition.Max(this._MinPosition).Min(this._MaxPosition);
		}
		/// <summary>
		/// A press and a release in one frame leave both flags set until FrameStart, while the down
		/// state keeps the last call's value.
		/// </summary>
		public void UpdateButton(MouseButton mouseButton, Boolean pressed)
		{
			this._MouseDownButtons.Set(mouseButton,pressed);
			if(pressed)
			{
				this._MousePressedButtons.Set(mouseButton);
				this._ButtonPressed = true;
			}
			else
			{
				this._MouseReleasedButtons.Set(mouseButton);
				this._ButtonReleased = true;
			}
		}
		private Point _MinPosition = new Point(0,0);
		private Point _MaxPosition = new Point(0,0);
		private Stopwatch _Timer = new Stopwatch();
		/// <summary>
		/// Double-click window in milliseconds.
		/// </summary>
		private Int64 _MouseClickThreshold = 250;
	}
}
