/*
 * Tracks keyboard and mouse state fed from SDL and passes this object to registered input
 * handlers. The constructor takes SDL's key-state array. ProcessSDLEvents writes key up/down
 * events into that array by SDL key symbol and forwards button and motion events to the
 * MouseState. IsKeyPressed translates an engine KeyCodes value to its SDL symbol and reads the
 * array. RunInputHandlers calls every handler, or quits the engine on Escape when none are
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tao.Sdl;

namespace CRUISE.Input
{
	public class SDLInput
	{
		private float _Time;
		/// <summary>
		/// Plain stored value; nothing in this class reads or updates it, so it holds whatever the
		/// caller last set.
		/// </summary>
		public float Time
		{
			get { return _Time; }
			set { _Time = value; }
		}
		/// <summary>
		/// Width and Height become the mouse's maximum position. The _Mouse field initializer runs
		/// before this body, so Mouse is already non-null here.
		/// </summary>
		public SDLInput(int Width, int Height)
		{
			this.Mouse.MaxPosition = new CRUISE.Math3D.Point(Width, Height);
			int numKeys = 0;
			// The key count SDL reports through numKeys is discarded; the array's own length
			// bounds the symbols that ProcessSDLEvents and IsKeyPressed can index.
			_KeyState = Sdl.SDL_GetKeyState(out numKeys);
		}

		/// <summary>
		/// Handlers run in the order they were added, each receiving this object; a handler added
		/// twice runs twice.
		/// </summary>
		public void RunInputHandlers()
		{
			// The Escape-to-quit default applies only while the handler list is empty; registering
			// any handler replaces it.
			if (_Handlers.Count > 0)
			{
				// Iterating a ToArray copy lets a handler call AddHandler or RemoveHandler inside
				// HandleInput without the foreach throwing for a modified list; such changes take
				// effect on the next call.
				foreach (IInputHandler h in _Handlers.ToArray())
					h.HandleInput(this);
			}
			else
				this.HandleDefaultInput();
		}

		private void HandleDefaultInput()
		{
			// IsKeyPressed reads the key-state array, so this quits on any frame where Escape is
			// held and no handler is registered.
			if (this.IsKeyPressed(KeyCodes.Escape))
				Engine.Instance.Quit();
		}

		/// <summary>
		/// Nothing stops the same handler being added again; each entry is called separately.
		/// </summary>
		public void AddHandler(IInputHandler handler) { this._Handlers.Add(handler); }

		/// <summary>
		/// List.Remove drops only the first matching entry and does nothing if the handler is
		/// absent.
		/// </summary>
		public void RemoveHandler(IInputHandler handler) { this._Handlers.Remove(handler); }

		#region Translation and Key State Tracking
		/// <summary>
		/// Maps an SDL key symbol to the engine's KeyCodes value.
		/// </summary>
		private KeyCodes Convert(int key)
		{
			// A symbol with no case falls through and comes back as KeyCodes.LButton, the starting
			// value of result.
			KeyCodes result = KeyCodes.LButton;
			switch (key)
			{
				case Sdl.SDLK_BACKSPACE:
					result = KeyCodes.Backspace;
					break;
				case Sdl.SDLK_TAB:
					result = KeyCodes.Tab;
					break;
				case Sdl.SDLK_RETURN:
					result = KeyCodes.Enter;
					break;
				case Sdl.SDLK_a:
					result = KeyCodes.A;
					break;
				case Sdl.SDLK_b:
					result = KeyCodes.B;
					break;
				case Sdl.SDLK_c:
					result = KeyCodes.C;
					break;
				case Sdl.SDLK_d:
					result = KeyCodes.D;
					break;
				case Sdl.SDLK_e:
					result = KeyCodes.E;
					break;
				case Sdl.SDLK_f:
					result = KeyCodes.F;
					break;
				case Sdl.SDLK_g:
					result = KeyCodes.G;
					break;
				case Sdl.SDLK_h:
					result = KeyCodes.H;
					break;
				case Sdl.SDLK_i:
					result = KeyCodes.I;
					break;
				case Sdl.SDLK_j:
					result = KeyCodes.J;
					break;
				case Sdl.SDLK_k:
					result = KeyCodes.K;
					break;
				case Sdl.SDLK_l:
					result = KeyCodes.L;
					break;
				case Sdl.SDLK_m:
					result = KeyCodes.M;
					break;
				case Sdl.SDLK_n:
					result = KeyCodes.N;
					break;
				case Sdl.SDLK_o:
					result = KeyCodes.O;
					break;
				case Sdl.SDLK_p:
					result = KeyCodes.P;
					break;
				case Sdl.SDLK_q:
					result = KeyCodes.Q;
					break;
				case Sdl.SDLK_r:
					result = KeyCodes.R;
					break;
				case Sdl.SDLK_s:
					result = KeyCodes.S;
					break;
				case Sdl.SDLK_t:
					result = KeyCodes.T;
					break;
				case Sdl.SDLK_u:
					result = KeyCodes.U;
					break;
				case Sdl.SDLK_v:
					result = KeyCodes.V;
					break;
				case Sdl.SDLK_w:
					result = KeyCodes.W;
					break;
				case Sdl.SDLK_x:
					result = KeyCodes.X;
					break;
				case Sdl.SDLK_y:
					result = KeyCodes.Y;
					break;
				case Sdl.SDLK_z:
					result = KeyCodes.Z;
					break;
				case Sdl.SDLK_LEFT:
					result = KeyCodes.Left;
					break;
				case Sdl.SDLK_RIGHT:
					result = KeyCodes.Right;
					break;
				case Sdl.SDLK_UP:
					result = KeyCodes.Up;
					break;
				case Sdl.SDLK_DOWN:
					result = KeyCodes.Down;
					break;
				case Sdl.SDLK_ESCAPE:
					result = KeyCodes.Escape;
					break;
				case Sdl.SDLK_F1:
					result = KeyCodes.F1;
					break;
				case Sdl.SDLK_F2:
					result = KeyCodes.F2;
					break;
				case Sdl.SDLK_F3:
					result = KeyCodes.F3;
					break;
				case Sdl.SDLK_F4:
					result = KeyCodes.F4;
					break;
				case Sdl.SDLK_F5:
					result = KeyCodes.F5;
					break;
				case Sdl.SDLK_F6:
					result = KeyCodes.F6;
					break;
				case Sdl.SDLK_F7:
					result = KeyCodes.F7;
					break;
				case Sdl.SDLK_F8:
					result = KeyCodes.F8;
					break;
				case Sdl.SDLK_F9:
					result = KeyCodes.F9;
					break;
				case Sdl.SDLK_F10:
					result = KeyCodes.F10;
					break;
				case Sdl.SDLK_0:
					result = KeyCodes.D0;
					break;
				case Sdl.SDLK_1:
					result = KeyCodes.D1;
					break;
				case Sdl.SDLK_2:
					result = KeyCodes.D2;
					break;
				case Sdl.SDLK_3:
					result = KeyCodes.D3;
					break;
				case Sdl.SDLK_4:
					result = KeyCodes.D4;
					break;
				case Sdl.SDLK_5:
					result = KeyCodes.D5;
					break;
				case Sdl.SDLK_6:
					result = KeyCodes.D6;
					break;
				case Sdl.SDLK_7:
					result = KeyCodes.D7;
					break;
				case Sdl.SDLK_8:
					result = KeyCodes.D8;
					break;
				case Sdl.SDLK_9:
					result = KeyCodes.D9;
					break;
				case Sdl.SDLK_F11:
					result = KeyCodes.F11;
					break;
				case Sdl.SDLK_F12:
					result = KeyCodes.F12;
					break;
				case Sdl.SDLK_LSHIFT:
					result = KeyCodes.LeftShift;
					break;
				case Sdl.SDLK_RSHIFT:
					result = KeyCodes.RightShift;
					break;
				case Sdl.SDLK_LCTRL:
					result = KeyCodes.LeftControl;
					break;
				case Sdl.SDLK_RCTRL:
					result = KeyCodes.RightControl;
					break;
				case Sdl.SDLK_PERIOD:
					result = KeyCodes.Period;
					break;
				case Sdl.SDLK_COMMA:
					result = KeyCodes.Comma;
					break;
				case Sdl.SDLK_HOME:
					result = KeyCodes.Home;
					break;
				case Sdl.SDLK_PAGEUP:
					result = KeyCodes.PageUp;
					break;
				case Sdl.SDLK_PAGEDOWN:
					result = KeyCodes.PageDown;
					break;
				case Sdl.SDLK_END:
					result = KeyCodes.End;
					break;
				case Sdl.SDLK_SEMICOLON:
					result = KeyCodes.Semicolon;
					break;
				case Sdl.SDLK_MINUS:
					result = KeyCodes.Subtract;
					break;
				// The names cross over here: SDLK_PLUS becomes Add, while SDLK_EQUALS becomes Plus
				// further down, and SDLK_MINUS becomes Subtract.
				case Sdl.SDLK_PLUS:
					result = KeyCodes.Add;
					break;
				case Sdl.SDLK_DELETE:
					result = KeyCodes.Delete;
					break;
				case Sdl.SDLK_INSERT:
					result = KeyCodes.Insert;
					break;
				case Sdl.SDLK_LALT:
					result = KeyCodes.LeftAlt;
					break;
				case Sdl.SDLK_RALT:
					result = KeyCodes.RightAlt;
					break;
				case Sdl.SDLK_SPACE:
					result = KeyCodes.Space;
					break;
				case Sdl.SDLK_BACKQUOTE:
					result = KeyCodes.Tilde;
					break;
				case Sdl.SDLK_LEFTBRACKET:
					result = KeyCodes.OpenBracket;
					break;
				case Sdl.SDLK_RIGHTBRACKET:
					result = KeyCodes.CloseBracket;
					break;
				case Sdl.SDLK_EQUALS:
					result = KeyCodes.Plus;
					break;
				case Sdl.SDLK_SLASH:
					result = KeyCodes.QuestionMark;
					break;
				case Sdl.SDLK_QUOTE:
					result = KeyCodes.Quotes;
					break;
				case Sdl.SDLK_BACKSLASH:
					result = KeyCodes.Backslash;
					break;
			}
			return result;
		}

		//Convert from Cruise codes to SDL codes.
		private int Convert(KeyCodes key)
		{
			// KeyCodes with no case, LButton among them, return 0, so IsKeyPressed reads slot 0 of
			// the key-state array for them.
			int result = 0;

			// Covers exactly the keys the SDL-to-KeyCodes overload maps, with the same pairs, so
			// converting either way and back returns the starting value; a key added to one switch
			// needs a matching case in the other.
			switch (key)
			{
				case KeyCodes.A:
					result = Sdl.SDLK_a;
					break;
				case KeyCodes.B:
					result = Sdl.SDLK_b;
					break;
				case KeyCodes.C:
					result = Sdl.SDLK_c;
					break;
				case KeyCodes.D:
					result = Sdl.SDLK_d;
					break;
				case KeyCodes.E:
					result = Sdl.SDLK_e;
					break;
				case KeyCodes.F:
					result = Sdl.SDLK_f;
					break;
				case KeyCodes.G:
					result = Sdl.SDLK_g;
					break;
				case KeyCodes.H:
					result = Sdl.SDLK_h;
					break;
				case KeyCodes.I:
					result = Sdl.SDLK_i;
					break;
				case KeyCodes.J:
					result = Sdl.SDLK_j;
					break;
				case KeyCodes.K:
					result = Sdl.SDLK_k;
					break;
				case KeyCodes.L:
					result = Sdl.SDLK_l;
					break;
				case KeyCodes.M:
					result = Sdl.SDLK_m;
					break;
				case KeyCodes.N:
					result = Sdl.SDLK_n;
					break;
				case KeyCodes.O:
					result = Sdl.SDLK_o;
					break;
				case KeyCodes.P:
					result = Sdl.SDLK_p;
					break;
				case KeyCodes.Q:
					result = Sdl.SDLK_q;
					break;
				case KeyCodes.R:
					result = Sdl.SDLK_r;
					break;
				case KeyCodes.S:
					result = Sdl.SDLK_s;
					break;
				case KeyCodes.T:
					result = Sdl.SDLK_t;
					break;
				case KeyCodes.U:
					result = Sdl.SDLK_u;
					break;
				case KeyCodes.V:
					result = Sdl.SDLK_v;
					break;
				case KeyCodes.W:
					result = Sdl.SDLK_w;
					break;
				case KeyCodes.X:
					result = Sdl.SDLK_x;
					break;
				case KeyCodes.Y:
					result = Sdl.SDLK_y;
					break;
				case KeyCodes.Z:
					result = Sdl.SDLK_z;
					break;
				case KeyCodes.Left:
					result = Sdl.SDLK_LEFT;
					break;
				case KeyCodes.Right:
					result = Sdl.SDLK_RIGHT;
					break;
				case KeyCodes.Up:
					result = Sdl.SDLK_UP;
					break;
				case KeyCodes.Down:
					result = Sdl.SDLK_DOWN;
					break;
				case KeyCodes.Escape:
					result = Sdl.SDLK_ESCAPE;
					break;
				case KeyCodes.F1:
					result = Sdl.SDLK_F1;
					break;
				case KeyCodes.F2:
					result = Sdl.SDLK_F2;
					break;
				case KeyCodes.F3:
					result = Sdl.SDLK_F3;
					break;
				case KeyCodes.F4:
					result = Sdl.SDLK_F4;
					break;
				case KeyCodes.F5:
					result = Sdl.SDLK_F5;
					break;
				case KeyCodes.F6:
					result = Sdl.SDLK_F6;
					break;
				case KeyCodes.F7:
					result = Sdl.SDLK_F7;
					break;
				case KeyCodes.F8:
					result = Sdl.SDLK_F8;
					break;
				case KeyCodes.F9:
					result = Sdl.SDLK_F9;
					break;
				case KeyCodes.F10:
					result = Sdl.SDLK_F10;
					break;
				case KeyCodes.D0:
					result = Sdl.SDLK_0;
					break;
				case KeyCodes.D1:
					result = Sdl.SDLK_1;
					break;
				case KeyCodes.D2:
					result = Sdl.SDLK_2;
					break;
				case KeyCodes.D3:
					result = Sdl.SDLK_3;
					break;
				case KeyCodes.D4:
					result = Sdl.SDLK_4;
					break;
				case KeyCodes.D5:
					result = Sdl.SDLK_5;
					break;
				case KeyCodes.D6:
					result = Sdl.SDLK_6;
					break;
				case KeyCodes.D7:
					result = Sdl.SDLK_7;
					break;
				case KeyCodes.D8:
					result = Sdl.SDLK_8;
					break;
				case KeyCodes.D9:
					result = Sdl.SDLK_9;
					break;
				case KeyCodes.F11:
					result = Sdl.SDLK_F11;
					break;
				case KeyCodes.F12:
					result = Sdl.SDLK_F12;
					break;
				case KeyCodes.Enter:
					result = Sdl.SDLK_RETURN;
					break;
				case KeyCodes.Tab:
					result = Sdl.SDLK_TAB;
					break;
				case KeyCodes.LeftShift:
					result = Sdl.SDLK_LSHIFT;
					break;
				case KeyCodes.RightShift:
					result = Sdl.SDLK_RSHIFT;
					break;
				case KeyCodes.LeftControl:
					result = Sdl.SDLK_LCTRL;
					break;
				case KeyCodes.RightControl:
					result = Sdl.SDLK_RCTRL;
					break;
				case KeyCodes.Period:
					result = Sdl.SDLK_PERIOD;
					break;
				case KeyCodes.Comma:
					result = Sdl.SDLK_COMMA;
					break;
				case KeyCodes.Home:
					result = Sdl.SDLK_HOME;
					break;
				case KeyCodes.PageUp:
					result = Sdl.SDLK_PAGEUP;
					break;
				case KeyCodes.PageDown:
					result = Sdl.SDLK_PAGEDOWN;
					break;
				case KeyCodes.End:
					result = Sdl.SDLK_END;
					break;
				case KeyCodes.Semicolon:
					result = Sdl.SDLK_SEMICOLON;
					break;
				case KeyCodes.Subtract:
					result = Sdl.SDLK_MINUS;
					break;
				case KeyCodes.Add:
					result = Sdl.SDLK_PLUS;
					break;
				case KeyCodes.Backspace:
					result = Sdl.SDLK_BACKSPACE;
					break;
				case KeyCodes.Delete:
					result = Sdl.SDLK_DELETE;
					break;
				case KeyCodes.Insert:
					result = Sdl.SDLK_INSERT;
					break;
				case KeyCodes.LeftAlt:
					result = Sdl.SDLK_LALT;
					break;
				case KeyCodes.RightAlt:
					result = Sdl.SDLK_RALT;
					break;
				case KeyCodes.Space:
					result = Sdl.SDLK_SPACE;
					break;
				case KeyCodes.Tilde:
					result = Sdl.SDLK_BACKQUOTE;
					break;
				case KeyCodes.OpenBracket:
					result = Sdl.SDLK_LEFTBRACKET;
					break;
				case KeyCodes.CloseBracket:
					result = Sdl.SDLK_RIGHTBRACKET;
					break;
				case KeyCodes.Plus:
					result = Sdl.SDLK_EQUALS;
					break;
				case KeyCodes.QuestionMark:
					result = Sdl.SDLK_SLASH;
					break;
				case KeyCodes.Quotes:
					result = Sdl.SDLK_QUOTE;
					break;
				case KeyCodes.Backslash:
					result = Sdl.SDLK_BACKSLASH;
					break;
			}
			return result;
		}
		#endregion
		#region Mouse
		/// <summary>
		/// Created along with this object, before the constructor sets its MaxPosition.
		/// </summary>
		private MouseState _Mouse = new MouseState();

		public MouseState Mouse
		{
			get { return _Mouse; }
			// A MouseState assigned here replaces the one the constructor configured, so it lacks
			// that MaxPosition unless the caller sets it.
			set { this._Mouse = value; }
		}

		#endregion
		#region State
		/// <summary>
		/// Example: IsKeyPressed(KeyCodes.A) converts to Sdl.SDLK_a and tests that slot; any state
		/// other than SDL_RELEASED counts as pressed.
		/// </summary>
		public bool IsKeyPressed(KeyCodes keyCodes)
		{
			int sdlKey = this.Convert(keyCodes);
			return (_KeyState[sdlKey] != Sdl.SDL_RELEASED);
		}

		/// <summary>
		/// Holds handlers in registration order; duplicates are kept.
		/// </summary>
		private List<IInputHandler> _Handlers = new List<IInputHandler>();
		//Sdl keyboard polling device
		private byte[] _KeyState;

		/// <summary>
		/// Only the mouse is told a frame has started; the key-state array is left as it is.
		/// </summary>
		public void FrameStart()
		{
			this.Mouse.FrameStart();
		}

		#endregion

		/// <summary>
		/// Takes one SDL event; event types without a case here are ignored.
		/// </summary>
		public void ProcessSDLEvents(Sdl.SDL_Event e)
		{
			//if SDL_KEYDOWN or SDL_KEYUP, tell the keystate what's happening.
			switch (e.type)
			{
				case Sdl.SDL_KEYDOWN:
					// The SDL key symbol indexes _KeyState directly, so a symbol beyond the
					// array's length throws IndexOutOfRangeException.
					_KeyState[e.key.keysym.sym] = Sdl.SDL_PRESSED;
					break;
				case Sdl.SDL_KEYUP:
					_KeyState[e.key.keysym.sym] = Sdl.SDL_RELEASED;
					break;
				case Sdl.SDL_MOUSEBUTTONDOWN:

					// Down and up events both pass the event's own state field, not its type, as
					// the pressed flag; the SDL button number is cast straight to MouseButton.
					Mouse.UpdateButton((MouseButton)e.button.button, e.button.state != Sdl.SDL_RELEASED);
					break;
				case Sdl.SDL_MOUSEBUTTONUP:
					Mouse.UpdateButton((MouseButton)e.button.button, e.button.state != Sdl.SDL_RELEASED);
					break;
				case Sdl.SDL_MOUSEMOTION:
					// Motion passes the relative deltas xrel and yrel, not the absolute cursor
					// position.
					Mouse.UpdateLocation(e.motion.xrel, e.motion.yrel);
					break;
			}
		}

	}

}
