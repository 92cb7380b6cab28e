/*
 * Noise module that samples its single source at coordinates multiplied per axis, which stretches
 * or squeezes the source's pattern. Save and Load handle the three factors after the base module's
 * data, in X, Y, Z order, and the two must stay in step.
 */
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class ScalePoint : InputModule
    {
        protected override int InputCount
        {
            get { return 1; }
        }

        private double _ScaleX = 1.0f;

        public double ScaleX
        {
            get { return _ScaleX; }
            set { _ScaleX = value; }
        }
        private double _ScaleY = 1.0f;

        public double ScaleY
        {
            get { return _ScaleY; }
            set { _ScaleY = value; }
        }
        private double _ScaleZ = 1.0f;

        public double ScaleZ
        {
            get { return _ScaleZ; }
            set { _ScaleZ = value; }
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            w.Write(ScaleX);
            w.Write(ScaleY);
            w.Write(ScaleZ);
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            ScaleX = r.ReadDouble();
            ScaleY = r.ReadDouble();
            ScaleZ = r.ReadDouble();
        }

        /// <summary>
        /// With ScaleX 2, x = 3 samples the source at 6, so the pattern repeats twice as often
        /// along x. Factors of 1 pass points through unchanged.
        /// </summary>
        public override double GetValue(double x, double y, double z)
        {
            return SourceModules[0].GetValue(x * _ScaleX, y * _ScaleY, z * _ScaleZ);
        }
    }
}
