/*
 * Drives the one TestGame shared by the GL collection as a player would: key and mouse events go
 * into the engine's SDL input, and rendered frames or a direct HandleInput call let the game
 * react. Private fields and the ShowHighScores method are reached by reflection. The game, its
 * arena and the static Game.Score outlive each test, so every test first brings the game to a
 * known state through ShowTable or StartGame. The tenth-wave test leaves the table showing the
 * server's list again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CRUISE.Input;
using CRUISE.Math3D;
using CRUISE.Math3D.Graphing;
using CRUISE.Rendering.Entities;
using OBROLIX.UnexperimentalShooter.Slimed;
using Tao.Sdl;
using Xunit;
using Game = OBROLIX.UnexperimentalShooter.Slimed.Game;

namespace CRUISE.Tests
{
    /// <summary>
    /// The game's jobs as a player drives them: keys and the mouse go through the engine's SDL
    /// input, and the game reacts in HandleInput and the arena pipe's FrameEnd.
    /// </summary>
    [Collection("GL")]
    public class GameTests
    {
        private GameFixture _Fixture;
        private TestGame _Game;

        public GameTests(GameFixture fixture)
        {
            _Fixture = fixture;
            _Game = fixture.Game;
        }

        private T Field<T>(string name)
        {
            return GameFixture.Field<T>(_Game, name);
        }

        private void SetField(string name, object value)
        {
            // Looks only at fields declared on Game itself, unlike Field, which also searches base
            // classes, so a name such as _Wave must be declared there.
            typeof(Game).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_Game, value);
        }

        private ObjectRenderer Renderer
        {
            // The arena's ObjectRenderer, which holds the player, the slimes and the bullets.
            get { return Field<ObjectRenderer>("_BulletRenderer"); }
        }

        /// <summary>
        /// One frame with the key held, then one with it released.
        /// </summary>
        private void Tap(int sym)
        {
            _Fixture.Key(sym, true);
            // The game sees the key held during the first frame and released during the second, so
            // each tap types one character.
            _Fixture.Frames(1);
            _Fixture.Key(sym, false);
            _Fixture.Frames(1);
        }

        /// <summary>
        /// Brings the game to the high-score screen, as the end of the tenth wave does.
        /// </summary>
        private void ShowTable()
        {
            // Finished is true while the table shows, so the method is invoked only when the table
            // is not already up.
            if (!Field<bool>("Finished"))
                typeof(Game).GetMethod("ShowHighScores", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_Game, null);
        }

        /// <summary>
        /// Presses Return on the table for one frame, which resets the arena; the next
        /// HandleInput starts wave 1.
        /// </summary>
        private void StartGame()
        {
            ShowTable();
            _Fixture.Key(Sdl.SDLK_RETURN, true);
            _Fixture.Frames(1);
            // Return is released without another frame, so the next frame or HandleInput sees it
            // up.
            _Fixture.Key(Sdl.SDLK_RETURN, false);
        }

        private List<Slime> LiveSlimes()
        {
            // Dead objects stay in _Objects for reuse, so they are filtered out.
            return GameFixture.Field<List<GameObject>>(Renderer, "_Objects").OfType<Slime>().Where(s => !s._Dead).ToList();
        }

        [Fact]
        public void NameEntryTakesLettersShiftAndBackspaceUpToTen()
        {
            ShowTable();
            TextInput input = Field<TextInput>("UserNameInput");
            // Cleared first, since the shared game may still hold a name from an earlier test.
            input.Value = "";
            // Shift held across the first tap makes it a capital letter.
            _Fixture.Key(Sdl.SDLK_LSHIFT, true);
            Tap(Sdl.SDLK_j);
            _Fixture.Key(Sdl.SDLK_LSHIFT, false);
            Tap(Sdl.SDLK_o);
            Tap(Sdl.SDLK_x);
            // Backspace drops the x, so after the e three letters remain.
            Tap(Sdl.SDLK_BACKSPACE);
            Tap(Sdl.SDLK_e);
            Assert.Equal("Joe", input.Value);
            Assert.StartsWith("Enter Username :\n Joe", Field<Text>("UsernameEntry").Value);

            for (int i = 0; i < 5; i++)
            {
                Tap(Sdl.SDLK_a);
                Tap(Sdl.SDLK_b);
            }
            // Ten letters at most: 3 + 10 more would make 13, so input stops after the seventh
            // added letter.
            Assert.Equal("Joeabababa", input.Value);
        }

        [Fact]
        public void ReturnStartsTheFirstWaveWithSixSlimes()
        {
            // A non-zero score shows that StartGame resets it.
            Game.Score = 55;
            StartGame();
            Assert.False(Field<Text>("HighScores").Visible);
            Assert.False(Field<Text>("UsernameEntry").Visible);
            Assert.Equal(0, Game.Score);

            // Wave 1 starts on this HandleInput, not on the Return frame.
            _Game.HandleInput(_Fixture.Engine.Input);
            Assert.Equal(6, LiveSlimes().Count);
            Assert.Equal("Slimes : Wave 1 : Score : 0", _Fixture.Engine.Window.Caption);
        }

        [Fact]
        public void ArrowsAndWasdMoveThePlayerInsideTheWalls()
        {
            StartGame();
            Player player = Renderer._Player;
            player.Position = new Vector(2, 1.5f, 0);
            _Fixture.Key(Sdl.SDLK_d, true);
            _Fixture.Key(Sdl.SDLK_UP, true);
            _Game.HandleInput(_Fixture.Engine.Input);
            // D moves along +x and Up along -y, each by speed times frame time in one HandleInput.
            float step = player._Speed * _Fixture.Engine.RenderingStatus.FrameTime;
            Assert.True(step > 0);
            Assert.Equal(2 + step, player.Position.X, 5);
            Assert.Equal(1.5f - step, player.Position.Y, 5);

            // 0.01 inside the top and right walls; another step would cross them, so the player is
            // held one radius in from each wall.
            player.Position = new Vector(3.84f, 0.16f, 0);
            _Game.HandleInput(_Fixture.Engine.Input);
            // The keys are released before the asserts so a failure does not leave them held for
            // later tests.
            _Fixture.Key(Sdl.SDLK_d, false);
            _Fixture.Key(Sdl.SDLK_UP, false);
            Assert.Equal(3.85f - player._Radius, player.Position.X, 5);
            Assert.Equal(0.15f + player._Radius, player.Position.Y, 5);
        }

        [Fact]
        public void ThePlayerAimsAtTheMouseAndFiresOneBulletPerFrame()
        {
            StartGame();
            Player player = Renderer._Player;
            player.Position = new Vector(2, 1.5f, 0);
            MouseState mouse = _Fixture.Engine.Input.Mouse;
            mouse.UpdateLocation(-10000, -10000);
            mouse.UpdateLocation(600, 300);
            long score = Game.Score;
            _Fixture.Engine.Input.ProcessSDLEvents(MouseButtonEvent(true));
            _Game.HandleInput(_Fixture.Engine.Input);
            _Fixture.Engine.Input.ProcessSDLEvents(MouseButtonEvent(false));

            // One press and one HandleInput give an aim of (1,0), one point and exactly one live
            // bullet.
            Assert.Equal(1, player._Direction.X, 5);
            Assert.Equal(0, player._Direction.Y, 5);
            Assert.Equal(score + 1, Game.Score);
            Bullet bullet = GameFixture.Field<List<GameObject>>(Renderer, "_Objects").OfType<Bullet>().Single(b => !b._Dead);
            // The bullet starts ahead of the player by the player's radius plus twice the bullet's
            // radius.
            Assert.Equal(2 + player._Radius + bullet._Radius * 2, bullet.Position.X, 5);

            // Bounces off the right wall and changes colour as it ages; a dead bullet is reused.
            bullet.Position = new Vector(3.849f, 1.5f, 0);
            // A frame time of 0.1 carries the bullet past 3.85 minus its radius, so it turns back
            // and is pulled inside, and its red falls from 1 by its age, to 0.9.
            Renderer.FrameEnd(0.1f, Field<FloatQuad>("_WallBounds"));
            Assert.Equal(-1, bullet._Direction.X, 5);
            Assert.True(bullet.Position.X < 3.85f - bullet._Radius);
            Assert.Equal(1 - 0.1f, Renderer[bullet._Index]._Color.R, 5);
            Renderer.Kill(bullet);
            // Killing leaves the object for NewBullet to hand out again; the second Kill keeps it
            // from counting as live in later tests.
            Assert.Same(bullet, Renderer.NewBullet());
            Renderer.Kill(bullet);
        }

        private static Sdl.SDL_Event MouseButtonEvent(bool down)
        {
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            e.type = (byte)(down ? Sdl.SDL_MOUSEBUTTONDOWN : Sdl.SDL_MOUSEBUTTONUP);
            // The type goes on both the event and its button part, as Key does for key events.
            e.button.type = e.type;
            e.button.button = (byte)Sdl.SDL_BUTTON_LEFT;
            e.button.state = (byte)(down ? Sdl.SDL_PRESSED : Sdl.SDL_RELEASED);
            return e;
        }

        [Fact]
        public void SlimesChaseThePlayer()
        {
            StartGame();
            Player player = Renderer._Player;
            player.Position = new Vector(2, 1.5f, 0);
            Slime slime = Renderer.NewSlime();
            slime.Position = new Vector(1, 1.5f, 0);
            FloatQuad bounds = Field<FloatQuad>("_WallBounds");
            // After StartGame the arena holds only this slime, because wave 1 waits for a
            // HandleInput that is not called here.
            Renderer.FrameEnd(0, bounds);
            Renderer.FrameEnd(1, bounds);
            // A frame time of 1 moves the slime by exactly its speed toward the player, who lies
            // straight ahead along +x.
            Assert.Equal(1 + slime._Speed, slime.Position.X, 5);
            Assert.Equal(1, Renderer.SlimeCount);
        }

        [Fact]
        public void AfterTheTenthWaveTheScoreIsSubmittedAndTheTableShown()
        {
            ShowTable();
            Field<TextInput>("UserNameInput").Value = "Zed";
            _Fixture.Frames(1);
            StartGame();
            // Wave 10 makes this HandleInput end the run, submit 4321 under the typed name and
            // show the table.
            SetField("_Wave", 10);
            Game.Score = 4321;
            _Game.HandleInput(_Fixture.Engine.Input);

            Assert.True(Field<bool>("Finished"));
            // The row pads the name into a fixed-width column before the score.
            Assert.Contains(" Zed            4321", Field<Text>("HighScores").Value);
            Assert.Equal("Slimes : Wave 10 : Score : 4321", _Fixture.Engine.Window.Caption);

            // With the server unreachable the table shows its title only and the run's end keeps
            // its score. Mono keeps the proxy it first read, so the proxy itself is swapped.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 picks a free port, and stopping the listener leaves nothing there, so
            // requests through the proxy fail.
            closed.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            try
            {
                StartGame();
                ShowTable();
                // With no reply the table holds only its title line.
                Assert.Equal("Slimes High Scores" + System.Environment.NewLine, Field<Text>("HighScores").Value);
                StartGame();
                SetField("_Wave", 10);
                Game.Score = 99;
                _Game.HandleInput(_Fixture.Engine.Input);
                Assert.True(Field<bool>("Finished"));
                // The finished run still shows its own score, 99.
                Assert.Equal("99", Field<Text>("ScoreDisplay").Value);
            }
            finally
            {
                // Other tests read the table as the server lists it.
                WebRequest.DefaultWebProxy = proxy;
                // Starting a new run and showing the table again fetches the list through the
                // restored proxy.
                StartGame();
                ShowTable();
            }
        }

        [Fact]
        public void EscapeQuits()
        {
            // Set first, so the assert shows that Escape cleared it.
            _Fixture.Engine.Running = true;
            _Fixture.Key(Sdl.SDLK_ESCAPE, true);
            _Fixture.Frames(1);
            _Fixture.Key(Sdl.SDLK_ESCAPE, false);
            Assert.False(_Fixture.Engine.Running);
        }
    }
}
