using System;
using System.Collections.Generic;
using System.Text;
using Tao.Sdl;

namespace CRUISE.Input
{
	/// <summary>
	/// Keeps keyboard and mouse state for the engine, fed by ProcessSDLEvents and read through
	/// IsKeyPressed and Mouse.
	/// </summary>
	public class SDLInput
	{
		/// <summary>
		/// Stored only; nothing in this class reads or advances it.
		/// </summary>
		private float _Time;
		public float Time
		{
			get { return _Time; }
			set { _Time = value; }
		}
		public SDLInput(int Width, int Height)
		{
			// Width and Height become the mouse's maximum position, so the mouse state is bounded
			// by the window size given here.
			this.Mouse.MaxPosition = new CRUISE.Math3D.Point(Width, Height);
			int numKeys = 0;
			// SDL hands back its own key-state array indexed by SDL key code; numKeys is
			// discarded, so indexing relies on codes staying within that array.
			_KeyState = Sdl.SDL_GetKeyState(out numKeys);
		}

		public void RunInputHandlers()
		{
			// Any registered handler replaces the default behaviour entirely, so Escape no longer
			// quits unless a handler does it.
			if (_Handlers.Count > 0)
			{
				// Iterates a copy so a handler may add or remove handlers, including itself,
				// without breaking the loop.
				foreach (IInputHandler h in _Handlers.ToArray())
					h.HandleInput(this);
			}
			else
				this.HandleDefaultInput();
		}

		private void HandleDefaultInput()
		{
			if (this.IsKeyPressed(KeyCodes.Escape))
				Engine.Instance.Quit();
		}

		/// <summary>
		/// Duplicates are allowed; a handler added twice runs twice per call.
		/// </summary>
		public void AddHandler(IInputHandler handler) { this._Handlers.Add(handler); }

		/// <summary>
		/// Removes only the first matching entry; unknown handlers are ignored.
		/// </summary>
		public void RemoveHandler(IInputHandler handler) { this._Handlers.Remove(handler); }

		#region Translation and Key State Tracking
		/// <summary>
		/// Maps an SDL key code to KeyCodes; any code not listed falls back to LButton, so an
		/// unknown key cannot be told apart from that value.
		/// </summary>
		private KeyCodes Convert(int key)
		{
			// Fallback for codes not handled by the switch below.
			KeyCodes result = KeyCodes.LButton;
			switch (key)
			{
				case 8:
					result = KeyCodes.Backspace;
					break;
				case 9:
					result = KeyCodes.Tab;
					break;
				case 13:
					result = KeyCodes.Enter;
					break;
				case 97:
					result = KeyCodes.A;
					break;
				case 98:
					result = KeyCodes.B;
					break;
				case 99:
					result = KeyCodes.C;
					break;
				case 100:
					result = KeyCodes.D;
					break;
				case 101:
					result = KeyCodes.E;
					break;
				case 102:
					result = KeyCodes.F;
					break;
				case 103:
					result = KeyCodes.G;
					break;
				case 104:
					result = KeyCodes.H;
					break;
				case 105:
					result = KeyCodes.I;
					break;
				case 106:
					result = KeyCodes.J;
					break;
				case 107:
					result = KeyCodes.K;
					break;
				case 108:
					result = KeyCodes.L;
					break;
				case 109:
					result = KeyCodes.M;
					break;
				case 110:
					result = KeyCodes.N;
					break;
				case 111:
					result = KeyCodes.O;
					break;
				case 112:
					result = KeyCodes.P;
					break;
				case 113:
					result = KeyCodes.Q;
					break;
				case 114:
					result = KeyCodes.R;
					break;
				case 115:
					result = KeyCodes.S;
					break;
				case 116:
					result = KeyCodes.T;
					break;
				case 117:
					result = KeyCodes.U;
					break;
				case 118:
					result = KeyCodes.V;
					break;
				case 119:
					result = KeyCodes.W;
					break;
				case 120:
					result = KeyCodes.X;
					break;
				case 121:
					result = KeyCodes.Y;
					break;
				case 122:
					result = KeyCodes.Z;
					break;
				case 276:
					result = KeyCodes.Left;
					break;
				case 275:
					result = KeyCodes.Right;
					break;
				case 273:
					result = KeyCodes.Up;
					break;
				case 274:
					result = KeyCodes.Down;
					break;
				case 27:
					result = KeyCodes.Escape;
					break;
				case 282:
					result = KeyCodes.F1;
					break;
				case 283:
					result = KeyCodes.F2;
					break;
				case 284:
					result = KeyCodes.F3;
					break;
				case 285:
					result = KeyCodes.F4;
					break;
				case 286:
					result = KeyCodes.F5;
					break;
				case 287:
					result = KeyCodes.F6;
					break;
				case 288:
					result = KeyCodes.F7;
					break;
				case 289:
					result = KeyCodes.F8;
					break;
				case 290:
					result = KeyCodes.F9;
					break;
				case 291:
					result = KeyCodes.F10;
					break;
				case 48:
					result = KeyCodes.D0;
					break;
				case 49:
					result = KeyCodes.D1;
					break;
				case 50:
					result = KeyCodes.D2;
					break;
				case 51:
					result = KeyCodes.D3;
					break;
				case 52:
					result = KeyCodes.D4;
					break;
				case 53:
					result = KeyCodes.D5;
					break;
				case 54:
					result = KeyCodes.D6;
					break;
				case 55:
					result = KeyCodes.D7;
					break;
				case 56:
					result = KeyCodes.D8;
					break;
				case 57:
					result = KeyCodes.D9;
					break;
				case 292:
					result = KeyCodes.F11;
					break;
				case 293:
					result = KeyCodes.F12;
					break;
				case 304:
					result = KeyCodes.LeftShift;
					break;
				case 303:
					result = KeyCodes.RightShift;
					break;
				case 306:
					result = KeyCodes.LeftControl;
					break;
				case 305:
					result = KeyCodes.RightControl;
					break;
				case 46:
					result = KeyCodes.Period;
					break;
				case 44:
					result = KeyCodes.Comma;
					break;
				case 278:
					result = KeyCodes.Home;
					break;
				case 280:
					result = KeyCodes.PageUp;
					break;
				case 281:
					result = KeyCodes.PageDown;
					break;
				case 279:
					result = KeyCodes.End;
					break;
				case 59:
					result = KeyCodes.Semicolon;
					break;
				case 45:
					result = KeyCodes.Subtract;
					break;
				case 43:
					result = KeyCodes.Add;
					break;
				case 127:
					result = KeyCodes.Delete;
					break;
				case 277:
					result = KeyCodes.Insert;
					break;
				case 308:
					result = KeyCodes.LeftAlt;
					break;
				case 307:
					result = KeyCodes.RightAlt;
					break;
				case 32:
					result = KeyCodes.Space;
					break;
				case 96:
					result = KeyCodes.Tilde;
					break;
				case 91:
					result = KeyCodes.OpenBracket;
					break;
				case 93:
					result = KeyCodes.CloseBracket;
					break;
				case 61:
					result = KeyCodes.Plus;
					break;
				case 47:
					result = KeyCodes.QuestionMark;
					break;
				case 39:
					result = KeyCodes.Quotes;
					break;
				case 92:
					result = KeyCodes.Backslash;
					break;
			}
			return result;
		}

