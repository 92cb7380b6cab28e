using CRUISE;
using System;
using System.IO;
using System.Text;

namespace CRUISE.Math3D
{
	/// <summary>
	/// A 3D Vector class with commonly used orientation methods.
	/// </summary>
	public struct Vector
	{
		/// <summary>
		/// A public static flag that nothing shown here reads.
		/// </summary>
		public static bool Slow = false;
		
		/// <summary>
		/// A Vector representing the X axis
		/// </summary>
		public static readonly Vector XAxis = new Vector(1f, 0f, 0f);
		
		/// <summary>
		/// A Vector representing the Y axis
		/// </summary>
		public static readonly Vector YAxis = new Vector(0f, 1f, 0f);
		
		/// <summary>
		/// A Vector representing the Z axis
		/// </summary>
		public static readonly Vector ZAxis = new Vector(0f, 0f, 1f);
		
		/// <summary>
		/// A Vector representing an all to 1 vector
		/// </summary>
		public static readonly Vector One = new Vector(1f, 1f, 1f);
		
		/// <summary>
		/// A Vector representing an all to 0 vector
		/// </summary>
		public static readonly Vector Zero = new Vector(0f, 0f, 0f);
		
		private float _X;
		
		private float _Y;
		
		private float _Z;
		
		/// <summary>
		/// Construct a vector that points to with the user given x, y, z
		/// coordinates.  
		/// </summary>
		/// <param name="x">The X coord of the vector.</param>
		/// <param name="y">The Y coord of the vector.</param>
		/// <param name="z">The Z coord of the vector.</param>
		public Vector(float x, float y, float z)
		{
			_X = x;
			_Y = y;
			_Z = z;
		}
		
		/// <summary>
		/// Construct a vector that points to with the same coordinates as
		/// the other vector.
		/// </summary>
		/// <param name="v">The vector to have the same coordinates as.</param>
		public Vector(Vector v)
		{
			_X = v.X;
			_Y = v.Y;
			_Z = v.Z;
		}

		/// <summary>
		/// A Point carries no depth, so Z is set to 0.
		/// </summary>
		public Vector(Point p)
		{
			_X = p.X;
			_Y = p.Y;
			_Z = 0;
		}
		
		/// <summary>
		/// The X value of the vector.
		/// </summary>
		public float X
		{
			get
			{
				return _X;
			}
			
			set
			{
				_X = value;
			}
		}
		
		/// <summary>
		/// The Y value of the vector.
		/// </summary>
		public float Y
		{
			get
			{
				return _Y;
			}
			
			set
			{
				_Y = value;
			}
		}
		
		/// <summary>
		/// The Z value of the vector.
		/// </summary>
		public float Z
		{
			get
			{
				return _Z;
			}
			
			set
			{
				_Z = value;
			}
		}
		
		/// <summary>
		/// Generate a string representation of the vector
		/// in the form: <x, y, z>
		/// </summary>
		/// <returns>A string representation of the vector.</returns>
		public override string ToString()
		{
			// Uses current-culture number formatting, so Parse may not read back this output where
			// the decimal separator is a comma.
			return new StringBuilder("<").Append(X).Append(", ").Append(Y).Append(", ").Append(Z).Append(">").ToString();
		}

		/// <summary>
		/// Calculates the dot product of the given vectors.
		/// </summary>
		/// <param name="r">Vector to dot against.</param>
		/// <returns>A float representing the dot product of the 
		/// two vectors.</returns>
		/// <remarks>The return emits a float for performance.</remarks>
		public float Dot(Vector r)
		{
			return X * r.X + Y * r.Y + Z * r.Z;
		}
  
		/// <summary>
		/// Calculates the cross product of two vectors
		/// </summary>
		/// <param name="r">The vector to cross against.</param>
		/// <returns>The cross product of the two vectors.</returns>
		public Vector Cross(Vector r)
		{
			// Right-handed cross product, for example XAxis.Cross(YAxis) gives ZAxis.
			return new Vector(_Y * r._Z - _Z * r._Y, _Z * r._X - _X * r._Z, _X * r._Y - _Y * r._X);
		}
		
