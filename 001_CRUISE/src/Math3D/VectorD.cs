/*
 * A mutable three-component double vector with componentwise arithmetic, comparison, conversions
 * to and from arrays, scalars and Point, and binary save and load. Arithmetic and swizzle members
 * return new values. X, Y, Z, SetZ, NormalizeSelf and Load change the vector in place.
 */
using System;
using System.IO;

namespace CRUISE.Math3D
{
	public struct VectorD
	{
		static public bool Slow = false;

		double _X, _Y, _Z;

		public VectorD (double x, double y, double z)
		{
			_X = x;
			_Y = y;
			_Z = z;
		}

		public VectorD(VectorD v)
		{
			_X = v.X;
			_Y = v.Y;
			_Z = v.Z;
		}

		/// <summary>
		/// Z is set to 0. The reverse conversion to Point drops Z and narrows X and Y to float.
		/// </summary>
		public VectorD (Point p)
		{
			_X = p.X;
			_Y = p.Y;
			_Z = 0;
		}

		public double X {
			get {
				return _X;
			}
			set {
				_X = value;
			}
		}

		public double Y {
			get {
				return _Y;
			}
			set {
				_Y = value;
			}
		}

		public double Z {
			get {
				return _Z;
			}
			set {
				_Z = value;
			}
		}

		public override string ToString ()
		{
			// Formats as <x, y, z>, the form that Parse accepts.
			return new System.Text.StringBuilder("<").Append(X).Append(", ").Append(Y).Append(", ").Append(Z).Append(">").ToString();
		}

		public double Dot (VectorD r)
		{
			return X * r.X + Y * r.Y + Z * r.Z;
		}

		public VectorD Cross (VectorD r)
		{
			// Right-handed: XAxis crossed with YAxis gives ZAxis.
			return new VectorD(_Y * r._Z - _Z * r._Y,
			        _Z * r._X - _X * r._Z,
			        _X * r._Y - _Y * r._X);
		}

		public static implicit operator double[](VectorD v)
		{
			double[] r = new double[3];
			r[0] = v.X;
			r[1] = v.Y;
			r[2] = v.Z;
			return r;
		}

		/// <summary>
		/// Each cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
		/// </summary>
		public static implicit operator int[](VectorD v)
		{
			int[] r = new int[3];
			r[0] = (int)v.X;
			r[1] = (int)v.Y;
			r[2] = (int)v.Z;
			return r;
		}

		/// <summary>
		/// Reads only the first three elements; a shorter array throws IndexOutOfRangeException.
		/// </summary>
		public static implicit operator VectorD(double[] v)
		{
			return new VectorD(v[0], v[1], v[2]);
		}

		public static implicit operator VectorD(int[] v)
		{
			return new VectorD(v[0], v[1], v[2]);
		}

		/// <summary>
		/// Lets a scalar stand for a vector with that value in every component, so v == 0 compares
		/// every component with 0.
		/// </summary>
		public static implicit operator VectorD (double  v)
		{
			return new VectorD(v, v, v);
		}

		public static implicit operator Point (VectorD v)
		{
			return new Point((float) v.X, (float) v.Y);
		}

		public static VectorD operator +(VectorD l, VectorD r)
		{
			return new VectorD(l._X + r._X, l._Y + r._Y, l._Z + r._Z);
		}

		public static VectorD operator +(double l, VectorD r)
		{
			return new VectorD(l + r._X, l + +r._Y, l + +r._Z);
		}

		public static VectorD operator +(VectorD l, double r)
		{
			return new VectorD(l._X + r, l._Y + r, l._Z + r);
		}

		public static VectorD operator -(VectorD l, VectorD r)
		{
			return new VectorD(l._X - r._X, l._Y - r._Y, l._Z - r._Z);
		}

		public static VectorD operator -(double l, VectorD r)
		{
			return new VectorD(l - r._X, l - r._Y, l - r._Z);
		}

		public static VectorD operator -(VectorD l, double r)
		{
			return new VectorD(l._X - r, l._Y - r, l._Z - r);
		}

		public static VectorD operator -(VectorD l)
		{
			return new VectorD(-l._X, -l._Y, -l._Z);
		}

		public static VectorD operator *(VectorD l, double r)
		{
			return new VectorD(l._X * r, l._Y * r, l._Z * r);
		}

		public static VectorD operator *(double r, VectorD l)
		{
			return new VectorD(l._X * r, l._Y * r, l._Z * r);
		}

		/// <summary>
		/// A componentwise product, not a dot or a cross product.
		/// </summary>
		public static VectorD operator *(VectorD l, VectorD r)
		{
			return new VectorD(l._X * r._X, l._Y * r._Y, l._Z * r._Z);
		}

