/*
 * An axis-aligned box stored as a minimum and a maximum corner. It can grow, be translated or
 * scaled, and return its corners and faces. It also answers distance and collision queries against
 * other boxes, rays, spheres, line segments, points and quadratic splines. Each shape gets four
 * queries: Intersects, Distance, DistanceSquared and Collides, where Collides returns an offset
 * vector. Most box queries are built on the point query Collides(Vector), and the ray and spline
 * queries call the other shape's own methods. Binary Load and Save handle Min first, then Max.
 */
using System;

namespace CRUISE.Math3D {
    public struct AABB {
        #region Members
        #region Local Storage
        /// <summary> Minimum point of box </summary>
        private Vector _Min;
        /// <summary> Maximum point of box </summary>
        private Vector _Max;
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// The corners are not checked for order; every query below expects Min to be at or below
        /// Max on each axis.
        /// </summary>
        public AABB(Vector min, Vector max) {
            _Min = min;
            _Max = max;
        }
        #endregion
        #region Instance Properties
        public Vector Min {
            get { return _Min; }
            set { _Min = value; }
        }
        public Vector Max {
            get { return _Max; }
            set { _Max = value; }
        }
        #endregion

        #region Object Methods
        public override string ToString() {
            return String.Format("[{0} : {1}]", Min, Max);
        }
        #endregion

