/*
 * Draws SVG path data with immediate-mode OpenGL. Path commands append absolute points to a shared
 * buffer, flattening each curve into ten segments and each arc into eleven sampled points, while
 * Current and Start track the pen and the subpath start. EndPath, run by the next MoveTo and by
 * ClosePath, fills a closed outline and strokes any outline by triangulating offset outlines, then
 * starts a new buffer. MoveTo must open each path, since EndPath is what allocates that buffer.
 * Fill, stroke and stroke-width come from the attribute bucket, which Push and Pop layer per child
 * together with the GL matrix.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CRUISE.Math3D;
using Tao.OpenGl;
using CRUISE.Util.Geometry;

namespace CRUISE.Rendering.SVG
{
    /// <summary>
    /// Brush for rendering SVG.
    /// </summary>
    public class SVGBrush
    {
        /// <summary>
        /// Attempts to set the current drawing color by parsing an SVG color.
        /// </summary>
        /// <param name="color">SVG color string</param>
        /// <returns>true if it parsed successfully</returns>
        public bool GetColor(string color)
        {
            // Hex form is read as #rrggbb, using characters 1 to 6; the short form #rgb doubles
            // each digit first.
            if (color.Length == 4 && color.StartsWith("#"))
                color = new string(new char[] { '#', color[1], color[1], color[2], color[2], color[3], color[3] });
            // After any expansion, the hex pairs at positions 1, 3 and 5 give red, green and blue;
            // "#f80" becomes "#ff8800" and sets 255, 136, 0. byte.Parse throws on a pair that is
            // not hex.
            if (color.StartsWith("#"))
                rgb(byte.Parse(color.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier), byte.Parse(color.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier), byte.Parse(color.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier));
            else
                switch (color)
                {
                    // Names are matched by exact, case-sensitive string comparison, so "Red" or "
                    // red" falls through to default.
                    case "aliceblue": rgb(240, 248, 255); break;
                    case "antiquewhite": rgb(250, 235, 215); break;
                    case "aqua": rgb(0, 255, 255); break;
                    case "aquamarine": rgb(127, 255, 212); break;
                    case "azure": rgb(240, 255, 255); break;
                    case "beige": rgb(245, 245, 220); break;
                    case "bisque": rgb(255, 228, 196); break;
                    case "black": rgb(0, 0, 0); break;
                    case "blanchedalmond": rgb(255, 235, 205); break;
                    case "blue": rgb(0, 0, 255); break;
                    case "blueviolet": rgb(138, 43, 226); break;
                    case "brown": rgb(165, 42, 42); break;
                    case "burlywood": rgb(222, 184, 135); break;
                    case "cadetblue": rgb(95, 158, 160); break;
                    case "chartreuse": rgb(127, 255, 0); break;
                    case "chocolate": rgb(210, 105, 30); break;
                    case "coral": rgb(255, 127, 80); break;
                    case "cornflowerblue": rgb(100, 149, 237); break;
                    case "cornsilk": rgb(255, 248, 220); break;
                    case "crimson": rgb(220, 20, 60); break;
                    case "cyan": rgb(0, 255, 255); break;
                    case "darkblue": rgb(0, 0, 139); break;
                    case "darkcyan": rgb(0, 139, 139); break;
                    case "darkgoldenrod": rgb(184, 134, 11); break;
                    case "darkgray": rgb(169, 169, 169); break;
                    case "darkgreen": rgb(0, 100, 0); break;
                    case "darkgrey": rgb(169, 169, 169); break;
                    case "darkkhaki": rgb(189, 183, 107); break;
                    case "darkmagenta": rgb(139, 0, 139); break;
                    case "darkolivegreen": rgb(85, 107, 47); break;
                    case "darkorange": rgb(255, 140, 0); break;
                    case "darkorchid": rgb(153, 50, 204); break;
                    case "darkred": rgb(139, 0, 0); break;
                    case "darksalmon": rgb(233, 150, 122); break;
                    case "darkseagreen": rgb(143, 188, 143); break;
                    case "darkslateblue": rgb(72, 61, 139); break;
                    case "darkslategray": rgb(47, 79, 79); break;
                    case "darkslategrey": rgb(47, 79, 79); break;
                    case "darkturquoise": rgb(0, 206, 209); break;
                    case "darkviolet": rgb(148, 0, 211); break;
                    case "deeppink": rgb(255, 20, 147); break;
                    case "deepskyblue": rgb(0, 191, 255); break;
                    case "dimgray": rgb(105, 105, 105); break;
                    case "dimgrey": rgb(105, 105, 105); break;
                    case "dodgerblue": rgb(30, 144, 255); break;
                    case "firebrick": rgb(178, 34, 34); break;
                    case "floralwhite": rgb(255, 250, 240); break;
                    case "forestgreen": rgb(34, 139, 34); break;
                    case "fuchsia": rgb(255, 0, 255); break;
                    case "gainsboro": rgb(220, 220, 220); break;
                    case "ghostwhite": rgb(248, 248, 255); break;
                    case "gold": rgb(255, 215, 0); break;
                    case "goldenrod": rgb(218, 165, 32); break;
                    case "gray": rgb(128, 128, 128); break;
                    case "grey": rgb(128, 128, 128); break;
                    case "green": rgb(0, 128, 0); break;
                    case "greenyellow": rgb(173, 255, 47); break;
                    case "honeydew": rgb(240, 255, 240); break;
                    case "hotpink": rgb(255, 105, 180); break;
                    case "indianred": rgb(205, 92, 92); break;
                    case "indigo": rgb(75, 0, 130); break;
                    case "ivory": rgb(255, 255, 240); break;
                    case "khaki": rgb(240, 230, 140); break;
                    case "lavender": rgb(230, 230, 250); break;
                    case "lavenderblush": rgb(255, 240, 245); break;
                    case "lawngreen": rgb(124, 252, 0); break;
                    case "lemonchiffon": rgb(255, 250, 205); break;
                    case "lightblue": rgb(173, 216, 230); break;
                    case "lightcoral": rgb(240, 128, 128); break;
                    case "lightcyan": rgb(224, 255, 255); break;
                    case "lightgoldenrodyellow": rgb(250, 250, 210); break;
                    case "lightgray": rgb(211, 211, 211); break;
                    case "lightgreen": rgb(144, 238, 144); break;
                    case "lightgrey": rgb(211, 211, 211); break;
                    case "lightpink": rgb(255, 182, 193); break;
                    case "lightsalmon": rgb(255, 160, 122); break;
                    case "lightseagreen": rgb(32, 178, 170); break;
                    case "lightskyblue": rgb(135, 206, 250); break;
                    case "lightslategray": rgb(119, 136, 153); break;
                    case "lightslategrey": rgb(119, 136, 153); break;
                    case "lightsteelblue": rgb(176, 196, 222); break;
                    case "lightyellow": rgb(255, 255, 224); break;
                    case "lime": rgb(0, 255, 0); break;
                    case "limegreen": rgb(50, 205, 50); break;
                    case "linen": rgb(250, 240, 230); break;
                    case "magenta": rgb(255, 0, 255); break;
                    case "maroon": rgb(128, 0, 0); break;
                    case "mediumaquamarine": rgb(102, 205, 170); break;
                    case "mediumblue": rgb(0, 0, 205); break;
                    case "mediumorchid": rgb(186, 85, 211); break;
                    case "mediumpurple": rgb(147, 112, 219); break;
                    case "mediumseagreen": rgb(60, 179, 113); break;
                    case "mediumslateblue": rgb(123, 104, 238); break;
                    case "mediumspringgreen": rgb(0, 250, 154); break;
                    case "mediumturquoise": rgb(72, 209, 204); break;
                    case "mediumvioletred": rgb(199, 21, 133); break;
                    case "midnightblue": rgb(25, 25, 112); break;
                    case "mintcream": rgb(245, 255, 250); break;
                    case "mistyrose": rgb(255, 228, 225); break;
                    case "moccasin": rgb(255, 228, 181); break;
                    case "navajowhite": rgb(255, 222, 173); break;
                    case "navy": rgb(0, 0, 128); break;
                    case "oldlace": rgb(253, 245, 230); break;
                    case "olive": rgb(128, 128, 0); break;
                    case "olivedrab": rgb(107, 142, 35); break;
                    case "orange": rgb(255, 165, 0); break;
                    case "orangered": rgb(255, 69, 0); break;
                    case "orchid": rgb(218, 112, 214); break;
                    case "palegoldenrod": rgb(238, 232, 170); break;
                    case "palegreen": rgb(152, 251, 152); break;
                    case "paleturquoise": rgb(175, 238, 238); break;
                    case "palevioletred": rgb(219, 112, 147); break;
                    case "papayawhip": rgb(255, 239, 213); break;
                    case "peachpuff": rgb(255, 218, 185); break;
                    case "peru": rgb(205, 133, 63); break;
                    case "pink": rgb(255, 192, 203); break;
                    case "plum": rgb(221, 160, 221); break;
                    case "powderblue": rgb(176, 224, 230); break;
                    case "purple": rgb(128, 0, 128); break;
                    case "red": rgb(255, 0, 0); break;
                    case "rosybrown": rgb(188, 143, 143); break;
                    case "royalblue": rgb(65, 105, 225); break;
                    case "saddlebrown": rgb(139, 69, 19); break;
                    case "salmon": rgb(250, 128, 114); break;
                    case "sandybrown": rgb(244, 164, 96); break;
                    case "seagreen": rgb(46, 139, 87); break;
                    case "seashell": rgb(255, 245, 238); break;
                    case "sienna": rgb(160, 82, 45); break;
                    case "silver": rgb(192, 192, 192); break;
                    case "skyblue": rgb(135, 206, 235); break;
                    case "slateblue": rgb(106, 90, 205); break;
                    case "slategray": rgb(112, 128, 144); break;
                    case "slategrey": rgb(112, 128, 144); break;
                    case "snow": rgb(255, 250, 250); break;
                    case "springgreen": rgb(0, 255, 127); break;
                    case "steelblue": rgb(70, 130, 180); break;
                    case "tan": rgb(210, 180, 140); break;
                    case "teal": rgb(0, 128, 128); break;
                    case "thistle": rgb(216, 191, 216); break;
                    case "tomato": rgb(255, 99, 71); break;
                    case "turquoise": rgb(64, 224, 208); break;
                    case "violet": rgb(238, 130, 238); break;
                    case "wheat": rgb(245, 222, 179); break;
                    case "white": rgb(255, 255, 255); break;
                    case "whitesmoke": rgb(245, 245, 245); break;
                    case "yellow": rgb(255, 255, 0); break;
                    case "yellowgreen": rgb(154, 205, 50); break;
                    // Every other string, "none" and the empty string included, returns false and
                    // leaves the GL color as it was; EndPath relies on this to skip a fill or
                    // stroke.
                    default: return false;
                }
            return true;
        }
        private void rgb(byte r, byte g, byte b)
        {
            // Each channel is scaled from 0..255 to 0..1, so 128 becomes about 0.502; the color
            // applies to vertices sent after this call.
            Gl.glColor3f((float)r / 255, (float)g / 255, (float)b / 255);
        }
        /// <summary>
        /// True only while ClosePath runs; it tells EndPath to fill the outline and to stroke it as
        /// a ring rather than as an open strip.
        /// </summary>
        bool _Closed;
        /// <summary>
        /// Points of the current subpath in absolute coordinates, starting with the MoveTo point;
        /// null until EndPath first runs.
        /// </summary>
        List<Point> _FillBuffer;

        public void MoveTo(Point p, bool relative)
        {
            MoveTo(p.X, p.Y, relative);
        }

        public void MoveTo(float x, float y, bool relative)
        {
            // The previous subpath is drawn now, so it takes the fill and stroke the bucket holds
            // at the time of this MoveTo.
            EndPath();
            // Stroke width is re-read at each MoveTo and halved: "10" gives 5 and "2mm" about
            // 3.54, at the default scale of 1.
            _HalfStroke = SVGObject.ToScreenUnits(_Attribs["stroke-width"]) / 2f;
            
            // A relative move is taken from the last pen position, which after ClosePath is the
            // previous subpath's start.
            Start = Relative(relative, x, y);
            Current = Start;
            // LineTo tests for a count of one to spot the first segment after this point.
            _FillBuffer.Add(Start);
        }

        public void EndPath()
        {
            // An empty or null buffer draws nothing, but the list is still replaced below.
            if (_FillBuffer != null && _FillBuffer.Count > 0)
            {
                // Only a closed path is filled, and fill is drawn before stroke so the stroke lies
                // over it.
                if (GetColor(_Attribs["fill"]))
                {
                    if (_Closed)
                    {
                        // The outline goes in as a single ring, and the result is sent as
                        // GL_TRIANGLES, where every three vertices make one triangle.
                        Triangulator tr = new Triangulator();
                        List<List<Point>> edges = new List<List<Point>>();
                        edges.Add(_FillBuffer);
                        SaveEdges(edges);
                        List<Point> result = tr.Triangulate(edges);
                        Gl.glBegin(Gl.GL_TRIANGLES);
                        for (int i = 0; i < result.Count; i++)
                            Gl.glVertex2f(result[i].X, result[i].Y);
                        Gl.glEnd();
                    }
                }
                // Stroke is tested separately, so a path may be filled, stroked, both or neither;
                // GetColor here replaces the fill color.
                if (GetColor(_Attribs["stroke"]))
                {
                    // Index 0 holds the inside outline and index 1 the outside one, each in path
                    // order.
                    List<List<Point>> edges = GenerateStrokeBuffers(_FillBuffer);
                    if (_Closed)
                    {
                        // For a ring, reversing the inside outline makes the two rings run in
                        // opposite directions before both go to the triangulator.
                        edges[0].Reverse();
                    }
                    else
                    {
                        //Close the stroke shape
                        List<Point> outline = new List<Point>();
                        // An open stroke becomes one loop: the inside outline from last point back
                        // to first, then the outside from first to last. For path A, B, C that is
                        // Ci, Bi, Ai, Ao, Bo, Co, closing from Co to Ci.
                        edges[0].Reverse();
                        outline.AddRange(edges[0]);
                        outline.AddRange(edges[1]);
                        edges.Clear();
                        edges.Add(outline);
                    }
                    SaveEdges(edges);
                    Triangulator tr = new Triangulator();
                    List<Point> result = tr.Triangulate(edges);
                    Gl.glBegin(Gl.GL_TRIANGLES);
                    for (int i = 0; i < result.Count; i++)
                        Gl.glVertex2f(result[i].X, result[i].Y);
                    Gl.glEnd();
                }
                _FillBuffer.Clear();
            }
            // Every call ends with a fresh empty list, which is also how the buffer is first
            // created.
            _FillBuffer = new List<Point>();
        }

        /// <summary>
        /// Offsets the path by half the stroke width to either side, with mitred corners. Both
        /// outlines run in the path's order; for a closed path the first lies inside it.
        /// </summary>
        private List<List<Point>> GenerateStrokeBuffers(List<Point> path)
        {
            // Points closer than a hundredth of a unit to the one before give no direction, and a
            // closed ring needs its start only once.
            List<Point> points = new List<Point>();
            // For example (0,0), (0.005,0), (1,0) keeps only (0,0) and (1,0): the middle point is
            // 2.5e-5 squared units from the first.
            foreach (Point p in path)
                if (points.Count == 0 || p.DistanceSquared(points[points.Count - 1]) > 1e-4f)
                    points.Add(p);
            // ClosePath's LineTo(Start) repeats the first point at the end; kept, it would form a
            // zero-length closing segment with no normal.
            if (_Closed && points.Count > 2 && points[0].DistanceSquared(points[points.Count - 1]) <= 1e-4f)
                points.RemoveAt(points.Count - 1);
            // The left normal (-y, x) of each segment points inside a ring of positive area.
            float offset = _Closed && CRUISE.Math3D.Utility.PolygonArea(points) < 0 ? -_HalfStroke : _HalfStroke;
            // For an open path "inside" is just the left side of travel, as the offset sign flips
            // only for closed rings.
            List<Point> inside = new List<Point>();
            List<Point> outside = new List<Point>();
            int count = points.Count;
            for (int i = 0; i < count; i++)
            {
                // An open path's end points have one segment only; a closed ring wraps around.
                Point before = (_Closed || i > 0) ? LeftNormal(points[(i + count - 1) % count], points[i]) : LeftNormal(points[i], points[i + 1]);
                // At an open end both normals are those of the single segment, so the end is
                // offset straight across: for (0,0) to (2,0) with half stroke 5, the first point
                // gives (0,5) inside and (0,-5) outside.
                Point after = (_Closed || i < count - 1) ? LeftNormal(points[i], points[(i + 1) % count]) : before;
                // The mitre lies on the bisector of the two normals, lengthened so both offset
                // segments keep their distance; the limit 4 of stroke-miterlimit caps sharp turns.
                Point mitre = (before + after) * (offset / Math.Max(1 + before.Dot(after), 0.125f));
                // With offset 5 the mitre is 5 long on a straight run (dot 1) and about 7.07 at a
                // right-angle turn (dot 0); at 1 + dot = 0.125 it reaches 20, and sharper turns
                // shrink it again, to 0 for a full reversal.
                inside.Add(points[i] + mitre);
                outside.Add(points[i] - mitre);
            }
            // EndPath depends on this order, inside first, when it reverses and joins the
            // outlines.
            List<List<Point>> edges = new List<List<Point>>();
            edges.Add(inside);
            edges.Add(outside);
            return edges;
        }

        private static Point LeftNormal(Point from, Point to)
        {
            // The unit direction turned a quarter turn: (0,0) to (2,0) gives direction (1,0) and
            // normal (0,1).
            Point direction = (to - from).Normalize();
            return new Point(-direction.Y, direction.X);
        }

        //Saves all edges to a file in the temp folder
        private void SaveEdges(List<List<Point>> edges)
        {
            // The file is recreated on each call, so it holds only the latest rings sent to the
            // triangulator: the ring count, then per ring its point count and one "x:y" line per
            // point.
            StreamWriter sw = new StreamWriter(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "font.txt"));
            sw.WriteLine(edges.Count);
            for (int i = 0; i < edges.Count; i++)
            {
                sw.WriteLine(edges[i].Count);
                for (int j = 0; j < edges[i].Count; j++)
                {
                    Point p = edges[i][j];
                    sw.WriteLine("{0}:{1}", p.X, p.Y);
                }
            }
            sw.Close();
        }

        /// <summary>
        /// Pen position: LineTo advances it and every relative coordinate is added to it.
        /// </summary>
        internal Point Current = new Point(0, 0);
        Point Start = new Point(0, 0);

        Point Relative(bool relative, float x, float y)
        {
            // Relative coordinates are offsets from Current: at Current (3,4), relative (1,-1)
            // gives (4,3).
            if (relative)
            {
                x += Current.X;
                y += Current.Y;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// The closing LineTo is skipped when the pen already sits at Start; _Closed is cleared
        /// afterwards so the next subpath starts open.
        /// </summary>
        public void ClosePath()
        {
            _Closed = true;
            LineTo(Start, false);
            EndPath();
            _Closed = false;
        }

        /// <summary>
        /// 90 degrees, precalced for speed's sake
        /// </summary>
        Angle _Ninety = new Angle(90, true);

        public void LineTo(Point p, bool relative)
        {
            LineTo(p.X, p.Y, relative);
        }

        public void LineTo(float x, float y, bool relative)
        {
            Point newpoint = Relative(relative, x, y);
            // A zero-length step adds no point, so LineTo never puts two equal points in a row and
            // the direction below always has a length.
            if (newpoint.Equals(Current))
                // Couldn't have drawn anything, anyway
                return;
            bool first = _FillBuffer.Count == 1;
            _FillBuffer.Add(newpoint);

            // Calculate the direction for the endcap
            Angle direction = new Point(1, 0).AngleTo(newpoint - Current);

            if (first)
                GenerateEndCap(direction);
            Angle topAngle = direction - _Ninety;
            Angle bottomAngle = direction + _Ninety;

            Current = newpoint;
        }

        /// <summary>
        /// Half the stroke width used by GenerateStrokeBuffers; 5 until the first MoveTo reads
        /// stroke-width.
        /// </summary>
        float _HalfStroke = 5;

        private void GenerateEndCap(Angle direction)
        {
        }

        /// <summary>
        /// Reflected control point for the shorthand overloads; shared by cubic and quadratic
        /// curves, not reset by MoveTo or LineTo, and NaN until a curve sets it.
        /// </summary>
        Point ShorthandPoint = new Point(float.NaN, float.NaN);
        public void CubicCurve(float x1, float y1, float x2, float y2, float x, float y, bool relative)
        {
            // All points are resolved before the loop, since each LineTo moves Current and would
            // shift relative coordinates.
            Point p = Relative(relative, x1, y1);
            Point p2 = Relative(relative, x2, y2);
            Point end = Relative(relative, x, y);
            Point start = new Point(Current);

            //Reflect p2
            ShorthandPoint = end + (end - p2);
            //Build interpolated
            for (int step = 1; step <= 10; step++)
            {
                // Ten samples at t = 0.1 through 1.0; t = 0 would be the current point.
                Point newpoint = start.CubicInterpolate(p, p2, end, step / 10f);
                LineTo(newpoint, false);
            }
        }

        /// <summary>
        /// The first control point comes from ShorthandPoint, the previous curve's last control
        /// reflected about its end.
        /// </summary>
        public void CubicCurve(float x1, float y1, float x, float y, bool relative)
        {
            Point sp = new Point(ShorthandPoint);
            Point p2 = Relative(relative, x1, y1);
            Point end = Relative(relative, x, y);
            Point start = new Point(Current);
            //Reflect p2
            ShorthandPoint = end + (end - p2);
            //Build interpolated
            for (int step = 1; step <= 10; step++)
            {
                Point newpoint = start.CubicInterpolate(sp, p2, end, step / 10f);
                LineTo(newpoint, false);
            }
        }

        public void QuadraticCurve(float x1, float y1, float x, float y, bool relative)
        {
            Point sp = Relative(relative, x1, y1);
            Point ep = Relative(relative, x, y);
            Point lp = new Point(Current);

            // The control reflected about the end: end (10,0) and control (8,2) give (12,-2) for a
            // following shorthand curve.
            ShorthandPoint = ep + (ep - sp);
            // Build interpolated path
            for (int step = 1; step <= 10; step++)
            {
                Point newpoint = lp.QuadraticInterpolate(sp, ep, step / 10f);
                LineTo(newpoint, false);
            }
        }

        public void QuadraticCurve(float x, float y, bool relative)
        {
            Point ep = Relative(relative, x, y);
            // The control is the previous curve's reflection and is reflected again below, so
            // chained shorthand curves keep matching tangents.
            Point sp = new Point(ShorthandPoint);
            Point lp = new Point(Current);

            ShorthandPoint = ep + (ep - sp);
            // Build interpolated path
            for (int step = 1; step <= 10; step++)
            {
                Point newpoint = lp.QuadraticInterpolate(sp, ep, step / 10f);
                LineTo(newpoint, false);
            }
        }

        public void EllipticalArc(float rx, float ry, float x_axis_rotation, byte large_arc_flag, byte sweep_flag, float endx, float endy)
        {
            // Returns without drawing when neither radius is positive; Current stays where it was.
            if (!(rx > 0 || ry > 0))
                return;
            Point end = new Point(endx, endy);
            Point radius = new Point(rx, ry);
            float startangle;
            float sweepangle;
            Point center;
            // radius is passed by reference so the arc is drawn with any radii CalcCenter scaled
            // up; the last out value is the sweep, not an end angle.
            CalcCenter(Current, end, ref radius, x_axis_rotation, large_arc_flag,
                sweep_flag, out center, out startangle, out sweepangle);
            // Eleven points split the sweep into ten equal steps; the first, at the start angle,
            // is the current point, which LineTo drops if it matches exactly.
            float step = sweepangle / 10f;
            for (int i = 0; i <= 10; i++)
            {
                Point p = CalcPoint(center, radius, new Angle(startangle + i * step, false), x_axis_rotation);
                LineTo(p.X, p.Y, false);
            }
        }

        private Point CalcCenter(Point start, Point end, ref Point radius, float rotation, byte fa, byte fs, out Point center, out float startangle, out float endangle)
        {
            // The rotation goes straight into Math.Cos and Math.Sin, so it is taken in radians.
            float cos_rot = (float)Math.Cos(rotation);
            float sin_rot = (float)Math.Sin(rotation);

            // Half the start-to-end vector, rotated into the ellipse's own axes, gives p2; the
            // center is found in that frame.
            Point p1 = (start - end) / 2;
            Point p2 = new Point(cos_rot * p1.X + sin_rot * p1.Y, -sin_rot * p1.X + cos_rot * p1.Y);

            Point p2_2 = p2 * p2;
            // Radii too small to reach the end point are scaled up until they just do, as the
            // SVG spec's arc notes say; the caller draws with the scaled radii.
            float lambda = p2_2.X / (radius.X * radius.X) + p2_2.Y / (radius.Y * radius.Y);
            // E.g. start (0,0), end (4,0), radii 1: p2 is (-2,0), lambda 4, and the radii become
            // 2.
            if (lambda > 1)
                radius *= (float)Math.Sqrt(lambda);
            Point radius2 = radius * radius;
            
            float factor1 = (radius2.X * radius2.Y) - (radius2.X * p2_2.Y) - (radius2.Y * p2_2.X);
            float factor2 = (radius2.X * p2_2.Y) + (radius2.Y * p2_2.X);
            
            // Radii that just reach leave factor1 at 0, or a little below by rounding, which is
            // taken as 0; if start equals end, factor2 is 0.
            float factor = factor1 / factor2;
            factor = (float)Math.Sqrt(Math.Max(factor, 0));

            // tr is the center in the rotated frame; when the large-arc and sweep flags are equal
            // the other of the two possible centers is taken.
            Point tr = new Point(radius.X * p2.Y / radius.Y, -(radius.Y * p2.X / radius.X)); 
            tr *= factor;
            if (fa == fs)
                tr *= -1;
            center = new Point(cos_rot * tr.X + -sin_rot * tr.Y, sin_rot * tr.X + cos_rot * tr.Y);
            center = center + (start + end) / 2;
            // u and v are start and end as seen from the center, divided by the radii; startangle
            // is the angle of u and the raw sweep the angle from u to v.
            Point u = (p2 - tr) / radius;
            Point v = (p2 * -1 - tr) / radius;
            
            startangle = new Point(1, 0).AngleTo(u).Radians;
            endangle = u.AngleTo(v).Radians;

            // Sweep flag 0 forces a sweep of zero or less and 1 a sweep of zero or more, by one
            // full turn; any other flag value keeps the raw angle.
            if (fs == 0 && endangle > 0)
                endangle -= (float)Math.PI * 2;
            else if (fs == 1 && endangle < 0)
                endangle += (float)Math.PI * 2;
            // Example: start (0,0), end (2,0), radii 1, no rotation, flags 0 and 1: p2 is (-1,0),
            // lambda 1, factor1 0, so the center is (1,0), with u (-1,0) and v (1,0), half a
            // circle.
            return center;
        }

        private Point CalcPoint(Point center, Point radius, Angle angle, float x_axis_rotation)
        {
            // Point on the unrotated ellipse, then rotated and moved to the center: center (1,0),
            // radii 1, angle pi and no rotation give about (0,0).
            float x = (float)Math.Cos(angle.Radians) * radius.X;
            float y = (float)Math.Sin(angle.Radians) * radius.Y;
            float cos_rot = (float)Math.Cos(x_axis_rotation);
            float sin_rot = (float)Math.Sin(x_axis_rotation);

            float x2 = cos_rot * x + (-sin_rot * y) + center.X;
            float y2 = sin_rot * x + cos_rot * y + center.Y;
            return new Point(x2, y2);
        }

        /// <summary>
        /// Attributes that MoveTo and EndPath read stroke-width, fill and stroke from.
        /// </summary>
        CRUISE.Rendering.SVG.Attribs.AttribBucket _Attribs = new CRUISE.Rendering.SVG.Attribs.AttribBucket();
        /// <summary>
        /// Group of attributes to stay with this brush.
        /// </summary>
        public CRUISE.Rendering.SVG.Attribs.AttribBucket Attribs { get { return _Attribs; } set { _Attribs = value; } }

        public void Pop()
        {
            // Undoes one Push, dropping the attribute frame and restoring the saved GL matrix;
            // each Push needs one Pop.
            _Attribs.Pop();
            Gl.glPopMatrix();
        }

        public void Push(SVGObject child)
        {
            // Layers the child's attributes on the bucket and saves the GL matrix, so transforms
            // applied while the child renders are undone by Pop.
            _Attribs.Push(child.Attribs);
            Gl.glPushMatrix();
        }
    }
}
