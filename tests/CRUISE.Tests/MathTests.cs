/*
 * Unit tests for the Math3D types: vectors, points, angles, quaternions, matrices, quadratic
 * splines and the Utility helpers. Near compares vectors by distance within a tolerance, because
 * rotations and normalizing leave float rounding.
 */
using System.Collections.Generic;
using CRUISE.Math3D;
using Xunit;

namespace CRUISE.Tests
{
    public class MathTests
    {
        internal static void Near(Vector expected, Vector actual, float tolerance = 1e-4f)
        {
            // The tolerance bounds the straight-line distance between the vectors, 1e-4 by
            // default.
            Assert.True((expected - actual).Length <= tolerance, "expected " + expected + " but was " + actual);
        }

        [Fact]
        public void VectorsPointsAndAnglesCompute()
        {
            Vector a = new Vector(1, 2, 3), b = new Vector(4, 5, 6);
            Assert.Equal(new Vector(5, 7, 9), a + b);
            // (2·6 - 3·5, 3·4 - 1·6, 1·5 - 2·4) = (-3, 6, -3), and the dot is 4 + 10 + 18 = 32.
            Assert.Equal(new Vector(-3, 6, -3), a.Cross(b));
            Assert.Equal(32, a.Dot(b));
            Near(new Vector(0.6f, 0.8f, 0), new Vector(3, 4, 0).Normalize());
            Assert.Equal(new Vector(1, 25, -3), Vector.Parse("<1, 25, -3>"));
            Assert.Equal(a, Vector.Parse(a.ToString()));
            // Each component goes toward zero to a multiple of 3: 7 gives 6, -7 gives -6 and 2
            // gives 0. The VectorD case does the same with 5.
            Assert.Equal(new Vector(6, -6, 0), new Vector(7, -7, 2).Mod(3));
            Assert.Equal(new Vector(2.5f, 3.5f, 4.5f), a.LinearInterpolate(b, 0.5f));

            VectorD d = new VectorD(7.5, -7.5, 2);
            Assert.Equal(new VectorD(5, -5, 0), d.Mod(5));
            Assert.Equal(new VectorD(0, 0, 1), VectorD.XAxis.Cross(VectorD.YAxis));
            Assert.Equal(new VectorD(7, -7, 2), VectorD.Parse("7, -7,2"));

            // Angles are measured counterclockwise from the first point to the second, so swapping
            // the points turns 90 into 270.
            Assert.Equal(90, new Point(1, 0).AngleTo(new Point(0, 1)).Degrees, 3);
            Assert.Equal(270, new Point(0, 1).AngleTo(new Point(1, 0)).Degrees, 3);
            // Parallel: the dot of the unit vectors rounds past 1 or -1.
            Assert.Equal(0, new Point(-0.6f, -0.6f).AngleTo(new Point(-1.2f, -1.2f)).Degrees, 3);
            Assert.Equal(180, new Point(0.6f, 0.6f).AngleTo(new Point(-1.2f, -1.2f)).Degrees, 3);
            Point turned = new Point(1, 0).RotateReverse(Angle.Degree(90));
            Assert.Equal(1, turned.Length, 5);
            // At 0.5 the weights are 0.25, 0.5 and 0.25: (0 + 0.5 + 0.5, 0 + 1 + 0) = (1, 1).
            Assert.Equal(new Point(1, 1), new Point(0, 0).QuadraticInterpolate(new Point(1, 2), new Point(2, 0), 0.5f));

            // Degrees fall in 0 to 360: -90 becomes 270 and 350 + 20 becomes 10.
            Assert.Equal(270, Angle.Degree(-90).Degrees, 3);
            Assert.Equal(10, (Angle.Degree(350) + Angle.Degree(20)).Degrees, 3);
            Assert.Equal(Utility.PI, Angle.Degree(180).Radians, 5);
        }

        [Fact]
        public void QuaternionsRotateAndConvertToMatrices()
        {
            // A quarter turn about Z takes X to Y. Two quarter turns take X to -X, and the inverse
            // undoes the turn.
            Quaternion q = Quaternion.GetRotation(Vector.ZAxis, Angle.Degree(90));
            Near(Vector.YAxis, q * Vector.XAxis);
            Near(-Vector.XAxis, (q * q) * Vector.XAxis);
            Near(Vector.XAxis, q.Invert() * (q * Vector.XAxis));

            Matrix m = q;
            // Indexed [row, column]: the rotation's sin sits at [1, 0] and -sin at [0, 1].
            Assert.Equal(1, m[1, 0], 5);
            Assert.Equal(-1, m[0, 1], 5);
            Quaternion back = Quaternion.CreateFromRotationMatrix(m);
            // q and -q give the same rotation, so only the dot's magnitude is checked.
            Assert.Equal(1, System.Math.Abs(back.Dot(q)), 5);
            // A half turn has a negative trace and takes the other branch.
            Quaternion half = Quaternion.GetRotation(Vector.YAxis, Angle.Degree(180));
            Assert.Equal(1, System.Math.Abs(Quaternion.CreateFromRotationMatrix(half).Dot(half)), 5);

            // Translate first, then rotate: the rotated offset lands in the last column.
            Matrix moved = m * Matrix.Translate(new Vector(2, 0, 0));
            Assert.Equal(0, moved[0, 3], 5);
            // The offset (2, 0, 0) turned a quarter about Z is (0, 2, 0).
            Assert.Equal(2, moved[1, 3], 5);
        }

