using System;

using CRUISE.Rendering.Voxel;

namespace CRUISE.Math3D
{
    /// <summary>
    /// I'm going to be taking a lot of this code from http://www.xnawiki.com/index.php?title=Custom_.XNA_4.0_Bounding_Volumes
    /// because my math skills are somewhat lagging and I can't afford to actually learn all of this crap :D
    /// </summary>
    public class Ray
    {
        private Vector _Origin;
        private Vector _Direction;

        public Ray(Vector origin, Vector direction)
        {
            _Origin = origin;
            // Stored as given, without the normalization the Direction setter applies, so a ray
            // built here keeps its direction's length.
            _Direction = direction;
        }

        public Vector Origin
        {
            get
            {
                return _Origin;
            }
            set
            {
                _Origin = value;
            }
        }

        public Vector Direction
        {
            get
            {
                return _Direction;
            }
            set
            {
                _Direction = value.Normalize();
            }
        }

        /// <summary>
        /// Starts at the origin. With a unit direction, length is in world units; otherwise it is
        /// scaled by the direction's length.
        /// </summary>
        public LineSegment GetSegment(float length)
        {
            return GetSegment(0, length);
        }
        /// <summary>
        /// The first point is start along the ray and the end point is start + length. Example:
        /// origin (1,0,0), unit direction (1,0,0), start 2, length 3 gives (3,0,0) to (6,0,0).
        /// </summary>
        public LineSegment GetSegment(float start, float length)
        {
            Vector d = _Direction;

            Vector o = d * start + _Origin;

            Vector n = d * length + o;

            return new LineSegment(o, n);
        }

        #region Some stupid useful helper functions
        /// <summary>
        /// Returns a string consisting of Origin -> Direction
        /// </summary>
        /// <returns>String representation of this ray.</returns>
        public override string ToString()
        {
            return string.Format("({0} -> {1})", _Origin, _Direction);
        }

        // Holds which entry plane hit which axis
        private static int[,] RayAABBFaceLookup = new int[,] 
        {
            {0,1,2}, {3,1,2}, {0,4,2}, {3,4,2},
            {0,1,5}, {3,1,5}, {0,4,5}, {3,4,5}            
        };
	    
        #endregion

        /// <summary>
        /// Checks whether the ray intersects a given AABB.
        /// </summary>
        /// <param name="box">The AABB to test for intersection with this ray.</param>
        /// <param name="hitpoint">A reference to a Vector to hold where the intersection occurred.  Left alone if didn't intersect with box.
        /// The ray's origin is our "intersection" if the ray starts in the box to make it easier on our side.</param>
        /// <returns>Whether or not the ray intersects with the box.</returns>
        public bool Intersects(AABB box, ref Vector hitpoint)
        {
            // Per axis, Quadrant holds 1 when the origin is below Min, 0 when above Max and 2 when
            // between them.
            byte Left = 1;
            byte Right = 0;
            byte Middle = 2;
            bool Inside = true;
	
	
	        byte[] Quadrant = new byte[3]; 
	        int WhichPlaneHitPoint; 
	        float[] Distance = new float[3]; 
	        float[] CandidatePlane = new float[3];
	
	
	        float[] minArray = (float[])box.Min;
	        float[] maxArray = (float[])box.Max;
	        float[] rayOrigin = (float[])Origin;
	        float[] rayDirection = (float[])Direction;
	        float[] ptHitPoint = (float[])hitpoint;
	
	        for (int i = 0; i < 3; i++)
	        {
                //If the ray starts out on the left...
		        if (rayOrigin[i] < minArray[i])
		        {
			        Quadrant[i] = Left;
			        CandidatePlane[i] = minArray[i];
			        Inside = false; 
		        }
                //else if the ray starts out on the right...
		        else if (rayOrigin[i] > maxArray[i])
		        {
			        Quadrant[i] = Right;
			        CandidatePlane[i] = maxArray[i];
			        Inside = false; 
		        }
                //Ray starts within the bounds on this axis.
		        else
		        {
			        Quadrant[i] = Middle;
		        }
	        }
	
	        // An origin inside or on the box counts as a hit at the origin itself. The direction
	        // is never consulted, so even a zero direction hits.
	        if (Inside)
	        {
                hitpoint = Origin;
		        return true; 
	        }
	
	        for (int i = 0; i < 3; i++)
	        {
                //Some math that computes the unknown t where t is a scalar along the ray p(t) = origin + t * direction ;)
                //I went from http://en.wikipedia.org/wiki/Line-plane_intersection -> p0 = (minArray[i], 0, 0) <-> X plane
        		
		        if (Quadrant[i] != Middle && rayDirection[i] != 0.0f)
		        {
			        // t along the ray where it meets the candidate plane. Example: origin x -3,
			        // Min x 1, direction x 2 gives t = 2. Axes with the origin between the slabs
			        // or a parallel direction get -1 so they cannot win.
			        Distance[i] = (CandidatePlane[i] - rayOrigin[i]) / rayDirection[i];
		        }
		        else
		        {
			        Distance[i] = -1.0f;
		        }
	        }
            //Some math to compute the intersection.
	        WhichPlaneHitPoint = 0;
	        // The ray enters the box through the plane it reaches last, so the largest t among the
	        // three axes is taken.
	        for (int i = 1; i < 3; i++)
	        {
		        if (Distance[WhichPlaneHitPoint] < Distance[i]) 
		        {
			        WhichPlaneHitPoint = i;
		        }
	        }
	        // A negative best t means every outside axis is parallel or points away, so the box is
	        // behind the ray.
	        if (Distance[WhichPlaneHitPoint] < 0.0f)
	        {
		        return false;
	        }
	        // At that t the other two coordinates must lie within the box's extent. The entry axis
	        // takes the plane value exactly, so rounding cannot push it outside.
	        for (int i = 0; i < 3; i++)
	        {
		        if (WhichPlaneHitPoint != i)
		        {
			        ptHitPoint[i] = rayOrigin[i] + 
				        (Distance[WhichPlaneHitPoint] * rayDirection[i]);
			        if (ptHitPoint[i] < minArray[i] || ptHitPoint[i] > maxArray[i])
			        {
				        return false;
			        }
		        }
		        else
		        {
			        ptHitPoint[i] = CandidatePlane[i];
		        }
	        }
            hitpoint = (Vector)ptHitPoint;
	        return true;
        }