		//Convert from Cruise codes to SDL codes.
		private int Convert(KeyCodes key)
		{
			// Keys not listed map to 0, so IsKeyPressed on them reads slot 0 of the SDL key array.
			int result = 0;

			switch (key)
			{
				case KeyCodes.A:
					result = 97;
					break;
				case KeyCodes.B:
					result = 98;
					break;
				case KeyCodes.C:
					result = 99;
					break;
				case KeyCodes.D:
					result = 100;
					break;
				case KeyCodes.E:
					result = 101;
					break;
				case KeyCodes.F:
					result = 102;
					break;
				case KeyCodes.G:
					result = 103;
					break;
				case KeyCodes.H:
					result = 104;
					break;
				case KeyCodes.I:
					result = 105;
					break;
				case KeyCodes.J:
					result = 106;
					break;
				case KeyCodes.K:
					result = 107;
					break;
				case KeyCodes.L:
					result = 108;
					break;
				case KeyCodes.M:
					result = 109;
					break;
				case KeyCodes.N:
					result = 110;
					break;
				case KeyCodes.O:
					result = 111;
					break;
				case KeyCodes.P:
					result = 112;
					break;
				case KeyCodes.Q:
					result = 113;
					break;
				case KeyCodes.R:
					result = 114;
					break;
				case KeyCodes.S:
					result = 115;
					break;
				case KeyCodes.T:
					result = 116;
					break;
				case KeyCodes.U:
					result = 117;
					break;
				case KeyCodes.V:
					result = 118;
					break;
				case KeyCodes.W:
					result = 119;
					break;
				case KeyCodes.X:
					result = 120;
					break;
				case KeyCodes.Y:
					result = 121;
					break;
				case KeyCodes.Z:
					result = 122;
					break;
				case KeyCodes.Left:
					result = 276;
					break;
				case KeyCodes.Right:
					result = 275;
					break;
				case KeyCodes.Up:
					result = 273;
					break;
				case KeyCodes.Down:
					result = 274;
					break;
				case KeyCodes.Escape:
					result = 27;
					break;
				case KeyCodes.F1:
					result = 282;
					break;
				case KeyCodes.F2:
					result = 283;
					break;
				case KeyCodes.F3:
					result = 284;
					break;
				case KeyCodes.F4:
					result = 285;
					break;
				case KeyCodes.F5:
					result = 286;
					break;
				case KeyCodes.F6:
					result = 287;
					break;
				case KeyCodes.F7:
					result = 288;
					break;
				case KeyCodes.F8:
					result = 289;
					break;
				case KeyCodes.F9:
					result = 290;
					break;
				case KeyCodes.F10:
					result = 291;
					break;
				case KeyCodes.D0:
					result = 48;
					break;
				case KeyCodes.D1:
					result = 49;
					break;
				case KeyCodes.D2:
					result = 50;
					break;
				case KeyCodes.D3:
					result = 51;
					break;
				case KeyCodes.D4:
					result = 52;
					break;
				case KeyCodes.D5:
					result = 53;
					break;
				case KeyCodes.D6:
					result = 54;
					break;
				case KeyCodes.D7:
					result = 55;
					break;
				case KeyCodes.D8:
					result = 56;
					break;
				case KeyCodes.D9:
					result = 57;
					break;
				case KeyCodes.F11:
					result = 292;
					break;
				case KeyCodes.F12:
					result = 293;
					break;
				case KeyCodes.Enter:
					result = 13;
					break;
				case KeyCodes.Tab:
					result = 9;
					break;
				case KeyCodes.LeftShift:
					result = 304;
					break;
				case KeyCodes.RightShift:
					result = 303;
					break;
				case KeyCodes.LeftControl:
					result = 306;
					break;
				case KeyCodes.RightControl:
					result = 305;
					break;
				case KeyCodes.Period:
					result = 46;
					break;
				case KeyCodes.Comma:
					result = 44;
					break;
				case KeyCodes.Home:
					result = 278;
					break;
				case KeyCodes.PageUp:
					result = 280;
					break;
				case KeyCodes.PageDown:
					result = 281;
					break;
				case KeyCodes.End:
					result = 279;
					break;
				case KeyCodes.Semicolon:
					result = 59;
					break;
				case KeyCodes.Subtract:
					result = 45;
					break;
				case KeyCodes.Add:
					result = 43;
					break;
				case KeyCodes.Backspace:
					result = 8;
					break;
				case KeyCodes.Delete:
					result = 127;
					break;
				case KeyCodes.Insert:
					result = 277;
					break;
				case KeyCodes.LeftAlt:
					result = 308;
					break;
				case KeyCodes.RightAlt:
					result = 307;
					break;
				case KeyCodes.Space:
					result = 32;
					break;
				case KeyCodes.Tilde:
					result = 96;
					break;
				case KeyCodes.OpenBracket:
					result = 91;
					break;
				case KeyCodes.CloseBracket:
					result = 93;
					break;
				case KeyCodes.Plus:
					result = 61;
					break;
				case KeyCodes.QuestionMark:
					result = 47;
					break;
				case KeyCodes.Quotes:
					result = 39;
					break;
				case KeyCodes.Backslash:
					result = 92;
					break;
			}
			return result;
		}
		#endregion
		#region Mouse
		private MouseState _Mouse = new MouseState();