		/// <summary>
		/// Works componentwise. A zero component in the divisor gives infinity or NaN instead of an
		/// exception.
		/// </summary>
		public static VectorD operator /(VectorD l, VectorD r)
		{
			return new VectorD(l._X / r._X, l._Y / r._Y, l._Z / r._Z);
		}

		public static VectorD operator /(VectorD l, double r)
		{
			return new VectorD(l._X / r, l._Y / r, l._Z / r);
		}

		public static VectorD operator /(double r, VectorD l)
		{
			return new VectorD(r / l._X, r / l._Y, r / l._Z);
		}

		public static bool operator ==(VectorD l, VectorD r)
		{
			return (l.X == r.X) && (l.Y == r.Y) && (l.Z == r.Z);
		}

		public static bool operator !=(VectorD l, VectorD r)
		{
			return (l.X != r.X) || (l.Y != r.Y) || !(l.Z == r.Z);
		}

		/// <summary>
		/// Holds only when it holds in all three components, so (1, 2, 0) and (2, 1, 0) are neither
		/// &lt; nor &gt;= each other.
		/// </summary>
		public static bool operator >(VectorD l, VectorD r)
		{
			return (l.X > r.X) && (l.Y > r.Y) && (l.Z > r.Z);
		}

		public static bool operator >=(VectorD l, VectorD r)
		{
			return (l.X >= r.X) && (l.Y >= r.Y) && (l.Z >= r.Z);
		}

		public static bool operator <(VectorD l, VectorD r)
		{
			return (l.X < r.X) && (l.Y < r.Y) && (l.Z < r.Z);
		}

