/*
 * Samples its single source at the point moved by a fixed offset per axis; for example, TranslateX
 * 2 makes x = 1 sample the source at x = 3.
 */
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class TranslatePoint : InputModule
    {
        private double _TranslateX;
        private double _TranslateY;
        private double _TranslateZ;

        public double TranslateX
        {
            get { return _TranslateX; }
            set { _TranslateX = value; }
        }

        public double TranslateY
        {
            get { return _TranslateY; }
            set { _TranslateY = value; }
        }
        public double TranslateZ
        {
            get { return _TranslateZ; }
            set { _TranslateZ = value; }
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);

            w.Write(TranslateX);
            w.Write(TranslateY);
            w.Write(TranslateZ);
        }

        /// <summary>
        /// Reads the base data and then X, Y and Z as doubles, in exactly the order Save writes
        /// them, so the two methods must change together.
        /// </summary>
        public override void Load(BinaryReader r)
        {
            base.Load(r);

            TranslateX = r.ReadDouble();
            TranslateY = r.ReadDouble();
            TranslateZ = r.ReadDouble();
        }


        public override double GetValue(double x, double y, double z)
        {
            return SourceModules[0].GetValue(x + _TranslateX, y + _TranslateY, z + _TranslateZ);
        }

        protected override int InputCount
        {
            get { return 1; }
        }
    }
}
