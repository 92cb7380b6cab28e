/*
 * A noise module whose value at any point is the product of its two source modules' values at that
 * point.
 */
namespace CRUISE.Math3D.Noise.Modules {
    public class Multiply : InputModule {
        protected override int InputCount {
            get { return 2; }
        }

        public override double GetValue(double x, double y, double z) {
            double s0 = SourceModules[0].GetValue(x,y,z);
            double s1 = SourceModules[1].GetValue(x,y,z);
            return s0 * s1;
        }
    }
}
