using CRUISE.Math3D;

namespace CRUISE.Physics
{
    /// <summary>
    /// Anything with a place, a rotation and a bounding sphere that the physics simulation can
    /// move. GlobalLocation and GlobalRotation are the same values as Location and Rotation: a
    /// parent's transform is applied by OpenGL while drawing, not folded in here.
    /// </summary>
    public class MoveableObject
    {
        #region Members
        private Vector _Location;
        private Quaternion _Rotation = Quaternion.Identity;
        private float _BoundsRadius;
        #endregion

        #region Constructors
        public MoveableObject()
        {
        }

        /// <summary>
        /// Copies the place, rotation and bounds of another object.
        /// </summary>
        public MoveableObject(MoveableObject copy)
        {
            _Location = copy.GlobalLocation;
            _Rotation = copy.GlobalRotation;
            _BoundsRadius = copy._BoundsRadius;
        }
        #endregion

        #region Properties
        public Vector Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

        public Quaternion Rotation
        {
            get { return _Rotation; }
            set { _Rotation = value; }
        }

        public Vector GlobalLocation
        {
            get { return _Location; }
            set { _Location = value; }
        }

        public Quaternion GlobalRotation
        {
            get { return _Rotation; }
            set { _Rotation = value; }
        }

        public float BoundsRadius
        {
            get { return _BoundsRadius; }
            set { _BoundsRadius = value; }
        }

        public float BoundsRadiusSquared
        {
            get { return _BoundsRadius * _BoundsRadius; }
        }

        /// <summary>
        /// The box around the bounding sphere at the global location.
        /// </summary>
        public AABB AABB
        {
            get { return new AABB(GlobalLocation - _BoundsRadius, GlobalLocation + _BoundsRadius); }
        }
        #endregion
    }
}
