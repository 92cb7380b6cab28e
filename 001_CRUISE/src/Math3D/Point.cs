/*
 * A 2D float value type used as a point or a vector, with component-wise arithmetic, dot and cross
 * products, length, angles, rotation, and linear, quadratic and cubic Bezier interpolation. Every
 * operation returns a new Point and leaves this one as it was. Length, Normalize and AngleTo build
 * on DistanceSquared and Dot.
 */
using System;
using System.Linq;
using System.Drawing;

namespace CRUISE.Math3D
{
    public struct Point
	{
        float _X;
        public float X
        {
            get { return _X; }
            set { _X = value; }
        }
        float _Y;
        public float Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

		public Point(float x, float y)
		{
            _X = x;
            _Y = y;
		}

        /// <summary>
        /// Copies only X and Y from the Vector.
        /// </summary>
        public Point(Vector v)
        {
            _X = v.X;
            _Y = v.Y;
        }

        public Point(Point tocopy)
        {
            _X = tocopy.X;
            _Y = tocopy.Y;
        }

        public override string ToString()
        {
            return string.Format("<{0} : {1}>", X, Y);
        }

		public static Point operator -(Point l, Point r)
		{
			return new Point(l._X - r._X, l._Y - r._Y);
		}

		public static Point operator +(Point l, Point r)
		{
			return new Point(l._X + r._X, l._Y + r._Y);
		}

		public static Point operator /(Point l, float p)
		{
            return new Point(l.X / p, l.Y / p);
		}

		public static Point operator /(Point l, Point p)
		{
			return new Point(l.X / p.X, l.Y / p.Y);
		}

		public static Point operator *(Point l, float p)
		{
			return new Point(l.X * p, l.Y * p);
		}

		public static Point operator *(float p, Point l)
		{
			return new Point(l.X * p, l.Y * p);
		}

		public static Point operator *(Point l, Point p)
		{
			return new Point(l.X * p.X, l.Y * p.Y);
		}

		public static bool operator !=(Point a, Point b)
		{
			return a.X != b.X || a.Y != b.Y;
		}

		public static bool operator ==(Point a, Point b)
		{
			return a.X == b.X && a.Y == b.Y;
		}
        public static implicit operator System.Drawing.PointF(Point p)
        {
            return new PointF(p.X, p.Y);
        }

		public float DistanceSquared(Point point)
		{
            // point is a copy of the argument, so reusing it leaves the caller's value unchanged.
            point = this - point;
			return point.X * point.X + point.Y * point.Y;
		}

		public float Length
		{
			get
			{
                return (float)Math.Sqrt(DistanceSquared(new Point(0, 0)));
			}
		}

		public Point Min(Point p)
		{
			return new Point(Math.Min(X, p.X), Math.Min(Y, p.Y));
		}

		public Point Max(Point p)
		{
			return new Point(Math.Max(X, p.X), Math.Max(Y, p.Y));
		}

		public Angle AngleTo(Point location)
		{
			if (this.Equals(location))
				return new Angle(0, false);

            Angle retval = new Angle((float)Math.Acos(this.Normalize().Dot(location.Normalize())), false);

			// float.Equals holds for NaN, so the fallback runs: parallel vectors are 0 or 180
			// degrees apart, as the sign of the dot says.
			if (retval.Degrees.Equals(float.NaN))
			{
				if (Dot(location) < 0)
				{
					retval.Degrees = 180;
				}
				else
				{
					retval.Degrees = 0;
				}
			}

			// The sign of the cross product sets the direction: from (1, 0) to (0, 1) the angle is
			// +90 degrees, and to (0, -1) it is -90; a zero cross leaves the angle unsigned.
			float Cross = X * location.Y - Y * location.X;

			if (Cross != 0.0f)
			{
				retval *= Math.Sign(Cross);
			}
			return retval;
		}

        public float Dot(Point location)
        {
            return X * location.X + Y * location.Y;
        }

		public Point Normalize()
		{
			// A zero-length point divides 0 by 0, giving NaN components.
			return this / Length;
		}

		public Point Rotate(Angle angle)
		{
			// Turns counterclockwise in a Y-up frame: (1, 0) rotated by 90 degrees gives about (0,
			// 1).
			float c = (float)Math.Cos(angle.Radians);
			float s = (float)Math.Sin(angle.Radians);

			float x = X * c - Y * s;
			float y = X * s + Y * c;

			return new Point(x, y);
		}

		public Point RotateReverse(Angle angle)
		{
			// Rebuilds the point from the shifted angle and the unchanged length, with the sine on
			// X and the cosine on Y.
			Angle a = Angle.ATan(this);
			a -= angle;
			return new Point((float)Math.Sin(a.Radians) * Length, (float)Math.Cos(a.Radians) * Length);
		}

        public Point LinearInterpolate(Point point, float percent)
        {
            // percent 0 returns this and 1 returns point; from (0, 0) to (10, 20) at 0.25 gives
            // (2.5, 5).
            return this * (1.0f - percent) + point * percent;
        }

        public Point Abs()
        {
            return new Point(Math.Abs(X), Math.Abs(Y));
        }

        public float Cross(Point point)
        {
            return X * point.Y - Y * point.X;
        }

        public Point QuadraticInterpolate(Point Control, Point End, float t)
        {
            // The weights (1-t)^2, 2t(1-t) and t^2 sum to 1; at t = 0.5 they are 0.25, 0.5 and
            // 0.25.
            float l = (1.0f - t);
            float l2 = l * l;
            float t2 = t * t;
            return this * l2 + Control * ( 2.0f * t * l ) + End * t2;
        }

        public Point CubicInterpolate(Point Control1, Point Control2, Point End, float t)
        {
            // The weights are (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3; at t = 0.5 they are 1/8, 3/8,
            // 3/8 and 1/8.
            float l = (1.0f - t);
            float l2 = l * l;
            float l3 = l * l * l;
            float t2 = t * t;
            return this * l3 + Control1*(3.0f * t * l2) + 3.0f * t * t * l * Control2 + End * t2 * t;
        }
	}
}
