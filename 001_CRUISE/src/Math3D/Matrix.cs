using Tao.OpenGl;

namespace CRUISE.Math3D
{
    /// <summary>
    /// A 4x4 matrix stored row by row: element [row, col] is at row * 4 + col. It acts on column
    /// vectors, as the rotation made from a Quaternion does, so a translation sits in the last
    /// column and l * r applies r first, then l.
    /// </summary>
    public class Matrix
    {
        private float[] _Elements;

        /// <summary>
        /// Takes the 16 elements row by row.
        /// </summary>
        public Matrix(params float[] elements)
        {
            _Elements = (float[])elements.Clone();
        }

        /// <summary>
        /// Element at the given row and column, both 0 to 3.
        /// </summary>
        public float this[int row, int col]
        {
            get { return _Elements[row * 4 + col]; }
            set { _Elements[row * 4 + col] = value; }
        }

        /// <summary>
        /// The identity with the vector in the last column.
        /// </summary>
        public static Matrix Translate(Vector v)
        {
            return new Matrix(
                1, 0, 0, v.X,
                0, 1, 0, v.Y,
                0, 0, 1, v.Z,
                0, 0, 0, 1);
        }

        public static Matrix operator *(Matrix l, Matrix r)
        {
            float[] m = new float[16];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    for (int i = 0; i < 4; i++)
                        m[row * 4 + col] += l[row, i] * r[i, col];
            return new Matrix(m);
        }

        /// <summary>
        /// Multiplies the current GL matrix by this one. GL reads its matrices column by column,
        /// so the elements are handed over transposed.
        /// </summary>
        public void GLMultiply()
        {
            float[] m = new float[16];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    m[col * 4 + row] = this[row, col];
            Gl.glMultMatrixf(m);
        }
    }
}
