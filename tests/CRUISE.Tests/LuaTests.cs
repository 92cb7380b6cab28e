/*
 * Tests the Lua ScriptContext, with standard output and error redirected into StringWriters.
 * Chunks are loaded, their functions are called by name through Execute, and the captured text is
 * checked. The finally block restores the real console streams, so later tests write normally even
 * if an assertion fails.
 */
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
            TextWriter console = Console.Out, errors = Console.Error;
            StringWriter output = new StringWriter(), messages = new StringWriter();
            Console.SetOut(output);
            Console.SetError(messages);
            try
            {
                ScriptContext lua = new Context();
                lua.Load("greeting = 'hi'\nfunction greet() return greeting .. ' there' end");
                lua.Load("function answer() return 6 * 7 end");
                // A chunk with a syntax error: greet and answer still run, and Execute of the name
                // it would have defined gives null.
                lua.Load("function broken( return end");
                lua.Load("return 'a chunk result'");
                Assert.Equal("hi there", lua.Execute("greet"));
                // The number result comes back as the string "42".
                Assert.Equal("42", lua.Execute("answer"));
                Assert.Null(lua.Execute("broken"));
                // Load leaves the console as it was; a chunk's result goes to it, an error to its
                // error output.
                Console.Write("after");
                Assert.Equal("a chunk result" + Environment.NewLine + "after", output.ToString());
                // The syntax error's message reached the redirected error stream.
                Assert.Contains("expected near 'return'", messages.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(errors);
            }
        }
    }
}
