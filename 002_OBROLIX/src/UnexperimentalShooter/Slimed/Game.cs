/*
 * Runs an arena shooter on a 4 × 3 world: the player moves with the keys, faces the mouse and
 * fires bullets, while waves of slimes chase the player. Game builds the scene and uses
 * HandleInput as its game step. That step switches between a name-entry score screen and the
 * round, spawns waves and posts the final score to a web service. ObjectRenderer owns and pools
 * all objects. At each frame end, reached through BulletStage, it moves them, sweeps along X and
 * then Y for candidate pairs, and calls Collide on pairs whose circles touch. Score is a static
 * that the collision code also changes.
 */
using System;
using System.Collections.Generic;
using CRUISE.Math3D;
using CRUISE.Resources;
using CRUISE.Input;
using CRUISE.Rendering;
using CRUISE.Rendering.Pipeline;
using CRUISE.Rendering.Entities;
using CRUISE.Threading;
using System.IO;
using CRUISE.Math3D.Graphing;

namespace OBROLIX.UnexperimentalShooter.Slimed
{
    public class Game : OBROLIXGame
    {
        /// <summary>
        /// Static so that the Slime and Player collision code can change it directly; it is set
        /// back to 0 when a new round starts.
        /// </summary>
        public static long Score;
        /// <summary>
        /// The current wave is 0 before the first wave. Wave n spawns n × 6 slimes, and the round
        /// ends once wave 10 is cleared.
        /// </summary>
        private int _Wave = 0;

        /// <summary>
        /// Layout in world units of the 4 × 3 field: the gap around the walls, the extra room below
        /// the bottom wall, and the wall thickness.
        /// </summary>
        private float _WallMargin = .1f;
        private float _ScoreMargin = .15f;
        private float _WallThickness = .05f;

        /// <summary>
        /// Sent as the software parameter to the score service.
        /// </summary>
        private string HighScoreName = "Slimes";

        private VertexBuffer<SolidVertex> _Wall;

        private ObjectRenderer _BulletRenderer;
        private BulletStage _BulletStage;
        private CRUISE.Rendering.Pipeline.Pipe _Main;
        private Player _Player;

        /// <summary>
        /// Inner edges of the walls: X is the min X, Y the min Y, Z the max X and W the max Y. The
        /// player is clamped to these and bullets bounce off them.
        /// </summary>
        private FloatQuad _WallBounds;
        /// <summary>
        /// Name typed on the score screen. usernametime adds up frame time for the blinking cursor.
        /// </summary>
        private string Username="";
        private bool usernameentered = false;
        private float usernametime = 0;

        public override void Init()
        {
            // Orthogonal camera with a 4:3 aspect ratio, matching the 4 × 3 world that CreateScene
            // scales to the window.
            _Engine.Window.Camera.AspectRatio = 1.333333f;
            _Engine.Window.Camera.Orthogonal = true;
        }

