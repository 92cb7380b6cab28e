/*
 * Tests the GUI layer in the shared GL window that GameFixture provides. The tests cover theme
 * inheritance, loading and saving layouts, drawing over the scene, mouse routing and the voxel
 * editor. The constructor writes three theme files into the fixture's Media folder and loads them.
 * Each test writes its own layout the same way through Load, and Dispose takes the widgets Load
 * added off the GUI root and removes the stage stored in _Scene from the window pipe. Pixel checks
 * call Redraw before glReadPixels so the back buffer holds the frame. Layouts name GuiProbe so
 * routing and repaints can be checked from its recorded calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CRUISE.GUI;
using CRUISE.GUI.Widgets;
using CRUISE.Input;
using CRUISE.Math3D;
using CRUISE.Rendering;
using CRUISE.Rendering.Entities;
using CRUISE.Rendering.Pipeline;
using CRUISE.Rendering.Pipeline.Stages;
using CRUISE.Rendering.Voxel;
using Tao.OpenGl;
using Tao.Sdl;
using Xunit;

namespace CRUISE.Tests
{
    /// <summary>
    /// A widget that notes its paints and the mouse calls it gets, with the coordinates handed to it.
    /// </summary>
    public class GuiProbe : Container
    {
        /// <summary>
        /// Each entry is the call's name followed by the coordinates from the last HandleMouse,
        /// e.g. "Down 5,7". AbortClick adds just "Abort".
        /// </summary>
        public List<string> Events = new List<string>();
        public int Paints;
        /// <summary>
        /// Holds " x,y" with a leading space, so it can be appended straight after the event name.
        /// </summary>
        private string _At;

        public override void Paint(Graphics graphics)
        {
            Paints++;
            base.Paint(graphics);
        }

        public override bool HandleMouse(int x, int y, MouseState buttons)
        {
            // Stored before the base dispatch, so the On* overrides reached during that dispatch
            // tag their entries with these coordinates.
            _At = " " + x + "," + y;
            return base.HandleMouse(x, y, buttons);
        }

        public override void OnMouseMove(MouseState buttons) { Events.Add("Move" + _At); }
        public override void OnMouseDown(MouseState buttons) { Events.Add("Down" + _At); }
        public override void OnMouseUp(MouseState buttons) { Events.Add("Up" + _At); }
        public override void OnMouseClick(MouseState buttons) { Events.Add("Click" + _At); }
        public override void AbortClick() { Events.Add("Abort"); }
    }

    /// <summary>
    /// Shares the "GL" collection's fixture. xUnit runs the tests of one collection one at a time,
    /// so they never draw into the window at once.
    /// </summary>
    [Collection("GL")]
    public class GuiTests : IDisposable
    {
        private GameFixture _Fixture;
        /// <summary>
        /// Widgets that Load appended to the GUI root. Dispose removes them so one test's layout
        /// does not catch pixels or mouse events in the next.
        /// </summary>
        private List<Widget> _Added = new List<Widget>();
        private Stage _Scene;

        public GuiTests(GameFixture fixture)
        {
            _Fixture = fixture;
            // xUnit builds a new instance for each test, so these themes are rewritten and
            // reloaded before every test.
            Load("gui-default.theme", "<Theme Name='GuiDefault' Default='true'><Font>Tahoma-12.font</Font>"
                + "<Backcolor>#808080</Backcolor><Forecolor>#ffffff</Forecolor><Background>slime.png</Background>"
                + "<BackgroundMode>Stretch</BackgroundMode><WindowBorder Texture='slime.png' HorizontalSegments='1,1' VerticalSegments='1,1'/></Theme>");
            // GuiGrand is loaded before its parent GuiRed, and the theme test still expects it to
            // get GuiRed's Backcolor. VerticalSegments uses a colon, and that test expects it to
            // parse to {4, 5} just like the comma list.
            Load("gui-grand.theme", "<Theme Name='GuiGrand' Parent='GuiRed'><Forecolor>#00ffff</Forecolor>"
                + "<WindowBorder Texture='slime.png' HorizontalSegments='2,3' VerticalSegments='4:5'/></Theme>");
            Load("gui-red.theme", "<Theme Name='GuiRed' Parent='GuiDefault'><Backcolor>#ff0000</Backcolor></Theme>");
        }

        public void Dispose()
        {
            // Runs after every test.
            foreach (Widget widget in _Added)
                _Fixture.Engine.GUI.Root.Remove(widget);
            _Fixture.Engine.Window.Pipe.Remove(_Scene);
        }

        /// <summary>
        /// Adds to the pipe an entity that draws nothing but leaves its base colour #3366cc current.
        /// </summary>
        private static Stage Tint(Pipe pipe)
        {
            RenderEntity entity = (RenderEntity)pipe.Add(new RenderMacro());
            entity.BaseColor = new Color(0.2f, 0.4f, 0.8f, 1);
            return entity;
        }

        private Widget Load(string file, string xml)
        {
            // The file goes into the fixture's Media folder, where GUI.Load finds it by name
            // alone.
            File.WriteAllText(Path.Combine(_Fixture.Folder, "Media", file), xml);
            List<Widget> root = _Fixture.Engine.GUI.Root;
            int count = root.Count;
            _Fixture.Engine.GUI.Load(file);
            // Theme files or layouts that add no top-level widget leave the root count unchanged,
            // so null is returned and nothing is tracked.
            if (root.Count == count)
                return null;
            // The widget at the old count is the first one this load appended.
            _Added.Add(root[count]);
            return root[count];
        }

        /// <summary>
        /// Draws the scene and the GUI again, as the last frame did but without swapping, so the
        /// window's back buffer holds what was shown.
        /// </summary>
        private void Redraw()
        {
            _Fixture.Engine.Window.Render();
            _Fixture.Engine.GUI.Render();
        }

        /// <summary>
        /// The window's pixel at (x, y) from the top left after Redraw, as 0xRRGGBB.
        /// </summary>
        private static int Pixel(int x, int y)
        {
            byte[] rgba = new byte[4];
            // GL counts rows from the bottom, so y is flipped with 599 - y, which assumes a window
            // 600 pixels high. Top row 0 reads GL row 599.
            Gl.glReadPixels(x, 599 - y, 1, 1, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, rgba);
            // Alpha is dropped. Bytes ff, 00, 00 pack to 0xff0000.
            return (rgba[0] << 16) | (rgba[1] << 8) | rgba[2];
        }

        /// <summary>
        /// Counts glPushAttrib entries that have not been popped yet.
        /// </summary>
        private static int AttribStackDepth()
        {
            int depth;
            Gl.glGetIntegerv(Gl.GL_ATTRIB_STACK_DEPTH, out depth);
            return depth;
        }

        /// <summary>
        /// Queues SDL mouse events (a motion by dx, dy, then a left button change if given) and runs a frame.
        /// </summary>
        private void Mouse(int dx, int dy, bool? down = null)
        {
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            // A motion event is queued only when there is movement, so Mouse(0, 0, true) queues a
            // button event alone.
            if (dx != 0 || dy != 0)
            {
                // SDL reads the event kind from type, and the motion member carries its own copy.
                e.type = e.motion.type = (byte)Sdl.SDL_MOUSEMOTION;
                e.motion.xrel = (short)dx;
                e.motion.yrel = (short)dy;
                Sdl.SDL_PushEvent(out e);
            }
            if (down != null)
            {
                // A fresh struct, so no motion fields carry over into the button event.
                e = new Sdl.SDL_Event();
                e.type = e.button.type = (byte)(down.Value ? Sdl.SDL_MOUSEBUTTONDOWN : Sdl.SDL_MOUSEBUTTONUP);
                e.button.button = (byte)Sdl.SDL_BUTTON_LEFT;
                e.button.state = (byte)(down.Value ? Sdl.SDL_PRESSED : Sdl.SDL_RELEASED);
                Sdl.SDL_PushEvent(out e);
            }
            // One frame processes the queued events.
            _Fixture.Frames(1);
        }

        [Fact]
        public void ThemesTakeUnsetValuesFromTheParentThenTheDefault()
        {
            // The lowercase name still finds GuiGrand, so lookups here ignore case.
            Theme grand = Theme.GetTheme("guigrand");
            Theme red = Theme.GetTheme("GuiRed");
            Theme def = Theme.GetTheme("GuiDefault");
            // Backcolor comes from GuiRed and Forecolor is GuiGrand's own. Font, Background and
            // BackgroundMode come from GuiDefault, two levels up.
            Assert.Equal(new Color(1, 0, 0, 1), grand.Backcolor);
            Assert.Equal(new Color(0, 1, 1, 1), grand.Forecolor);
            Assert.Equal(new Color(1, 1, 1, 1), red.Forecolor);
            Assert.Same(_Fixture.Engine.FontManager.Load("Tahoma-12.font"), grand.Font);
            Assert.Same(_Fixture.Engine.TextureManager.Load("slime.png"), grand.Background);
            Assert.Equal("Stretch", grand.BackgroundMode);
            Assert.Equal(new[] { 2, 3 }, grand.WindowBorder.HorizontalSegments);
            Assert.Equal(new[] { 4, 5 }, grand.WindowBorder.VerticalSegments);
            // GuiRed sets no WindowBorder, so it gets the default's very object.
            Assert.Same(def.WindowBorder, red.WindowBorder);
            // An unknown name gives the theme marked Default='true'.
            Assert.Same(def, Theme.GetTheme("NoSuchTheme"));
        }

        [Fact]
        public void LayoutsLoadWindowsWithChildrenAndThemesAndSaveThemBack()
        {
            Container window = (Container)Load("gui-layout.layout", "<Window X='5' Y='6' Width='300' Height='200' Visible='false' Theme='GuiRed'>"
                + "<Theme><Forecolor>#0000ff</Forecolor></Theme>"
                + "<GuiProbe X='7' Y='8' Width='40' Height='30'/>"
                + "<GuiProbe><Theme><Backcolor>#00ff00</Backcolor></Theme></GuiProbe></Window>");
            Assert.Equal(2, window.Children.Count);
            Widget first = window.Children[0], second = window.Children[1];
            Assert.Same(window, first.Parent);
            // RealX and RealY add the parent's position: 5 + 7 = 12 and 6 + 8 = 14.
            Assert.Equal(12, first.RealX);
            Assert.Equal(14, first.RealY);
            Assert.Equal(40, first.Width);
            // The second probe sets no size and gets a width of 100.
            Assert.Equal(100, second.Width);
            // The window's Theme attribute and Theme child both count; children inherit from it.
            Assert.Equal(new Color(1, 0, 0, 1), window.Theme.Backcolor);
            Assert.Equal(new Color(0, 0, 1, 1), window.Theme.Forecolor);
            Assert.Equal(new Color(1, 0, 0, 1), first.Theme.Backcolor);
            Assert.Equal(new Color(0, 1, 0, 1), second.Theme.Backcolor);
            Assert.Equal(new Color(0, 0, 1, 1), second.Theme.Forecolor);

            XmlElement saved = new XmlDocument().CreateElement("Window");
            // Save writes the widget's attributes onto the given element. Visible is written as
            // "False".
            window.Save(saved);
            Assert.Equal("5,6,300,200,False,GuiRed", string.Join(",", saved.GetAttribute("X"), saved.GetAttribute("Y"),
                saved.GetAttribute("Width"), saved.GetAttribute("Height"), saved.GetAttribute("Visible"), saved.GetAttribute("Theme")));
            Widget copy = _Fixture.Engine.GUI.CreateWidget("Window");
            copy.Load(saved);
            Assert.Equal(new Color(1, 0, 0, 1), copy.Theme.Backcolor);
            Assert.False(copy.Visible);
        }

        [Fact]
        public void WidgetsDrawTheirThemeOverTheSceneAndRepaintWhenInvalidated()
        {
            // Records the colour at (150, 25) before the layout exists. That spot is above the
            // window's top at y 40, so it must stay the same afterwards.
            _Fixture.Frames(1);
            Redraw();
            int wall = Pixel(150, 25);
            // The scene's coloured entity does not tint the widgets, nested or not.
            _Scene = Tint(_Fixture.Engine.Window.Pipe);
            Container window = (Container)Load("gui-draw.layout", "<Window X='100' Y='40' Width='200' Height='100' Theme='GuiRed'>"
                + "<GuiProbe X='20' Y='30' Width='50' Height='40'><Theme><Backcolor>#00ff00</Backcolor></Theme></GuiProbe></Window>");
            GuiProbe child = (GuiProbe)window.Children[0];
            _Fixture.Frames(2);
            Redraw();
            // The window covers x 100 to 299 and y 40 to 139, so (110, 50) and the corner (299,
            // 139) are red. The child covers x 120 to 169 and y 70 to 109, so (120, 70) and (169,
            // 109) are green, and (171, 111) just outside it is red.
            Assert.Equal(0xff0000, Pixel(110, 50));
            Assert.Equal(0xff0000, Pixel(299, 139));
            Assert.Equal(0x00ff00, Pixel(120, 70));
            Assert.Equal(0x00ff00, Pixel(169, 109));
            Assert.Equal(0xff0000, Pixel(171, 111));
            Assert.Equal(wall, Pixel(150, 25));
            // Two frames passed but the child painted once, since it was not invalidated.
            Assert.Equal(1, child.Paints);

            child.Invalidate();
            _Fixture.Frames(1);
            Assert.Equal(2, child.Paints);
            Redraw();
            Assert.Equal(0x00ff00, Pixel(140, 90));
            // Nested widget targets undo each Bind, so no pushed GL attributes are left between frames.
            Assert.Equal(0, AttribStackDepth());
        }

        [Fact]
        public void MouseReachesTheInnermostWidgetUnderTheCursor()
        {
            // Absolute spans are: outer at x 120 to 179 and y 70 to 109, inner at x 130 to 149 and
            // y 80 to 99, and the last probe at x 200 to 249 and y 70 to 109.
            Container window = (Container)Load("gui-mouse.layout", "<Window X='100' Y='40' Width='200' Height='100'>"
                + "<GuiProbe X='20' Y='30' Width='60' Height='40'><GuiProbe X='10' Y='10' Width='20' Height='20'/></GuiProbe>"
                + "<GuiProbe X='100' Y='30' Width='50' Height='40'/></Window>");
            GuiProbe outer = (GuiProbe)window.Children[0], inner = (GuiProbe)outer.Children[0], other = (GuiProbe)window.Children[1];

            // A move this large leaves the cursor at (0, 0) by the later assertions, so the next
            // move puts it at (135, 87). That is (5, 7) inside the inner probe, whose corner is at
            // (130, 80).
            Mouse(-10000, -10000);
            Mouse(135, 87);
            Mouse(0, 0, true);
            Mouse(0, 0, false);
            // A frame with no movement queues no event, so inner records no second Move.
            Mouse(0, 0);
            // Pressed over one widget and released over another: no click.
            Mouse(0, 0, true);
            // The cursor moves to (215, 87), which is (15, 17) inside the last probe, whose corner
            // is at (200, 70). That probe gets the Move and Up, and the press on inner ends in
            // Abort.
            Mouse(80, 0);
            Mouse(0, 0, false);

            Assert.Equal(new[] { "Move 5,7", "Down 5,7", "Up 5,7", "Click 5,7", "Down 5,7", "Abort" }, inner.Events);
            Assert.Equal(new[] { "Move 15,17", "Up 15,17" }, other.Events);
            // Events reach only the innermost widget under the cursor, so outer records none.
            Assert.Empty(outer.Events);

            // Two motions in one frame: the frame's relative motion is their sum.
            MouseState state = new MouseState();
            // Both positions stay inside (0, 0) to (100, 100), so the absolute position equals the
            // summed motion from the origin.
            state.MaxPosition = new Point(100, 100);
            state.UpdateLocation(3, 4);
            state.UpdateLocation(5, -1);
            Assert.Equal(new Point(8, 3), state.RelativePosition);
            Assert.Equal(new Point(8, 3), state.AbsolutePosition);
        }

        [Fact]
        public void VoxelEditorShowsPicksAndSavesItsMesh()
        {
            // The editor covers x 400 to 559 and y 300 to 419, so (480, 360) is its centre. With
            // no mesh the centre reads black.
            VoxelEditor editor = (VoxelEditor)Load("gui-voxel.layout", "<VoxelEditor X='400' Y='300' Width='160' Height='120'/>");
            _Fixture.Frames(1);
            Redraw();
            Assert.Equal(0, Pixel(480, 360));

            VoxelMesh mesh = new VoxelMesh(4);
            mesh[0, 0, 0] = 1;
            mesh[-1, 0, 0] = 2;
            // Puts cell (0, 0, 0) across the view's centre in x and y.
            mesh.Location = new Vector(-0.5f, -0.5f, -4);
            editor.Mesh = mesh;
            Tint(editor.Target.Pipe);
            _Fixture.Frames(1);
            Redraw();
            // Material 1 is (0, 0.29, 1); the face towards the camera is shaded by 0.65. The colour
            // the viewer's last entity left does not tint it.
            int shown = Pixel(480, 360);
            // The shaded components work out to green 0.29 × 0.65 × 255 ≈ 48 and blue 0.65 × 255 ≈
            // 166. The ranges allow 2 either way.
            Assert.InRange(shown >> 16, 0, 2);
            Assert.InRange((shown >> 8) & 0xff, 46, 50);
            Assert.InRange(shown & 0xff, 164, 168);
            // A pixel near the editor's corner is not covered by the mesh and stays black.
            Assert.Equal(0, Pixel(402, 302));

            // The ray goes through the centre of the editor's own camera view.
            Ray ray = editor.Target.Camera.GetRayFromScreen(0.5f, 0.5f);
            Vector hit = new Vector(), voxel = new Vector();
            Assert.True(ray.Intersects(mesh, ref hit, ref voxel));
            Assert.Equal(new Vector(0, 0, 0), voxel);
            // The expected hit is at z = -3, the face of cell (0, 0, 0) that faces the view,
            // compared to four decimal places.
            Assert.Equal(-3, hit.Z, 4);

            MemoryStream stream = new MemoryStream();
            mesh.Save(new BinaryWriter(stream));
            // The stream is rewound so Load reads from the start of what Save wrote.
            stream.Position = 0;
            VoxelMesh loaded = new VoxelMesh();
            loaded.Load(new BinaryReader(stream));
            // Cell (1, 0, 0) was never set and reads 0.
            Assert.Equal(new byte[] { 1, 2, 0 }, new[] { loaded[0, 0, 0], loaded[-1, 0, 0], loaded[1, 0, 0] });
            // The loaded regions mark the materials their cells hold.
            bool[] present = new bool[3];
            // Reads the private _Regions dictionary by reflection. Cells -1 and 0 may lie in
            // different regions, so each material's flags are ORed over all regions.
            foreach (object region in GameFixture.Field<System.Collections.IDictionary>(loaded, "_Regions").Values)
            {
                bool[] flags = (bool[])region.GetType().GetProperty("MaterialsPresent").GetValue(region, null);
                for (int m = 1; m < 3; m++)
                    present[m] |= flags[m];
            }
            Assert.True(present[1] && present[2]);

            // Clearing the mesh makes the centre pixel black again.
            editor.Mesh = null;
            _Fixture.Frames(1);
            Redraw();
            Assert.Equal(0, Pixel(480, 360));
        }
    }
}
