/*
 * Tests the SVG loader and renderer from the outside. SvgLoadTests parses XML snippets through
 * SVGObject.LoadTag and checks the resulting class name and attribute table. SvgDrawTests renders
 * whole documents with OpenGL into the engine window's back buffer and samples single pixels of
 * the read-back frame. Pixel indexes the buffer and size that the last Draw stored in instance
 * fields, so each drawing test calls Draw first. The drawing class shares xUnit's "GL" collection,
 * so its tests run one after another with the other GL tests rather than in parallel.
 */
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Xml;
using CRUISE.Rendering.SVG;
using CRUISE.Rendering.SVG.Containers;
using Tao.OpenGl;
using Xunit;

namespace CRUISE.Tests
{
    public class SvgLoadTests
    {
        /// <summary>
        /// Parses into a fresh XmlDocument and hands the root element to LoadTag; malformed XML
        /// throws from LoadXml before LoadTag is reached.
        /// </summary>
        private static SVGObject Load(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return SVGObject.LoadTag(document.DocumentElement);
        }

        [Fact]
        public void LoadTagMapsElementsAndLayersAttributesGroupsAndStyle()
        {
            // The style's fill overrides the fill attribute, while stroke comes from the
            // attribute; y, stroke-width, visibility and fill-rule appear nowhere in the XML, so
            // their asserted values are defaults supplied at load.
            SVGObject rect = Load("<rect x='1' width='10' height='20' style='fill:#ff0000' fill='green' stroke='blue'/>");
            Assert.Equal("Rect", rect.GetType().Name);
            Assert.Equal("#ff0000", rect.Attribs["fill"]);
            Assert.Equal("blue", rect.Attribs["stroke"]);
            Assert.Equal("1", rect.Attribs["x"]);
            Assert.Equal("0", rect.Attribs["y"]);
            Assert.Equal("10", rect.Attribs["width"]);
            Assert.Equal("1", rect.Attribs["stroke-width"]);
            Assert.Equal("visible", rect.Attribs["visibility"]);

            // An svg root loads as some BasicContainer type, and an element name with no mapping
            // yields null rather than throwing.
            Assert.IsAssignableFrom<BasicContainer>(Load("<svg xmlns='http://www.w3.org/2000/svg' width='10'><g/></svg>"));
            Assert.Equal("G", Load("<g/>").GetType().Name);
            // The namespace declaration is there only so LoadXml accepts the prefix.
            Assert.Equal("SodiPodi_NamedView", Load("<sodipodi:namedview xmlns:sodipodi='urn:s'/>").GetType().Name);
            Assert.Null(Load("<blink/>"));

            // The third argument compares to three decimal places. From these values, 1pt is 1.25
            // units, 1pc is 15, 1in is 90 and 1mm about 3.5433, so 10mm and 1cm agree; a bare
            // number or px is unchanged.
            Assert.Equal(10f, SVGObject.ToScreenUnits("10px"), 3);
            Assert.Equal(12.5f, SVGObject.ToScreenUnits("10pt"), 3);
            Assert.Equal(30f, SVGObject.ToScreenUnits("2pc"), 3);
            Assert.Equal(35.433f, SVGObject.ToScreenUnits("10mm"), 3);
            Assert.Equal(35.433f, SVGObject.ToScreenUnits("1cm"), 3);
            Assert.Equal(90f, SVGObject.ToScreenUnits("1in"), 3);
            Assert.Equal(7f, SVGObject.ToScreenUnits("7"), 3);
            Assert.Equal("nonzero", rect.Attribs["fill-rule"]);

            // A style value may hold a colon; a desc keeps its text.
            SVGObject styled = Load("<rect width='1' height='1' style='fill: url(file:a.svg#g); stroke: #0000ff'/>");
            Assert.Equal("url(file:a.svg#g)", styled.Attribs["fill"]);
            Assert.Equal("#0000ff", styled.Attribs["stroke"]);
            SVGObject desc = Load("<desc>A red square</desc>");
            // _Text is private and read by reflection, so renaming it fails only at run time:
            // GetField returns null and GetValue throws.
            Assert.Equal("A red square", desc.GetType().GetField("_Text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(desc));

            // Numbers read with a point whatever the culture's decimal separator.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as its decimal separator, so a culture-bound parse would
            // misread "2.5"; the expected 8.858 is 2.5 × 3.5433.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(8.858f, SVGObject.ToScreenUnits("2.5mm"), 3);
                Assert.Equal(1.5f, Load("<rect x='1.5' width='1' height='1'/>").Attribs.GetFloat("x"), 3);
            }
            finally
            {
                // Restoring in finally keeps the German culture from leaking into later tests on
                // this thread even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    [Collection("GL")]
    public class SvgDrawTests
    {
        private GameFixture _Fixture;
        /// <summary>
        /// Each Draw replaces the buffer and size; Pixel reads whatever the last Draw left.
        /// </summary>
        private byte[] _Pixels;
        private int _Width;
        private int _Height;

        public SvgDrawTests(GameFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>
        /// Draws the document into the window's cleared back buffer, one unit to a pixel with y
        /// down, reads the pixels back and restores the GL state.
        /// </summary>
        private void Draw(string body)
        {
            XmlDocument document = new XmlDocument();
            // The body is wrapped in a 320 by 100 root, yet some shapes lie past x 320 and are
            // sampled up to x 345, so the tests rely on the window being at least that wide.
            document.LoadXml("<svg xmlns='http://www.w3.org/2000/svg' width='320' height='100'>" + body + "</svg>");
            SVGObject root = SVGObject.LoadTag(document.DocumentElement);

            _Width = _Fixture.Engine.Window.Width;
            _Height = _Fixture.Engine.Window.Height;
            // Four bytes per pixel, matching the RGBA unsigned-byte read below.
            _Pixels = new byte[_Width * _Height * 4];
            // Saving every attribute lets the finally block undo the viewport, disables, clear
            // colour and buffer choices made here.
            Gl.glPushAttrib(Gl.GL_ALL_ATTRIB_BITS);
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            // Bottom at _Height and top at 0 make y grow downward, one unit per pixel, as in SVG
            // coordinates.
            Gl.glOrtho(0, _Width, _Height, 0, -1, 1);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, _Width, _Height);
            // Depth, texturing, blending and the rest, if left on by the engine, could change or
            // hide the flat colours being sampled.
            foreach (int cap in new int[] { Gl.GL_DEPTH_TEST, Gl.GL_TEXTURE_2D, Gl.GL_LIGHTING, Gl.GL_BLEND, Gl.GL_CULL_FACE, Gl.GL_SCISSOR_TEST, Gl.GL_ALPHA_TEST, Gl.GL_FOG })
                Gl.glDisable(cap);
            Gl.glDrawBuffer(Gl.GL_BACK);
            Gl.glReadBuffer(Gl.GL_BACK);
            // Clearing to black means every "#000000" assertion checks that nothing was drawn
            // there.
            Gl.glClearColor(0, 0, 0, 0);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
            try
            {
                root.Render(new SVGBrush());
                // Makes sure all drawing has finished before the pixels are read back.
                Gl.glFinish();
                // GL returns rows bottom-up, which Pixel has to undo.
                Gl.glReadPixels(0, 0, _Width, _Height, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, _Pixels);
            }
            finally
            {
                // Each glPopMatrix acts on the current matrix mode, so the mode is switched before
                // each pop.
                Gl.glMatrixMode(Gl.GL_MODELVIEW);
                Gl.glPopMatrix();
                Gl.glMatrixMode(Gl.GL_PROJECTION);
                Gl.glPopMatrix();
                Gl.glPopAttrib();
            }
        }

        /// <summary>
        /// The colour of the pixel whose top-left corner is at (x, y) in document units.
        /// </summary>
        private string Pixel(int x, int y)
        {
            // Flips y because row 0 is the bottom: in a 640 by 480 window, (11, 11) reads row 468,
            // so i is (468 × 640 + 11) × 4 = 1198124.
            int i = ((_Height - 1 - y) * _Width + x) * 4;
            // Only red, green and blue are formatted; alpha is ignored.
            return string.Format("#{0:x2}{1:x2}{2:x2}", _Pixels[i], _Pixels[i + 1], _Pixels[i + 2]);
        }

        [Fact]
        public void DocumentDrawsItsGroupedRectAndPathFilled()
        {
            Draw("<g><rect x='10' y='10' width='30' height='20' fill='#ff0000'/>"
                + "<path d='M 60 10 L 90 10 L 75 40 z' fill='#0000ff'/></g>"
                + "<rect x='100' y='10' width='30' height='20' fill='#0f0'/>"
                + "<path d='M 150 10 l 30\n0\t0\n20 -30 0 z' fill='#ff00ff'/>"
                + "<path d='M200 10l30 0-15 30z' fill='#ffff00'/>"
                + "<path d='M250 10h300e-1l-15 30z' fill='#00ffff'/>"
                + "<path d='M290 10l20 0 0 20-20.5.5z' fill='#ffffff'/>"
                + "<rect x='330' y='10' width='30' height='30' rx='10' fill='#ff0000'/>");
            Assert.Equal("#ff0000", Pixel(11, 11));
            Assert.Equal("#ff0000", Pixel(38, 28));
            Assert.Equal("#0000ff", Pixel(75, 20));
            Assert.Equal("#0000ff", Pixel(62, 11));
            // Points one or two units outside each shape stay black: left of and below the rect,
            // between shapes, and beside and below the triangle, which at y 30 spans only x 70 to
            // 80.
            Assert.Equal("#000000", Pixel(8, 20));
            Assert.Equal("#000000", Pixel(25, 31));
            Assert.Equal("#000000", Pixel(50, 20));
            Assert.Equal("#000000", Pixel(65, 30));
            Assert.Equal("#000000", Pixel(75, 42));
            // A three-digit colour.
            Assert.Equal("#00ff00", Pixel(115, 20));
            // Numbers split by newlines and tabs, by a minus, or by a second point, and with an
            // exponent.
            Assert.Equal("#ff00ff", Pixel(165, 20));
            Assert.Equal("#ffff00", Pixel(215, 20));
            // 300e-1 is 30, so h ends at (280, 10) and the triangle spans x 255 to 275 at y 20.
            Assert.Equal("#00ffff", Pixel(265, 20));
            // "-20.5.5" reads as -20.5 then .5, giving the point (289.5, 30.5) before z closes.
            Assert.Equal("#ffffff", Pixel(300, 20));
            // A rect that gives only rx rounds its corners by rx both ways.
            Assert.Equal("#000000", Pixel(331, 11));
            Assert.Equal("#ff0000", Pixel(345, 25));
            // Nothing is written to the working folder (or a drive's root).
            Assert.False(System.IO.File.Exists("C:\\font.txt"));
        }

        [Fact]
        public void StrokesAreStrokeWidthWideAroundOpenAndClosedPaths()
        {
            Draw("<path d='M 20 10 L 60 10 L 60 40 L 20 40 z' fill='#0000ff' stroke='#00ff00' stroke-width='4'/>"
                + "<path d='M 80 70 L 120 70 L 120 90' fill='#ff0000' stroke='#00ff00' stroke-width='6'/>"
                + "<path d='M 140 10 L 180 10 L 180 40 L 140 40 z' style='fill: #ff00ff; stroke: #0000ff; stroke-width: 4'/>");
            // Closed: a band from 2 outside to 2 inside each edge, mitred at the corners, the fill within.
            Assert.Equal("#00ff00", Pixel(40, 8));
            Assert.Equal("#00ff00", Pixel(40, 11));
            Assert.Equal("#0000ff", Pixel(40, 12));
            Assert.Equal("#000000", Pixel(40, 7));
            Assert.Equal("#00ff00", Pixel(18, 25));
            Assert.Equal("#0000ff", Pixel(22, 25));
            Assert.Equal("#000000", Pixel(17, 25));
            Assert.Equal("#00ff00", Pixel(61, 41));
            Assert.Equal("#00ff00", Pixel(18, 8));
            Assert.Equal("#0000ff", Pixel(40, 25));
            // Open: 3 to either side, butt ends, and no fill.
            Assert.Equal("#00ff00", Pixel(100, 67));
            Assert.Equal("#00ff00", Pixel(100, 72));
            Assert.Equal("#000000", Pixel(100, 73));
            Assert.Equal("#000000", Pixel(100, 66));
            Assert.Equal("#00ff00", Pixel(80, 70));
            Assert.Equal("#000000", Pixel(79, 70));
            Assert.Equal("#00ff00", Pixel(122, 67));
            // The last segment ends at y 90 with a butt end, so row 89 is stroked and row 90 is
            // not, while (110, 80) inside the open shape stays unfilled.
            Assert.Equal("#00ff00", Pixel(117, 89));
            Assert.Equal("#000000", Pixel(120, 90));
            Assert.Equal("#000000", Pixel(110, 80));
            // A style's names and values may have blanks around them.
            Assert.Equal("#0000ff", Pixel(160, 8));
            Assert.Equal("#ff00ff", Pixel(160, 25));
        }

        [Fact]
        public void CurvesArcsMovesAndLinesReachTheirEndPoints()
        {
            // Each relative segment starts where the curve or arc before it ended. A path's first m
            // is absolute, and further pairs of a move are lines. Arc radii too short for the chord
            // (by far, or by rounding) grow until they reach: both arcs here are semicircles.
            Draw("<path d='M 10 50 C 10 10 50 10 50 50 h 20 q 20 -40 40 0 v 20 a 20 20 0 0 1 -30 0 V 90 H 60' fill='none' stroke='#00ff00' stroke-width='4'/>"
                + "<path d='m 150 10 40 0 0 30 z' fill='#0000ff'/><path d='M 210 10 250 10 250 40 z' fill='#ff0000'/>"
                + "<path d='M 140 80 A 5 5 0 0 1 200 80' fill='none' stroke='#00ff00' stroke-width='4'/>"
                + "<path d='M 260 50 A 24.999 24.999 0 0 0 310 50' fill='none' stroke='#00ff00' stroke-width='4'/>");
            // The cubic's midpoint is (30, 20): 0.125 × 10 + 0.375 × 10 + 0.375 × 50 + 0.125 × 50
            // = 30 for x, and likewise 20 for y.
            Assert.Equal("#00ff00", Pixel(30, 20));
            Assert.Equal("#00ff00", Pixel(60, 50));
            Assert.Equal("#000000", Pixel(60, 46));
            // The quadratic starts at (70, 50) after h, so its control is (90, 10), its end (110,
            // 50) and its midpoint (90, 30).
            Assert.Equal("#00ff00", Pixel(90, 30));
            Assert.Equal("#00ff00", Pixel(110, 60));
            Assert.Equal("#000000", Pixel(106, 60));
            // After the arc ends at (80, 70), V 90 draws down x 80, and H 60 then runs left to a
            // butt end at x 60.
            Assert.Equal("#00ff00", Pixel(80, 82));
            Assert.Equal("#000000", Pixel(84, 82));
            Assert.Equal("#00ff00", Pixel(70, 90));
            Assert.Equal("#00ff00", Pixel(60, 90));
            Assert.Equal("#000000", Pixel(59, 90));
            // The relative triangle is (150, 10), (190, 10), (190, 40), the same shape as the
            // absolute one at 210.
            Assert.Equal("#0000ff", Pixel(186, 12));
            Assert.Equal("#000000", Pixel(154, 36));
            Assert.Equal("#ff0000", Pixel(246, 12));
            Assert.Equal("#000000", Pixel(214, 36));
            // A chord of 60 forces the radius up to 30 around (170, 80); with sweep 1 the arc runs
            // over the top, so (198, 70) is on it and (198, 90) is not.
            Assert.Equal("#00ff00", Pixel(170, 50));
            Assert.Equal("#00ff00", Pixel(198, 70));
            Assert.Equal("#000000", Pixel(198, 90));
            // Radius 25 around (285, 50) with sweep 0 bends downward, touching y 75.
            Assert.Equal("#00ff00", Pixel(285, 74));
            Assert.Equal("#000000", Pixel(285, 26));
        }
    }
}