        public override void CreateScene()
        {
            Color wallcolor = new Color(0, 0 , 1, 1);
            _Main = new Pipe();
            // One world unit spans a quarter of the window width and a third of its height. An 800
            // × 600 window gives an X scale of 200 and a Y scale of 150.
            _Main.Scale = new Vector(_Engine.Window.Width / 4, _Engine.Window.Height / 3, 1);
            //---------------------
            _Wall = new VertexBuffer<SolidVertex>(DrawMode.Quads);
            // Flat 2D drawing: no depth test and no lighting, with blending on for the
            // half-transparent slime quads.
            _Engine.Window.DepthTest = false;
            _Engine.Window.LightingEnabled = false;
            _Engine.Window.Blending = true;
            // Four strips are drawn: top, right, left and bottom. With margin 0.1, thickness 0.05
            // and score margin 0.15, the top strip spans y 0.1–0.15. The side walls span y
            // 0.15–2.75, and the bottom strip spans y 2.7–2.75, leaving the band below it for the
            // score.
            DrawSquare(_Wall, wallcolor, _WallMargin, _WallMargin, 4 - _WallMargin * 2, _WallThickness);
            DrawSquare(_Wall, wallcolor, 4 - _WallMargin - _WallThickness, _WallMargin + _WallThickness, _WallThickness, 3 - _WallMargin * 2 - _WallThickness - _ScoreMargin);
            DrawSquare(_Wall, wallcolor, _WallMargin, _WallMargin + _WallThickness, _WallThickness, 3 - _WallMargin * 2 - _WallThickness - _ScoreMargin);
            DrawSquare(_Wall, wallcolor, _WallMargin, 3 - _WallMargin - _WallThickness - _ScoreMargin, 4 - _WallMargin * 2, _WallThickness);
            _Main.Add(_Wall);
            // The area inside the walls runs from (0.15, 0.15) to (3.85, 2.7).
            _WallBounds = new FloatQuad(_WallMargin + _WallThickness, _WallMargin + _WallThickness, 4 - _WallMargin - _WallThickness, 3 - _WallMargin - _WallThickness - _ScoreMargin);
            //---------------------
            CRUISE.Rendering.Font font = _Engine.FontManager.Load("Tahoma-12.font");
            ScoreDisplay = new Text();
            ScoreDisplay.Font = font;
            // The texts go straight into the window pipe rather than into _Main, so these
            // positions are not scaled to world units. The negative Y scale flips the glyphs.
            ScoreDisplay.Location = new Vector(-7, 186, 1);
            ScoreDisplay.Scale = new Vector(3, -3, 1);
            ScoreDisplay.Value = "0";
            //---------------------
            HighScores = new Text();
            HighScores.Font = font;
            HighScores.Location = new Vector(-20, 20, 1);
            HighScores.Scale = new Vector(3, -3, 1);
            HighScores.Visible = false;
            HighScores.Value = "High Scores";
            //---------------------
            UsernameEntry = new Text();
            UsernameEntry.Font = font;
            UsernameEntry.Location = new Vector(-20, 150, 1);
            UsernameEntry.Scale = new Vector(3, -3, 1);
            UsernameEntry.Visible = true;
            // A single-line field of up to 10 characters. It only gets keys while ShowHighScores
            // has it registered as an input handler.
            UserNameInput = new TextInput();
            UserNameInput.Multiline = false;
            UserNameInput.MaxLength = 10 ;
            // A time of 0 draws the prompt with the cursor showing.
            UpdateUsernameEntry(0);
            //---------------------
            ShowHighScores();
            //---------------------
            _BulletRenderer = new ObjectRenderer();
            // The renderer creates the player and keeps it as object 0.
            _Player = _BulletRenderer._Player;
            //---------------------
            _BulletStage = new BulletStage(_BulletRenderer, _WallBounds);
            _Main.Add(_BulletStage);
            _Main.Add(_BulletRenderer);
            //---------------------
            _Engine.Manager.AddJob(this, JobRunMode.AsyncRenderThread);
            //---------------------
            _Engine.Window.Pipe.Add(_Main);
            _Engine.Window.Pipe.Add(ScoreDisplay);
            _Engine.Window.Pipe.Add(HighScores);
            _Engine.Window.Pipe.Add(UsernameEntry);

            ResetPlayerLocation();
        }

        TextInput UserNameInput;
        /// <summary>
        /// True while the score screen and name prompt are up; the round in HandleInput is paused
        /// until Return is pressed.
        /// </summary>
        bool Finished = false;
        CRUISE.Rendering.Entities.Text ScoreDisplay;
        Text HighScores;
        Text UsernameEntry;
        /// <summary>
        /// Adds frame time to the cursor clock and redraws the prompt. The underscore shows while
        /// the whole-second count is even, so a clock of 0.4 shows it, 1.3 hides it and 2.1 shows
        /// it again.
        /// </summary>
        private void UpdateUsernameEntry(float time)
        {
            usernametime += time;
            string entry = "Enter Username :\n " + Username;
            if (Math.Floor(usernametime) % 2 == 0)
            {
                entry += "_";
            }
            UsernameEntry.Value = entry;
        }
        private void ResetPlayerLocation()
        {
            // Puts the player at the centre, (2, 1.5), facing +Y, the direction that the S key
            // moves.
            _Player.Position = new Vector(4, 3, 0) / 2;
            _Player._Direction = new Vector(0, 1, 0);
        }

