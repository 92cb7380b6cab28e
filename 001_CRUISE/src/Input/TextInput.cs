using System;
using System.Collections.Generic;
using System.Linq;

namespace CRUISE.Input
{
    /// <summary>
    /// Turns held keys into text by edge detection: a character is added only on the frame its key
    /// first appears pressed.
    /// </summary>
    public class TextInput : IInputHandler
    {
        #region IInputHandler Members

        Dictionary<KeyCodes, string> _chars = new Dictionary<KeyCodes, string>();

        public TextInput()
        {
            A(KeyCodes.A, "A");
            A(KeyCodes.B, "B");
            A(KeyCodes.C, "C");
            A(KeyCodes.D, "D");
            A(KeyCodes.E, "E");
            A(KeyCodes.F, "F");
            A(KeyCodes.G, "G");
            A(KeyCodes.H, "H");
            A(KeyCodes.I, "I");
            A(KeyCodes.J, "J");
            A(KeyCodes.K, "K");
            A(KeyCodes.L, "L");
            A(KeyCodes.M, "M");
            A(KeyCodes.N, "N");
            A(KeyCodes.O, "O");
            A(KeyCodes.P, "P");
            A(KeyCodes.Q, "Q");
            A(KeyCodes.R, "R");
            A(KeyCodes.S, "S");
            A(KeyCodes.T, "T");
            A(KeyCodes.U, "U");
            A(KeyCodes.V, "V");
            A(KeyCodes.W, "W");
            A(KeyCodes.X, "X");
            A(KeyCodes.Y, "Y");
            A(KeyCodes.Z, "Z");

            // Backspace is stored as a control character so it can pass through the same
            // pressed-key string as the letters.
            A(KeyCodes.Backspace, "\x08");
        }

        private void A(KeyCodes key, string s)
        {
            _chars[key] = s;
        }




        string lastvalues = "";

        public void HandleInput(SDLInput input)
        {
            bool isshift = input.IsKeyPressed(KeyCodes.LeftShift) || input.IsKeyPressed(KeyCodes.RightShift);

            string pressed = "";

            foreach (KeyValuePair<KeyCodes, string> kvp in _chars)
            {
                if (input.IsKeyPressed(kvp.Key))
                    pressed += kvp.Value;
            }

            string typed = "";

            foreach (char c in pressed)
            {
                // Keys already held last frame are skipped, so holding a key does not repeat it.
                if (!lastvalues.Contains(c))
                {
                    string s = c.ToString();
                    switch (s)
                    {
                        case "\x08":
                            if (Value.Length > 0)
                                Value = Value.Substring(0, Value.Length - 1);
                            break;
                        default:
                            // Letters are stored in uppercase and lowered unless shift is held.
                            if (!isshift)
                                s = s.ToLower();
                            typed += s;
                            break;
                    }
                }
            }

            Value += typed;

            // Truncates after appending, so a long burst keeps only the first MaxLength
            // characters.
            if (Value.Length > MaxLength)
                Value = Value.Substring(0, MaxLength);

            lastvalues = pressed;
        }

        private int _MaxLength = int.MaxValue;

        public int MaxLength
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }

        private string _Value = "";

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private bool _Multiline;

        public bool Multiline
        {
            get { return _Multiline; }
            set { _Multiline = value; }
        }



        #endregion
    }
}
