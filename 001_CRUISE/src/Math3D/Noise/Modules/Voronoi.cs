/*
 * Cellular noise. The input is scaled by Frequency, and each integer lattice cell owns one seed
 * point: its corner shifted by ValueNoise3D with seeds Seed, Seed+1 and Seed+2 for x, y and z.
 * GetValue finds the seed nearest the input among the cells around it and returns Displacement
 * times a value drawn for that seed's cell. When EnableDistance is set, it adds the distance to
 * the seed times SQRT_3, minus 1. Save and Load handle the four settings after the base data, in
 * the same order.
 */
using System;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Voronoi : Module
    {
        private bool _EnableDistance;
        public bool EnableDistance
        {
            get { return _EnableDistance; }
            set { _EnableDistance = value; }
        }

        private double _Displacement;
        public double Displacement
        {
            get { return _Displacement; }
            set { _Displacement = value; }
        }

        private double _Frequency;
        public double Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        private int _Seed;
        public int Seed
        {
            get { return _Seed; }
            set { _Seed = value; }
        }

        public override void Save(System.IO.BinaryWriter w)
        {
            base.Save(w);
            w.Write(EnableDistance);
            w.Write(Displacement);
            w.Write(Frequency);
            w.Write(Seed);
        }

        public override void Load(System.IO.BinaryReader r)
        {
            base.Load(r);
            EnableDistance = r.ReadBoolean();
            Displacement = r.ReadDouble();
            Frequency = r.ReadDouble();
            Seed = r.ReadInt32();
        }

        public override double GetValue(double x, double y, double z)
        {
            x *= _Frequency;
            y *= _Frequency;
            z *= _Frequency;

            // Floor rather than a cast puts negative coordinates in the lower cell: -0.5 gives -1,
            // whereas (int)-0.5 gives 0.
            int xi = (int)System.Math.Floor(x);
            int yi = (int)System.Math.Floor(y);
            int zi = (int)System.Math.Floor(z);

            // Starts above any reachable squared distance, so the first candidate always wins.
            double distance = int.MaxValue;
            double wxi = 0;
            double wyi = 0;
            double wzi = 0;

            // Examines 125 cells, from two below to two above the input's cell on every axis; on
            // ties the earlier candidate stays because the comparison is strict.
            for (int z0 = zi - 2; z0 <= zi + 2; z0++)
            {
                for (int y0 = yi - 2; y0 <= yi + 2; y0++)
                {
                    for (int x0 = xi - 2; x0 <= xi + 2; x0++)
                    {
                        double wx = x0 + ValueNoise3D(x0, y0, z0, _Seed);
                        double wy = y0 + ValueNoise3D(x0, y0, z0, _Seed + 1);
                        double wz = z0 + ValueNoise3D(x0, y0, z0, _Seed + 2);

                        double vxd = wx - x;
                        double vyd = wy - y;
                        double vzd = wz - z;

                        // Squared distance is enough for choosing the nearest point; the square
                        // root is taken only for the result.
                        double candidatedistance = vxd * vxd + vyd * vyd + vzd * vzd;

                        if (candidatedistance < distance)
                        {
                            distance = candidatedistance;
                            wxi = wx;
                            wyi = wy;
                            wzi = wz;
                        }
                    }
                }
            }

            double result;
            if (_EnableDistance)
            {
                double dx = wxi - x;
                double dy = wyi - y;
                double dz = wzi - z;
                result = Utility.Sqrt(dx * dx + dy * dy + dz * dz) * SQRT_3 - 1.0;
            }
            else
            {
                result = 0.0;
            }

            // The value is looked up from the floored coordinates of the chosen seed, so every
            // input whose nearest seed is the same gets the same displacement term.
            return result + _Displacement * ValueNoise3D((int)System.Math.Floor(wxi), (int)System.Math.Floor(wyi), (int)System.Math.Floor(wzi));
        }
    }
}