		/// <summary>
		/// Converts a vector to a three element array.
		/// </summary>
		/// <param name="v">The vector to convert.</param>
		/// <returns>An array of floats of the form:
		/// {v.X, v.Y, v.Z} </returns>
		public static implicit operator float [] (Vector v)
		{
			float [] r = new float[3];
			r[0] = v.X; r[1] = v.Y; r[2] = v.Z;
			return r;
		}

		/// <summary>
		/// Converts a vector to a three element array.
		/// </summary>
		/// <param name="v">The vector to convert.</param>
		/// <returns>An array of ints of the form:
		/// {v.X, v.Y, v.Z} ... Where every value is converted
		/// to it's truncated value.
		/// </returns>
		public static implicit operator int [] (Vector v)
		{
			int [] r = new int[3];
			// Casts truncate toward zero, so -1.7 becomes -1, not -2.
			r[0] = (int) v.X; r[1] = (int) v.Y; r[2] = (int) v.Z;
			return r;
		}
		
		/// <summary>
		/// Converts a three value float array to a vector
		/// </summary>
		/// <param name="v">The float array to convert.</param>
		/// <returns>A vector of the form:
		/// <v[0], v[1], v[2]⪧
		/// </returns>
		public static implicit operator Vector (float [] v)
		{
			// Only the first three elements are read; fewer than three throws.
			return new Vector(v[0], v[1], v[2]);
		}
		
		/// <summary>
		/// Converts a three value int array to a vector
		/// </summary>
		/// <param name="v">The int array to convert.</param>
		/// <returns>A vector of the form:
		/// <v[0], v[1], v[2]⪧
		/// </returns>
		public static implicit operator Vector (int [] v)
		{
			return new Vector((float) v[0], (float) v[1], (float) v[2]);
		}

		/// <summary>
		/// Converts a float to a vector
		/// </summary>
		/// <param name="v">The float to convert.</param>
		/// <returns>A vector of the form:
		/// <v, v, v>
		/// </returns>
		public static implicit operator Vector (float v)
		{
			// Lets a plain float take part in Vector arithmetic as a uniform vector.
			return new Vector(v, v, v);
		}

		public static implicit operator Point(Vector v)
		{
			// Z is dropped.
			return new Point(v.X, v.Y);
		}
		
		/// <summary>
		/// Calculates the sum of two vectors.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand vector</param>
		/// <returns>A vector representing the components of 
		/// each vector added by one another.</returns>
		/// <remarks>This method uses no bounds checking 
		/// whatsoever.</remarks>
		public static Vector operator+(Vector l, Vector r)
		{
			return new Vector(l._X + r._X, l._Y + r._Y, l._Z + r._Z);
		}
		
		/// <summary>
		/// Calculates the sum of the scalar and a vector.
		/// </summary>
		/// <param name="l">The left hand scalar.</param>
		/// <param name="r">The right hand vector</param>
		/// <returns>A vector representing the components of 
		/// each item added by the scalar.</returns>
		/// <remarks>This method uses no bounds checking 
		/// whatsoever.</remarks>
		public static Vector operator+(float l, Vector r)
		{
			return new Vector(l + r._X, l + r._Y, l + r._Z);
		}
		
		/// <summary>
		/// Calculates the sum of the vector and a scalar.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand scalar</param>
		/// <returns>A vector representing the components of 
		/// each vector added by the scalar.</returns>
		/// <remarks>This method uses no bounds checking 
		/// whatsoever.</remarks>
		public static Vector operator+(Vector l, float r)
		{
			return new Vector(l._X + r, l._Y + r, l._Z + r);
		}

		/// <summary>
		/// Calculates the difference of the two vectors.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand vector.</param>
		/// <returns>A vector that is the composition of 2 vectors
		/// subtracting one another.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.
		/// </remarks>
		public static Vector operator-(Vector l, Vector r)
		{
			return new Vector(l._X - r._X, l._Y - r._Y, l._Z - r._Z);
		}

