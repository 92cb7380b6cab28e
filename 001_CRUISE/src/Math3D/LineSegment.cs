namespace CRUISE.Math3D
{
    /// <summary>
    /// The straight piece between two points.
    /// </summary>
    public struct LineSegment
    {
        /// <summary>
        /// Share of a segment's length around each end point within which a crossing counts as a
        /// touch at that end, so rounding cannot make neighbouring edges cross.
        /// </summary>
        private const float EndTolerance = 1e-4f;

        private Vector _Start;
        private Vector _End;

        public LineSegment(Vector start, Vector end)
        {
            _Start = start;
            _End = end;
        }

        /// <summary>
        /// A segment in the Z = 0 plane.
        /// </summary>
        public LineSegment(Point start, Point end)
        {
            _Start = new Vector(start);
            _End = new Vector(end);
        }

        public Vector Start
        {
            get { return _Start; }
            set { _Start = value; }
        }

        public Vector End
        {
            get { return _End; }
            set { _End = value; }
        }

        /// <summary>
        /// The point where the two segments cross, or a vector of NaN when they don't. Parallel
        /// segments, and segments that only touch at an end point of either, don't cross: for
        /// example (0,0)-(2,2) and (0,2)-(2,0) cross at (1,1), while (0,0)-(1,0) and (1,0)-(1,1)
        /// don't.
        /// </summary>
        public Vector Collides(LineSegment s)
        {
            Vector none = new Vector(float.NaN, float.NaN, float.NaN);
            Vector d1 = _End - _Start;
            Vector d2 = s._End - s._Start;
            Vector r = _Start - s._Start;
            float a = d1.Dot(d1);
            float b = d1.Dot(d2);
            float c = d2.Dot(d2);
            float d = d1.Dot(r);
            float e = d2.Dot(r);

            // a * c - b * b is a * c * sin² of the angle between them: zero when parallel.
            float denom = a * c - b * b;
            if (denom <= 1e-6f * a * c)
                return none;

            // Parameters of the nearest points of the two lines, 0 at Start and 1 at End.
            float t = (b * e - c * d) / denom;
            float u = (a * e - b * d) / denom;
            if (t <= EndTolerance || t >= 1 - EndTolerance || u <= EndTolerance || u >= 1 - EndTolerance)
                return none;

            // Lines in space may pass each other without meeting.
            Vector p = _Start + d1 * t;
            Vector q = s._Start + d2 * u;
            if ((p - q).LengthSquared > 1e-8f * (a + c))
                return none;
            return p;
        }
    }
}
