/*
 * Samples the first source at the input point, shifted on each axis by what sources 1, 2 and 3
 * return at the unshifted point.
 */
namespace CRUISE.Math3D.Noise.Modules
{
    public class Displace : InputModule
    {
        protected override int InputCount
        {
            get { return 4; }
        }
        public override double GetValue(double x, double y, double z)
        {
            double dx = x + SourceModules[1].GetValue(x, y, z);
            double dy = y + SourceModules[2].GetValue(x, y, z);
            double dz = z + SourceModules[3].GetValue(x, y, z);
            return SourceModules[0].GetValue(dx, dy, dz);
        }
    }
}