        /// <summary>
        /// Returns an array holding the three faces of the box that this ray
        /// points at.  Checking these faces' sizes versus where they are will help 
        /// to eliminate possibilities.
        /// </summary>
        /// <returns>Which faces of the cube this ray points at.</returns>
        public int[] GetPossibleIntersectFaces()
        {
            // Bits 0, 1 and 2 are set for a negative X, Y and Z direction, selecting row 0..7 of
            // the lookup. A zero component counts as positive. Example: direction (-1,2,-3) sets
            // bits 0 and 2, giving row 5 and faces {3,1,5}. Each axis yields face i or i+3.
            byte face = 0;

            if (Direction.X < 0)
            {
                face |= 1;
            }
            if (Direction.Y < 0)
            {
                face |= 2;
            }
            if (Direction.Z < 0)
            {
                face |= 4;
            }
            int[] result = new int[3];

            result[0] = RayAABBFaceLookup[face, 0];
            result[1] = RayAABBFaceLookup[face, 1];
            result[2] = RayAABBFaceLookup[face, 2];

            return result;
        }


        //from: http://www.xnawiki.com/index.php?title=Point_in_triangle_test
        /// <summary>
        /// Determines whether this Ray intersects the polygon created by the specified points in clockwise order
        /// </summary>
        /// <param name="points">Points specifying a polygon. Must be in the correct order, in a clockwise direction</param>
        /// <returns>True if the Ray intersects the polygon, false if not</returns>
        public bool Intersects(Vector[] points)
        {
            // Rewrites the caller's array in place, leaving the points relative to the origin.
            for (int i = 0; i < points.Length; i++)
                points[i] = points[i] - this._Origin;

            // Test whether the polygon is counter-clockwise or culled        
            for (int i = 0; i < points.Length; i++)
                if (_Direction.Dot(points[i].Cross(points[(i + 1) % points.Length])) < 0)
                    return false;

            // Reached when no edge test was negative, including for an empty array. A zero dot
            // product, such as a direction lying in an edge's plane, also counts as a hit.
            return true;
        }

        /// <summary>
        /// The hit point and voxel found by the mesh are discarded; only the yes/no answer is kept.
        /// </summary>
        public bool Intersects(VoxelMesh v)
        {
            Vector hitpoint = new Vector();
            Vector voxel = new Vector();
            return v.Intersects(this, ref hitpoint, ref voxel);
        }
        public bool Intersects(VoxelMesh v, ref Vector hitpoint, ref Vector voxel)
        {
            return v.Intersects(this, ref hitpoint, ref voxel);
        }
        public bool Intersects(AABB box)
        {
            Vector hit = new Vector();
            return Intersects(box, ref hit);
        }
        public float Distance(AABB box)
        {
            return (float)Math.Sqrt(DistanceSquared(box));
        }
        public float DistanceSquared(AABB box)
        {
            return Collides(box).LengthSquared;
        }
        /// <summary>
        /// Offset from the ray's point nearest the box to the box, or zero when the ray meets it.
        /// </summary>
        public Vector Collides(AABB box)
        {
            return Nearest(box, _Origin, _Direction, float.PositiveInfinity);
        }



        public bool Intersects(Ray r)
        {
            return DistanceSquared(r) <= 0;
        }
        public float Distance(Ray r)
        {
            return (float)Math.Sqrt(DistanceSquared(r));
        }


