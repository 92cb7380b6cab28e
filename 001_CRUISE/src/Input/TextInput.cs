/*
 * Turns the keyboard state polled on each HandleInput call into text held in Value. A key adds its
 * character only on the call where it goes from released to held; this is found by comparing this
 * call's pressed keys with the last call's, so holding a key types it once. Letters come out
 * lowercase unless a shift key is held. Backspace removes the last character, and the result is
 * cut to MaxLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRUISE.Input
{
    public class TextInput : IInputHandler
    {
        #region IInputHandler Members

        /// <summary>
        /// Only keys listed here are read, so digits, space and punctuation produce nothing.
        /// </summary>
        Dictionary<KeyCodes, string> _chars = new Dictionary<KeyCodes, string>();

        public TextInput()
        {
            AddKey(KeyCodes.A, "A");
            AddKey(KeyCodes.B, "B");
            AddKey(KeyCodes.C, "C");
            AddKey(KeyCodes.D, "D");
            AddKey(KeyCodes.E, "E");
            AddKey(KeyCodes.F, "F");
            AddKey(KeyCodes.G, "G");
            AddKey(KeyCodes.H, "H");
            AddKey(KeyCodes.I, "I");
            AddKey(KeyCodes.J, "J");
            AddKey(KeyCodes.K, "K");
            AddKey(KeyCodes.L, "L");
            AddKey(KeyCodes.M, "M");
            AddKey(KeyCodes.N, "N");
            AddKey(KeyCodes.O, "O");
            AddKey(KeyCodes.P, "P");
            AddKey(KeyCodes.Q, "Q");
            AddKey(KeyCodes.R, "R");
            AddKey(KeyCodes.S, "S");
            AddKey(KeyCodes.T, "T");
            AddKey(KeyCodes.U, "U");
            AddKey(KeyCodes.V, "V");
            AddKey(KeyCodes.W, "W");
            AddKey(KeyCodes.X, "X");
            AddKey(KeyCodes.Y, "Y");
            AddKey(KeyCodes.Z, "Z");

            AddKey(KeyCodes.Backspace, "\x08");
        }

        private void AddKey(KeyCodes key, string s)
        {
            _chars[key] = s;
        }




        /// <summary>
        /// Characters of the keys held on the previous call. A character found here is not typed
        /// again while its key stays down.
        /// </summary>
        string lastvalues = "";

        public void HandleInput(SDLInput input)
        {
            bool isshift = input.IsKeyPressed(KeyCodes.LeftShift) || input.IsKeyPressed(KeyCodes.RightShift);

            string pressed = "";

            // Letters pressed on the same call are appended in the dictionary's enumeration order,
            // not in the order the keys went down.
            foreach (KeyValuePair<KeyCodes, string> kvp in _chars)
            {
                if (input.IsKeyPressed(kvp.Key))
                    pressed += kvp.Value;
            }

            string typed = "";

            foreach (char c in pressed)
            {
                if (!lastvalues.Contains(c))
                {
                    string s = c.ToString();
                    switch (s)
                    {
                        // Backspace trims Value before this call's letters are appended. It
                        // therefore removes a character typed on an earlier call, never one from
                        // the same call.
                        case "\x08":
                            if (Value.Length > 0)
                                Value = Value.Substring(0, Value.Length - 1);
                            break;
                        default:
                            if (!isshift)
                                s = s.ToLower();
                            typed += s;
                            break;
                    }
                }
            }

            Value += typed;

            // Truncation runs after appending: with MaxLength 3 and Value "abc", typing d gives
            // "abcd" and then "abc".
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
