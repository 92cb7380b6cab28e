/*
 * Noise modules that combine their sources at each sample point. ScaleBias maps one source's value
 * to value times Scale plus Bias. Blend mixes two sources, weighted by a control module.
 */
namespace CRUISE.Math3D.Noise.Modules {
    public class ScaleBias : InputModule {
        #region Members
        #region Local Storage
        /// <summary>
        /// The defaults, scale 1 and bias 0, leave the source value unchanged.
        /// </summary>
        private double _Scale = 1.0;
        private double _Bias;
        #endregion
        #endregion

        protected override int InputCount {
            get { return 1; }
        }

        public double Scale {
            get { return _Scale; }
            set { _Scale = value; }
        }
        public double Bias {
            get { return _Bias; }
            set { _Bias = value; }
        }

        #region Save & Load
        /// <summary>
        /// Writes Scale and then Bias after the base data, the same order Load reads them in.
        /// </summary>
        public override void Save(System.IO.BinaryWriter w) {
            base.Save(w);
            w.Write(this.Scale);
            w.Write(this.Bias);
        }
        public override void Load(System.IO.BinaryReader r) {
            base.Load(r);
            this.Scale = r.ReadDouble();
            this.Bias = r.ReadDouble();
        }
        #endregion

        public override double GetValue(double x, double y, double z) {
            double s = SourceModules[0].GetValue(x, y, z);
            return s * _Scale + _Bias;
        }
    }
    public class Blend : InputControlModule {
        protected override int InputCount {
            get { return 2; }
        }

        public override double GetValue(double x, double y, double z) {
            double s0 = SourceModules[0].GetValue(x, y, z);
            double s1 = SourceModules[1].GetValue(x, y, z);
            // Maps the control value from the -1..1 range to 0..1 before it is used as the weight.
            // For example, a control value of 0 gives 0.5 and -1 gives 0.
            double c = (ControlModule.GetValue(x, y, z) + 1.0) / 2.0;

            return Utility.LinearInterp(s0, s1, c);

        }
    }
}
