using System;
using System.Collections.Generic;
using System.IO;
using CRUISE.IO;
using CRUISE.Math3D;
using CRUISE.Math3D.Noise;
using CRUISE.Math3D.Noise.Modules;
using Xunit;

namespace CRUISE.Tests
{
    public class NoiseTests
    {
        /// <summary>
        /// A known source: x + 10y + 100z, counting its calls.
        /// </summary>
        private class Linear : Module
        {
            public int Calls;

            public override double GetValue(double x, double y, double z)
            {
                Calls++;
                return x + 10 * y + 100 * z;
            }
        }

        private class Const : Module
        {
            public double Value;

            public Const(double value)
            {
                Value = value;
            }

            public override double GetValue(double x, double y, double z)
            {
                return Value;
            }
        }

        private static T With<T>(T module, params Module[] sources) where T : InputModule
        {
            for (int i = 0; i < sources.Length; i++)
                module.SourceModules[i] = sources[i];
            return module;
        }

        [Fact]
        public void PerlinAndBillowAreSeededContinuousAndEmptyWithoutOctaves()
        {
            foreach (Perlin kind in new Perlin[] { new Perlin(), new Billow() })
            {
                Type type = kind.GetType();
                Perlin a = (Perlin)Activator.CreateInstance(type);
                Perlin b = (Perlin)Activator.CreateInstance(type);
                Perlin c = (Perlin)Activator.CreateInstance(type);
                a.Seed = b.Seed = 4;
                c.Seed = 5;
                Assert.Equal(a.GetValue(0.3, 1.7, -2.2), b.GetValue(0.3, 1.7, -2.2));
                Assert.NotEqual(a.GetValue(0.3, 1.7, -2.2), c.GetValue(0.3, 1.7, -2.2));

                // Small steps across lattice planes give small changes, in every quality; one
                // octave stays within -1..1 and the qualities differ off the lattice.
                a.OctaveCount = 1;
                List<double> qualities = new List<double>();
                foreach (NoiseQuality quality in new NoiseQuality[] { NoiseQuality.Fast, NoiseQuality.Standard, NoiseQuality.Best })
                {
                    a.NoiseQuality = quality;
                    qualities.Add(a.GetValue(0.3, 1.7, -2.2));
                    double last = a.GetValue(-2, 0.4 - 2.0 / 3, 0.6 + 0.4);
                    for (double x = -2; x < 2; x += 0.001)
                    {
                        double v = a.GetValue(x, 0.4 + x / 3, 0.6 - x / 5);
                        Assert.InRange(v, -1.0, 1.0);
                        Assert.True(Math.Abs(v - last) < 0.02, quality + " jumps at " + x);
                        last = v;
                    }
                }
                Assert.Equal(3, new HashSet<double>(qualities).Count);

                // Coordinates past the int range still give noise.
                Assert.InRange(a.GetValue(1e12 + 0.3, -3e11 + 0.6, 0.2), -1.0, 1.0);

                a.OctaveCount = 0;
                Assert.Equal(type == typeof(Billow) ? 0.5 : 0.0, a.GetValue(0.3, 1.7, -2.2));
            }
        }

        [Fact]
        public void VoronoiGivesFlatCellsAndADistanceField()
        {
            Voronoi cells = new Voronoi();
            cells.Frequency = 1;
            cells.Displacement = 1;
            HashSet<double> values = new HashSet<double>();
            for (double x = 0; x < 3; x += 0.25)
                for (double y = 0; y < 3; y += 0.25)
                    for (double z = 0; z < 1; z += 0.25)
                    {
                        double v = cells.GetValue(x + 0.01, y + 0.02, z + 0.03);
                        Assert.InRange(v, -1.0, 1.0);
                        Assert.Equal(v, cells.GetValue(x + 0.01001, y + 0.02001, z + 0.03001));
                        values.Add(v);
                    }
            Assert.True(values.Count > 3);

            Voronoi distance = new Voronoi();
            distance.Frequency = 1;
            distance.EnableDistance = true;
            double last = distance.GetValue(0, 0.3, 0.6);
            values.Clear();
            for (double x = 0; x < 4; x += 0.001)
            {
                double v = distance.GetValue(x, 0.3, 0.6);
                Assert.True(v >= -1.0);
                // The distance to the nearest point changes no faster than the sample moves.
                Assert.True(Math.Abs(v - last) <= 0.0018, "jump at " + x);
                last = v;
                values.Add(Math.Round(v, 1));
            }
            Assert.True(values.Count > 5);
        }