        /// <summary>
        /// Appends one axis-aligned quad with corners in the order (x, y), (x + w, y), (x + w, y +
        /// h), (x, y + h).
        /// </summary>
        private void DrawSquare(VertexBuffer<SolidVertex> buffer, Color color, float x, float y, float width, float height)
        {
            buffer.Add(new SolidVertex(new Vector(x, y, 0), color));
            buffer.Add(new SolidVertex(new Vector(x + width, y, 0), color));
            buffer.Add(new SolidVertex(new Vector(x + width, y + height, 0), color));
            buffer.Add(new SolidVertex(new Vector(x, y + height, 0), color));
        }

        /// <summary>
        /// Fetches the score list, formats it as a ranked table and switches to the score screen.
        /// It sets Finished, shows the table and prompt, and registers the name field for input.
        /// DownloadString blocks until the request returns or fails.
        /// </summary>
        private void ShowHighScores()
        {
            System.Net.WebClient webclient = new System.Net.WebClient();
            string scores = "";
            try
            {
                scores = webclient.DownloadString(string.Format("http://scores.example/getscores.py?software={0}", HighScoreName));
            }
            catch (System.Net.WebException)
            {
                // Without the server the table shows only its title, and the game goes on.
            }
            StringReader reader = new StringReader(scores);
            StringWriter writer = new StringWriter();
            writer.WriteLine("Slimes High Scores");
            string str = "";
            int place = 1;
            int width = 0;
            // The first line of the reply is skipped, and each later line is read as name:score.
            reader.ReadLine();
            while ((str = reader.ReadLine()) != null)
            {
                string[] parts = str.Split(':');
                // The score column width is the length of the first entry's score, and names are
                // padded to 15 characters. For "a:120" then "b:95" the width is 3, so 95 is
                // printed as " 95" under 120.
                if (width == 0)
                {
                    width = parts[1].Length;
                }
                writer.WriteLine("{0}. {1}{2}", place.ToString().PadLeft(2), parts[0].PadRight(15), parts[1].PadLeft(width));
                place++;
            }
            Finished = true;
            HighScores.Visible = true;
            HighScores.Value = writer.ToString();
            UsernameEntry.Visible = true;
            // Registering the field lets typed keys reach UserNameInput. HandleInput removes it
            // again when Return is pressed.
            _Engine.Input.AddHandler(UserNameInput);
        }
        /// <summary>
        /// The game step. It either runs the name screen or the round, and it reads FrameTime for
        /// movement and the cursor clock. The base call keeps Escape as quit.
        /// </summary>
        public override void HandleInput(SDLInput input)
        {
            base.HandleInput(input);

            if (Finished)
            {
                // The field's text is copied on every call, so the prompt shows it as it is typed.
                Username = UserNameInput.Value;
                UpdateUsernameEntry(_Engine.RenderingStatus.FrameTime);
                // Return starts a new round. It hides the overlays, stops sending keys to the name
                // field, recentres the player, kills every slime and bullet, and clears the score
                // and the wave. Wave 1 spawns once a frame end finds no live slimes.
                if (input.IsKeyPressed(KeyCodes.Return))
                {
                    Finished = false;
                    UsernameEntry.Visible = false;
                    HighScores.Visible = false;
                    _Engine.Input.RemoveHandler(UserNameInput);
                    ResetPlayerLocation();
                    _BulletRenderer.Reset();
                    Score = 0;
                    _Wave = 0;
                    return;
                }
            }
            else
            {
                // SlimeCount is worked out at frame end, so a wave only counts as cleared after a
                // frame in which no live slime was found.
                if (_BulletRenderer.SlimeCount == 0 && !Finished)
                {
                    // Clearing wave 10 ends the round. The final score is shown, posted if a name
                    // was entered, and the score screen comes back.
                    if (_Wave == 10)
                    {
                        ScoreDisplay.Value = Score.ToString();
                        _Engine.Window.Caption = string.Format("Slimes : Wave {0} : Score : {1}", _Wave, Score);
                        System.Net.WebClient webclient = new System.Net.WebClient();
                        if (Username.Length > 0)
                        {
                            try
                            {
                                // The name is escaped for the query string, and the reply is
                                // ignored.
                                webclient.DownloadString(string.Format("http://scores.example/addscore.py?software={0}&user={1}&score={2}", HighScoreName, Uri.EscapeDataString(Username), Score));
                            }
                            catch (System.Net.WebException)
                            {
                                // A score the server did not take is left off the table; the run's
                                // score stays on screen.
                            }
                        }
                        ShowHighScores();
                        Finished = true;
                    }
                    else
                    {
                        // Otherwise the next wave spawns _Wave × 6 slimes: 6 for wave 1, up to 60
                        // for wave 10.
                        _Wave++;
                        for (int i = 0; i < _Wave * 6; i++)
                            _BulletRenderer.NewSlime();
                    }
                }
                if (!Finished)
                {
                    ScoreDisplay.Value = Score.ToString();
                    _Engine.Window.Caption = string.Format("Slimes : Wave {0} : Score : {1}", _Wave, Score);
                    bool moved = false;
                    Vector dir = new Vector();

                    // Each held key adds one unit along its axis, and opposite keys cancel. W or
                    // Up lowers Y; S or Down raises it.
                    if (input.IsKeyPressed(KeyCodes.A) || input.IsKeyPressed(KeyCodes.Left))
                    {
                        dir.X -= 1;
                        moved = true;
                    }
                    if (input.IsKeyPressed(KeyCodes.D) || input.IsKeyPressed(KeyCodes.Right))
                    {
                        dir.X += 1;
                        moved = true;
                    }
                    if (input.IsKeyPressed(KeyCodes.W) || input.IsKeyPressed(KeyCodes.Up))
                    {
                        dir.Y -= 1;
                        moved = true;
                    }
                    if (input.IsKeyPressed(KeyCodes.S) || input.IsKeyPressed(KeyCodes.Down))
                    {
                        dir.Y += 1;
                        moved = true;
                    }
                    if (moved)
                    {
                        // The step is direction × speed × frame time, then clamped so the whole
                        // player circle stays inside the walls. With radius 0.05 and bounds (0.15,
                        // 0.15)–(3.85, 2.7), the centre stays within x 0.2–3.8 and y 0.2–2.65.
                        Vector newPosition = _Player.Position + dir * _Player._Speed * _Engine.RenderingStatus.FrameTime;
                        if (newPosition.X - _Player._Radius < _WallBounds.X)
                        {
                            newPosition.X = _WallBounds.X + _Player._Radius;
                        }
                        if (newPosition.Y - _Player._Radius < _WallBounds.Y)
                        {
                            newPosition.Y = _WallBounds.Y + _Player._Radius;
                        }
                        if (newPosition.X + _Player._Radius > _WallBounds.Z)
                        {
                            newPosition.X = _WallBounds.Z - _Player._Radius;
                        }
                        if (newPosition.Y + _Player._Radius > _WallBounds.W)
                        {
                            newPosition.Y = _WallBounds.W - _Player._Radius;
                        }
                        _Player.Position = newPosition;
                    }

                    Vector targetLocation;

                    // Mouse pixels divided by _Main's scale give world units, and the player turns
                    // to face that point. In an 800 × 600 window, pixel (400, 300) becomes (2, 2).
                    Point absposition = input.Mouse.AbsolutePosition;
                    targetLocation = new Vector(absposition.X, input.Mouse.AbsolutePosition.Y, 0) / _Main.Scale;
                    _Player._Direction = (targetLocation - _Player.Position).Normalize();

                    // One bullet is fired on each call while a fire input is held, and each shot
                    // adds 1 to Score.
                    if (input.IsKeyPressed(KeyCodes.Space) || input.Mouse.IsButtonDown(MouseButton.left) || input.Mouse.IsButtonDown(MouseButton.right))
                    {
                        _BulletRenderer.NewBullet();
                        Score++;
                    }


                }
            }
        }
    }