        public float DistanceSquared(Ray r)
        {
            return Collides(r).LengthSquared;
        }
        /// <summary>
        /// Offset between the nearest points, from this ray to the other.
        /// </summary>
        public Vector Collides(Ray r)
        {
            return Nearest(_Origin, _Direction, float.PositiveInfinity, r._Origin, r._Direction, float.PositiveInfinity);
        }

        public bool Intersects(Sphere sphere)
        {
            return Distance(sphere) <= 0;
        }
        /// <summary>
        /// Negative when the ray passes within the radius of the sphere centre.
        /// </summary>
        public float Distance(Sphere sphere)
        {
            return Distance(sphere.Center) - sphere.Radius;
        }
        /// <summary>
        /// The square of Distance, so an overlap gives the squared depth.
        /// </summary>
        public float DistanceSquared(Sphere sphere)
        {
            float d = Distance(sphere);
            return d * d;
        }
        public Vector Collides(Sphere sphere)
        {
            // Offset from the ray to the centre, shortened by the radius along that direction.
            Vector collisionDirection = Collides(sphere.Center);
            return collisionDirection - collisionDirection.Normalize() * sphere.Radius;
        }

        public bool Intersects(LineSegment s)
        {
            return DistanceSquared(s) <= 0;
        }
        public float Distance(LineSegment s)
        {
            return (float)Math.Sqrt(DistanceSquared(s));
        }
        public float DistanceSquared(LineSegment s)
        {
            return Collides(s).LengthSquared;
        }
        public Vector Collides(LineSegment s)
        {
            return Nearest(_Origin, _Direction, float.PositiveInfinity, s.Start, s.End - s.Start, 1);
        }

        public bool Intersects(Vector point)
        {
            return DistanceSquared(point) <= 0;
        }
        public float DistanceSquared(Vector point)
        {
            return Collides(point).LengthSquared;
        }
        public float Distance(Vector point)
        {
            return (float)Math.Sqrt(DistanceSquared(point));
        }
        /// <summary>
        /// Offset from the ray's nearest point to the given one; points behind the origin are
        /// measured from the origin.
        /// </summary>
        public Vector Collides(Vector point)
        {
            return Nearest(_Origin, _Direction, float.PositiveInfinity, point, Vector.Zero, 0);
        }
        public bool Intersects(QuadraticSpline s)
        {
            return s.Intersects(this);
        }
        public float Distance(QuadraticSpline s)
        {
            return s.Distance(this);
        }
        public float DistanceSquared(QuadraticSpline s)
        {
            return s.DistanceSquared(this);
        }
        public Vector Collides(QuadraticSpline s)
        {
            return -s.Collides(this);
        }

        /// <summary>
        /// Offset from the nearest point of the piece a + s * da, s from 0 to la, to the nearest
        /// point of the piece b + t * db, t from 0 to lb. da must not be zero; a zero db makes the
        /// second piece a point. s is fitted for the two lines and clamped, t fitted to it and
        /// clamped, then s refitted to t, which finds the nearest pair of two straight pieces.
        /// </summary>
        internal static Vector Nearest(Vector a, Vector da, float la, Vector b, Vector db, float lb)
        {
            Vector r = b - a;
            float aa = da.Dot(da), ab = da.Dot(db), bb = db.Dot(db), ar = da.Dot(r), br = db.Dot(r);
            // Zero for parallel pieces, whose lines are then fitted at b.
            float denom = aa * bb - ab * ab;
            float s = Clamp(denom > 0 ? (ar * bb - ab * br) / denom : ar / aa, la);
            float t = bb > 0 ? Clamp((ab * s - br) / bb, lb) : 0;
            s = Clamp((ar + ab * t) / aa, la);
            return b + db * t - (a + da * s);
        }

        /// <summary>
        /// Offset from the nearest point of the piece a + s * da, s from 0 to la, to the box: zero
        /// when the piece enters the box, otherwise the shortest of those from its two ends and to
        /// the box's twelve edges.
        /// </summary>
        internal static Vector Nearest(AABB box, Vector a, Vector da, float la)
        {
            Vector hit = new Vector();
            if (new Ray(a, da).Intersects(box, ref hit) && (hit - a).Dot(da) <= la * da.Dot(da))
                return Vector.Zero;
            Vector best = -box.Collides(a);
            // A ray's far end lies at infinity, so its offset is infinite or NaN and never wins.
            Vector end = -box.Collides(a + da * la);
            if (end.LengthSquared < best.LengthSquared)
                best = end;
            // Edge from corner i along each axis bit that i lacks.
            for (int i = 0; i < 8; i++)
                for (int axis = 1; axis < 8; axis <<= 1)
                    if ((i & axis) == 0)
                    {
                        Vector edge = Nearest(a, da, la, box.Corner(i), box.Corner(i | axis) - box.Corner(i), 1);
                        if (edge.LengthSquared < best.LengthSquared)
                            best = edge;
                    }
            return best;
        }

        private static float Clamp(float value, float max)
        {
            return Math.Max(0, Math.Min(max, value));
        }

    }
}
