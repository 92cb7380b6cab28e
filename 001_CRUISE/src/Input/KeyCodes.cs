namespace CRUISE.Input
{
    /// <summary>
    /// The engine's own key names. SDLInput translates them to and from SDL key symbols, so the
    /// values here are only names and never index SDL's key-state array.
    /// </summary>
    public enum KeyCodes
    {
        /// <summary>
        /// What SDLInput reports for an SDL key it does not know.
        /// </summary>
        LButton,
        Backspace,
        Tab,
        Enter,
        Escape,
        Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M,
        N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Left,
        Right,
        Up,
        Down,
        LeftShift,
        RightShift,
        LeftControl,
        RightControl,
        LeftAlt,
        RightAlt,
        Home,
        End,
        PageUp,
        PageDown,
        Insert,
        Delete,
        Period,
        Comma,
        Semicolon,
        Subtract,
        Add,
        Plus,
        Tilde,
        OpenBracket,
        CloseBracket,
        QuestionMark,
        Quotes,
        Backslash,

        /// <summary>
        /// Another name for Enter, so both read the same key.
        /// </summary>
        Return = Enter
    }
}
