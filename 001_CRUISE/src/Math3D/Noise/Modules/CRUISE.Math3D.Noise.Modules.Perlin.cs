/*
 * Produces fractal noise by summing octaves of inherited gradient coherent noise, each octave
 * sampled at a higher frequency and weighted less. Six settings shape the sum: frequency,
 * lacunarity, noise quality, octave count, persistence and seed, defaulting to 1, 2, Standard, 6,
 * 0.5 and 0. Save and Load carry these settings after the base module's data, so both must keep
 * the same field order.
 */
using System;
using System.Linq;
using CRUISE.Math3D.Noise;
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Perlin : Module
    {
        private double _Frequency = 1.0f;
        private double _Lacunarity = 2.0f;
        private NoiseQuality _NoiseQuality = NoiseQuality.Standard;
        private int _OctaveCount = 6;
        private double _Persistence = 0.5f;
        private int _Seed = 0;

        public double Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }

        public double Lacunarity
        {
            get { return _Lacunarity; }
            set { _Lacunarity = value; }
        }

        public NoiseQuality NoiseQuality
        {
            get { return _NoiseQuality; }
            set { _NoiseQuality = value; }
        }

        public int OctaveCount
        {
            get { return _OctaveCount; }
            set { _OctaveCount = value; }
        }

        public double Persistence
        {
            get { return _Persistence; }
            set { _Persistence = value; }
        }

        public int Seed
        {
            get { return _Seed; }
            set { _Seed = value; }
        }

        /// <summary>
        /// Writes after the base data as double, double, Int32, Int32, double, Int32; Load reads
        /// them back in exactly this order.
        /// </summary>
        public override void Save(System.IO.BinaryWriter w)
        {
            base.Save(w);

            w.Write(Frequency);
            w.Write(Lacunarity);
            w.Write((Int32)NoiseQuality);
            w.Write(OctaveCount);
            w.Write(Persistence);
            w.Write(Seed);
        }

        public override void Load(System.IO.BinaryReader r)
        {
            base.Load(r);
            
            Frequency = r.ReadDouble();
            Lacunarity = r.ReadDouble();
            NoiseQuality = (NoiseQuality)r.ReadInt32();
            OctaveCount = r.ReadInt32();
            Persistence = r.ReadDouble();
            Seed = r.ReadInt32();
        }

        /// <summary>
        /// With the defaults the six octave weights are 1, 0.5, 0.25, 0.125, 0.0625 and 0.03125,
        /// summing to 1.96875, while the coordinates double per octave; an OctaveCount of zero or
        /// less returns 0.
        /// </summary>
        public override double GetValue(double x, double y, double z)
        {
           double Value = 0.0;
           double Signal = 0.0;
           double Scale = 1.0;

           x *= _Frequency;
           y *= _Frequency;
           z *= _Frequency;

           double sx, sy, sz;

           int vSeed;
           for (int CurOctave = 0; CurOctave < _OctaveCount; CurOctave++)
           {
              // Make sure that these floating-point values have the same range as a 32-
              // bit integer so that we can pass them to the coherent-noise functions.
              sx = MakeInt32Range(x);
              sy = MakeInt32Range(y);
              sz = MakeInt32Range(z);

              // Get the coherent-noise value from the input value and add it to the
              // final result.
              vSeed = (_Seed + CurOctave) & 0xffffff;
              Signal = GradientCoherentNoise3D(sx, sy, sz, vSeed, _NoiseQuality);
              Value += Signal * Scale;

              // Prepare the next octave.
              x *= _Lacunarity;
              y *= _Lacunarity;
              z *= _Lacunarity;
              Scale *= _Persistence;
           }

           return Value;
        }
    }
}
