/*
 * Runs an SDL and OpenGL main loop around a single engine object. The constructor stores the
 * object as the static Instance. Init loads settings from ConfigFile, or runs configuration and
 * writes the file when it is absent, then starts SDL and creates the main window, input, resource
 * managers and GUI, in that order. Run calls RenderFrame until Running is cleared and then calls
 * Cleanup. Each frame drains SDL events, runs delegates queued by Invoke from other threads under
 * a lock, runs the job phases around rendering every target and the GUI, and pumps events. Input
 * and GUI are built in Init, so RenderFrame needs Init first unless both were set through their
 * properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CRUISE.Configure;
using CRUISE.GUI;
using CRUISE.Input;
using CRUISE.OpenGL;
using CRUISE.Physics;
using CRUISE.Resources;
using CRUISE.Rendering;
using CRUISE.Threading;
using Tao.OpenGl;
using Tao.Sdl;

namespace CRUISE
{
    public class Engine
    {
        /// <summary>
        /// Parameterless callback queued by Invoke; the next RenderFrame call runs it after SDL
        /// event processing.
        /// </summary>
        public delegate void InvokeDelegate();

        /// <summary>
        /// AddRenderTarget inserts at index 0, so the newest target is started and rendered first
        /// and the main window, added in Init, moves toward the end.
        /// </summary>
        private List<RenderTarget> _RenderTargets = new List<RenderTarget>();
        /// <summary>
        /// Shared between threads and guarded by locking this list itself, both in Invoke and in
        /// RenderFrame's snapshot.
        /// </summary>
        private List<InvokeDelegate> _DelegatesToInvoke = new List<InvokeDelegate>();


        private Thread _CreationThread;
        private GUI.Manager _GUI;
        /// <summary>
        /// Each constructed Engine overwrites this, so Instance returns the most recently
        /// constructed one.
        /// </summary>
        private static Engine _Instance;
        private OpenGL.Support _OpenGLSupport = new OpenGL.Support();
        private bool _Resizeable;

        private string _ConfigFile = "Config.ini";

        private IConfigure _Configure;
        private Settings _Settings;

        private bool _Running;
        private Status _RenderingStatus = new Status();
        private RenderWindow _Window;
        /// <summary>
        /// Set only at the end of Init; Run checks it to decide whether to call Init itself.
        /// </summary>
        private bool _Initialized = false;
        private SDLInput _Input;
        private JobManager _Manager = new JobManager();

        private TextureManager _TextureManager;
        private EntityManager _EntityManager;
        private FontManager _FontManager;
        private ShaderManager _ShaderManager;

        private Simulation _Simulation;


        public Engine()
        {
            _Instance = this;

            _CreationThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Shuts SDL down when the object is finalized; CurrentDomain_ProcessExit makes the same
        /// call at process exit.
        /// </summary>
        ~Engine()
        {
            Sdl.SDL_Quit();
        }

        public void Init()
        {
            Init(IntPtr.Zero);
        }

        /// <summary>
        /// Settings are loaded first because the window's size, depth and fullscreen flag come from
        /// them. Calling Init a second time creates another main window and adds another exit
        /// handler, but keeps the existing managers.
        /// </summary>
        public void Init(IntPtr Parent)
        {
            // Settings assigned before Init are kept; defaults are created only when none exist.
            if (_Settings == null)
                _Settings = new Settings();

            if (File.Exists(ConfigFile))
            {
                using (StreamReader sr = new StreamReader(ConfigFile))
                {
                    _Settings.Load(sr);
                }
            }
            else
            {
                // ShowConfigure writes the file, so the next start finds it and loads it instead.
                ShowConfigure();
            }

            Sdl.SDL_Init(Sdl.SDL_INIT_EVERYTHING);
            Gl.glInitNames();
            CreateMainRenderingWindow(Parent);
            // Placed after window creation, so the OpenGL entry points are loaded once the window
            // exists.
            Gl.ReloadFunctions();
            _Input = new SDLInput(this.Window.Width, this.Window.Height);

            // These managers have no setters, so after the first Init they are never replaced.
            if (TextureManager == null)
                _TextureManager = new TextureManager();

            if (EntityManager == null)
                _EntityManager = new EntityManager();

            if (FontManager == null)
                _FontManager = new FontManager();

            if (ShaderManager == null)
                _ShaderManager = new ShaderManager();

            // GUI has a setter, so a Manager assigned before Init survives it.
            if (GUI == null)
                _GUI = new Manager(this.Window.Width, this.Window.Height);

            _Initialized = true;

            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
        }

        void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Sdl.SDL_Quit();
        }

        private void CreateMainRenderingWindow(IntPtr Parent)
        {
            // Resizeable is read only here, so it must be set before Init to affect the main
            // window.
            _Window = new RenderWindow(null, Settings.VideoMode.Width, Settings.VideoMode.Height, Settings.ColorDepth, Settings.Fullscreen, Resizeable, Parent);
            AddRenderTarget(_Window);
        }

        /// <summary>
        /// Writes Settings to ConfigFile whether or not an IConfigure is set, so a first run
        /// without one saves the default settings.
        /// </summary>
        public void ShowConfigure()
        {
            if (Configure != null)
                Configure.ShowConfigure(Settings);

            using (StreamWriter sw = new StreamWriter(ConfigFile))
            {
                _Settings.Save(sw);
            }
        }

        /// <summary>
        /// Blocks until Running becomes false. The flag is checked only between frames, so the
        /// current frame always completes before Cleanup runs.
        /// </summary>
        public void Run()
        {
            if (!_Initialized)
                Init();

            _Running = true;
            while (_Running)
            {
                RenderFrame();
            }
            Cleanup();
        }

        /// <summary>
        /// Returns one camera per render target, in list order and including targets whose Active
        /// is false.
        /// </summary>
        public Camera[] ActiveCameras
        {
            get
            {
                Camera[] result = new Camera[_RenderTargets.Count];
                for (int a = 0; a < result.Length; a++)
                {
                    result[a] = _RenderTargets[a].Camera;
                }
                return result;
            }
        }

        /// <summary>
        /// Closes shaders and quits every SDL subsystem; SDL_Quit itself is called on finalization
        /// or process exit.
        /// </summary>
        public void Cleanup()
        {
            ShaderManager.Close();

            Sdl.SDL_QuitSubSystem(Sdl.SDL_INIT_EVERYTHING);
        }

        public void RenderFrame()
        {
            ProcessSDLEvents();

            // The queue is copied and cleared under the lock and run outside it, so other threads
            // are not blocked while delegates execute, and a delegate queued during the run waits
            // for the next frame.
            InvokeDelegate[] items;
            lock (_DelegatesToInvoke)
            {
                items = _DelegatesToInvoke.ToArray();
                _DelegatesToInvoke.Clear();
            }
            foreach (InvokeDelegate del in items)
            {
                del.Invoke();
            }

            // Runs after ProcessSDLEvents, so the GUI sees this frame's input.
            GUI.HandleMouse(Input);

            Manager.ProcessJobs(JobRunMode.BeforeNextFrame);

            Manager.ProcessJobs(JobRunMode.BeforeEveryFrame);

            // Every target gets FrameStart with the frame time even when inactive; only active
            // targets render.
            _RenderingStatus.FrameStart();
            foreach (RenderTarget target in _RenderTargets)
            {
                target.FrameStart(_RenderingStatus.FrameTime);
                if (target.Active)
                    target.Render();
            }

            // Drawn after all render targets.
            GUI.Render();
            _RenderingStatus.FrameEnd(0);
            foreach (RenderTarget target in _RenderTargets)
            {
                target.FrameEnd(_RenderingStatus.FrameTime);
            }

            Sdl.SDL_PumpEvents();

            // The After phases run once the targets have ended their frame and SDL events have
            // been pumped.
            Manager.ProcessJobs(JobRunMode.AfterNextFrame);

            Manager.ProcessJobs(JobRunMode.AfterEveryFrame);
        }

        /// <summary>
        /// Input.FrameStart runs before the queue is drained and RunInputHandlers after it, so
        /// handlers see every event from this poll. Window events listed below are ignored, and any
        /// other type is written to the console.
        /// </summary>
        private void ProcessSDLEvents()
        {
            Sdl.SDL_Event _CurrentEvent = new Sdl.SDL_Event();


            Input.FrameStart();
            while (Sdl.SDL_PollEvent(out _CurrentEvent) != 0)
            {

                switch (_CurrentEvent.type)
                {
                    case Sdl.SDL_JOYAXISMOTION:
                    case Sdl.SDL_JOYBALLMOTION:
                    case Sdl.SDL_JOYHATMOTION:
                    case Sdl.SDL_JOYBUTTONDOWN:
                    case Sdl.SDL_JOYBUTTONUP:
                    case Sdl.SDL_KEYDOWN:
                    case Sdl.SDL_KEYUP:
                    case Sdl.SDL_MOUSEMOTION:
                    case Sdl.SDL_MOUSEBUTTONDOWN: // Mouse button pressed
                    case Sdl.SDL_MOUSEBUTTONUP:
                        Input.ProcessSDLEvents(_CurrentEvent);
                        break;

                    // Quit only clears Running, so the rest of this frame, including rendering,
                    // still runs.
                    case Sdl.SDL_QUIT: // Someone wants us to leave
                        Quit();
                        break;

                    case Sdl.SDL_VIDEORESIZE: // Window got resized
                        break;

                    case Sdl.SDL_VIDEOEXPOSE:
                        break;

                    case Sdl.SDL_ACTIVEEVENT: // Window got focus/unfocus
                        break;

                    case Sdl.SDL_SYSWMEVENT:
                        break;

                    case Sdl.SDL_USEREVENT:
                        break;

                    default:
                        System.Console.WriteLine("Unknown SDL Event: {0}", _CurrentEvent.type);
                        break;
                }
            }

            Input.RunInputHandlers();
        }

        public void Quit()
        {
            Running = false;
        }

        public Manager GUI
        {
            get { return _GUI; }
            set { _GUI = value; }
        }

        /// <summary>
        /// For example, after the window and then target A are added, the list is [A, window] and A
        /// renders first.
        /// </summary>
        public void AddRenderTarget(RenderTarget target)
        {
            _RenderTargets.Insert(0, target);
        }

        /// <summary>
        /// No-op when the target is absent; List.Remove drops only the first matching entry.
        /// </summary>
        public void RemoveRenderTarget(RenderTarget target)
        {
            if (_RenderTargets.Contains(target))
                _RenderTargets.Remove(target);
        }

        /// <summary>
        /// The list is locked, so another thread may add to it while the loop takes its snapshot.
        /// </summary>
        public void Invoke(InvokeDelegate del)
        {
            // Queued delegates run in the order they were added.
            lock (_DelegatesToInvoke)
                _DelegatesToInvoke.Add(del);
        }

        /// <summary>
        /// Null until an Engine has been constructed.
        /// </summary>
        public static Engine Instance
        {
            get { return _Instance; }
        }

        public bool Resizeable
        {
            get { return _Resizeable; }
            set { _Resizeable = value; }
        }

        public CRUISE.Configure.IConfigure Configure
        {
            get { return _Configure; }
            set { _Configure = value; }
        }

        public CRUISE.Configure.Settings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        public CRUISE.OpenGL.Support OpenGLSupport
        {
            get { return _OpenGLSupport; }
            set { _OpenGLSupport = value; }
        }

        /// <summary>
        /// The default is a relative path, resolved against the current directory; it must be set
        /// before Init to take effect.
        /// </summary>
        public string ConfigFile
        {
            get { return _ConfigFile; }
            set { _ConfigFile = value; }
        }

        /// <summary>
        /// Setting this to false from anywhere ends Run after the current frame.
        /// </summary>
        public bool Running
        {
            get { return _Running; }
            set { _Running = value; }
        }

        public Status RenderingStatus
        {
            get { return _RenderingStatus; }
        }

        public RenderWindow Window
        {
            get { return _Window; }
        }

        public bool Initialized
        {
            get { return _Initialized; }
        }

        public SDLInput Input
        {
            get { return _Input; }
            set { _Input = value; }
        }

        public JobManager Manager
        {
            get { return _Manager; }
        }

        public TextureManager TextureManager
        {
            get { return _TextureManager; }
        }

        public EntityManager EntityManager
        {
            get { return _EntityManager; }
        }

        public FontManager FontManager
        {
            get { return _FontManager; }
        }

        public ShaderManager ShaderManager
        {
            get { return _ShaderManager; }
        }

        public Simulation Simulation
        {
            get { return _Simulation; }
            set { _Simulation = value; }
        }
    }
}
