using System;
using CRUISE.Utilities;

namespace CRUISE.Math3D
{
    public struct Quaternion
    {
        private float _W;
        private float _X;
        private float _Y;
        private float _Z;

        /// <summary>
        /// Quaternion W
        /// </summary>
        public float W
        {
            get { return _W; }
            set { _W = value; }
        }

        /// <summary>
        /// Quaternion X
        /// </summary>
        public float X
        {
            get { return _X; }
            set { _X = value; }
        }

        /// <summary>
        /// Quaternion Y
        /// </summary>
        public float Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        /// <summary>
        /// Quaternion Z
        /// </summary>
        public float Z
        {
            get { return _Z; }
            set { _Z = value; }
        }

        /// <summary>
        /// Perform normal quaternion multiplication between two quaternions
        /// </summary>
        public static Quaternion operator *(Quaternion l, Quaternion r)
        {
            return new Quaternion(
                l.W * r.W - l.X * r.X - l.Y * r.Y - l.Z * r.Z,
                l.W * r.X + l.X * r.W + l.Y * r.Z - l.Z * r.Y,
                l.W * r.Y - l.X * r.Z + l.Y * r.W + l.Z * r.X,
                l.W * r.Z + l.X * r.Y - l.Y * r.X + l.Z * r.W
            );
        }

        /// <summary>
        /// Apply a quaternion to a vector
        /// </summary>
        /// <param name="quat"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
		public static Vector operator *(Quaternion quat, Vector vector)
		{
			Vector vec = new Vector(quat.X, quat.Y, quat.Z);
			Vector cross1, cross2;

			cross1 = vec.Cross(vector);
			cross2 = vec.Cross(cross1);

			cross1 *= 2.0f * quat.W;
			cross2 *= 2.0f;

			return vector + cross1 + cross2;
		}

        /// <summary>
        /// Apply a quaternion to a vector
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="quat"></param>
        /// <returns></returns>
		public static Vector operator *(Vector vector, Quaternion quat)
		{
			return quat * vector;
		}

		/// <summary>
		/// Scale a quaternion by a scalar
		/// </summary>
		/// <param name="l"></param>
		/// <returns></returns>
		public static Quaternion operator *(Quaternion l, float scale)
		{
			return new Quaternion(l.W*scale, l.X*scale, l.Y*scale, l.Z*scale);
		}

		/// <summary>
		/// Add two quaternions
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static Quaternion operator +(Quaternion l, Quaternion r)
		{
			return new Quaternion(l.W + r.W, l.X + r.X, l.Y + r.Y, l.Z + r.Z);
		}

		/// <summary>
		/// Subtract two quaternions
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static Quaternion operator -(Quaternion l, Quaternion r)
		{
			return new Quaternion(l.W - r.W, l.X - r.X, l.Y - r.Y, l.Z - r.Z);
		}

		/// <summary>
		/// Divide a quaternion by a scaler
		/// </summary>
		/// <param name="l"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		public static Quaternion operator /(Quaternion l, float scale)
		{
			return new Quaternion(l.W/scale, l.X/scale, l.Y/scale, l.Z/scale);
		}


        /// <summary>
        /// Calculate the "normal" of a quaternion .. for scaling all components to 1
        /// </summary>
        public float Normal
        {
            get
            {
                return (float)Math.Sqrt(W * W + X * X + Y * Y + Z * Z);
            }
        }

        /// <summary>
        /// Flip a quaternion
        /// </summary>
        public Quaternion Invert()
        {
            float norm = Normal;

            if (norm > 0.0f)
            {
                float invNorm = 1.0f / norm;
                return new Quaternion(W * invNorm, -X * invNorm, -Y * invNorm, -Z * invNorm);
            }

            return Quaternion.Identity;
        }

        /// <summary>
        /// Get the size squared of a quaternion
        /// </summary>
        public float LengthSquared
        {
            get
            {
                return X * X + Y * Y + Z * Z + W * W;
            }
        }

        /// <summary>
        /// Get the length of a quaternion
        /// </summary>
        public float Length
        {
            get
            {
                return (float)Math.Sqrt(LengthSquared);
            }
        }

        /// <summary>
        /// Retrieve the current angle/axis of a quaternion. The axis is the X, Y, Z part made unit
        /// length; without one (no turn) the angle is 0 about the X axis.
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="axis"></param>
        public void GetAngleAxis(ref Angle angle, ref Vector axis)
        {
            float lenSq = X * X + Y * Y + Z * Z;
            if (lenSq > 0.0f)
            {
                if (W > 1.0f || W < -1.0f)
                { angle.Radians = 0.0f; }
                else
                {
                    angle.Radians = 2.0f * (float)Math.Acos(W);
                }

                float invLength = 1.0f / (float)Math.Sqrt(lenSq);

                axis.X = X * invLength;
                axis.Y = Y * invLength;
                axis.Z = Z * invLength;
            }
            else
            {
                angle.Radians = 0.0f;
                axis = Vector.XAxis;
            }
        }

        /// <summary>
        /// Convert quaternion to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("<{0} {1} {2} {3}>", W, X, Y, Z);
        }

