/*
 * Builds a bare ObjectRenderer per test, places slimes and bullets by hand and runs FrameEnd with
 * a frame time of 0 against fixed walls, so where the objects were placed decides the contacts.
 * The tests then read radii, dead flags and the static Game.Score, which Arena resets because
 * every test shares it.
 */
using CRUISE.Math3D;
using CRUISE.Math3D.Graphing;
using OBROLIX.UnexperimentalShooter.Slimed;
using Xunit;
using Game = OBROLIX.UnexperimentalShooter.Slimed.Game;

namespace CRUISE.Tests
{
    /// <summary>
    /// ObjectRenderer.FrameEnd's sweep and circle test, and what each pair does on contact.
    /// </summary>
    [Collection("GL")]
    public class CollisionTests
    {
        private static readonly FloatQuad Bounds = new FloatQuad(0.15f, 0.15f, 3.85f, 2.7f);

        /// <summary>
        /// Taking the fixture joins the shared GL collection, so the game and its engine are
        /// started before these tests run.
        /// </summary>
        public CollisionTests(GameFixture fixture)
        {
        }

        private static ObjectRenderer Arena()
        {
            ObjectRenderer renderer = new ObjectRenderer();
            // The player at (1,1) facing +x stays clear of slimes placed near (3,2), so only the
            // pair under test touches.
            renderer._Player.Position = new Vector(1, 1, 0);
            renderer._Player._Direction = new Vector(1, 0, 0);
            Game.Score = 0;
            return renderer;
        }

        private static Slime SlimeAt(ObjectRenderer renderer, float x, float y, float radius)
        {
            Slime slime = renderer.NewSlime();
            slime.Position = new Vector(x, y, 0);
            slime._Radius = radius;
            return slime;
        }

        [Fact]
        public void BulletsShrinkAndKillSlimes()
        {
            ObjectRenderer renderer = Arena();
            Slime slime = SlimeAt(renderer, 3, 2, 0.1f);
            Bullet bullet = renderer.NewBullet();
            // 0.09 from the slime's centre, inside its 0.1 radius: one hit shrinks it to 0.095 and
            // scores one point.
            bullet.Position = new Vector(3.09f, 2, 0);
            renderer.FrameEnd(0, Bounds);
            Assert.Equal(0.095f, slime._Radius, 5);
            Assert.True(bullet._Dead);
            Assert.Equal(1, Game.Score);

            // A slime this small dies on the next hit, and the score adds one for that hit and ten
            // for the kill, 1 + 1 + 10.
            slime._Radius = 0.014f;
            bullet = renderer.NewBullet();
            bullet.Position = new Vector(3.01f, 2, 0);
            renderer.FrameEnd(0, Bounds);
            Assert.True(slime._Dead);
            Assert.Equal(1 + 1 + 10, Game.Score);
        }

        [Fact]
        public void TouchingSlimesMergeIntoOneWithTheirSummedArea()
        {
            ObjectRenderer renderer = Arena();
            Slime first = SlimeAt(renderer, 3, 2, 0.1f);
            Slime second = SlimeAt(renderer, 3.05f, 2, 0.1f);
            renderer.FrameEnd(0, Bounds);
            // Centres 0.05 apart with radii 0.1 overlap; exactly one survives with radius
            // sqrt(0.1² + 0.1²) = sqrt(0.02), the two areas summed, and merging scores nothing.
            Assert.True(first._Dead != second._Dead);
            Slime survivor = first._Dead ? second : first;
            Assert.Equal((float)System.Math.Sqrt(0.02), survivor._Radius, 5);
            Assert.Equal(0, Game.Score);
        }

        [Fact]
        public void TouchingThePlayerCostsPoints()
        {
            ObjectRenderer renderer = Arena();
            // 0.1 from the player's centre: the contact shrinks the slime from 0.1 to 0.09 and
            // takes 10 points.
            Slime slime = SlimeAt(renderer, 1.1f, 1, 0.1f);
            renderer.FrameEnd(0, Bounds);
            Assert.Equal(0.09f, slime._Radius, 5);
            Assert.Equal(-10, Game.Score);

            // The slime is moved away so the next frame tests only the bullet placed on the
            // player, which dies and costs 2 more points.
            slime.Position = new Vector(3, 2, 0);
            Bullet bullet = renderer.NewBullet();
            bullet.Position = new Vector(1.05f, 1, 0);
            renderer.FrameEnd(0, Bounds);
            Assert.True(bullet._Dead);
            Assert.Equal(-12, Game.Score);
        }
    }
}