        [Fact]
        public void QuaternionAngleAxisScalingAndRotationTo()
        {
            Angle angle = new Angle();
            Vector axis = new Vector();
            Quaternion.GetRotation(Vector.ZAxis, Angle.Degree(90)).GetAngleAxis(ref angle, ref axis);
            Assert.Equal(90, angle.Degrees, 3);
            Near(Vector.ZAxis, axis);
            // The identity has no rotation, yet the axis it reports still has unit length.
            Quaternion.Identity.GetAngleAxis(ref angle, ref axis);
            Assert.Equal(0, angle.Degrees);
            Assert.Equal(1, axis.Length);

            // Half of 90 degrees is 45, taking X to (cos 45°, sin 45°, 0).
            Quaternion half = Quaternion.GetRotation(Vector.ZAxis, Angle.Degree(90)).ScaleAngle(0.5f);
            Near(new Vector(0.70711f, 0.70711f, 0), half * Vector.XAxis);

            Quaternion a = Quaternion.GetRotation(Vector.XAxis, Angle.Degree(90));
            Quaternion b = Quaternion.GetRotation(Vector.YAxis, Angle.Degree(90));
            // GetRotationTo gives the turn r with a * r matching b, checked on a sample vector.
            Quaternion turned = a * a.GetRotationTo(b);
            Near(b * new Vector(1, 2, 3), turned * new Vector(1, 2, 3));
        }

        [Fact]
        public void QuadraticSplineFindsPointsAndTheClosestPercent()
        {
            QuadraticSpline s = new QuadraticSpline { Start = new Vector(0, 0, 0), Middle = new Vector(1, 2, 0), End = new Vector(2, 0, 0) };
            // 0.25 · (0, 0, 0) + 0.5 · (1, 2, 0) + 0.25 · (2, 0, 0) = (1, 1, 0).
            Assert.Equal(new Vector(1, 1, 0), s.GetAt(0.5f));
            Assert.Equal(s.End, s.GetAt(1));

            // Straight lines: this one runs 0 to 1 along X, the others meet it at 1/6 and at 0.8.
            QuadraticSpline line = new QuadraticSpline { Start = Vector.Zero, Middle = new Vector(0.5f, 0, 0), End = Vector.XAxis };
            QuadraticSpline early = new QuadraticSpline { Start = new Vector(0.4f, 0, 0), Middle = new Vector(-0.3f, 0, 0), End = new Vector(-1, 0, 0) };
            QuadraticSpline late = new QuadraticSpline { Start = new Vector(1.6f, 0, 0), Middle = new Vector(1.1f, 0, 0), End = new Vector(0.6f, 0, 0) };
            // Each result may be off by 1/64 either way.
            Assert.InRange(line.GetClosestPercent(early), 1 / 6f - 1 / 64f, 1 / 6f + 1 / 64f);
            Assert.InRange(line.GetClosestPercent(late), 0.8f - 1 / 64f, 0.8f + 1 / 64f);
        }

        [Fact]
        public void UtilityPolygonsNormalsAndInterpolation()
        {
            List<Point> square = new List<Point> { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1) };
            // The unit square has area 1. Listed counterclockwise in a y-up frame it is not
            // clockwise, and reversed it is.
            Assert.Equal(1, Utility.PolygonArea(square));
            Assert.False(Utility.IsClockwise(square));
            square.Reverse();
            Assert.True(Utility.IsClockwise(square));

            // An L shape: the notch at (1.5, 1.5) is outside.
            List<Point> l = new List<Point> { new Point(0, 0), new Point(2, 0), new Point(2, 1), new Point(1, 1), new Point(1, 2), new Point(0, 2) };
            Assert.True(Utility.PointInPoly2d(l, new Point(0.5f, 1.5f), false));
            Assert.False(Utility.PointInPoly2d(l, new Point(1.5f, 1.5f), true));
            // (1, 1) is the inner corner of the notch, and with the last argument true it counts
            // as inside.
            Assert.True(Utility.PointInPoly2d(l, new Point(1, 1), true));
            Assert.True(Utility.PointInTri2D(new Point(1, 1), new Point(0, 0), new Point(4, 0), new Point(0, 4)));
            // (3, 3) has x + y = 6, past the hypotenuse x + y = 4.
            Assert.False(Utility.PointInTri2D(new Point(3, 3), new Point(0, 0), new Point(4, 0), new Point(0, 4)));

            // (2, 0, 0) × (0, 2, 0) points along +Z and comes back as unit length.
            Assert.Equal(Vector.ZAxis, Utility.CalculateBasicFaceNormal(Vector.Zero, new Vector(2, 0, 0), new Vector(0, 2, 0)));
            // u grows along the (4, 0, 0) edge, so the tangent is unit X.
            Near(Vector.XAxis, Utility.CalculateTangentSpaceVector(Vector.Zero, new Vector(4, 0, 0), new Vector(0, 4, 0), 0, 0, 1, 0, 0, 1));

            // At 0 the result is the second of the four values and at 1 the third, so the curve
            // runs between the middle two.
            Assert.Equal(5, Utility.CubicInterp(1, 5, 9, 2, 0));
            Assert.Equal(9, Utility.CubicInterp(1, 5, 9, 2, 1));
            Assert.Equal(7, Utility.LinearInterp(5, 9, 0.5));
        }
    }
}
