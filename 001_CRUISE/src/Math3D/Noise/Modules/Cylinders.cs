/*
 * Produces concentric cylinders around the y axis. y is ignored, the distance from the axis is
 * scaled by Frequency, and the output is a triangle wave of that distance's fractional part: 1 at
 * each whole radius and -1 halfway between. Save and Load append Frequency after the base module's
 * data.
 */
using System;
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Cylinders : Module
    {
        #region Properties
        private double _Frequency = 1.0;
        public double Frequency
        {
            get { return this._Frequency; }
            set { this._Frequency = value; }
        }
        #endregion

        #region Save/Load
        override public void Save(BinaryWriter w)
        {
            base.Save(w);

            w.Write(Frequency);
        }

        override public void Load(BinaryReader r)
        {
            base.Load(r);

            this.Frequency = r.ReadDouble();
        }
        #endregion

        public override double GetValue(double x, double y, double z)
        {
            x *= _Frequency;
            z *= _Frequency;

            double dist = Utility.Sqrt(x * x + z * z);
            double distance = dist - System.Math.Floor(dist);

            double cdist = 1 - distance;

            distance = System.Math.Min(distance, cdist);

            // Example: dist 2.25 gives fraction 0.25, cdist 0.75, minimum 0.25 and result 0.
            return 1.0 - (distance * 4.0);
        }
    }
}
