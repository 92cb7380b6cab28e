using CRUISE.Rendering.Entities;

namespace CRUISE.Math3D {
    /// <summary>
    /// Quadratic Bezier curve defined by a start point, one control point and an end point.
    /// </summary>
    public struct QuadraticSpline {
        private Vector _Start;
        private Vector _Middle;
        private Vector _End;
        public Vector Start {
            get { return _Start; }
            set { _Start = value; }
        }

        public Vector Middle {
            get {
                return _Middle;
            }
            set {
                _Middle = value;
            }
        }

        public Vector End {
            get { return _End; }
            set { _End = value; }
        }

        /// <summary>
        /// Standard quadratic Bezier blend; percent 0 gives Start, 1 gives End, 0.5 gives
        /// Start*0.25 + Middle*0.5 + End*0.25.
        /// </summary>
        public Vector GetAt(float percent) {
            float omt = 1 - percent;
            float omt2 = omt * omt;
            float t2 = percent * percent;
            return Start * omt2 + Middle * (2 * percent * omt) + End * t2;
        }

        /// <summary>
        /// Compares both curves at the same parameter, running a fixed five halving steps; the step
        /// starts at 0.25 and ends at 0.015625.
        /// </summary>
        public float GetClosestPercent(QuadraticSpline spline){
            float percent = 0.5f;
            float step = percent / 2.0f;
            float minDist = float.MaxValue;
            // Five iterations bound the work regardless of how far apart the curves are.
            for (int i = 0; i < 5; i++) {
                float newDist = (this.GetAt(percent) - spline.GetAt(percent)).LengthSquared;
                if(newDist < minDist){
                    percent = step;
                } else {
                    percent += step;
                }
                // Halving the step each pass narrows the search toward a single parameter value.
                step /= 2.0f;
            }
            return percent;
        }

        #region Shape Members

        public bool Intersects(AABB box) {
            return false;
        }

        public float Distance(AABB box) {
            return 0;
        }

        public float DistanceSquared(AABB box) {
            return 0;
        }

        public Vector Collides(AABB box) {
            return Vector.Zero;
        }

        public bool Intersects(Ray r) {
            return false;
        }

        public float Distance(Ray r) {
            return 0;
        }

        public float DistanceSquared(Ray r) {
            return 0;
        }

        public Vector Collides(Ray r) {
            return Vector.Zero;
        }

        public bool Intersects(Sphere sphere) {
            return false;
        }

        public float Distance(Sphere sphere) {
            return 0;
        }

        public float DistanceSquared(Sphere sphere) {
            return 0;
        }

        public Vector Collides(Sphere sphere) {
            return Vector.Zero;
        }

        public bool Intersects(LineSegment s) {
            return false;
        }

        public float Distance(LineSegment s) {
            return 0;
        }

        public float DistanceSquared(LineSegment s) {
            return 0;
        }

        public Vector Collides(LineSegment s) {
            return Vector.Zero;
        }

        public bool Intersects(Vector point) {
            return false;
        }

        public float DistanceSquared(Vector point) {
            return 0;
        }

        public float Distance(Vector point) {
            return 0;
        }

        public Vector Collides(Vector box) {
            return Vector.Zero;
        }

        public bool Intersects(QuadraticSpline s) {
            return false;
        }

        public float Distance(QuadraticSpline s) {
            return 0;
        }

        public float DistanceSquared(QuadraticSpline s) {
            return 0;
        }

        public Vector Collides(QuadraticSpline s) {
            return Vector.Zero;
        }

        #endregion
    }
}