		public static bool operator <=(VectorD l, VectorD r)
		{
			return (l.X <= r.X) && (l.Y <= r.Y) && (l.Z <= r.Z);
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so -7.5 % 2 gives -1.5.
		/// </summary>
		public static VectorD operator %(VectorD l, double mod)
		{
			return new VectorD(l._X % mod, l._Y % mod, l._Z % mod);
		}

		public static double Dot(VectorD a, VectorD b)
		{
			return a.Dot(b);
		}

		public static VectorD Cross(VectorD a, VectorD b)
		{
			return a.Cross(b);
		}

		public static readonly VectorD XAxis = new VectorD(1, 0, 0);
		public static readonly VectorD YAxis = new VectorD(0, 1, 0);
		public static readonly VectorD ZAxis = new VectorD(0, 0, 1);

		public static readonly VectorD One = new VectorD(1, 1, 1);
		public static readonly VectorD Zero = new VectorD();

		public override bool Equals(object obj)
		{
			return (obj is VectorD) && this == (VectorD)obj;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public VectorD Negify()
		{
			return new VectorD(-X, -Y, -Z);
		}

		public double Length
		{
			get
			{
				return Math.Sqrt(LengthSquared);
			}
		}

		public double LengthSquared
		{
			get
			{
				return X * X + Y * Y + Z * Z;
			}
		}

		public void SetZ (double z)
		{
			_Z = z;
		}

		/// <summary>
		/// Scales by the reciprocal of the length. A zero vector gets an infinite reciprocal and
		/// therefore NaN components.
		/// </summary>
		public VectorD Normalize()
		{
			double l = 1 / (Length);
			return this * l;
		}

		/// <summary>
		/// Changes this value in place. Called on a copy, such as a value returned by a property,
		/// the change is lost.
		/// </summary>
		public void NormalizeSelf()
		{
			double l = 1 / (Length);
			X *= l;
			Y *= l;
			Z *= l;
		}

		/// <summary>
		/// Rounds each component toward zero to a multiple of p: with p of 2, 7.5 gives 6 and -7.5
		/// gives -6.
		/// </summary>
		public VectorD Mod(double p)
		{
			double rx, ry, rz;
			rx = _X % p;
			ry = _Y % p;
			rz = _Z % p;
			return new VectorD(_X - rx, _Y - ry, _Z - rz);
		}

		public VectorD Floor()
		{
			return new VectorD(Math.Floor(_X), Math.Floor(_Y), Math.Floor(_Z));
		}

		public VectorD Ceiling()
		{
			return new VectorD(Math.Ceiling(_X), Math.Ceiling(_Y), Math.Ceiling(_Z));
		}

		public VectorD LinearInterpolate(VectorD point, double percent)
		{
			// Double.Equals treats NaN as equal to NaN, so a NaN percent becomes 0 and the result
			// is this vector. A percent of 0.25 gives three quarters of this plus one quarter of
			// point.
			if (percent.Equals(Double.NaN))
				percent = 0;
			return this * (1 - percent) + point * percent;
		}

		public VectorD Max (VectorD VectorD)
		{
			return new VectorD(Math.Max(X, VectorD.X), Math.Max(Y, VectorD.Y), Math.Max(Z, VectorD.Z));
		}

		public VectorD Min(VectorD VectorD)
		{
			return new VectorD(Math.Min(X, VectorD.X), Math.Min(Y, VectorD.Y), Math.Min(Z, VectorD.Z));
		}

		public VectorD Midpoint(VectorD VectorD)
		{
			return new VectorD((_X + VectorD._X) * 0.5, (_Y + VectorD._Y) * 0.5, (_Z + VectorD._Z) * 0.5);
		}

		public void Save(BinaryWriter w)
		{
			w.Write(_X);
			w.Write(_Y);
			w.Write(_Z);
		}

		/// <summary>
		/// Reads the three doubles in the order Save writes them.
		/// </summary>
		public void Load(BinaryReader r)
		{
			_X = r.ReadDouble();
			_Y = r.ReadDouble();
			_Z = r.ReadDouble();
		}

		/// <summary>
		/// Removes spaces and strips angle brackets, so "&lt;1, 2, 3&gt;" and "1,2,3" both give (1,
		/// 2, 3). Fewer than three numbers throws, and extra numbers are ignored.
		/// </summary>
		public static VectorD Parse(string s)
		{
			s = s.Replace(" ", "");
			if (s.StartsWith("<"))
				s = s.TrimStart('<').TrimEnd('>');
			string[] nums = s.Split(',');
			return new VectorD(double.Parse(nums[0]), double.Parse(nums[1]), double.Parse(nums[2]));
		}

		/// <summary>
		/// An index of 0 takes that component from this vector and any other value takes it from
		/// right: Swizzle(r, 0, 1, 0) gives (X, r.Y, Z).
		/// </summary>
		public VectorD Swizzle(VectorD right, int x, int y, int z)
		{
			return new VectorD(x == 0 ? this.X : right.X, y == 0 ? this.Y : right.Y, z == 0 ? this.Z : right.Z);
		}

		/// <summary>
		/// Each swizzle property lists the components in the order its name gives, so YZX is (Y, Z,
		/// X).
		/// </summary>
		public VectorD XXX
		{
			get { return new VectorD(X, X, X); }
		}
		public VectorD YXX
		{
			get { return new VectorD(Y, X, X); }
		}
		public VectorD ZXX
		{
			get { return new VectorD(Z, X, X); }
		}
		public VectorD XYX
		{
			get { return new VectorD(X, Y, X); }
		}
		public VectorD YYX
		{
			get { return new VectorD(Y, Y, X); }
		}
		public VectorD ZYX
		{
			get { return new VectorD(Z, Y, X); }
		}
		public VectorD XZX
		{
			get { return new VectorD(X, Z, X); }
		}
		public VectorD YZX
		{
			get { return new VectorD(Y, Z, X); }
		}
		public VectorD ZZX
		{
			get { return new VectorD(Z, Z, X); }
		}
		public VectorD XXY
		{
			get { return new VectorD(X, X, Y); }
		}
		public VectorD YXY
		{
			get { return new VectorD(Y, X, Y); }
		}
		public VectorD ZXY
		{
			get { return new VectorD(Z, X, Y); }
		}
		public VectorD XYY
		{
			get { return new VectorD(X, Y, Y); }
		}
		public VectorD YYY
		{
			get { return new VectorD(Y, Y, Y); }
		}
		public VectorD ZYY
		{
			get { return new VectorD(Z, Y, Y); }
		}
		public VectorD XZY
		{
			get { return new VectorD(X, Z, Y); }
		}
		public VectorD YZY
		{
			get { return new VectorD(Y, Z, Y); }
		}
		public VectorD ZZY
		{
			get { return new VectorD(Z, Z, Y); }
		}
		public VectorD XXZ
		{
			get { return new VectorD(X, X, Z); }
		}
		public VectorD YXZ
		{
			get { return new VectorD(Y, X, Z); }
		}
		public VectorD ZXZ
		{
			get { return new VectorD(Z, X, Z); }
		}
		public VectorD XYZ
		{
			get { return new VectorD(X, Y, Z); }
		}
		public VectorD YYZ
		{
			get { return new VectorD(Y, Y, Z); }
		}
		public VectorD ZYZ
		{
			get { return new VectorD(Z, Y, Z); }
		}
		public VectorD XZZ
		{
			get { return new VectorD(X, Z, Z); }
		}
		public VectorD YZZ
		{
			get { return new VectorD(Y, Z, Z); }
		}
		public VectorD ZZZ
		{
			get { return new VectorD(Z, Z, Z); }
		}
	}
}