		public MouseState Mouse
		{
			get { return _Mouse; }
			set { this._Mouse = value; }
		}

		#endregion
		#region State
		/// <summary>
		/// True for any state other than released, read from the SDL array kept current by SDL and
		/// by ProcessSDLEvents.
		/// </summary>
		public bool IsKeyPressed(KeyCodes keyCodes)
		{
			int sdlKey = this.Convert(keyCodes);
			// Index comes straight from Convert, e.g. KeyCodes.A gives 97, so the value must fit
			// within the SDL key-state array.
			return (_KeyState[sdlKey] != Sdl.SDL_RELEASED);
		}

		private List<IInputHandler> _Handlers = new List<IInputHandler>();
		//Sdl keyboard polling device
		private byte[] _KeyState;

		/// <summary>
		/// Call once per frame before events are processed so per-frame mouse data starts fresh.
		/// </summary>
		public void FrameStart()
		{
			this.Mouse.FrameStart();
		}

		#endregion

		/// <summary>
		/// Writes key events into the same array SDL returned, so IsKeyPressed sees changes even
		/// between SDL's own updates.
		/// </summary>
		public void ProcessSDLEvents(Sdl.SDL_Event e)
		{
			//if SDL_KEYDOWN or SDL_KEYUP, tell the keystate what's happening.
			switch (e.type)
			{
				case Sdl.SDL_KEYDOWN:
					// Indexes the key array by the raw symbol; the symbol must lie within the
					// array SDL returned.
					_KeyState[e.key.keysym.sym] = Sdl.SDL_PRESSED;
					break;
				case Sdl.SDL_KEYUP:
					_KeyState[e.key.keysym.sym] = Sdl.SDL_RELEASED;
					break;
				case Sdl.SDL_MOUSEBUTTONDOWN:

					// Down and up share one path; pressed-ness is taken from the event state, not
					// from the event type.
					Mouse.UpdateButton((MouseButton)e.button.button, e.button.state != Sdl.SDL_RELEASED);
					break;
				case Sdl.SDL_MOUSEBUTTONUP:
					Mouse.UpdateButton((MouseButton)e.button.button, e.button.state != Sdl.SDL_RELEASED);
					break;
				case Sdl.SDL_MOUSEMOTION:
					// Passes relative motion, not absolute position, so the mouse state
					// accumulates deltas.
					Mouse.UpdateLocation(e.motion.xrel, e.motion.yrel);
					break;
			}
		}

	}

}
