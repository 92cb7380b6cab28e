namespace CRUISE.Math3D.Graphing
{
    /// <summary>
    /// A 2D rectangle: X and Y are its minimum corner, Z and W its maximum corner.
    /// </summary>
    public struct FloatQuad
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public FloatQuad(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
