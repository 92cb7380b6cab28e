/*
 * Raises the first source module's value to the power of the second at each point with Math.Pow,
 * so a negative base with a fractional exponent gives NaN.
 */
using System;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Power : InputModule
    {
        protected override int InputCount
        {
            get { return 2; }
        }

        public override double GetValue(double x, double y, double z)
        {
            double value0 = SourceModules[0].GetValue(x, y, z);
            double value1 = SourceModules[1].GetValue(x, y, z);
            return System.Math.Pow(value0, value1);
        }
    }
}
