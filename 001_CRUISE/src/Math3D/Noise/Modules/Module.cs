using System;
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    /// <summary>
    /// A noise module: gives a value for every point in space, and saves and loads its settings.
    /// Also holds the coherent-noise functions the generators are built on.
    /// </summary>
    public abstract class Module
    {
        /// <summary>
        /// The square root of 3.
        /// </summary>
        protected const double SQRT_3 = 1.7320508075688772935;

        /// <summary>
        /// Half the span that MakeInt32Range wraps values into: 2^30.
        /// </summary>
        private const double INT32_RANGE = 1073741824.0;

        public abstract double GetValue(double x, double y, double z);

        /// <summary>
        /// Writes this module's settings. Overrides call this first, then write their own fields.
        /// </summary>
        public virtual void Save(BinaryWriter w)
        {
        }

        /// <summary>
        /// Reads back what Save wrote, in the same order.
        /// </summary>
        public virtual void Load(BinaryReader r)
        {
        }

        /// <summary>
        /// Writes a self-delimiting record: the module's type name, then its own Save.
        /// </summary>
        public static void SaveModule(Module module, BinaryWriter w)
        {
            w.Write(module.GetType().AssemblyQualifiedName);
            module.Save(w);
        }

        /// <summary>
        /// Reads a record written by SaveModule into a new module of the saved type.
        /// </summary>
        public static Module LoadModule(BinaryReader r)
        {
            Module module = (Module)Activator.CreateInstance(Type.GetType(r.ReadString(), true));
            module.Load(r);
            return module;
        }

        /// <summary>
        /// Wraps n into [-2^30, 2^30] so lattice coordinates fit an int; smaller values are
        /// returned unchanged.
        /// </summary>
        public static double MakeInt32Range(double n)
        {
            if (n >= INT32_RANGE || n <= -INT32_RANGE)
                return Math.IEEERemainder(n, 2.0 * INT32_RANGE);
            return n;
        }

        /// <summary>
        /// Gradient noise: each lattice point gets a unit gradient picked by a hash of its
        /// coordinates and the seed; the value is the corners' gradient dot offset products,
        /// interpolated across the cell (linear, SCurve3 or SCurve5 by quality). It is 0 on
        /// lattice points, continuous, and stays within -1..1.
        /// </summary>
        protected static double GradientCoherentNoise3D(double x, double y, double z, int seed, NoiseQuality quality)
        {
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            int z0 = (int)Math.Floor(z);
            double fx = x - x0;
            double fy = y - y0;
            double fz = z - z0;

            double sx, sy, sz;
            switch (quality)
            {
                case NoiseQuality.Fast:
                    sx = fx;
                    sy = fy;
                    sz = fz;
                    break;
                case NoiseQuality.Best:
                    sx = Utility.SCurve5(fx);
                    sy = Utility.SCurve5(fy);
                    sz = Utility.SCurve5(fz);
                    break;
                default:
                    sx = Utility.SCurve3(fx);
                    sy = Utility.SCurve3(fy);
                    sz = Utility.SCurve3(fz);
                    break;
            }

            double n00 = Utility.LinearInterp(GradientDot(x0, y0, z0, fx, fy, fz, seed), GradientDot(x0 + 1, y0, z0, fx - 1, fy, fz, seed), sx);
            double n10 = Utility.LinearInterp(GradientDot(x0, y0 + 1, z0, fx, fy - 1, fz, seed), GradientDot(x0 + 1, y0 + 1, z0, fx - 1, fy - 1, fz, seed), sx);
            double n01 = Utility.LinearInterp(GradientDot(x0, y0, z0 + 1, fx, fy, fz - 1, seed), GradientDot(x0 + 1, y0, z0 + 1, fx - 1, fy, fz - 1, seed), sx);
            double n11 = Utility.LinearInterp(GradientDot(x0, y0 + 1, z0 + 1, fx, fy - 1, fz - 1, seed), GradientDot(x0 + 1, y0 + 1, z0 + 1, fx - 1, fy - 1, fz - 1, seed), sx);
            return Utility.LinearInterp(Utility.LinearInterp(n00, n10, sy), Utility.LinearInterp(n01, n11, sy), sz);
        }

        /// <summary>
        /// A value in (-1, 1] for a lattice point, the same every time for the same point and
        /// seed.
        /// </summary>
        protected static double ValueNoise3D(int x, int y, int z, int seed)
        {
            return 1.0 - Hash(x, y, z, seed) / 2147483648.0;
        }

        protected static double ValueNoise3D(int x, int y, int z)
        {
            return ValueNoise3D(x, y, z, 0);
        }

        /// <summary>
        /// The dot product of the lattice point's unit gradient with the offset (dx, dy, dz) from
        /// that point to the sample.
        /// </summary>
        private static double GradientDot(int x, int y, int z, double dx, double dy, double dz, int seed)
        {
            uint h = Hash(x, y, z, seed);
            // Three bytes of the hash give a direction; each part is a half-integer, never 0.
            double gx = (h & 0xff) - 127.5;
            double gy = ((h >> 8) & 0xff) - 127.5;
            double gz = ((h >> 16) & 0xff) - 127.5;
            double length = Math.Sqrt(gx * gx + gy * gy + gz * gz);
            return (gx * dx + gy * dy + gz * dz) / length;
        }

        /// <summary>
        /// Mixes lattice coordinates and a seed into 32 well-spread bits.
        /// </summary>
        private static uint Hash(int x, int y, int z, int seed)
        {
            unchecked
            {
                uint h = (uint)seed * 0x9E3779B9u;
                h = (h ^ ((uint)x * 0x85EBCA6Bu)) * 0x01000193u;
                h = (h ^ ((uint)y * 0xC2B2AE35u)) * 0x01000193u;
                h = (h ^ ((uint)z * 0x27D4EB2Fu)) * 0x01000193u;
                h ^= h >> 16;
                h *= 0x7FEB352Du;
                h ^= h >> 15;
                h *= 0x846CA68Bu;
                h ^= h >> 16;
                return h;
            }
        }
    }
}