		/// <summary>
		/// Calculates the difference of the scalar and vector.
		/// </summary>
		/// <param name="l">The left hand scalar.</param>
		/// <param name="r">The right hand vector.</param>
		/// <returns>A vector that is the composition of a scalar and
		/// a vector to subtract the scalar from each component of 
		/// the vector.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.
		/// Due to C# type naming oddities, the type of l and r must
		/// be floats, so usage of a variable float scalar of type
		/// float in both the left and right side of the functions
		/// returns a float, not a vector.  Use Vector if given
		/// on left or right side of the scalar.
		/// </remarks>
		public static Vector operator-(float l, Vector r)
		{
			return new Vector(l - r._X, l - r._Y, l - r._Z);
		}
		
		/// <summary>
		/// Calculates the difference of the vector and scalar.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand scalar.</param>
		/// <returns>A vector that is the composition of a vector and
		/// a scalar to subtract the scalar from each component of 
		/// the vector.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.
		/// Due to C# type naming oddities, the type of l and r must
		/// be floats, so usage of a variable float scalar of type
		/// float in both the left and right side of the functions
		/// returns a float, not a vector.  Use Vector if given
		/// on left or right side of the scalar.
		/// </remarks>
		public static Vector operator-(Vector l, float r)
		{
			return new Vector(l._X - r, l._Y - r, l._Z - r);
		}
		
		/// <summary>
		/// Negates the vector.
		/// </summary>
		/// <param name="l">The vector to negate.</param>
		/// <returns>A vector representing all opposite values
		/// of the vector.
		/// </returns>
		public static Vector operator-(Vector l)
		{
			return new Vector(-l._X, -l._Y, -l._Z);
		}

		/// <summary>
		/// Calculates the product of the vector and a scalar
		/// </summary>
		/// <param name="l">Left hand vector to multiply</param>
		/// <param name="r">Right side scalar to multiply</param>
		/// <returns>A vector that represents the
		/// product of the scalar and every value
		/// in the vector.
		/// </returns>
		/// <remarks>This method uses no bounds checking whatsoever.
		/// Due to C# type naming oddities, the type of l and r must
		/// be floats, so usage of a variable float scalar of type
		/// float in both the left and right side of the functions
		/// returns a float, not a vector.  Use Vector if given
		/// on left or right side of the scalar.
		/// </remarks>
		public static Vector operator*(Vector l, float r)
		{
			return new Vector(l._X * r, l._Y * r, l._Z * r);
		}
		
		/// <summary>
		/// Calculates the product of the vector and a scalar
		/// </summary>
		/// <param name="r">Right hand vector to multiply</param>
		/// <param name="l">Left hand scalar to multiply.</param>
		/// <returns>A vector that represents the
		/// product of the scalar and every value
		/// in the vector.
		/// </returns>
		/// <remarks>This method uses no bounds checking whatsoever.
		/// Due to C# type naming oddities, the type of l and r must
		/// be floats, so usage of a variable float scalar of type
		/// float in both the left and right side of the functions
		/// returns a float, not a vector.  Use Vector if given
		/// on left or right side of the scalar.
		/// </remarks>
		public static Vector operator*(float r, Vector l)
		{
			return new Vector(l._X * r, l._Y * r, l._Z * r);
		}
		
		/// <summary>
		/// Calculates the product of two vectors.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand vector.</param>
		/// <returns>A vector that represents
		/// the product of each vector by each other
		/// in terms of components.  This does not
		/// return the dot product.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.</remarks>
		public static Vector operator*(Vector l, Vector r)
		{
			return new Vector(l._X * r._X, l._Y * r._Y, l._Z * r._Z);
		}

		/// <summary>
		/// Calculates the quotient of two vectors.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand vector</param>
		/// <returns>A vector that represents the quotient of each
		/// vector divided by one another in terms of vector components.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.</remarks>
		public static Vector operator/(Vector l, Vector r)
		{
			// Components are divided as floats, so a zero divisor gives infinity or NaN instead of
			// throwing.
			return new Vector(l._X / r._X, l._Y / r._Y, l._Z / r._Z);
		}
  