        [Fact]
        public void CheckerboardAndCylindersAtKnownPoints()
        {
            Checkerboard board = new Checkerboard();
            Assert.Equal(1.0, board.GetValue(0.5, 0.5, 0.5));
            Assert.Equal(-1.0, board.GetValue(1.5, 0.5, 0.5));
            Assert.Equal(-1.0, board.GetValue(-0.5, 0.5, 0.5));
            Assert.Equal(1.0, board.GetValue(1.5, 1.5, 0.5));

            Cylinders cylinders = new Cylinders();
            Assert.Equal(1.0, cylinders.GetValue(0, 7, 0));
            Assert.Equal(-1.0, cylinders.GetValue(0.5, 0, 0));
            Assert.Equal(0.0, cylinders.GetValue(0.25, 0, 0));
            Assert.Equal(1.0, cylinders.GetValue(0.6, 3, 0.8), 12);
            cylinders.Frequency = 2;
            Assert.Equal(1.0, cylinders.GetValue(0.5, 0, 0));
        }

        [Fact]
        public void ModifiersAndCombinersShapeKnownSources()
        {
            ScaleBias scaleBias = With(new ScaleBias(), new Const(0.25));
            scaleBias.Scale = 2;
            scaleBias.Bias = 0.5;
            Assert.Equal(1.0, scaleBias.GetValue(0, 0, 0));

            Clamp clamp = With(new Clamp(), new Linear());
            clamp.SetBounds(-0.5, 0.5);
            Assert.Equal(0.5, clamp.GetValue(0.8, 0, 0));
            Assert.Equal(-0.5, clamp.GetValue(-0.8, 0, 0));
            Assert.Equal(0.2, clamp.GetValue(0.2, 0, 0));

            Exponent exponent = With(new Exponent(), new Linear());
            Assert.Equal(-0.5, exponent.GetValue(0, 0, 0));
            Assert.Equal(1.0, exponent.GetValue(1, 0, 0));

            // Points added out of order are kept sorted; outside them the curve is flat.
            Curve curve = With(new Curve(), new Linear());
            curve.AddControlPoint(2, 2);
            curve.AddControlPoint(0, 0);
            curve.AddControlPoint(-1, -1);
            curve.AddControlPoint(1, 1);
            Assert.Equal(0.5, curve.GetValue(0.5, 0, 0), 12);
            Assert.Equal(1.0, curve.GetValue(1, 0, 0));
            Assert.Equal(2.0, curve.GetValue(3, 0, 0));
            Assert.Equal(-1.0, curve.GetValue(-3, 0, 0));

            Assert.Equal(6.0, With(new Multiply(), new Linear(), new Const(3)).GetValue(2, 0, 0));
            Assert.Equal(8.0, With(new Power(), new Linear(), new Const(3)).GetValue(2, 0, 0));

            Blend blend = With(new Blend(), new Const(1), new Const(3));
            blend.ControlModule = new Linear();
            Assert.Equal(2.0, blend.GetValue(0, 0, 0));
            Assert.Equal(1.0, blend.GetValue(-1, 0, 0));

            // Source 0 outside [0, 1], source 1 inside, eased across the falloff bands.
            Select select = With(new Select(), new Const(-1), new Const(1));
            select.ControlModule = new Linear();
            select.EdgeFalloff = 0.2;
            select.LowerBound = 0;
            select.UpperBound = 1;
            Assert.Equal(-1.0, select.GetValue(-0.5, 0, 0));
            Assert.Equal(0.0, select.GetValue(0, 0, 0), 12);
            Assert.Equal(1.0, select.GetValue(0.5, 0, 0));
            Assert.Equal(0.0, select.GetValue(1, 0, 0), 12);
            Assert.Equal(-1.0, select.GetValue(1.5, 0, 0));
            select.EdgeFalloff = 0;
            Assert.Equal(1.0, select.GetValue(0.9, 0, 0));
            Assert.Equal(-1.0, select.GetValue(1.1, 0, 0));
            // A falloff wider than half the range is capped at 0.5.
            select.EdgeFalloff = 3;
            select.UpperBound = 1;
            Assert.Equal(0.6875, select.GetValue(0.25, 0, 0), 12);

            Displace displace = With(new Displace(), new Linear(), new Const(1), new Const(2), new Const(3));
            Assert.Equal(321.0, displace.GetValue(0, 0, 0));

            TranslatePoint translate = With(new TranslatePoint(), new Linear());
            translate.TranslateX = 1;
            translate.TranslateY = 2;
            translate.TranslateZ = 3;
            Assert.Equal(321.0, translate.GetValue(0, 0, 0));

            ScalePoint scale = With(new ScalePoint(), new Linear());
            scale.ScaleX = 2;
            scale.ScaleY = 3;
            scale.ScaleZ = 4;
            Assert.Equal(432.0, scale.GetValue(1, 1, 1));

            // Without angles the point is passed through; 90 degrees about z maps (x, y) to (y, -x).
            RotatePoint rotate = With(new RotatePoint(), new Linear());
            Assert.Equal(5.0, rotate.GetValue(5, 0, 0));
            rotate.AngleZ = 90;
            Assert.Equal(5.0, rotate.GetValue(0, 5, 0), 5);
            Assert.Equal(-50.0, rotate.GetValue(5, 0, 0), 5);

            // The source reads x only: (x, y, z) scaled by (1, 0, 0).
            scale.ScaleX = 1;
            scale.ScaleY = 0;
            scale.ScaleZ = 0;
            Turbulence turbulence = With(new Turbulence(), scale);
            Assert.Equal(0.3, turbulence.GetValue(0.3, 0, 0));
            turbulence.Power = 0.1;
            double shaken = turbulence.GetValue(0.3, 0, 0);
            Assert.NotEqual(0.3, shaken);
            Assert.InRange(shaken, 0.3 - 0.2, 0.3 + 0.2);
            turbulence.Seed = 9;
            Assert.NotEqual(shaken, turbulence.GetValue(0.3, 0, 0));
        }

