// Stand-in for the Tao.Lua binding: P/Invoke over Debian's Lua 5.1 (liblua5.1-0: liblua5.1.so.0),
// holding only the members CRUISE's Script.Lua.Context calls. It runs real Lua; it is not the
// published binding.
using System;
using System.Runtime.InteropServices;

namespace Tao.Lua
{
    public static class Lua
    {
        private const string Library = "liblua5.1.so.0";

        /// <summary>
        /// The pseudo-index of the table of globals.
        /// </summary>
        public const int LUA_GLOBALSINDEX = -10002;

        /// <summary>
        /// Lua 5.0's name for a new state; in 5.1 it is luaL_newstate.
        /// </summary>
        [DllImport(Library, CallingConvention = CallingConvention.Cdecl, EntryPoint = "luaL_newstate")]
        public static extern IntPtr lua_open();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_openlibs(IntPtr L);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaL_loadstring(IntPtr L, [MarshalAs(UnmanagedType.LPStr)] string s);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_getfield(IntPtr L, int idx, [MarshalAs(UnmanagedType.LPStr)] string k);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_settop(IntPtr L, int idx);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr lua_tolstring(IntPtr L, int idx, IntPtr len);

        /// <summary>
        /// The value at idx as text, or null when it is neither a string nor a number.
        /// </summary>
        public static string lua_tostring(IntPtr L, int idx)
        {
            IntPtr s = lua_tolstring(L, idx, IntPtr.Zero);
            return s == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(s);
        }

        /// <summary>
        /// Pushes the global of that name.
        /// </summary>
        public static void lua_getglobal(IntPtr L, string name)
        {
            lua_getfield(L, LUA_GLOBALSINDEX, name);
        }

        /// <summary>
        /// Pops n values.
        /// </summary>
        public static void lua_pop(IntPtr L, int n)
        {
            lua_settop(L, -n - 1);
        }
    }
}
