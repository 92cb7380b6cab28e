/*
 * An angle that keeps degrees and radians together. Setting either unit through its property
 * derives the other and keeps degrees in [0, 360). Each arithmetic operator works in radians and
 * builds a new Angle, so its result is normalized too. The conversion factors are computed on
 * first use and cached in static fields.
 */
using System;

namespace CRUISE.Math3D {
    public struct Angle {
        #region Members
        #region Local Storage
        private float _Degrees;
        private float _Radians;
        #endregion
        #region Static
        public static Angle Zero = new Angle(0.0f,false);
        private static float _ToRad=0.0f;
        private static float _ToDeg=0.0f;
        #endregion
        #endregion

        /// <summary>
        /// A struct must assign all its fields before it can call a property setter. The setter
        /// then derives the other unit and normalizes, so Angle(-90, true) stores 270 degrees.
        /// </summary>
        public Angle(float angle, bool degrees) {
            // Set to zero first so they get normalized
            _Degrees = 0.0f;
            _Radians = 0.0f;
            if (degrees) {
                Degrees = angle;
            } else {
                Radians = angle;
            }
        }
        #region Constructors

        public static Angle Radian(float rad) {
            return new Angle(rad, false);
        }

        public static Angle Degree(float deg) {
            return new Angle(deg, true);
        }
        #endregion
        #region Static Properties
        /// <summary> Number to convert degrees to radians
        ///  so Rad = Deg * ToRad </summary>
        public static float ToRad {
            // A zero in the field means the factor has not been computed yet; once computed it
            // stays PI / 180.
            get {
                // Init if needed
                if (_ToRad == 0) 
                    _ToRad = Utility.PI / 180.0f;
                return _ToRad;
            }
        }
        public static float ToDeg {
            get {
                if (_ToDeg == 0)
                    _ToDeg = 180.0f / Utility.PI;
                return _ToDeg;
            }
        }
        #endregion
        #region Instance Properties
        public float Degrees {
            get { return _Degrees; }
            set {
                _Degrees = value;
                // Radians are derived before normalizing, and NormalizeAngle moves both values by
                // a full turn at a time, so the two stay in step.
                _Radians = _Degrees * Angle.ToRad;
                NormalizeAngle();
            }
        }
        public float Radians {
            get { return _Radians; }
            set {
                _Radians = value;
                _Degrees = _Radians * Angle.ToDeg;
                NormalizeAngle();
            }
        }

        /// <summary> Keep angles between 0 and 360 </summary>
        private void NormalizeAngle() {
            // Each pass removes one full turn. For example, 1000 degrees takes two passes and
            // leaves 280.
            while (_Degrees < 0) {
                _Degrees += 360;
                _Radians += Utility.TWO_PI;
            }
            while (_Degrees >= 360) {
                _Degrees -= 360;
                _Radians -= Utility.TWO_PI;
            }
        }
        #endregion
        #region Overloaded Operators
        /// <summary>
        /// The sum is normalized, so 300 plus 90 degrees gives 30, within float rounding.
        /// </summary>
        public static Angle operator +(Angle l, Angle angle) {
            return new Angle(l.Radians+angle.Radians, false);
        }
        public static Angle operator *(Angle l, float scale) {
            return new Angle(l.Radians * scale, false);
        }
        public static Angle operator -(Angle l, Angle angle) {
            return new Angle(l.Radians - angle.Radians, false);
        }
        #endregion
        #region Helper Functions
        public static Angle ATan(Point point) {
            // Math.Atan2 gets X as its first argument and Y as its second, so the angle is
            // measured from the Y axis toward X. For example, point (1,0) gives 90 degrees.
            return new Angle((float)Math.Atan2(point.X, point.Y), false);
        }
        #endregion

        #region Object methods
        public override string ToString() {
            return String.Format("{0} Deg", Degrees);
        }
        #endregion
    }
}
