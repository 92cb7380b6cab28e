/*
 * Displaces each coordinate of the sample point by a Perlin noise value scaled by Power, then
 * samples one source module at the displaced point. Three Perlin modules, one per axis, share
 * frequency and octave count through the Frequency and Roughness setters. They get seeds Seed,
 * Seed+1 and Seed+2 so their values differ, and the getters read the X module, which holds the
 * shared setting.
 */
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Turbulence: InputModule
    {
        Perlin _XDistortModule = new Perlin();
        Perlin _YDistortModule = new Perlin();
        Perlin _ZDistortModule = new Perlin();

        protected override int InputCount
        {
            get { return 1; }
        }

        /// <summary>
        /// With the default Power of 0 the point passes through unchanged.
        /// </summary>
        double _Power = 0;
        public double Power //Amount to displace the input values
        {
            get { return _Power; }
            set { _Power = value; }
        }

        public double Frequency //Factor to multiply input values by before displacing.
        {
            get { return _XDistortModule.Frequency; }
            set {
                _XDistortModule.Frequency = value;
                _YDistortModule.Frequency = value;
                _ZDistortModule.Frequency = value;
            }
        }
        public int Roughness
        {
            get { return _XDistortModule.OctaveCount; }
            set
            {
                _XDistortModule.OctaveCount = value;
                _YDistortModule.OctaveCount = value;
                _ZDistortModule.OctaveCount = value;
            }
        }
        public int Seed
        {
            get { return _XDistortModule.Seed; }
            set
            {
                _XDistortModule.Seed = value;
                _YDistortModule.Seed = value + 1;
                _ZDistortModule.Seed = value + 2;
            }
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            w.Write(Power);
            w.Write(Frequency);
            w.Write(Roughness);
            w.Write(Seed);
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            // Read in the order Save wrote them; going through the properties updates all three
            // Perlin modules.
            Power = r.ReadDouble();
            Frequency = r.ReadDouble();
            Roughness = r.ReadInt32();
            Seed = r.ReadInt32();
        }

        public override double GetValue(double x, double y, double z)
        {
            //The large offsets are to give seperation, so that modules wont
            //return (seemingly) the same values

            double x0, y0, z0;
            double x1, y1, z1;
            double x2, y2, z2;
            x0 = x + 0.189422607421875;
            y0 = y + 0.99371337890625;
            z0 = z + 0.4781646728515625;
            x1 = x + 0.4046478271484375;
            y1 = y + 0.2766113281250;
            z1 = z + 0.9230499267578125;
            x2 = x + 0.8212280273437500;
            y2 = y + 0.1710968017578125;
            z2 = z + 0.6842803955078125;
            // With Power 0.5 and an X module value of 0.2, x moves by 0.1; each axis reads its own
            // module at its own offset point.
            double xdis = x + _XDistortModule.GetValue(x0, y0, z0) * _Power;
            double ydis = y + _YDistortModule.GetValue(x1, y1, z1) * _Power;
            double zdis = z + _ZDistortModule.GetValue(x2, y2, z2) * _Power;

            return SourceModules[0].GetValue(xdis, ydis, zdis);
        }
    }
}
