namespace CRUISE.Physics
{
    using System;
    using System.Collections.Generic;
    using CRUISE.Rendering.Pipeline;
    using CRUISE.Rendering;
    using CRUISE.Rendering.Entities;
    using CRUISE.Math3D;
    using CRUISE.Utilities;

    /// <summary>
    /// Holds velocity and spin for a MoveableObject and writes motion straight into its global
    /// location and rotation.
    /// </summary>
    public class PhysicsObject
    {
        private MoveableObject _Object;
        private bool _Resting;
        private float _Age;
        private Vector _Velocity;
        private Quaternion _RotationalVelocity;

        public PhysicsObject(MoveableObject obj)
        {
            _Object = obj;
            _Resting = false;
        }

        /// <summary>
        /// Copies motion state onto another object so a stand-alone copy can be stepped without
        /// moving the source.
        /// </summary>
        public PhysicsObject(MoveableObject obj, PhysicsObject copy)
        {
            _Object = obj;
            _Age = copy._Age;
            _Resting = copy._Resting;
            _RotationalVelocity = copy._RotationalVelocity;
            _Velocity = copy._Velocity;
        }

        public MoveableObject Object
        {
            get
            {
                return _Object;
            }
        }

        public Vector Location
        {
            get { return _Object.GlobalLocation; }
            set { _Object.GlobalLocation = value; }
        }

        public Quaternion Rotation
        {
            get { return _Object.GlobalRotation; }
            set { _Object.GlobalRotation = value; }
        }

        public AABB AABB
        {
            get { return _Object.AABB; }
        }

        public void Removed()
        { // What to do about physics when an entity is removed..
            if (Object is Stage)
                CRUISE.Engine.Instance.Window.Pipe.Remove(Object as Stage);
        }

        public float BoundsRadius
        {
            get { return _Object.BoundsRadius; }
            set { _Object.BoundsRadius = value; }
        }

        public float BoundsRadiusSquared
        {
            get { return _Object.BoundsRadiusSquared; }
        }

        public bool Resting
        { get { return _Resting; } }

        public void Sleep()
        { _Resting = true; }

        public float Age
        { get { return _Age; } set { _Age = value; } }

        public Vector Velocity
        {
            get { return _Velocity; }
            set { _Velocity = value; }
        }

        public Quaternion RotationalVelocity
        {
            get { return _RotationalVelocity; }
            set { _RotationalVelocity = value; }
        }

        /// <summary>
        /// Explicit Euler step: location moves by Velocity*time, for example (2,0,0)*0.5 adds
        /// (1,0,0). Rotation is added component-wise and is never renormalised here, so its length
        /// can drift over time.
        /// </summary>
        public void Update(float time)
        {
            Vector vel = Velocity * time;
            Quaternion rot = RotationalVelocity * time;
            // Update object, rotate
            Location += vel;
            Rotation += rot;
        }

        /// <summary>
        /// The shadow wraps a new MoveableObject built from this one, with identical motion state.
        /// </summary>
        public PhysicsObject CreateShadow()
        {
            return new PhysicsObject(new MoveableObject(Object), this);
        }

        /// <summary>
        /// Time from now at which the two bounding spheres, moving at their velocities, first
        /// touch; NaN when they never meet, or already touch or overlap, within float rounding.
        /// </summary>
        public float GetIntersectTime(PhysicsObject physicsObject)
        {
            // Earlier root of |d + v * t| = r, with d and v the other body's place and velocity
            // relative to this one and r the sum of the radii; b < 0 while they approach.
            Vector d = physicsObject.Location - Location;
            Vector v = physicsObject.Velocity - Velocity;
            float r = BoundsRadius + physicsObject.BoundsRadius;
            float a = v.Dot(v), b = d.Dot(v), c = d.Dot(d) - r * r;
            float discriminant = b * b - a * c;
            if (c <= r * r * 1e-5f || b >= 0 || discriminant < 0)
                return float.NaN;
            return (-b - (float)Math.Sqrt(discriminant)) / a;
        }

        public void Activate()
        {
            _Resting = false;
        }
    }
}
