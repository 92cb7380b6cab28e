/*
 * Static math helpers: float wrappers over System.Math, angle conversion and tolerance comparison,
 * and random numbers from one shared Random. It also has triangle normals and tangents, 2D
 * point-in-triangle and point-in-polygon tests, signed polygon area and winding, plus easing
 * curves and interpolators. The private constructor prevents instances, so every member is reached
 * through the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRUISE.Math3D
{
    public sealed class Utility
    {
        /// <summary>
        /// Static initialisers run in textual order, so PI must stay above the constants derived
        /// from it. If it were moved below them, they would read it as 0.
        /// </summary>
        public static readonly float PI = 3.14159265f;
        public static readonly float TWO_PI = 2.0f * PI;
        public static readonly float HALF_PI = 0.5f * PI;

        public static readonly float RADIANS_PER_DEGREE = PI / 180.0f;
        public static readonly float DEGREES_PER_RADIAN = 180.0f / PI;

        private Utility()
        {
        }

        static Random random = new Random();

        public static float DegreesToRadians(float degrees)
        {
            return degrees * RADIANS_PER_DEGREE;
        }

        public static float DegreesToRadians(double degrees)
        {
            return (float)(degrees * RADIANS_PER_DEGREE);
        }

        public static float RadiansToDegrees(float radians)
        {
            return radians * DEGREES_PER_RADIAN;
        }

        /// <summary>
        /// Absolute tolerance: with the default 1e-5, 1f and 1.000001f are equal, while 1f and
        /// 1.0001f are not.
        /// </summary>
        public static bool FloatEqual(float a, float b, float tolerance)
        {
            if (System.Math.Abs(b - a) <= tolerance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool FloatEqual(float a, float b)
        {
            return FloatEqual(a, b, 1e-5f);
        }

        public static int Sign(float number)
        {
            return Math.Sign(number);
        }

        public static float Sin(float angle)
        {
            return (float) System.Math.Sin(angle);
        }

        public static float ASin(float angle)
        {
            return (float) System.Math.Asin(angle);
        }

        public static float Cos(float angle)
        {
            return (float) System.Math.Cos(angle);
        }

        public static float ACos(float angle)
        {
            // Inputs just above 1, such as a unit-vector dot product that rounds to 1.0000001, are
            // clamped so Acos returns 0 instead of NaN.
            if (angle > 1.0f) angle = 1.0f;

            return (float) System.Math.Acos(angle);
        }

        public static float Tan(float value)
        {
            return (float) System.Math.Tan(value);
        }

        public static float ATan(float value)
        {
            return (float) System.Math.Atan(value);
        }

        /// <summary>
        /// Same as ATan2; both pass y first to Math.Atan2.
        /// </summary>
        public static float ATan(float y, float x)
        {
            return (float) System.Math.Atan2(y, x);
        }

        public static float ATan2(float y, float x)
        {
            return (float) System.Math.Atan2(y, x);
        }

        public static float Sqrt(float number)
        {
            return (float) System.Math.Sqrt(number);
        }

        public static double Sqrt(double number)
        {
            return System.Math.Sqrt(number);
        }

        /// <summary>
        /// An input of 0 gives positive infinity from the float division.
        /// </summary>
        public static float InvSqrt(float number)
        {
            return 1f / Sqrt(number);
        }

        public static float Abs(float number)
        {
            return System.Math.Abs(number);
        }

        public static float Max(float lhs, float rhs)
        {
            return lhs > rhs ? lhs : rhs;
        }

        public static float Min(float lhs, float rhs)
        {
            return lhs < rhs ? lhs : rhs;
        }

        /// <summary>
        /// Scales a unit sample into the range: min 2, max 6 and a sample of 0.25 give 4 * 0.25 + 2
        /// = 3.
        /// </summary>
        public static float RangeRandom(float min, float max)
        {
            return (max - min) * UnitRandom() + min;
        }

        /// <summary>
        /// Next(int.MaxValue) yields 0 to int.MaxValue - 1. Dividing by the float form of
        /// int.MaxValue maps that to 0 up to 1, and float rounding lets the top values reach
        /// exactly 1.
        /// </summary>
        public static float UnitRandom()
        {
            return (random.Next(int.MaxValue) / ((float)int.MaxValue));
        }

        /// <summary>
        /// Maps the unit sample to the range -1 to 1; for example, 0.75 gives 0.5.
        /// </summary>
        public static float SymmetricRandom()
        {
            return 2.0f * UnitRandom() - 1.0f;
        }

        /// <summary>
        /// Plane normal from the cross product of the two edges leaving v1, normalised in place.
        /// The vertex order decides which side it points to.
        /// </summary>
        public static Vector CalculateBasicFaceNormal(Vector v1, Vector v2, Vector v3)
        {
            Vector normal = (v2 - v1).Cross((v3 - v1));
            normal.NormalizeSelf();
            return normal;
        }

        /// <summary>
        /// Only the u direction is returned. The v direction serves only to check its orientation
        /// against the face normal.
        /// </summary>
        public static Vector CalculateTangentSpaceVector(Vector position1, Vector position2, Vector position3,
                                              float u1, float v1, float u2, float v2, float u3, float v3)
        {
            //side0 is the vector along one side of the triangle of vertices passed in, 
            //and side1 is the vector along another side. Taking the cross product of these returns the normal.

            //get the vector normal to the face
            Vector side0 = position1 - position2;
            Vector side1 = position3 - position1;
            Vector normal = side1.Cross(side0);
            normal.NormalizeSelf();

            //Calculate the vector in the direction of the increasing u texture coordinate
            float deltaV0 = v1 - v2;
            float deltaV1 = v3 - v1;
            // This mix of the two sides has no change in v: its v change is deltaV1 * deltaV0 -
            // deltaV0 * deltaV1 = 0, so it runs along u alone.
            Vector uvect = deltaV1 * side0 - deltaV0 * side1;
            uvect.NormalizeSelf();

            //Calculate the vector in the direction of the increasing v texture coordinate
            float deltaU0 = u1 - u2;
            float deltaU1 = u3 - u1;
            Vector vvect = deltaU1 * side0 - deltaU0 * side1;
            vvect.NormalizeSelf();

            //if cross product of the increasing u and v directions is away from the face normal, invert the 
            //tangent space matrix
            if (uvect.Cross(vvect).Dot(normal) < 0)
            {
                uvect = -uvect;
                vvect = -vvect;
            }
            return uvect;
        }

        /// <summary>
        /// Same-side test: the sign of each edge's 2D cross product with the point is compared with
        /// edge AB's, so either winding works. For triangle (0,0),(1,0),(0,1), point (0.25,0.25)
        /// gives 0.25, 0.5 and 0.25, all non-negative, so it is inside; point (1,1) gives -1 for BC
        /// and is rejected. A point on an edge yields 0, which counts as non-negative. It is
        /// reported inside when interior points give positive values and outside when they give
        /// negative ones.
        /// </summary>
        public static bool PointInTri2D(float px, float py, float ax, float ay, float bx, float by, float cx, float cy)
        {
            float sx, sy;
            sx = (bx - ax);
            sy = (by - ay);
            bool sideOfAB;
            sideOfAB = (sx * (py - by) - sy * (px - bx) >= 0.0d);
            sx = (cx - bx);
            sy = (cy - by);
            if (sx * (py - cy) - sy * (px - cx) >= 0.0d != sideOfAB)
                return false;
            sx = (ax - cx);
            sy = (ay - cy);
            if (sx * (py - ay) - sy * (px - ax) >= 0.0d != sideOfAB)
                return false;
            return true;
        }

        public static bool PointInTri2D(Point p, Point a, Point b, Point c)
        {
            return PointInTri2D(p.X, p.Y, a.X, a.Y, b.X, b.Y, c.X, c.Y);
        }

        /// <summary>
        /// Crossing-number test with a ray toward +x. Each edge from the previous vertex to the
        /// current one that straddles y = pY (one end at or above, the other below) is counted when
        /// it meets that line at or right of the point; an odd count means inside. A point that
        /// Contains finds among the vertices returns PointOnPolygonVertexResult at once. The list
        /// needs at least one point, since the first edge starts from polygon[polySides - 1].
        /// </summary>
        public static bool PointInPoly2d(List<Point> polygon, Point testpoint, bool PointOnPolygonVertexResult)
        {
            if (polygon.Contains(testpoint))
                return PointOnPolygonVertexResult;
            int polySides = polygon.Count;
            int counter = 0;
            bool lastabove, above, intersec, stopend;
            float pX = testpoint.X, pY = testpoint.Y;
            Point last = polygon[polySides - 1];

            lastabove = last.Y >= pY;
            intersec = false;

            counter = 0;
            for (int i = 0; i < polySides; i++)
            {
                Point p0 = polygon[i];
                above = p0.Y >= pY;
                if (lastabove != above)
                {
                    stopend = last.X >= pX;
                    // When both ends lie on the same side of pX, the crossing is right of the
                    // point exactly when both ends are, with no intersection to compute.
                    if (stopend == p0.X >= pX)
                    {
                        if (stopend)
                        {
                            counter += (above ? -1 : 1);
                            intersec = !intersec;
                        }
                    }
                    else if (p0.X - (p0.Y - pY) * (last.X - p0.X) / (last.Y - p0.Y) >= pX)
                    {
                        // Reached when the ends straddle pX and the edge's x at y = pY is at or
                        // right of the point. The division there cannot be by zero, since the ends
                        // lie on opposite sides of pY and so differ in y.
                        counter += (above ? -1 : 1);
                        intersec = !intersec;
                    }
                }
                lastabove = above;
                last = p0;
            }

            // Only the parity held in intersec decides the result.
            return intersec;
        }

        /// <summary>
        /// True when every vertex of inner passes PointInPoly2d against outer, with a vertex shared
        /// with outer counting as inside. An empty inner gives true.
        /// </summary>
        public static bool PolyIsInsidePoly(List<Point> outer, List<Point> inner)
        {
            foreach (Point p in inner)
            {
                if (!PointInPoly2d(outer, p, true))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Smoothstep 3a^2 - 2a^3: it gives 0 at a = 0, 0.5 at a = 0.5 and 1 at a = 1, with zero
        /// slope at both ends.
        /// </summary>
        public static double SCurve3(double a)
        {
            return (a * a * (3.0 - 2.0 * a));
        }

        /// <summary>
        /// Quintic 6a^5 - 15a^4 + 10a^3, also 0.5 at a = 0.5. Both its first and second derivatives
        /// are zero at 0 and 1.
        /// </summary>
        public static double SCurve5(double a)
        {
            double a3 = a * a * a;
            double a4 = a3 * a;
            double a5 = a4 * a;
            return (6.0 * a5) - (15.0 * a4) + (10.0 * a3);
        }

        public static int ClampValue(int value, int lowerBound, int upperBound)
        {
            if (value < lowerBound)
                return lowerBound;
            else if (value > upperBound)
                return upperBound;
            else
                return value;
        }

        public static void SwapValues(ref double value0, ref double value1)
        {
            double temp = value0;
            value0 = value1;
            value1 = temp;
        }

        /// <summary>
        /// 0 means not yet computed; the first read stores (1 + sqrt 5) / 2, about 1.618.
        /// </summary>
        static float _golden = 0;
        public static float Golden
        {
            get
            {
                if (_golden == 0)
                    _golden = (float)((1.0 + System.Math.Sqrt(5.0)) / 2.0);
                return _golden;
            }
        }

        /// <summary>
        /// Cubic through n1 at a = 0 and n2 at a = 1, with n0 and n3 as neighbours that shape the
        /// curve. At a = 1, p + q + r + s = (n0 - n1) + (n2 - n0) + n1 = n2.
        /// </summary>
        public static double CubicInterp(double n0, double n1, double n2, double n3, double a)
        {
            double p = (n3 - n2) - (n0 - n1);
            double q = (n0 - n1) - p;
            double r = n2 - n0;
            double s = n1;
            return p * a * a * a + q * a * a + r * a + s;
        }

        /// <summary>
        /// With n0 4, n1 8 and a 0.25, this gives 3 + 2 = 5; a = 0 gives n0 and a = 1 gives n1.
        /// </summary>
        public static double LinearInterp(double n0, double n1, double a)
        {
            return ((1.0 - a) * n0) + (a * n1);
        }

        /// <summary>
        /// Signed area by the shoelace formula in the form x_p * (y_next - y_prev) / 2, with
        /// indices wrapping around. For (0,0),(1,0),(1,1),(0,1) the terms are 0, 1, 1 and 0, giving
        /// 1; the same points in reverse give -1. An empty list skips the loop and returns 0.
        /// </summary>
        public static float PolygonArea(List<Point> edge)
        {
            float area = 0;
            for (int p = 0; p < edge.Count; p++)
            {
                int pr = (p - 1 + edge.Count) % edge.Count; // previous
                int pn = (p + 1) % edge.Count; // next
                area += edge[p].X * (edge[pn].Y - edge[pr].Y);
            }
            return area / 2;
        }

        /// <summary>
        /// Negative area means clockwise on a y-up axis; when y points down, the sense reverses.
        /// </summary>
        public static bool IsClockwise(List<Point> edge)
        {
            return PolygonArea(edge) < 0;
        }

    }
}
