/*
 * Entry point: it creates the Slimes game and calls Play, which sets up and runs the engine.
 */
using CRUISE;

namespace OBROLIX
{
    class Program
    {
        static void Main(string[] args)
        {
            OBROLIX.UnexperimentalShooter.Slimed.Game game = new OBROLIX.UnexperimentalShooter.Slimed.Game();
            game.Play();
        }
    }
}