		/// <summary>
		/// Calculates the quotient of a vector and a scalar.
		/// </summary>
		/// <param name="l">The left hand vector.</param>
		/// <param name="r">The right hand scalar</param>
		/// <returns>A vector that represents the quotient of each
		/// vector component divided by the scalar.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.</remarks>
		public static Vector operator/(Vector l, float r)
		{
			return new Vector(l._X / r, l._Y / r, l._Z / r);
		}

		/// <summary>
		/// Calculates the quotient of a scalar and a vector.
		/// </summary>
		/// <param name="r">The left hand scalar.</param>
		/// <param name="l">The right hand vector</param>
		/// <returns>A vector that represents the scalar divided
		/// by each of the vector components.</returns>
		/// <remarks>This method uses no bounds checking whatsoever.</remarks>
		public static Vector operator/(float r, Vector l)
		{
			return new Vector(r / l._X, r / l._Y, r / l._Z);
		}

		/// <summary>
		/// Compares two vectors to see if they are equivalent.
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if the vectors are equivalent, false otherwise.</returns>
		public static bool operator==(Vector l, Vector r)
		{
			// Exact float comparison with no tolerance, so results of arithmetic may differ in the
			// last bit.
			return l.X == r.X && l.Y == r.Y && l.Z == r.Z;
		}
  
		/// <summary>
		/// Compares two vectors to see if they are not equivalent.
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if the vectors are not equivalent, false otherwise.</returns>
		public static bool operator!=(Vector l, Vector r)
		{
			return l.X != r.X || l.Y != r.Y || l.Z != r.Z;
		}

		/// <summary>
		/// Compares two vectors to see if the left is greater than
		/// the right.
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if all values in l is greater than values
		/// in r, false otherwise.
		/// </returns>
		public static bool operator>(Vector l, Vector r)
		{
			// True only when every component is greater, so some pairs are neither greater, less
			// nor equal.
			return l.X > r.X && l.Y > r.Y && l.Z > r.Z;
		}

		/// <summary>
		/// Compares two vectors to see if the left is greater than
		/// or equal to the right
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if all values in l is greater than or
		/// equal to values in r, false otherwise.
		/// </returns>
		public static bool operator>=(Vector l, Vector r)
		{
			return l.X >= r.X && l.Y >= r.Y && l.Z >= r.Z;
		}

		/// <summary>
		/// Compares two vectors to see if the left is less than
		/// the right.
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if all values in r are
		/// greater than the values in l, false otherwise.
		/// </returns>
		public static bool operator<(Vector l, Vector r)
		{
			return l.X < r.X && l.Y < r.Y && l.Z < r.Z;
		}
  
		/// <summary>
		/// Compares two vectors to see if the left is less than
		/// or equal to the right.
		/// </summary>
		/// <param name="l">The left hand Vector.</param>
		/// <param name="r">The right hand Vector.</param>
		/// <returns>True if all values in r are greater than
		/// or equal to the values in l, false otherwise.
		/// </returns>
		public static bool operator<=(Vector l, Vector r)
		{
			return l.X <= r.X && l.Y <= r.Y && l.Z <= r.Z;
		}

		/// <summary>
		/// Calculates the modulus of each of the vector's components
		/// with a scalar.
		/// </summary>
		/// <param name="l">The vector to take the modulus of.</param>
		/// <param name="mod">The scalar to mod the vector components
		/// against.</param>
		/// <returns>A vector representing the remainder of the vector
		/// mod with the module s.</returns>
		public static Vector operator%(Vector l, float mod)
		{
			// Uses C#'s % remainder, which keeps the sign of the dividend, for example -5 % 3
			// gives -2.
			return new Vector(l._X % mod, l._Y % mod, l._Z % mod);
		}
		
