/*
 * Holds three values of one type as settable X, Y and Z; the parameterless constructor sets each
 * to default(T), which is null for reference types and zero for numbers.
 */
namespace CRUISE.Rendering.Voxel
{
    public class Triple<T>
    {
        T _X;
        T _Y;
        T _Z;

        public T X
        {
            get { return _X; }
            set { _X = value; }
        }
        public T Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        public T Z
        {
            get { return _Z; }
            set { _Z = value; }
        }

        public Triple()
        {
            _X = default(T);
            _Y = default(T);
            _Z = default(T);
        }

        public Triple(T x, T y, T z)
        {
            _X = x;
            _Y = y;
            _Z = z;
        }
    }
}
