using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CRUISE;
using OBROLIX.UnexperimentalShooter.Slimed;
using Tao.Sdl;
using Xunit;

// A GL context is current only on the thread that made it, so every test runs on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace CRUISE.Tests
{
    [CollectionDefinition("GL")]
    public class GLCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The game as Program.Main starts it, but with the loop left to the tests, which run frames
    /// themselves.
    /// </summary>
    public class TestGame : Game
    {
        public override void Run()
        {
        }
    }

    /// <summary>
    /// Starts the score-server stand-in and the game once through Play (in a temporary working
    /// folder holding a copy of Media, where Config.ini is written); GL tests share its engine.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly TestGame Game = new TestGame();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "cruise-tests-" + Guid.NewGuid().ToString("N"));
        public readonly int ServerPort;
        private Process _Server;

        public GameFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(Folder, "Media"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "Media")))
                File.Copy(file, Path.Combine(Folder, "Media", Path.GetFileName(file)));
            Environment.CurrentDirectory = Folder;

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "ScoreServer.exe") + "\" 0");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _Server = Process.Start(info);
            string line = _Server.StandardOutput.ReadLine();
            ServerPort = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
            _Server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);

            new System.Net.WebClient().DownloadString("http://scores.example/addscore.py?software=Slimes&user=Ann&score=1200");
            new System.Net.WebClient().DownloadString("http://scores.example/addscore.py?software=Slimes&user=Bob&score=75");
            Game.Play();
        }

        public Engine Engine
        {
            get { return Engine.Instance; }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.RenderFrame();
        }

        /// <summary>
        /// Sends a key press or release through the engine's SDL input, as the event loop does.
        /// </summary>
        public void Key(int sym, bool down)
        {
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            e.type = (byte)(down ? Sdl.SDL_KEYDOWN : Sdl.SDL_KEYUP);
            e.key.type = e.type;
            e.key.keysym.sym = sym;
            Engine.Input.ProcessSDLEvents(e);
        }

        /// <summary>
        /// Reads a private field of the game or its objects.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            Type type = owner.GetType();
            FieldInfo field = null;
            while (field == null && type != null)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                type = type.BaseType;
            }
            return (T)field.GetValue(owner);
        }

        public void Dispose()
        {
            _Server.Kill();
        }
    }
}
