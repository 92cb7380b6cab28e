namespace CRUISE.Rendering.Voxel
{
    /// <summary>
    /// Mutable four-part value; the parameterless constructor gives default(T) for each part.
    /// VoxelMeshRegion.GetVoxels puts the material in W and the cell coordinates in X, Y and Z.
    /// </summary>
    public class Quadruple<T>
    {
        T _W;
        T _X;
        T _Y;
        T _Z;

        public T W
        {
            get { return _W; }
            set { _W = value; }
        }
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

        public Quadruple()
        {
            _W = default(T);
            _X = default(T);
            _Y = default(T);
            _Z = default(T);
        }

        public Quadruple(T w, T x, T y, T z)
        {
            _W = w;
            _X = x;
            _Y = y;
            _Z = z;
        }
    }
}
