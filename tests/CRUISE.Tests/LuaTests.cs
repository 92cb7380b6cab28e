using System;
using System.IO;
using CRUISE.Script;
using CRUISE.Script.Lua;
using Xunit;

namespace CRUISE.Tests
{
    public class LuaTests
    {
        [Fact]
        public void LoadedScriptsFunctionsRunThroughExecute()
        {
            // Load sends the console to a writer of its own; the runner's is put back.
            TextWriter console = Console.Out;
            try
            {
                ScriptContext lua = new Context();
                lua.Load("greeting = 'hi'\nfunction greet() return greeting .. ' there' end");
                lua.Load("function answer() return 6 * 7 end");
                lua.Load("function broken( return end");
                lua.Load("return 'a chunk result'");
                Assert.Equal("hi there", lua.Execute("greet"));
                Assert.Equal("42", lua.Execute("answer"));
                Assert.Null(lua.Execute("broken"));
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