        [Fact]
        public void CacheAsksTheSourceOncePerPointAndDropsTheOldest()
        {
            Linear source = new Linear();
            Cache cache = With(new Cache(), source);
            cache.MaxCache = 2;
            Assert.Equal(1.0, cache.GetValue(1, 0, 0));
            Assert.Equal(1.0, cache.GetValue(1, 0, 0));
            Assert.Equal(1, source.Calls);
            cache.GetValue(2, 0, 0);
            cache.GetValue(1, 0, 0);
            Assert.Equal(2, source.Calls);
            // Point 2 is now the least recently used and is dropped for point 3.
            cache.GetValue(3, 0, 0);
            cache.GetValue(1, 0, 0);
            Assert.Equal(3, source.Calls);
            Assert.Equal(2.0, cache.GetValue(2, 0, 0));
            Assert.Equal(4, source.Calls);
        }

        private static Module Tree()
        {
            Perlin perlin = new Perlin();
            perlin.Seed = 7;
            perlin.OctaveCount = 3;
            perlin.NoiseQuality = NoiseQuality.Best;
            perlin.Frequency = 1.5;
            Cylinders cylinders = new Cylinders();
            cylinders.Frequency = 2;
            Select select = With(new Select(), perlin, new Checkerboard());
            select.ControlModule = cylinders;
            select.EdgeFalloff = 0.1;
            select.LowerBound = -0.5;
            select.UpperBound = 0.5;
            RotatePoint rotate = With(new RotatePoint(), select);
            rotate.AngleY = 30;
            return rotate;
        }

        [Fact]
        public void ModuleTreeSurvivesSaveModuleAndLoadModule()
        {
            Module tree = Tree();
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            Module.SaveModule(tree, w);
            // A source left unset is written as absent; records can be followed by other data.
            Module.SaveModule(new Clamp(), w);
            w.Write(1234);
            w.Flush();

            stream.Position = 0;
            BinaryReader r = new BinaryReader(stream);
            Module loaded = Module.LoadModule(r);
            Clamp empty = (Clamp)Module.LoadModule(r);
            Assert.Equal(1234, r.ReadInt32());
            Assert.Null(empty.SourceModules[0]);

            Assert.IsType<RotatePoint>(loaded);
            HashSet<double> values = new HashSet<double>();
            for (double x = -2; x < 2; x += 0.13)
            {
                double v = tree.GetValue(x, 0.4, x / 2);
                Assert.Equal(v, loaded.GetValue(x, 0.4, x / 2));
                values.Add(v);
            }
            Assert.True(values.Count > 10);
        }

        [Fact]
        public void NoiseSavesToAFileAndLoadsItSharedByID()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cruise-noise-" + Guid.NewGuid().ToString("N"));
            string file = "noise-" + Guid.NewGuid().ToString("N") + ".bin";
            string id = Guid.NewGuid().ToString("N");
            new LocalFileSystem(dir);
            try
            {
                Noise saved = new Noise();
                saved.ID = Guid.NewGuid().ToString("N");
                saved.Module = Tree();
                // A module assigned without Load has no ID to be cached under.
                new Noise { Module = Tree() }.Save(file);
                saved.Save(file);

                Noise loaded = new Noise();
                loaded.Load(id, file);
                Assert.NotSame(saved.Module, loaded.Module);
                Assert.Equal(saved.GetNoise(0.3, 0.7, -1.1), loaded.GetNoise(0.3, 0.7, -1.1));
                Assert.Equal(saved.GetNoise(new Vector(1.9f, 0.5f, 2.25f)), loaded.GetNoise(new Vector(1.9f, 0.5f, 2.25f)));

                // The ID is served from memory, whatever file is named.
                Noise shared = new Noise();
                shared.Load(id, "no-such-file.bin");
                Assert.Same(loaded.Module, shared.Module);
            }
            finally
            {
                // Create goes to the first writeable file system, which may be another test's.
                LocalFileSystem holder = FileSystem.FindFile(file) as LocalFileSystem;
                if (holder != null)
                    File.Delete(Path.Combine(holder.Path, file));
                Directory.Delete(dir, true);
            }
        }
    }
}