		/// <summary>
		/// Calculates the dot product of the given vectors.
		/// </summary>
		/// <param name="a">Left hand vector to dot.</param>
		/// <param name="b">Right hand vector to dot.</param>
		/// <returns>A float representing the dot product of the 
		/// two vectors.</returns>
		/// <remarks>The return emits a float for performance.</remarks>
		public static float Dot(Vector a, Vector b)
		{
			return a.Dot(b);
		}

		/// <summary>
		/// Calculates the cross product of two vectors.
		/// </summary>
		/// <param name="a">Left hand vector to cross.</param>
		/// <param name="b">Right hand vector to cross.</param>
		/// <returns>The cross product of the two vectors.</returns>
		public static Vector Cross(Vector a, Vector b)
		{
			return a.Cross(b);
		}
		
		/// <summary>
		/// Compares two vectors to see if they are equal.
		/// </summary>
		/// <param name="obj">The object to compare against the value of the vector.</param>
		/// <returns>True if the object is a vector and is equal
		/// to the value of the vector, false otherwise, including
		/// if the object was the wrong type.
		/// </returns>
		public override bool Equals(object obj)
		{
			return obj is Vector && this == (Vector) obj;
		}
		
		/// <summary>
		/// Creates a hash code for the given vector.
		/// </summary>
		/// <returns>The hash code of the value of the vector.</returns>
		public override int GetHashCode()
		{
			// Hashes the formatted text, which keeps it consistent with Equals, since equal
			// components print the same.
			return ToString().GetHashCode();
		}
		
		/// <summary>
		/// Negates the vector.
		/// </summary>
		/// <returns>A vector representing all opposite values
		/// of the vector.
		/// </returns>
		public Vector Negify()
		{
			return new Vector(-X, -Y, -Z);
		}
		
		/// <summary>
		/// Calculates the length of the vector
		/// </summary>
		/// <returns>A float that represents the length
		/// of the vector.
		/// </returns>
		/// <remarks>Returns a float for performance</remarks>
		public float Length
		{
			get
			{
				// Squares are summed as floats, so very large components can overflow to infinity
				// before the root is taken.
				return (float)Math.Sqrt(LengthSquared);
			}
		}

		public double LengthD
		{
			get
			{
				return Math.Sqrt(LengthSquaredD);
			}
		}

		/// <summary>
		/// Calculates the length squared of the vector (no
		/// square root)
		/// </summary>
		/// <returns>A float that represents the length squared
		/// of the vector.
		/// </returns>
		/// <remarks>Returns a float for performance</remarks>
		public float LengthSquared
		{
			get
			{
				return X * X + Y * Y + Z * Z;
			}
		}

		public double LengthSquaredD
		{
			get
			{
				// Each component is widened first, so squaring does not overflow the float range.
				return (double)X * (double)X + (double)Y * (double)Y + (double)Z * (double)Z;
			}
		}

		/// <summary>
		/// Sets the z value of the vector.
		/// </summary>
		/// <param name="z">Z value to set vector to.</param>
		public void SetZ(float z)
		{
			_Z = z;
		}

		/// <summary>
		/// Normalizes the vector
		/// </summary>
		/// <returns>A normalized vector</returns>
		public Vector Normalize()
		{
			// Returns a normalized copy instead of self-normalizing.
			float invLength = 1f / Length;
			return this * invLength;
		}
		
		/// <summary>
		/// Normalizes the vector in-place
		/// </summary>
		public void NormalizeSelf()
		{
			// As in Normalize, a zero-length vector turns into NaN here.
			float invLength = 1f / Length;
			X *= invLength;
			Y *= invLength;
			Z *= invLength;
		}
		
		/// <summary>
		/// Computes the modulo of the vector and p.
		/// </summary>
		/// <param name="p">The value to mod the vector against.</param>
		/// <returns>The vector with the remainder of each
		/// component mod p taken away.</returns>
		public Vector Mod(float p)
		{
			// Subtracting the remainder rounds each component toward zero to a multiple of p, for
			// example 7 with p = 3 gives 6 and -7 gives -6.
			float x = _X % p;
			float y = _Y % p;
			float z = _Z % p;
			return new Vector(_X - x, _Y - y, _Z - z);
		}

