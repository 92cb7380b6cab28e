/*
 * Returns -1 or 1 by the parity of the floored coordinates; for example (1.5, 0, 0) floors to 1,
 * 0, 0, which gives -1.
 */
using System;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Checkerboard : Module
    {
        public override double GetValue(double x, double y, double z)
        {
            int ix = (int)Math.Floor(Module.MakeInt32Range(x));
            int iy = (int)Math.Floor(Module.MakeInt32Range(y));
            int iz = (int)Math.Floor(Module.MakeInt32Range(z));
            return ((ix & 1 ^ iy & 1 ^ iz & 1) == 1) ? -1.0 : 1.0;
        }
    }
}