        /// <summary>
        /// Generate a quaternion from a rotation matrix
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static Quaternion CreateFromRotationMatrix(Matrix m)
        {
            float fTrace = m[0, 0] + m[1, 1] + m[2, 2];
            float fRoot, s, x, y, z;

            if (fTrace > 0.0)
            {
                fRoot = (float)Math.Sqrt(fTrace + 1f);
                s = fRoot * (0.5f);
                fRoot = (0.5f) / fRoot;
                x = ((m[2, 1] - m[1, 2]) * fRoot);
                y = ((m[0, 2] - m[2, 0]) * fRoot);
                z = ((m[1, 0] - m[0, 1]) * fRoot);

                return new Quaternion(s, x, y, z);
            }
            else
            {
                int i = 0;
                if (m[1, 1] > m[0, 0])
                    i = 1;
                if (m[2, 2] > m[i, i])
                    i = 2;
                // j and k cycle after i, for example i=2 gives j=0, k=1.
                int j = (i + 1) % 3;
                int k = (j + 1) % 3;
                fRoot = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1f);
                float[] v = { 0f, 0f, 0f, 0f };
                v[i] = (0.5f) * fRoot;
                fRoot = (0.5f) / fRoot;

                v[3] = (m[k, j] - m[j, k]) * fRoot;
                v[j] = (m[j, i] + m[i, j]) * fRoot;
                v[k] = (m[k, i] + m[i, k]) * fRoot;

                return new Quaternion(v[3], v[0], v[1], v[2]);
            }
        }

        /// <summary>
        /// Normalize the current quaterion
        /// </summary>
        public void Normalize()
        {
            float len = this.Length;
            this.X /= len;
            this.Y /= len;
            this.Z /= len;
            this.W /= len;
        }

        /// <summary>
        /// Convert to a rotation matrix
        /// </summary>
        public static implicit operator Matrix(Quaternion l)
        {
            float xx = 2.0f * (l.X * l.X);
            float yy = 2.0f * (l.Y * l.Y);
            float zz = 2.0f * (l.Z * l.Z);
            float wz = l.W * l.Z;
            float xy = 2.0f * l.X * l.Y;
            float xz = 2.0f * l.X * l.Z;
            float wz2 = 2.0f * wz;
            float wy = 2.0f * l.W * l.Y;
            float yz = 2.0f * l.Y * l.Z;
            float xw = 2.0f * l.W * l.X;
            float[] mat = new float[16];

            mat[0] = 1.0f - yy - zz;
            mat[1] = xy - wz2;
            mat[2] = xz + wy;
            mat[4] = xy + wz2;
            mat[5] = 1.0f - xx - zz;
            mat[6] = yz - xw;
            mat[8] = xz - wy;
            mat[9] = yz + xw;
            mat[10] = 1.0f - xx - yy;
            mat[15] = 1.0f;

            return new Matrix(mat);
        }

		/// <summary>
		/// Use a debug/standard Quaternion method, or Old/New style?
		/// </summary>
		public static bool Slow = true;

        /// <summary>
        /// A 0 degree angle (identity quaternion)
        /// </summary>
        public static Quaternion Identity
        {
            get
            {
                return new Quaternion(1, 0, 0, 0);
            }
        }

        public static readonly Quaternion Zero = new Quaternion(0, 0, 0, 0);
        public static readonly Quaternion XAxis = new Quaternion(0, 1, 0, 0);
        public static readonly Quaternion YAxis = new Quaternion(0, 0, 1, 0);
        public static readonly Quaternion ZAxis = new Quaternion(0, 0, 0, 1);
        public static readonly Quaternion WAxis = new Quaternion(1, 0, 0, 0);

        /// <summary>
        /// Construct a quaternion
        /// </summary>
        public Quaternion(float w, float x, float y, float z)
        {
            _W = w;
            _X = x;
            _Y = y;
            _Z = z;
        }

        /// <summary>
        /// Create a Quaternion from radian angle and vector
        /// </summary>
        /// <param name="vec"></param>
        /// <param name="radianangle"></param>
        public Quaternion(Vector vec, float radianangle)
        {
            Quaternion newq = GetRotation(vec, new Angle(radianangle, false));
            _W = newq.W;
            _X = newq.X;
            _Y = newq.Y;
            _Z = newq.Z;
        }

        public Quaternion Rotate(Vector axis, Angle angle)
        {
            Quaternion q = GetRotation(axis, angle);
            return this * q;
        }

        /// <summary>
        /// Axis is expected to be unit length; otherwise the result is not a unit quaternion. For
        /// example, 180° about (0,0,1) gives (0,0,0,1).
        /// </summary>
        public static Quaternion GetRotation(Vector axis, Angle angle)
        {
            float angleOver2 = angle.Radians * 0.5f;
            float coeff = (float)System.Math.Sin(angleOver2);
            return new Quaternion((float)System.Math.Cos(angleOver2), axis.X * coeff, axis.Y * coeff, axis.Z * coeff);
        }

        public float Dot(Quaternion r)
        {
            return this.W * r.W + this.X * r.X + this.Y * r.Y + this._Z * r.Z;
        }


        /// <summary>
        /// Multiplies the rotation angle while keeping the axis, so 0.5 gives half the turn.
        /// </summary>
        public Quaternion ScaleAngle(float scale)
        {
			Vector axis = new Vector();
            Angle angle = new Angle();
			this.GetAngleAxis(ref angle, ref axis);
			return Quaternion.GetRotation(axis, angle*scale);
        }
        /// <summary>
        /// The rotation r that turns this one into m, so this * r (as Rotate applies it) gives m.
        /// </summary>
        public Quaternion GetRotationTo(Quaternion m)
        {
            return this.Invert() * m;
        }
    }
}