		/// <summary>
		/// Floor's all the components of the give vector.
		/// </summary>
		/// <returns>A vector with all the components floored.
		/// </returns>
		public Vector Floor()
		{
			return new Vector((float) Math.Floor(_X), (float) Math.Floor(_Y), (float) Math.Floor(_Z));
		}

		/// <summary>
		/// Ceiling's all the components of the give vector.
		/// </summary>
		/// <returns>A vector with all the components ceiling'd.
		/// </returns>
		public Vector Ceiling()
		{
			return new Vector((float) Math.Ceiling(_X), (float) Math.Ceiling(_Y), (float) Math.Ceiling(_Z));
		}
		
		/// <summary>
		/// Linear interpolates the percentage from this vector to the other vector.
		/// </summary>
		/// <param name="point">The other vector to interpolate.</param>
		/// <param name="percent">A float between 0.0 and 1.0 that 
		/// represents the percentage to interpolate the vectors.</param>
		/// <returns>A vector between the given vector and this vector.
		/// </returns>
		public Vector LinearInterpolate(Vector point, float percent)
		{
			// NaN never equals itself with ==, but float.Equals treats NaN as equal, so this check
			// does catch it.
			if (percent.Equals(float.NaN))
			{
				percent = 0;
			}
			
			// Percent is not clamped, so values outside 0..1 extrapolate past either end.
			return this * (1 - percent) + point * percent;
		}
		
		/// <summary>
		/// Takes the maximum of each component of the given vectors.
		/// </summary>
		/// <param name="vector">Vector to compare against.</param>
		/// <returns>Returns the vector of maximums.</returns>
		public Vector Max(Vector vector)
		{
			return new Vector(Math.Max(X, vector.X), Math.Max(Y, vector.Y), Math.Max(Z, vector.Z));
		}

		/// <summary>
		/// Takes the minimum components of the two vectors
		/// </summary>
		/// <param name="vector">Vector to calculate the minimum against.</param>
		/// <returns>A vector representing the minimum of x,
		/// y, and z.</returns>
		public Vector Min(Vector vector)
		{
			return new Vector(Math.Min(X, vector.X), Math.Min(Y, vector.Y), Math.Min(Z, vector.Z));
		}

		/// <summary>
		/// Calculates the midpoint of two vectors.
		/// </summary>
		/// <param name="vector">The vector to calculate the midpoint against.</param>
		/// <returns>Returns the midpoint of the two vectors.</returns>
		public Vector Midpoint(Vector vector)
		{
			return new Vector((_X + vector._X) * 0.5f, (_Y + vector._Y) * 0.5f, (_Z + vector._Z) * 0.5f);
		}

		public void Save(BinaryWriter w)
		{
			// Writes the components in X, Y, Z order; Load must read in the same order.
			w.Write(_X);
			w.Write(_Y);
			w.Write(_Z);
		}

		public void Load(BinaryReader r)
		{
			_X = r.ReadSingle();
			_Y = r.ReadSingle();
			_Z = r.ReadSingle();
		}

		/// <summary>
		/// Mostly a glsl function... programmatic way
		/// of swizzling values
		/// </summary>
		/// <param name="right">Right hand vector to swizzle against</param>
		/// <param name="x">If 0, left, if 1 right</param>
		/// <param name="y">If 0, left, if 1 right</param>
		/// <param name="z">If 0, left, if 1 right</param>
		/// <returns>The swizzled vector.</returns>
		public Vector Swizzle(Vector right, int x, int y, int z)
		{
			// Any non-zero selector picks the right vector, not only 1.
			return new Vector(x == 0 ? this.X : right.X,
								y == 0 ? this.Y : right.Y,
								z == 0 ? this.Z : right.Z);
		}

		#region Permute ZYX and YXZ...
		public Vector XXX
		{
			get
			{
				return new Vector(this.X, this.X, this.X);
			}
		}

