/*
 * A noise module with one input that limits that input's value to the range between LowerBound and
 * UpperBound. Save writes the two bounds after the base data, and Load reads them back in the same
 * order.
 */
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
	public class Clamp : InputModule
	{
		protected override int InputCount
		{
			get
			{
				return 1;
			}
		}
		public double LowerBound
		{
			get { return _LowerBound; }
			set { _LowerBound = value; }
		}
		public double UpperBound
		{
			get { return _UpperBound; }
			set { _UpperBound = value; }
		}

		double _LowerBound;
		double _UpperBound;

		public override void Save(BinaryWriter w)
		{
			base.Save (w);
			w.Write(this._LowerBound);
			w.Write(this._UpperBound);
		}

		public override void Load(BinaryReader r)
		{
			base.Load (r);
			this.LowerBound = r.ReadDouble();
			this.UpperBound = r.ReadDouble();
		}

		public override double GetValue(double x, double y, double z)
		{
			double v = this.SourceModules[0].GetValue(x, y, z);
			// With bounds 0 and 1, an input of 1.5 gives 1 and -0.2 gives 0. The lower bound is
			// tested first.
			if (v < this._LowerBound)
				return this._LowerBound;
			else if (v > this._UpperBound)
				return this._UpperBound;
			else
				return v;
		}

		public void SetBounds(double lowerBound, double upperBound)
		{
			LowerBound = lowerBound;
			UpperBound = upperBound;
		}
	}
}