    /// <summary>
    /// A pipeline stage that hands its frame-end time and the wall bounds to
    /// ObjectRenderer.FrameEnd, so the objects move once per frame.
    /// </summary>
    public class BulletStage : Stage
    {
        private ObjectRenderer _Renderer;
        private FloatQuad _WallBounds;

        public BulletStage(ObjectRenderer renderer, FloatQuad wallbounds)
        {
            _WallBounds = wallbounds;
            _Renderer = renderer;
        }

        public override void FrameEnd(float TimeSinceFrameStart)
        {
            base.FrameEnd(TimeSinceFrameStart);
            _Renderer.FrameEnd(TimeSinceFrameStart, _WallBounds);
        }
    }

    /// <summary>
    /// Draws bullets as points from its own vertex buffer and the player and slimes as textured
    /// quads in _Slimes, and owns every GameObject. Vertices are never removed: a dead bullet or
    /// slime keeps its vertex slot until NewBullet or NewSlime takes it from the pool again. It is
    /// also the comparer that sorts collision endpoints by Value.
    /// </summary>
    public class ObjectRenderer : VertexBuffer<SolidVertex>, IComparer<ObjectRenderer.AxisObject>
    {
        /// <summary>
        /// One candidate pair from a sweep; Left opened its interval before Right did.
        /// </summary>
        private class IntersectResult
        {
            public GameObject Left;
            public GameObject Right;

