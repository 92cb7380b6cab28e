/*
 * Runs against one shared game fixture in the GL collection, so these tests share a running engine
 * and game and do not run in parallel with other tests in that collection. The first test steps
 * two frames, reads private text fields of the game by reflection and reloads the Config.ini in
 * the fixture folder. The second times a short busy wait with Status. The third loads a texture
 * twice through the engine's texture manager.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CRUISE.Configure;
using CRUISE.Rendering;
using CRUISE.Rendering.Entities;
using CRUISE.Threading;
using Xunit;

namespace CRUISE.Tests
{
    [Collection("GL")]
    public class StartTests
    {
        private GameFixture _Fixture;

        public StartTests(GameFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void PlayShowsTheHighScoresAndWritesTheSettings()
        {
            // Stepping two frames lets the game run its per-frame job before its text fields are
            // read.
            _Fixture.Frames(2);
            Text table = GameFixture.Field<Text>(_Fixture.Game, "HighScores");
            // Other tests may add scores before this one runs; these two were sent before Play.
            Assert.StartsWith("Slimes High Scores", table.Value);
            // Scores are right-aligned in a fixed-width column after the padded name.
            Assert.Contains(". Ann            1200", table.Value);
            Assert.Contains(". Bob              75", table.Value);
            Assert.StartsWith("Enter Username :\n ", GameFixture.Field<Text>(_Fixture.Game, "UsernameEntry").Value);
            Assert.Equal(800, _Fixture.Engine.Window.Width);
            // The game adds itself as a job beside the render thread, run each frame.
            Assert.Contains(_Fixture.Game, GameFixture.Field<List<Job>>(_Fixture.Engine.Manager, "_BeforeEveryFrameJobQueue"));

            Settings settings = new Settings();
            // The height, depth and windowed mode here must match the 800-wide window checked
            // above.
            settings.Load(new StreamReader(Path.Combine(_Fixture.Folder, "Config.ini")));
            Assert.Equal(600, settings.VideoMode.Height);
            Assert.Equal(32, settings.ColorDepth);
            Assert.False(settings.Fullscreen);
        }

        [Fact]
        public void FrameTimeKeepsFractionsOfAMillisecond()
        {
            Status status = new Status();
            status.FrameStart();
            Stopwatch wait = Stopwatch.StartNew();
            // Spins instead of sleeping so the wait stays well under one millisecond.
            while (wait.Elapsed.TotalMilliseconds < 0.3)
            {
            }
            status.FrameEnd(0);
            // Whole milliseconds would give 0 here, or a value without a fraction.
            Assert.True(status.FrameTime >= 0.0003f);
            // Times 1000 gives milliseconds; the fractional part, rounded to 6 places, must not be
            // zero.
            Assert.NotEqual(0, System.Math.Round(status.FrameTime * 1000 % 1, 6));
        }

        [Fact]
        public void TextureManagerLoadsTheImageWithItsSize()
        {
            Texture texture = _Fixture.Engine.TextureManager.Load("Tahoma-12.png");
            // A GL texture name of 0 would mean no texture was created.
            Assert.NotEqual(0, texture.TextureID);
            Assert.Equal(128, texture.Width);
            Assert.Equal(128, texture.Height);
            // Loading the same file again must return the cached instance, not a new texture.
            Assert.Same(texture, _Fixture.Engine.TextureManager.Load("Tahoma-12.png"));
        }
    }
}
