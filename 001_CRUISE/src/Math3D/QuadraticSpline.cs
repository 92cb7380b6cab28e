using System;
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
        /// The parameter where the two curves, compared at the same parameter, come closest. From
        /// 0.5 it runs a fixed five halving steps, moving to a step below or above when that is
        /// closer; the step starts at 0.25 and ends at 0.015625.
        /// </summary>
        public float GetClosestPercent(QuadraticSpline spline){
            float percent = 0.5f;
            float step = percent / 2.0f;
            float minDist = (this.GetAt(percent) - spline.GetAt(percent)).LengthSquared;
            // Five iterations bound the work regardless of how far apart the curves are.
            for (int i = 0; i < 5; i++) {
                float newDist = (this.GetAt(percent - step) - spline.GetAt(percent - step)).LengthSquared;
                if(newDist < minDist){
                    minDist = newDist;
                    percent -= step;
                } else {
                    newDist = (this.GetAt(percent + step) - spline.GetAt(percent + step)).LengthSquared;
                    if (newDist < minDist) {
                        minDist = newDist;
                        percent += step;
                    }
                }
                // Halving the step each pass narrows the search toward a single parameter value.
                step /= 2.0f;
            }
            return percent;
        }

        #region Shape Members

        /// <summary>
        /// Share of the control polygon's length within which a sampled distance counts as a touch,
        /// since the samples seldom land exactly on a crossing.
        /// </summary>
        private const float Tolerance = 1e-5f;

        /// <summary>
        /// The shortest offset(GetAt(percent)) along the curve, where offset leads from a point to
        /// the other shape: the curve is sampled at 33 evenly spaced percents, then the nearest is
        /// moved by halving steps, as in GetClosestPercent, while that brings it closer.
        /// </summary>
        private Vector Nearest(Func<Vector, Vector> offset) {
            float percent = 0;
            for (float p = 1 / 32.0f; p <= 1; p += 1 / 32.0f) {
                if (offset(GetAt(p)).LengthSquared < offset(GetAt(percent)).LengthSquared)
                    percent = p;
            }
            for (float step = 1 / 64.0f; step > 1e-6f; step /= 2.0f) {
                foreach (float p in new float[] { percent - step, percent + step }) {
                    if (p >= 0 && p <= 1 && offset(GetAt(p)).LengthSquared < offset(GetAt(percent)).LengthSquared)
                        percent = p;
                }
            }
            return offset(GetAt(percent));
        }

        private bool Touches(float distance) {
            return distance <= Tolerance * ((Middle - Start).Length + (End - Middle).Length);
        }

        public bool Intersects(AABB box) {
            return Touches(Distance(box));
        }

        public float Distance(AABB box) {
            return (float)Math.Sqrt(DistanceSquared(box));
        }

        public float DistanceSquared(AABB box) {
            return Collides(box).LengthSquared;
        }

        /// <summary>
        /// Offset from the curve's point nearest the box to the box, as for every shape below.
        /// </summary>
        public Vector Collides(AABB box) {
            return Nearest(p => -box.Collides(p));
        }

        public bool Intersects(Ray r) {
            return Touches(Distance(r));
        }

        public float Distance(Ray r) {
            return (float)Math.Sqrt(DistanceSquared(r));
        }

        public float DistanceSquared(Ray r) {
            return Collides(r).LengthSquared;
        }

        public Vector Collides(Ray r) {
            return Nearest(p => -r.Collides(p));
        }

        public bool Intersects(Sphere sphere) {
            return Touches(Distance(sphere));
        }

        /// <summary>
        /// Negative when the curve passes within the radius of the sphere centre.
        /// </summary>
        public float Distance(Sphere sphere) {
            return Distance(sphere.Center) - sphere.Radius;
        }

        /// <summary>
        /// The square of Distance, so an overlap gives the squared depth.
        /// </summary>
        public float DistanceSquared(Sphere sphere) {
            float d = Distance(sphere);
            return d * d;
        }

        public Vector Collides(Sphere sphere) {
            // Offset from the curve to the centre, shortened by the radius along that direction.
            Vector collisionDirection = Collides(sphere.Center);
            return collisionDirection - collisionDirection.Normalize() * sphere.Radius;
        }

        public bool Intersects(LineSegment s) {
            return Touches(Distance(s));
        }

        public float Distance(LineSegment s) {
            return (float)Math.Sqrt(DistanceSquared(s));
        }

        public float DistanceSquared(LineSegment s) {
            return Collides(s).LengthSquared;
        }

        public Vector Collides(LineSegment s) {
            return Nearest(p => -Ray.Nearest(s.Start, s.End - s.Start, 1, p, Vector.Zero, 0));
        }

        public bool Intersects(Vector point) {
            return Touches(Distance(point));
        }

        public float DistanceSquared(Vector point) {
            return Collides(point).LengthSquared;
        }

        public float Distance(Vector point) {
            return (float)Math.Sqrt(DistanceSquared(point));
        }

        public Vector Collides(Vector point) {
            return Nearest(p => point - p);
        }

        public bool Intersects(QuadraticSpline s) {
            return Touches(Distance(s));
        }

        public float Distance(QuadraticSpline s) {
            return (float)Math.Sqrt(DistanceSquared(s));
        }

        public float DistanceSquared(QuadraticSpline s) {
            return Collides(s).LengthSquared;
        }

        public Vector Collides(QuadraticSpline s) {
            return Nearest(p => -s.Collides(p));
        }

        #endregion
    }
}
