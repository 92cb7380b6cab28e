/*
 * Raises one source's noise value, taken from -1..1 onto 0..1, to a stored power and maps it back;
 * the power is saved and loaded after the base module's data.
 */
using System;
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Exponent : InputModule
    {
        private double _Exponent = 2.0;

        protected override int InputCount
        {
            get { return 1; }
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            w.Write(Value);
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            this.Value = r.ReadDouble();
        }

        public override double GetValue(double x, double y, double z)
        {
            double srcValue = SourceModules[0].GetValue(x, y, z);
            // With the default power 2, a source of 0 gives 0.5 squared, 0.25, which comes back as
            // -0.5.
            return (Math.Pow(Math.Abs((srcValue + 1.0) / 2.0), _Exponent) * 2.0 - 1.0);
        }

        public double Value
        {
            get { return _Exponent; }
            set { _Exponent = value; }
        }

    }
}