            public IntersectResult(GameObject l, GameObject r)
            {
                Left = l;
                Right = r;
            }
        }

        /// <summary>
        /// SlimeCount holds the live slimes found at the last frame end. BulletCount counts every
        /// bullet created, which is also the number of point vertices.
        /// </summary>
        public int SlimeCount;
        public int BulletCount;
        public int _SlimeCount;
        /// <summary>
        /// Four vertices per object, starting at each object's _Index: the player's red quad comes
        /// first, then one block per slime.
        /// </summary>
        private VertexBuffer<TexturedVertex> _Slimes;
        public Player _Player;

        /// <summary>
        /// Every object ever created, with the player at index 0; dead objects stay in the list.
        /// </summary>
        private List<GameObject> _Objects;

        Random r = new Random();

        /// <summary>
        /// Pools of killed objects: Kill adds to them, and NewBullet and NewSlime take from them.
        /// </summary>
        public Queue<Bullet> _DeadBullets = new Queue<Bullet>();
        Queue<Slime> _DeadSlimes = new Queue<Slime>();

        float min = 1.0f / 60f;

        public ObjectRenderer()
            : base(DrawMode.Points)
        {
            _Objects = new List<GameObject>();
            _Player = new Player();
            // Index 0 refers to the four vertices added just below.
            _Player._Index = 0;

            _Slimes = new VertexBuffer<TexturedVertex>(DrawMode.Quads);
            _Slimes.Add(new TexturedVertex(0, new Point(0, 0), new Color(1, 0, 0, 1)));
            _Slimes.Add(new TexturedVertex(0, new Point(0, 1), new Color(1, 0, 0, 1)));
            _Slimes.Add(new TexturedVertex(0, new Point(1, 1), new Color(1, 0, 0, 1)));
            _Slimes.Add(new TexturedVertex(0, new Point(1, 0), new Color(1, 0, 0, 1)));

            AddObject(_Player);
            // The player is never killed, so its collision endpoints stay in the sweep list.
            AddToCollision(_Player);

            _Slimes.Textures.Add(CRUISE.Engine.Instance.TextureManager.Load("slime.png"));
        }

        /// <summary>
        /// Takes a pooled bullet, or makes one with a new point vertex. It then places the bullet
        /// just ahead of the player along its facing, writes the position into the vertex and adds
        /// it to the collision sweep.
        /// </summary>
        public Bullet NewBullet()
        {
            Bullet newbullet = null;
            if (_DeadBullets.Count > 0)
            {
                newbullet = _DeadBullets.Dequeue();
                newbullet._Dead = false;
            }
            else
            {
                newbullet = new Bullet();
                // The bullet's vertex is the one appended next, at the current vertex count.
                newbullet._Index = Count;
                base.Add(new SolidVertex(newbullet.Position, newbullet._Color));
                BulletCount++;

                AddObject(newbullet);
            }

            // The offset is the player radius plus two bullet radii, 0.05 + 0.01 = 0.06. That is
            // more than the 0.055 at which the two circles touch, so a new bullet does not hit the
            // player at once.
            newbullet.Position = _Player.Position + _Player._Direction * (_Player._Radius + newbullet._Radius * 2);
            newbullet._Direction = _Player._Direction;
            newbullet._Age = 0;
            newbullet._Dead = false;
            // SolidVertex is a struct, so the copy is changed and then written back into the
            // buffer.
            SolidVertex sv = this[newbullet._Index];
            sv._Location = newbullet.Position;
            this[newbullet._Index] = sv;
            // A reused bullet's old endpoints are dropped from the sweep list after it dies, or
            // here if no frame has ended since, so they are added again only once.
            axisx.RemoveAll(a => a.Object == newbullet);
            AddToCollision(newbullet);
            return newbullet;
        }

