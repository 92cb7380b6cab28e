/*
 * Picks between two source modules by where a control module's value falls: inside the lower and
 * upper bounds it returns the second source, and outside them the first. A positive edge falloff
 * replaces each hard switch with an S-curve blend across a band that reaches the falloff distance
 * on both sides of the bound. Changing either bound through its property flags the module, so the
 * next evaluation re-applies the bounds and caps the falloff at half their span.
 */
using CRUISE.Utilities;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Select : InputControlModule
    {
        private double _LowerBound = -1.0;
        /// <summary>
        /// Raised by the bound setters, including during Load; GetValue then runs SetBounds, which
        /// caps the falloff against the new span.
        /// </summary>
        private bool _Dirty;
        private double _EdgeFalloff;
        private double _UpperBound;

        public double EdgeFalloff
        {
            get { return _EdgeFalloff; }
            set { _EdgeFalloff = value; }
        }

        public double LowerBound
        {
            get { return _LowerBound; }
            set { _LowerBound = value; _Dirty = true; }
        }

        public double UpperBound
        {
            get { return _UpperBound; }
            set { _UpperBound = value; _Dirty = true; }
        }

        public override void Save(System.IO.BinaryWriter w)
        {
            base.Save(w);
            w.Write(EdgeFalloff);
            w.Write(LowerBound);
            w.Write(UpperBound);
        }

        public override void Load(System.IO.BinaryReader r)
        {
            base.Load(r);
            EdgeFalloff = r.ReadDouble();
            LowerBound = r.ReadDouble();
            UpperBound = r.ReadDouble();
        }


        public override double GetValue(double x, double y, double z)
        {
            if (_Dirty)
            { SetBounds(_LowerBound, _UpperBound); }
            double control = ControlModule.GetValue(x, y, z);
            double alpha = 0.0;
            if (_EdgeFalloff > 0.0)
            {
                // Example with bounds -1 and 1 and falloff 0.25: a control of -1.1 lies in the
                // lower band from -1.25 to -0.75, so it blends with an S-curve input of 0.15 / 0.5
                // = 0.3.
                if (control < (_LowerBound - _EdgeFalloff))
                { return SourceModules[0].GetValue(x, y, z); }
                else if (control < (_LowerBound + _EdgeFalloff))
                {
                    double lowerCurve = (_LowerBound - _EdgeFalloff);
                    double upperCurve = (_LowerBound + _EdgeFalloff);
                    alpha = Utility.SCurve3((control - lowerCurve) / (upperCurve - lowerCurve));
                    return Utility.LinearInterp(SourceModules[0].GetValue(x, y, z), SourceModules[1].GetValue(x, y, z), alpha);
                }
                else if (control < (_UpperBound - _EdgeFalloff))
                { return SourceModules[1].GetValue(x, y, z); }
                else if (control < (_UpperBound + _EdgeFalloff))
                {
                    double lowerCurve = (_UpperBound - _EdgeFalloff);
                    double upperCurve = (_UpperBound + _EdgeFalloff);
                    alpha = Utility.SCurve3((control - lowerCurve) / (upperCurve - lowerCurve));


                    // The sources are swapped relative to the lower band, so alpha rises from the
                    // inside source toward the outside one.
                    return Utility.LinearInterp(SourceModules[1].GetValue(x, y, z), SourceModules[0].GetValue(x, y, z), alpha);
                }
                else
                { return SourceModules[0].GetValue(x, y, z); }
            }
            else
            {
                // Without falloff, a control equal to either bound counts as inside.
                if ((control < _LowerBound) || (control > _UpperBound))
                { return SourceModules[0].GetValue(x, y, z); }
                else
                { return SourceModules[1].GetValue(x, y, z); }
            }
        }

        protected override int InputCount
        {
            get { return 2; }
        }

        public void SetBounds(double lowerBound, double upperBound)
        {
            _LowerBound = lowerBound;
            _UpperBound = upperBound;

            SetEdgeFalloff(_EdgeFalloff);
        }

        public void SetEdgeFalloff(double edgeFalloff)
        {
            double boundSize = _UpperBound - _LowerBound;
            // Example: bounds -1 and 1 give a span of 2, so a requested falloff of 1.5 is stored
            // as 1.
            _EdgeFalloff = (edgeFalloff > boundSize / 2.0 ? boundSize / 2.0 : edgeFalloff);
        }
    }
}
