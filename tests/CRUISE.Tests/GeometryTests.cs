/*
 * Checks the shapes in CRUISE.Util.Geometry against one another with worked numbers. Distance and
 * DistanceSquared give the gap, Intersects tells whether the shapes meet, and Collides gives a
 * vector across the gap from the called shape toward its argument. A box from the origin to
 * (5,5,5) serves most cases. The Triangulator's output is then measured by summing triangle areas
 * on outlines with holes, reflex corners, nested contours and a star, and a segment test shows
 * that shared endpoints do not count as a crossing.
 */
using System;
using System.Collections.Generic;
using CRUISE.Math3D;
using CRUISE.Util.Geometry;
using Xunit;
using static CRUISE.Tests.MathTests;

namespace CRUISE.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Spans 0 to 5 on each axis.
        /// </summary>
        private static readonly AABB Box = new AABB(Vector.Zero, new Vector(5, 5, 5));

        [Fact]
        public void BoxesAndRaysMeetPointsSpheresAndPolygons()
        {
            // The box point nearest (7,2,-1) is (5,2,0), which leaves (2,0,-1).
            Assert.Equal(new Vector(2, 0, -1), Box.Collides(new Vector(7, 2, -1)));
            Assert.Equal(2, Box.Distance(new Vector(7, 5, 5)));
            Assert.True(Box.Intersects(new Vector(1, 2, 3)));
            Assert.True(Box.Intersects(new AABB(new Vector(4, 4, 4), new Vector(6, 6, 6))));
            // The boxes overlap in y and z and are 8 - 5 = 3 apart in x, so the squared distance
            // is 9.
            Assert.Equal(9, Box.DistanceSquared(new AABB(new Vector(8, 1, 1), new Vector(9, 2, 2))));
            // The centre is 3 beyond the face at x = 5, and taking off radius 1 leaves 2; the
            // sphere centred at x = 6 just touches.
            Assert.Equal(2, Box.Distance(new Sphere(new Vector(8, 2, 2), 1)));
            Assert.True(Box.Intersects(new Sphere(new Vector(6, 2, 2), 1)));
            Assert.Equal(new Vector(5, 0, 5), Box.Corner(5));
            Assert.All(Box.GetFace(3), c => Assert.Equal(5, c.X));

            Vector hit = new Vector();
            Assert.True(new Ray(new Vector(-3, 1, 1), Vector.XAxis).Intersects(Box, ref hit));
            // The ray enters at x = 0, starting from x = -3.
            Assert.Equal(new Vector(0, 1, 1), hit);
            Assert.False(new Ray(new Vector(-3, 1, 1), -Vector.XAxis).Intersects(Box));
            // From the origin (1,0,0) the segment starts 2 along the ray, at (3,0,0), and runs 3
            // more to (6,0,0).
            LineSegment seg = new Ray(Vector.XAxis, Vector.XAxis).GetSegment(2, 3);
            Assert.Equal(new Vector(3, 0, 0), seg.Start);
            Assert.Equal(new Vector(6, 0, 0), seg.End);

            // A triangle facing the ray, listed clockwise as the ray sees it.
            Vector[] tri = { new Vector(0, 0, -2), new Vector(0, 2, -2), new Vector(2, 0, -2) };
            // (0.5,0.5) lies inside the triangle, where x + y ≤ 2; (3,3) does not.
            Assert.True(new Ray(new Vector(0.5f, 0.5f, 0), -Vector.ZAxis).Intersects((Vector[])tri.Clone()));
            Assert.False(new Ray(new Vector(3, 3, 0), -Vector.ZAxis).Intersects((Vector[])tri.Clone()));
        }

        private static Vector[] SquareAt(float x, float z)
        {
            // A 2 by 2 square in the plane z, centred on (x,0).
            return new Vector[] { new Vector(x - 1, -1, z), new Vector(x - 1, 1, z), new Vector(x + 1, 1, z), new Vector(x + 1, -1, z) };
        }

        [Fact]
        public void RayMeetsAPolygonAwayFromTheOrigin()
        {
            // From x = 10 along -z the ray meets the square at z = -5; along +z it goes away, and
            // at x = 13 it passes beside the square's 9 to 11 span.
            Assert.True(new Ray(new Vector(10, 0, 0), -Vector.ZAxis).Intersects(SquareAt(10, -5)));
            Assert.False(new Ray(new Vector(10, 0, 0), Vector.ZAxis).Intersects(SquareAt(10, -5)));
            Assert.False(new Ray(new Vector(13, 0, 0), -Vector.ZAxis).Intersects(SquareAt(10, -5)));
        }

        [Fact]
        public void BoxShapeMembersMeasureTheGap()
        {
            // The x gap is 8 - 5 = 3, the y ranges overlap and the z gap is 7 - 5 = 2.
            Assert.Equal(new Vector(3, 0, 2), Box.Collides(new AABB(new Vector(8, 1, 7), new Vector(9, 2, 8))));
            Ray above = new Ray(new Vector(-5, 7, 2), Vector.XAxis);
            // The ray runs 2 above the top face, y = 5.
            Assert.Equal(2, Box.Distance(above), 4);
            Near(new Vector(0, 2, 0), Box.Collides(above));
            // The ray's origin lies off the box's corner.
            Assert.Equal(Math.Sqrt(4 + 9), Box.Distance(new Ray(new Vector(7, 8, 2), Vector.YAxis)), 4);
            Assert.Equal(4, Box.DistanceSquared(new Sphere(new Vector(8, 2, 2), 1)), 4);

            // The segment at x = 6, z = 2 runs past the face at x = 5, 1 away.
            Assert.Equal(1, Box.Distance(new LineSegment(new Vector(6, 6, 2), new Vector(6, -6, 2))), 4);
            Near(new Vector(1, 0, 0), Box.Collides(new LineSegment(new Vector(6, 6, 2), new Vector(6, -6, 2))));
            Assert.True(Box.Intersects(new LineSegment(new Vector(-3, 1, 1), new Vector(1, 1, 1))));
            // Ending at x = -1 leaves the segment 1 short of the box.
            Assert.False(Box.Intersects(new LineSegment(new Vector(-3, 1, 1), new Vector(-1, 1, 1))));
            Assert.Equal(1, Box.Distance(new LineSegment(new Vector(-3, 1, 1), new Vector(-1, 1, 1))), 4);

            // A curve dipping to (2,7,1), 2 above the box.
            Assert.Equal(2, Box.Distance(new QuadraticSpline { Start = new Vector(1, 9, 1), Middle = new Vector(2, 5, 1), End = new Vector(3, 9, 1) }), 3);
        }

        [Fact]
        public void RayShapeMembersMeasureTheGap()
        {
            Ray ray = new Ray(Vector.Zero, Vector.XAxis);
            // (5,3,0) lies beside the ray, 3 off, while (-4,3,0) lies behind the origin, so its
            // distance is measured to the origin: sqrt(16 + 9) = 5.
            Assert.Equal(3, ray.Distance(new Vector(5, 3, 0)), 4);
            Assert.Equal(5, ray.Distance(new Vector(-4, 3, 0)), 4);
            Assert.True(ray.Intersects(new Vector(2, 0, 0)));
            Assert.Equal(new Vector(0, 3, 0), ray.Collides(new Vector(5, 3, 0)));

            Ray skew = new Ray(new Vector(2, -5, 3), Vector.YAxis);
            // The skew ray passes the x axis at (2,0,3), 3 above (2,0,0); at z = 0 it crosses the
            // x axis.
            Assert.Equal(new Vector(0, 0, 3), ray.Collides(skew));
            Assert.False(ray.Intersects(skew));
            Assert.True(ray.Intersects(new Ray(new Vector(2, -5, 0), Vector.YAxis)));
            // Both rays are nearest at their starts, (0,0,0) and (-2,0,3), which are sqrt(4 + 9)
            // apart.
            Assert.Equal(Math.Sqrt(2 * 2 + 3 * 3), ray.Distance(new Ray(new Vector(-2, 0, 3), Vector.ZAxis)), 4);

            Assert.Equal(1, ray.Distance(new LineSegment(new Vector(2, 1, -1), new Vector(2, 1, 1))), 4);
            Assert.True(ray.Intersects(new LineSegment(new Vector(2, -1, 0), new Vector(2, 1, 0))));
            // The segment at x = -2 lies behind the ray's origin.
            Assert.False(ray.Intersects(new LineSegment(new Vector(-2, -1, 0), new Vector(-2, 1, 0))));

            // The centre is 3 off the ray, so radius 1 leaves a gap of 2 (4 squared), and radius 4
            // reaches the ray.
            Assert.Equal(2, ray.Distance(new Sphere(new Vector(5, 3, 0), 1)), 4);
            Near(new Vector(0, 2, 0), ray.Collides(new Sphere(new Vector(5, 3, 0), 1)));
            Assert.True(ray.Intersects(new Sphere(new Vector(5, 3, 0), 4)));
            Assert.Equal(4, ray.DistanceSquared(new Sphere(new Vector(5, 3, 0), 1)), 4);

            // Running at y = -1, the ray passes 1 below the box's bottom face.
            Near(new Vector(0, 1, 0), new Ray(new Vector(-3, -1, 1), Vector.XAxis).Collides(Box));
            Assert.True(new Ray(new Vector(-3, 1, 1), Vector.XAxis).Intersects(Box));
        }

        [Fact]
        public void SplineShapeMembersSampleTheCurve()
        {
            // At t = 0.5 the curve is 0.25·0 + 0.5·2 + 0.25·0 = 1 high, at (1,1,0); the checks
            // from above measure to that apex.
            QuadraticSpline arch = new QuadraticSpline { Start = Vector.Zero, Middle = new Vector(1, 2, 0), End = new Vector(2, 0, 0) };
            Assert.Equal(2, arch.Distance(new Vector(1, 3, 0)), 3);
            Assert.True(arch.Intersects(new Vector(1, 1, 0)));
            Assert.True(arch.Intersects(new Ray(new Vector(1, 5, 0), -Vector.YAxis)));
            // The line at y = 2 and the bottom of the box at y = 2 both lie 1 above the apex, and
            // the segment at y = 1.5 lies 0.5 above it; the segment at y = 0.5 crosses both legs.
            Assert.Equal(1, arch.Distance(new Ray(new Vector(-1, 2, 0), Vector.XAxis)), 3);
            Assert.True(arch.Intersects(new LineSegment(new Vector(0, 0.5f, 0), new Vector(2, 0.5f, 0))));
            Assert.Equal(0.5, arch.Distance(new LineSegment(new Vector(0, 1.5f, 0), new Vector(2, 1.5f, 0))), 3);
            Assert.Equal(1, arch.Distance(new AABB(new Vector(0.5f, 2, -1), new Vector(1.5f, 3, 1))), 3);
            Near(new Vector(0, 1, 0), arch.Collides(new AABB(new Vector(0.5f, 2, -1), new Vector(1.5f, 3, 1))), 1e-3f);
            // (1,3,0) is 2 above the apex, less the 0.5 radius; the sphere at y = 1.5 with radius
            // 0.6 reaches down to 0.9, past the apex.
            Assert.Equal(1.5, arch.Distance(new Sphere(new Vector(1, 3, 0), 0.5f)), 3);
            Assert.True(arch.Intersects(new Sphere(new Vector(1, 1.5f, 0), 0.6f)));

            // Its mirror image one unit lower comes closest at the ends.
            QuadraticSpline dip = new QuadraticSpline { Start = new Vector(0, -1, 0), Middle = new Vector(1, -3, 0), End = new Vector(2, -1, 0) };
            // The dip's ends sit at y = -1, one below the arch's ends at y = 0, and its lowest
            // point at t = 0.5 is y = -2.
            Assert.Equal(1, arch.Distance(dip), 3);
            Assert.False(arch.Intersects(dip));
            // Measuring from the ray gives the same 1 as measuring from the arch.
            Assert.Equal(1, new Ray(new Vector(-1, 2, 0), Vector.XAxis).Distance(arch), 3);
        }

        private static float Area(List<Point> triangles)
        {
            float area = 0;
            for (int i = 0; i < triangles.Count; i += 3)
                area += Math.Abs(Utility.PolygonArea(triangles.GetRange(i, 3)));
            return area;
        }

        [Fact]
        public void TriangulatorFillsAroundHoles()
        {
            List<Point> outer = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(10, 10), new Point(0, 10) };
            List<Point> hole = new List<Point> { new Point(3, 3), new Point(7, 3), new Point(7, 7), new Point(3, 7) };
            List<Point> triangles = new Triangulator().Triangulate(new List<List<Point>> { outer, hole });
            // The output is a flat list of triangle corners, three per triangle.
            Assert.Equal(0, triangles.Count % 3);
            // 10 × 10 less the 4 × 4 hole.
            Assert.Equal(84, Area(triangles), 3);

            // An H: the reflex corners at the bar lie on the sides of the first ears' triangles.
            List<Point> h = new List<Point> { new Point(11, 0), new Point(9, 0), new Point(9, 7), new Point(3, 7), new Point(3, 0), new Point(1, 0),
                new Point(1, 15), new Point(3, 15), new Point(3, 9), new Point(9, 9), new Point(9, 15), new Point(11, 15) };
            // 10 wide by 15 tall is 150, less the 6 × 7 lower gap and the 6 × 6 upper gap: 150 -
            // 42 - 36 = 72.
            Assert.Equal(72, Area(new Triangulator().Triangulate(new List<List<Point>> { h })), 3);
            // A T: once the bar is clipped, both reflex corners lie on the top edge of the next
            // ear's triangle, and their bounds are a line.
            List<Point> t = new List<Point> { new Point(0, 10), new Point(10, 10), new Point(10, 8), new Point(6, 8),
                new Point(6, 0), new Point(4, 0), new Point(4, 8), new Point(0, 8) };
            // The 10 × 2 bar plus the 2 × 8 stem.
            Assert.Equal(36, Area(new Triangulator().Triangulate(new List<List<Point>> { t })), 3);
            // Two holes nearest the same reflex corner: the second cut must start from the copy of it
            // that the first cut left on the second hole's side.
            List<Point> b = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(10, 9), new Point(8, 10), new Point(10, 11), new Point(10, 20), new Point(0, 20) };
            List<Point> lower = new List<Point> { new Point(2, 2), new Point(2, 8), new Point(7.5f, 8.5f), new Point(7, 2) };
            List<Point> upper = new List<Point> { new Point(2, 12), new Point(2, 18), new Point(7, 18), new Point(7.2f, 11.4f) };
            // 10 × 20 less the notch of area 2 at (8,10) is 198; the shoelace areas of the holes
            // are 32.75 and 32.1, which leaves 133.15.
            Assert.Equal(133.15f, Area(new Triangulator().Triangulate(new List<List<Point>> { b, lower, upper })), 3);
            // Contours that do not enclose one another sort as equal, in either order.
            TriangulatorEdgeTree parent = new TriangulatorEdgeTree(), left = new TriangulatorEdgeTree(), right = new TriangulatorEdgeTree();
            left.Parents.Add(parent);
            right.Parents.Add(parent);
            // A parent sorts before its child, and the child after it.
            Assert.Equal(new[] { -1, 1, 0, 0 }, new[] { parent.Compare(parent, left), parent.Compare(left, parent), parent.Compare(left, right), parent.Compare(right, left) });
            // Four squares, each inside the last and listed outermost first: outline, hole, island
            // and the island's hole, 400 - 324 + 256 - 196.
            List<List<Point>> nested = new List<List<Point>>();
            for (int k = 0; k < 4; k++)
            {
                nested.Add(new List<Point> { new Point(k, k), new Point(20 - k, k), new Point(20 - k, 20 - k), new Point(k, 20 - k) });
                if (k % 2 == 1)
                    nested[k].Reverse();
            }
            Assert.Equal(136, Area(new Triangulator().Triangulate(nested)), 3);
        }

        [Fact]
        public void SegmentsCrossButDoNotTouchAtTheirEnds()
        {
            // The diagonals of the square from (0,0) to (2,2) cross at (1,1).
            Assert.Equal(new Vector(1, 1, 0), new LineSegment(new Point(0, 0), new Point(2, 2)).Collides(new LineSegment(new Point(0, 2), new Point(2, 0))));
            // Segments that meet only at their shared end (1,0) report NaN, meaning no crossing.
            Assert.True(float.IsNaN(new LineSegment(new Point(0, 0), new Point(1, 0)).Collides(new LineSegment(new Point(1, 0), new Point(1, 1))).X));

            // A ten-point star: its neighbouring edges meet only at their shared points.
            List<Point> star = new List<Point>();
            for (int i = 0; i < 10; i++)
            {
                // Angles step by 36° while the radius alternates between 5 and 2, giving five
                // outer and five inner points.
                double a = Math.PI * i / 5, r = i % 2 == 0 ? 5 : 2;
                star.Add(new Point((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))));
            }
            // Ten triangles meet at the centre, each with sides 5 and 2 at 36°: 10 × ½ × 5 × 2 ×
            // sin 36° ≈ 29.39.
            float area = 10 * 0.5f * 5 * 2 * (float)Math.Sin(Math.PI / 5);
            Assert.Equal(area, Area(new Triangulator().Triangulate(new List<List<Point>> { star })), 3);
        }
    }
}