        List<AxisObject> axisx = new List<AxisObject>();
        /// <summary>
        /// Adds the object's low and high X endpoints, taking their values from its current
        /// position.
        /// </summary>
        private void AddToCollision(GameObject s)
        {
            axisx.Add(new AxisXObject(s, true));
            axisx.Add(new AxisXObject(s, false));
        }

        private void AddObject(GameObject s)
        {
            _Objects.Add(s);
        }

        /// <summary>
        /// Takes a pooled slime, or appends a four-vertex block for a new one. It then drops the
        /// slime at a random point in the 4 × 3 field with its radius set back to 0.1, since hits
        /// and merges change the radius. The heading is not set here: the slime keeps its current
        /// _Direction until a frame end aims it at the player.
        /// </summary>
        public Slime NewSlime()
        {
            Slime newslime = null;
            if (_DeadSlimes.Count > 0)
            {
                newslime = _DeadSlimes.Dequeue();
            }
            else
            {
                newslime = new Slime();
                newslime._Index = _Slimes.Count;
                _Slimes.Add(new TexturedVertex(0, new Point(0, 0)));
                _Slimes.Add(new TexturedVertex(0, new Point(0, 1)));
                _Slimes.Add(new TexturedVertex(0, new Point(1, 1)));
                _Slimes.Add(new TexturedVertex(0, new Point(1, 0)));

                AddObject(newslime);
            }
            newslime.Position = new Vector((float)r.NextDouble() * 4, (float)r.NextDouble() * 3, 0);
            newslime._Radius = .1f;
            newslime._Dead = false;
            UpdateCircle(newslime, _Slimes);
            AddToCollision(newslime);
            return newslime;
        }

