/*
 * Stores a centre vector and a radius as a mutable value with no checks, so a zero or negative
 * radius is kept as given.
 */
namespace CRUISE.Math3D
{
    /// <summary>
    /// A sphere given by its centre and radius.
    /// </summary>
    public struct Sphere
    {
        private Vector _Center;
        private float _Radius;

        public Sphere(Vector center, float radius)
        {
            _Center = center;
            _Radius = radius;
        }

        /// <summary>
        /// Because Sphere is a struct, setting Center or Radius on a copy read from a property or
        /// list leaves the original unchanged.
        /// </summary>
        public Vector Center
        {
            get { return _Center; }
            set { _Center = value; }
        }

        public float Radius
        {
            get { return _Radius; }
            set { _Radius = value; }
        }
    }
}
