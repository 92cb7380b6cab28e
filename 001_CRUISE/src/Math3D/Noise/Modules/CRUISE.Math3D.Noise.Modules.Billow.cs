using System;
using System.Linq;
using CRUISE.Math3D.Noise;

namespace CRUISE.Math3D.Noise.Modules
{
    /// <summary>
    /// Shares all of Perlin's settings and its saved layout. Only the per-octave signal shaping
    /// differs.
    /// </summary>
    public class Billow : Perlin
    {
        public override double GetValue(double x, double y, double z)
        {
            // Initialize the variables used by this function.
            double Value = 0.0;
            double Signal = 0.0;
            double Scale = 1.0;

            // Scale the coordinates by the frequency.
            x *= Frequency;
            y *= Frequency;
            z *= Frequency;

            double sx, sy, sz;

            int vSeed;
            for (int CurOctave = 0; CurOctave < OctaveCount; CurOctave++)
            {
                // Make sure that these floating-point values have the same range as a 32-
                // bit integer so that we can pass them to the coherent-noise functions.
                sx = MakeInt32Range(x);
                sy = MakeInt32Range(y);
                sz = MakeInt32Range(z);

                // Get the coherent-noise value from the input value and add it to the
                // final result.
                vSeed = (Seed + CurOctave) & 0xffffff;
                Signal = GradientCoherentNoise3D(sx, sy, sz, vSeed, NoiseQuality);

                // Folds each octave's signal around zero: -0.3 and 0.3 both become -0.4, and 0
                // becomes -1. Any signal in [-1, 1] maps into [-1, 1].
                Signal = (2.0f * (Math.Abs(Signal))) - 1.0;

                Value += Signal * Scale;

                // Prepare the next octave.
                x *= Lacunarity;
                y *= Lacunarity;
                z *= Lacunarity;
                Scale *= Persistence;
            }

            // Shift the final result and return it.
            Value += 0.5;

            // The 0.5 offset is added once after summing, not per octave.
            return Value;
        }
    }
}