        /// <summary> Makes the box grow to encompass the vector </summary>
        public void GrowToInclude(Vector v) {
            // Each axis widens on its own. For example, box (0,0,0)-(1,1,1) with v=(2,-1,0.5)
            // becomes (0,-1,0)-(2,1,1).
            if (_Min.X >= v.X) _Min.X = v.X;
            if (_Min.Y >= v.Y) _Min.Y = v.Y;
            if (_Min.Z >= v.Z) _Min.Z = v.Z;
            if (_Max.X <= v.X) _Max.X = v.X;
            if (_Max.Y <= v.Y) _Max.Y = v.Y;
            if (_Max.Z <= v.Z) _Max.Z = v.Z;
        }
        /// <summary> Makes the box grow to encompass the other box </summary>
        public void GrowToInclude(AABB box) {
            // Adding both corners is enough, because every point of the other box lies between
            // them on each axis.
            GrowToInclude(box.Min);
            GrowToInclude(box.Max);
        }
        public Vector Size {
            get { return _Max - _Min; }
        }
        public Vector Center {
            get { return (_Min + _Max) / 2.0f; }
        }
        #region Operators
        public static AABB operator *(AABB box, Vector v) {
            return new AABB(box._Min * v, box._Max * v);
        }
        /// <summary>
        /// Translation moves both corners by v.
        /// </summary>
        public static AABB operator +(AABB box, Vector v) {
            return new AABB(box._Min + v, box._Max + v);
        }
        public static AABB operator -(AABB box, Vector v) {
            return new AABB(box._Min - v, box._Max - v);
        }
        /// <summary>
        /// Two boxes are equal only when both of their corners compare equal.
        /// </summary>
        public static bool operator ==(AABB l, AABB r) {
            return (l.Min == r.Min && l.Max == r.Max);
        }
        public static bool operator !=(AABB l, AABB r) {
            return (l.Min != r.Min || l.Max != r.Max);
        }
        #endregion
        #region New Stuff
        /// <summary>
        /// Each bit of id chooses Max over Min for one axis: bit 0 for X, bit 1 for Y, bit 2 for Z.
        /// For example, id 5 (binary 101) gives (Max.X, Min.Y, Max.Z). Ids outside 0 to 7 throw.
        /// </summary>
        public Vector Corner(int id) {
            switch (id) {
                case 0: return _Min;
                case 1: return new Vector(_Max.X, _Min.Y, _Min.Z);
                case 2: return new Vector(_Min.X, _Max.Y, _Min.Z);
                case 3: return new Vector(_Max.X, _Max.Y, _Min.Z);
                case 4: return new Vector(_Min.X, _Min.Y, _Max.Z);
                case 5: return new Vector(_Max.X, _Min.Y, _Max.Z);
                case 6: return new Vector(_Min.X, _Max.Y, _Max.Z);
                case 7: return _Max;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the 4 corners of the given face
        /// </summary>
        /// <param name="faceid">0: left / 1: bottom / 2: back / 3: right / 4: top / 5: front </param>
        /// <returns>4 corners of face, in CCW-Inward order</returns>
        public Vector[] GetFace(int faceid) {
            // Faces 0 to 2 lie on the Min side of X, Y and Z, and faces 3 to 5 on the Max side.
            // For example, face 0 uses corners 0, 2, 6 and 4, and all four have X equal to Min.X.
            switch (faceid) {
                case 0: return new Vector[] { Corner(0), Corner(2), Corner(6), Corner(4) };
                case 1: return new Vector[] { Corner(0), Corner(4), Corner(5), Corner(1) };
                case 2: return new Vector[] { Corner(0), Corner(1), Corner(3), Corner(2) };
                case 3: return new Vector[] { Corner(1), Corner(5), Corner(7), Corner(3) };
                case 4: return new Vector[] { Corner(2), Corner(3), Corner(7), Corner(6) };
                case 5: return new Vector[] { Corner(4), Corner(6), Corner(7), Corner(5) };
                default: throw new ArgumentOutOfRangeException("faceid", faceid,"Must be between 0 and 5");
            }
        }
        #endregion

        #region Shape Members

        public bool Intersects(AABB box) {
            // DistanceSquared is zero whenever the boxes overlap or touch on every axis, so boxes
            // that only touch also count as intersecting.
            return DistanceSquared(box) <= 0;
        }

        public float Distance(AABB box) {
            return (float)System.Math.Sqrt((double)this.DistanceSquared(box));
        }

        /// <summary>
        /// Only a gap adds to the result: on each axis where one box lies wholly beyond the other,
        /// the distance between the near faces is squared and summed. For example,
        /// A=(0,0,0)-(1,1,1) and B=(3,0,0)-(4,1,1) give (1-3)^2=4 on X and 0 on Y and Z, so the
        /// result is 4 and Distance is 2.
        /// </summary>
        public float DistanceSquared(AABB box) {
            float distSquared = 0;
            float[] minA = (float[])Min;
            float[] maxA = (float[])Max;
            float[] minB = (float[])box.Min;
            float[] maxB = (float[])box.Max;
            for (int i = 0; i < 3; i++) {
                if (minA[i] > maxB[i]) {
                    float d = maxB[i] - minA[i];
                    distSquared += d * d;
                } else if (minB[i] > maxA[i]) {
                    float d = maxA[i] - minB[i];
                    distSquared += d * d;
                }
            }
            return distSquared;
        }

        /// <summary>
        /// Offset from this box's nearest point to the other's, zero on axes where they overlap:
        /// the offset of the other's centre from this box grown by half the other's size.
        /// </summary>
        public Vector Collides(AABB box) {
            // Example: this box (0,0,0)-(2,2,2) and other box (5,0,0)-(7,2,2). The grown box is
            // (-1,-1,-1)-(3,3,3) and the other box's centre is (6,1,1), so the result is (3,0,0),
            // the gap between X=2 and X=5.
            return new AABB(_Min - box.Size / 2.0f, _Max + box.Size / 2.0f).Collides(box.Center);
        }

        public bool Intersects(Ray r) {
            return r.Intersects(this);
        }

        public float Distance(Ray r) {
            return r.Distance(this);
        }

        public float DistanceSquared(Ray r) {
            return r.DistanceSquared(this);
        }

        public Vector Collides(Ray r) {
            // Negates the ray's own Collides result, which reverses the shape the offset starts
            // from.
            return -r.Collides(this);
        }

        public bool Intersects(Sphere sphere) {
            // True when the sphere's centre lies within the radius of the box, or exactly at that
            // distance.
            return this.Distance(sphere) <= 0;
        }

        /// <summary>
        /// Example: box (0,0,0)-(1,1,1) and a sphere centred at (3,0.5,0.5) with radius 1. The
        /// point distance is 2, so the result is 1.
        /// </summary>
        public float Distance(Sphere sphere) {
            float boxToCenterPoint = this.Distance(sphere.Center);
            return boxToCenterPoint - sphere.Radius;
        }

        /// <summary>
        /// The square of Distance, so an overlap gives the squared depth.
        /// </summary>
        public float DistanceSquared(Sphere sphere) {
            // Squaring drops the sign, so a gap and an overlap of the same size give the same
            // value.
            float d = this.Distance(sphere);
            return d * d;
        }

        public Vector Collides(Sphere sphere) {
            // The offset to the centre is shortened by the radius along its own direction. For
            // example, an offset of (2,0,0) with radius 0.5 gives (1.5,0,0).
            Vector collisionDirection = this.Collides(sphere.Center);
            collisionDirection -= (collisionDirection.Normalize() * sphere.Radius);
            return collisionDirection;
        }

        public bool Intersects(LineSegment s) {
            return this.DistanceSquared(s) <= 0;
        }

        public float Distance(LineSegment s) {
            return (float)Math.Sqrt(DistanceSquared(s));
        }

        public float DistanceSquared(LineSegment s) {
            return this.Collides(s).LengthSquared;
        }

        public Vector Collides(LineSegment s) {
            // Passes Ray.Nearest the segment as its Start point and the vector from Start to End,
            // then negates the returned offset.
            return -Ray.Nearest(this, s.Start, s.End - s.Start, 1);
        }

        public bool Intersects(Vector v) {
            // A point exactly on a face, edge or corner gives a zero offset, so it counts as
            // intersecting.
            return this.DistanceSquared(v) <= 0;
        }

        public float DistanceSquared(Vector point) {
            return this.Collides(point).LengthSquared;
        }

        public float Distance(Vector point) {
            return (float)Math.Sqrt(DistanceSquared(point));
        }
        /// <summary>
        /// On each axis, a coordinate below Min or above Max gives its signed distance past that
        /// face, and one in between gives zero. The result therefore points from the nearest point
        /// of the box to the point. For example, box (0,0,0)-(1,1,1) and point (3,0.5,-2) give
        /// (2,0,-2).
        /// </summary>
        public Vector Collides(Vector point) {
            float[] min = (float[])this.Min;
            float[] max = (float[])this.Max;
            float[] p = (float[])point;
            float[] ret = new float[3];

            for (int i = 0; i < 3; i++) {
                if (p[i] < min[i]) {
                    ret[i] = p[i] - min[i];
                } else if (p[i] > max[i]) {
                    ret[i] = p[i] - max[i];
                }
            }
            return (Vector)ret;
        }

        public bool Intersects(QuadraticSpline s) {
            return s.Intersects(this);
        }

        public float Distance(QuadraticSpline s) {
            return s.Distance(this);
        }

        public float DistanceSquared(QuadraticSpline s) {
            return s.DistanceSquared(this);
        }

        public Vector Collides(QuadraticSpline s) {
            return -s.Collides(this);
        }

        #endregion
        #region IO
        /// <summary>
        /// Reads Min and then Max, the same order Save writes them in.
        /// </summary>
        public void Load(System.IO.BinaryReader r) {
            this._Min.Load(r);
            this._Max.Load(r);
        }
        public void Save(System.IO.BinaryWriter w) {
            this._Min.Save(w);
            this._Max.Save(w);
        }
        #endregion
    }
}
