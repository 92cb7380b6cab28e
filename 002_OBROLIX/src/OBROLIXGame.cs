/*
 * Base class for a game on the CRUISE engine. Play creates and initializes the engine, picks the
 * media folder, calls the subclass's Init and then CreateScene, registers the game for input and
 * enters the engine's run loop. Pressing Escape quits in any game whose HandleInput calls this
 * base version.
 */
using System;
using CRUISE.Threading;
using CRUISE.Input;
using System.IO;
using CRUISE.IO;
using CRUISE.Rendering;

namespace OBROLIX
{
    public abstract class OBROLIXGame : Job, IInputHandler
    {
        protected CRUISE.Engine _Engine;

        public abstract void Init();
        public abstract void CreateScene();

        public void Play()
        {
            _Engine = new CRUISE.Engine();
            _Engine.Init();

            // If the working directory has no Media folder, the folder two levels up is used.
            string path = "Media";
            if (!Directory.Exists(path))
            {
                path = "../../Media";
            }

            LocalFileSystem localFileSystem = new LocalFileSystem(Path.Combine(Environment.CurrentDirectory, path));

            // Init and CreateScene run after _Engine.Init, so overrides can use its window, camera
            // and managers.
            Init();
            CreateScene();

            _Engine.Input.AddHandler(this);

            Run();
        }

        public virtual void Run()
        {
            _Engine.Run();
        }

        public virtual void HandleInput(SDLInput input)
        {
            if (input.IsKeyPressed(KeyCodes.Escape))
            {
                _Engine.Quit();
            }
        }

        public override void DoWork()
        {
        }
    }
}
