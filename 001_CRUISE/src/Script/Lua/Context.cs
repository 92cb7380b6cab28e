using System;
using System.Collections.Generic;
using Tao.Lua;
using System.Runtime.InteropServices;
using System.IO;


namespace CRUISE.Script.Lua {
    /// <summary>
    /// Script context that owns one Lua state, opened with the standard libraries in the
    /// constructor.
    /// </summary>
    public class Context : ScriptContext {
        #region Members
        #region Local Storage
        private IntPtr _LuaState;
        #endregion
        #endregion

        public Context() {
            File.Exists("lua5.1.dll");
            _LuaState = Tao.Lua.Lua.lua_open();
            Tao.Lua.Lua.luaL_openlibs(_LuaState);
        }

        public int Test(IntPtr luastate) {
            Console.WriteLine("Test from C#");
            return 0;
        }

        #region ScriptContext Members
        public void Load(string src) {
            StringWriter sw = new StringWriter();
            // Console output made while the chunk loads and runs is gathered in a local writer,
            // and written out once the console is put back.
            TextWriter console = Console.Out;
            Console.SetOut(sw);
            int err = Tao.Lua.Lua.luaL_loadstring(_LuaState, src);
            if (err == 0) {
                // The chunk only runs when it loaded without error; one result is kept on the
                // stack until it is read below.
                err = Tao.Lua.Lua.lua_pcall(_LuaState, 0, 1, 0);
            }
            Console.Out.Flush();
            Console.SetOut(console);
            Console.Write(sw.ToString());
            // Reads the top of the stack, which is the chunk's result or the error message (null
            // when the chunk returns nothing), then pops it. The result is written to the console
            // and the error message to its error output.
            String output = Tao.Lua.Lua.lua_tostring(_LuaState, -1);
            Tao.Lua.Lua.lua_pop(_LuaState, 1);
            if (output != null)
                (err == 0 ? Console.Out : Console.Error).WriteLine(output);
        }

        /// <summary>
        /// Calls the global function of that name without arguments. Returns its result as
        /// lua_tostring reads it (a string for a string or number, otherwise null), or null when
        /// the call fails.
        /// </summary>
        public object Execute(string function) {
            Tao.Lua.Lua.lua_getglobal(_LuaState, function);
            int err = Tao.Lua.Lua.lua_pcall(_LuaState, 0, 1, 0);
            String output = err == 0 ? Tao.Lua.Lua.lua_tostring(_LuaState, -1) : null;
            Tao.Lua.Lua.lua_pop(_LuaState, 1);
            return output;
        }
        #endregion
    }
}