        /// <summary>
        /// Advances one frame. It syncs the player's quad, moves live bullets and slimes, finds
        /// overlapping pairs and calls Collide on them. Live slimes are counted into SlimeCount for
        /// Game's wave check.
        /// </summary>
        public void FrameEnd(float TimeSinceFrameStart, FloatQuad wallbounds)
        {
            int objectcount = _Objects.Count;
            UpdateCircle(_Player, _Slimes);
            SlimeCount = 0;
            for (int i = 0; i < objectcount; i++)
            {
                if (_Objects[i] is Bullet)
                {
                    Bullet bullet = (Bullet)_Objects[i];
                    if (bullet._Dead)
                    {
                        // Dead bullets are parked at (-1, -1), outside the field.
                        bullet.Position = new Vector(-1, -1, 0);
                    }
                    else
                    {
                        bullet._Age += TimeSinceFrameStart;
                        Vector newPos = bullet.Position + bullet._Direction * TimeSinceFrameStart * bullet._Speed;

                        // A bullet that crosses a wall is reflected: it is moved back by twice its
                        // overshoot and that direction component flips. With bounds X 0.15 and
                        // radius 0.005, a move to x 0.15 overshoots by 0.005 and ends at 0.16, now
                        // heading toward +X.
                        if (newPos.X - bullet._Radius <= wallbounds.X)
                        {
                            float boundsDistX = wallbounds.X - (newPos.X - bullet._Radius);
                            newPos.X += boundsDistX * 2;
                            bullet._Direction.X *= -1;
                        }
                        if (newPos.X + bullet._Radius >= wallbounds.Z)
                        {
                            float boundsDistX = (newPos.X + bullet._Radius) - wallbounds.Z;
                            newPos.X -= boundsDistX * 2;
                            bullet._Direction.X *= -1;
                        }
                        if (newPos.Y - bullet._Radius <= wallbounds.Y)
                        {
                            float boundsDistY = wallbounds.Y - (newPos.Y - bullet._Radius);
                            newPos.Y += boundsDistY * 2;
                            bullet._Direction.Y *= -1;
                        }
                        if (newPos.Y + bullet._Radius >= wallbounds.W)
                        {
                            float boundsDistY = (newPos.Y + bullet._Radius) - wallbounds.W;
                            newPos.Y -= boundsDistY * 2;
                            bullet._Direction.Y *= -1;
                        }

                        bullet.Position = newPos;
                    }

                    SolidVertex sv = this[bullet._Index];
                    // Colours cycle with age. Red is 1 minus age mod 0.5, green repeats every 4
                    // units of age and blue every 1.5, so for non-negative ages each stays between
                    // 0.5 and 1.
                    sv._Color = new Color(1 - (bullet._Age % .5f), 1 - ((bullet._Age / 8) % .5f), 1 - ((bullet._Age / 3) % .5f));
                    sv._Location = bullet.Position;
                    this[bullet._Index] = sv;
                }
                else if (_Objects[i] is Slime)
                {
                    Slime slime = _Objects[i] as Slime;
                    if (!slime._Dead)
                    {
                        SlimeCount++;
                        // The slime moves along last frame's heading first and only then re-aims
                        // at the player, so each step uses the previous frame's aim.
                        slime.Position += slime._Direction * TimeSinceFrameStart * slime._Speed;
                        slime._Direction = (_Player.Position - slime.Position).Normalize();
                    }
                    // Dead slimes are updated too, which keeps their quads at the parked position.
                    UpdateCircle(slime, _Slimes);
                }
            }
            // Sweep and prune: refresh every X endpoint from current positions, drop the endpoints
            // of dead objects, sort the rest and sweep for objects whose X ranges overlap.
            for (int i = 0; i < axisx.Count; i++)
            {
                axisx[i].UpdateValue();
            }
            for(int i = 0; i < axisx.Count; i++) {
                if (axisx[i].Object._Dead)
                {
                    axisx.RemoveAt(i);
                    i--;
                }
            }
            axisx.Sort(this);
            List<IntersectResult> axisxints = Sweep(axisx);
            
            if (axisxints.Count > 0)
            {
                // Only objects that appear in some X pair get Y endpoints. The Y sweep can also
                // pair two of them that overlap in Y but not in X; the distance test below rejects
                // those.
                List<AxisObject> axisy = new List<AxisObject>();
                List<GameObject> overlap = new List<GameObject>();
                foreach (IntersectResult intersect in axisxints)
                {
                    if (!overlap.Contains(intersect.Left))
                    {
                        overlap.Add(intersect.Left);
                        axisy.Add(new AxisYObject(intersect.Left, true));
                        axisy.Add(new AxisYObject(intersect.Left, false));
                    }
                    if (!overlap.Contains(intersect.Right))
                    {
                        overlap.Add(intersect.Right);
                        axisy.Add(new AxisYObject(intersect.Right, true));
                        axisy.Add(new AxisYObject(intersect.Right, false));
                    }
                }

                axisy.Sort(this);
                List<IntersectResult> axisyints = Sweep(axisy);
                if (axisyints.Count > 0)
                {
                    foreach (IntersectResult intersect in axisyints)
                    {
                        // The final test is that the centres are no farther apart than the sum of
                        // the radii. Left reacts first, and Right reacts only if it is still
                        // alive, so if Left absorbs Right, Right gets no turn.
                        if ((intersect.Left.Position - intersect.Right.Position).Length <= intersect.Left._Radius + intersect.Right._Radius)
                        {
                            intersect.Left.Collide(intersect.Right, this);
                            if (!intersect.Right._Dead)
                            {
                                intersect.Right.Collide(intersect.Left, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the corners of a square centred on the object, with sides twice its radius, into
        /// the quad block starting at its _Index. The corners follow the texture coordinates (0,0),
        /// (0,1), (1,1), (1,0).
        /// </summary>
        private void UpdateCircle(GameObject s, VertexBuffer<TexturedVertex> _Slimes)
        {
            float posx = -s._Radius;
            float posy = -s._Radius;
            float width = s._Radius * 2;
            float height = s._Radius * 2;
            int i = s._Index;
            TexturedVertex v = _Slimes[i];
            v._Location = s.Position + new Vector(posx, posy, 0);
            _Slimes[i] = v;
            i++;
            v = _Slimes[i];
            v._Location = s.Position + new Vector(posx, posy + height, 0);
            _Slimes[i] = v;
            i++;
            v = _Slimes[i];
            v._Location = s.Position + new Vector(posx + width, posy + height, 0);
            _Slimes[i] = v;
            i++;
            v = _Slimes[i];
            v._Location = s.Position + new Vector(posx + width, posy, 0);
            _Slimes[i] = v;
            i++;
        }

        /// <summary>
        /// Walks the endpoints in sorted order, keeping a set of open intervals: each start pairs
        /// its object with every open one and then opens it, and each end closes it. Ranges A 0–2,
        /// B 1–3 and C 2.5–4 give the pairs (A, B) and (B, C).
        /// </summary>
        private List<IntersectResult> Sweep(List<AxisObject> axis)
        {
            List<IntersectResult> result = new List<IntersectResult>();
            List<GameObject> overlap = new List<GameObject>();
            foreach (AxisObject value in axis)
            {
                if (value.Object._Dead)
                {
                    continue;
                }
                if (value.Start)
                {
                    foreach (GameObject other in overlap)
                    {
                        result.Add(new IntersectResult(other, value.Object));
                    }
                    overlap.Add(value.Object);
                }
                else
                {
                    overlap.Remove(value.Object);
                }
            }
            return result;
        }

        protected override void _Render()
        {
            base._Render();
            _Slimes.Render();
        }

        /// <summary>
        /// Orders endpoints by ascending Value for List.Sort.
        /// </summary>
        public int Compare(AxisObject x, AxisObject y)
        {
            return x.Value.CompareTo(y.Value);
        }
        /// <summary>
        /// Marks the object dead once and parks it at float.MinValue on X and Y. The _Dead check
        /// stops a second kill in the same frame from queuing the object twice, which would let the
        /// pool hand it out twice. Slime quads move at once; bullet vertices are rewritten at the
        /// next frame end.
        /// </summary>
        public void Kill(GameObject obj)
        {
            if (!obj._Dead)
            {
                obj._Dead = true;
                obj.Position = new Vector(float.MinValue, float.MinValue, 0);
                if (obj is Slime)
                {
                    _DeadSlimes.Enqueue(obj as Slime);
                    UpdateCircle(obj, _Slimes);
                }
                else if (obj is Bullet)
                {
                    _DeadBullets.Enqueue(obj as Bullet);
                }
            }
        }

        /// <summary>
        /// Kills every object except the player at index 0.
        /// </summary>
        public void Reset()
        {
            for (int i = 1; i < _Objects.Count; i++)
            {
                Kill(_Objects[i]);
            }
        }

        /// <summary>
        /// One endpoint of an object's interval on one axis. Start marks the low end, the
        /// coordinate minus the radius; otherwise it is the high end, the coordinate plus the
        /// radius.
        /// </summary>
        public abstract class AxisObject
        {
            public bool Start;
            public float Value;
            public GameObject Object;

            /// <summary>
            /// Object is assigned before UpdateValue because the overrides read Object.Position.
            /// </summary>
            public AxisObject(GameObject obj, bool start)
            {
                Start = start;
                Object = obj;
                UpdateValue();
            }

            /// <summary>
            /// The subclasses first set Value to the coordinate, and this then subtracts or adds
            /// the radius. X 2 with radius 0.1 gives 1.9 for the start and 2.1 for the end.
            /// </summary>
            public virtual void UpdateValue()
            {
                float offset = Object._Radius;
                if (Start)
                {
                    offset = -Object._Radius;
                }
                Value += offset;
            }
        }

        public class AxisXObject : AxisObject
        {
            public AxisXObject(GameObject obj, bool start)
                : base(obj, start)
            {
            }

            public override void UpdateValue()
            {
                Value = Object.Position.X;
                base.UpdateValue();
            }
        }
        public class AxisYObject : AxisObject
        {
            public AxisYObject(GameObject obj, bool start)
                : base(obj, start)
            {
            }

            public override void UpdateValue()
            {
                Value = Object.Position.Y;
                base.UpdateValue();
            }
        }
    }

    /// <summary>
    /// A bullet has radius 0.005 and speed 1.05.
    /// </summary>
    public class Bullet : GameObject
    {
        public Bullet()
        {
            _Radius = .005f;
            _Speed = 1.05f;
        }
        /// <summary>
        /// Hitting anything but another bullet kills it, so bullets pass through each other. It is
        /// parked at (-1, -1) before Kill moves it to float.MinValue.
        /// </summary>
        public override void Collide(GameObject gameObject, ObjectRenderer renderer)
        {
            if (!(gameObject is Bullet))
            {
                _Age = -1;
                Position = new Vector(-1, -1, 0);
                renderer.Kill(this);
            }
        }
    }
}