		public Vector YXX
		{
			get
			{
				return new Vector(this.Y, this.X, this.X);
			}
		}

		public Vector ZXX
		{
			get
			{
				return new Vector(this.Z, this.X, this.X);
			}
		}

		public Vector XYX
		{
			get
			{
				return new Vector(this.X, this.Y, this.X);
			}
		}

		public Vector YYX
		{
			get
			{
				return new Vector(this.Y, this.Y, this.X);
			}
		}

		public Vector ZYX
		{
			get
			{
				return new Vector(this.Z, this.Y, this.X);
			}
		}

		public Vector XZX
		{
			get
			{
				return new Vector(this.X, this.Z, this.X);
			}
		}

		public Vector YZX
		{
			get
			{
				return new Vector(this.Y, this.Z, this.X);
			}
		}

		public Vector ZZX
		{
			get
			{
				return new Vector(this.Z, this.Z, this.X);
			}
		}

		public Vector XXY
		{
			get
			{
				return new Vector(this.X, this.X, this.Y);
			}
		}

		public Vector YXY
		{
			get
			{
				return new Vector(this.Y, this.X, this.Y);
			}
		}

		public Vector ZXY
		{
			get
			{
				return new Vector(this.Z, this.X, this.Y);
			}
		}

		public Vector XYY
		{
			get
			{
				return new Vector(this.X, this.Y, this.Y);
			}
		}

		public Vector YYY
		{
			get
			{
				return new Vector(this.Y, this.Y, this.Y);
			}
		}

		public Vector ZYY
		{
			get
			{
				return new Vector(this.Z, this.Y, this.Y);
			}
		}

		public Vector XZY
		{
			get
			{
				return new Vector(this.X, this.Z, this.Y);
			}
		}

		public Vector YZY
		{
			get
			{
				return new Vector(this.Y, this.Z, this.Y);
			}
		}

		public Vector ZZY
		{
			get
			{
				return new Vector(this.Z, this.Z, this.Y);
			}
		}

		public Vector XXZ
		{
			get
			{
				return new Vector(this.X, this.X, this.Z);
			}
		}

		public Vector YXZ
		{
			get
			{
				return new Vector(this.Y, this.X, this.Z);
			}
		}

		public Vector ZXZ
		{
			get
			{
				return new Vector(this.Z, this.X, this.Z);
			}
		}

		public Vector XYZ
		{
			get
			{
				return new Vector(this.X, this.Y, this.Z);
			}
		}

		public Vector YYZ
		{
			get
			{
				return new Vector(this.Y, this.Y, this.Z);
			}
		}

		public Vector ZYZ
		{
			get
			{
				return new Vector(this.Z, this.Y, this.Z);
			}
		}

		public Vector XZZ
		{
			get
			{
				return new Vector(this.X, this.Z, this.Z);
			}
		}

		public Vector YZZ
		{
			get
			{
				return new Vector(this.Y, this.Z, this.Z);
			}
		}

		public Vector ZZZ
		{
			get
			{
				return new Vector(this.Z, this.Z, this.Z);
			}
		}
		#endregion

		#region Parse string into vector
		/// <summary>
		/// Turns a string of the form <x, y, z> or x, y, z into
		/// a vector.
		/// </summary>
		/// <param name="s">String to parse of the correct form.</param>
		/// <returns>The Vector the string parses to.</returns>
		public static Vector Parse(string s)
		{
			// Removes only spaces, so tabs and other whitespace reach float.Parse unchanged.
			s = s.Replace(" ", "");
			if (s.StartsWith("<"))
			{
				// Trims every leading '<' and trailing '>', so "<<1,2,3>>" also parses.
				s = s.TrimStart(new Char[] {'<'}).TrimEnd(new Char[] {'>'});
			}
			
			string[] nums = s.Split(new Char[] {','});
			// Fewer than three parts throws IndexOutOfRangeException; extra parts are ignored.
			return new Vector(float.Parse(nums[0]), float.Parse(nums[1]), float.Parse(nums[2]));
		}
		#endregion

	}
}
