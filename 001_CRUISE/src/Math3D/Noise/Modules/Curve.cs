/*
 * Passes one source module's value through a curve of control points, blending the outputs of four
 * neighbouring points by cubic interpolation. The points must stay sorted by input:
 * AddControlPoint inserts before the first larger input, and GetValue relies on that order to find
 * the pair that brackets the source value. Save writes whatever the base class writes, then the
 * count and each input/output pair, and Load reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class Curve : InputModule
    {
        public class ControlPoint
        {
            double _InputValue;
            public double InputValue
            {
                get { return _InputValue; }
                set { _InputValue = value; }
            }
            double _OutputValue;
            public double OutputValue
            {
                get { return _OutputValue; }
                set { _OutputValue = value; }
            }
        }

        List<ControlPoint> _ControlPoints = new List<ControlPoint>();
        public List<ControlPoint> ControlPoints//Must be ordered by input valud
        {
            get { return _ControlPoints; }
            set { _ControlPoints = value; }
        }

        protected override int InputCount
        {
            get { return 1; }
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            w.Write(ControlPoints.Count);
            foreach (ControlPoint p in ControlPoints)
            {
                w.Write(p.InputValue);
                w.Write(p.OutputValue);
            }
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            // Points are appended in stored order to any already in the list, so the list is
            // sorted only if it was sorted when saved.
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ControlPoint p = new ControlPoint();
                p.InputValue = r.ReadDouble();
                p.OutputValue = r.ReadDouble();
                ControlPoints.Add(p);
            }
        }

        public override double GetValue(double x, double y, double z)
        {
            double sourceValue = SourceModules[0].GetValue(x, y, z);
            // i stops at the first point whose input exceeds the source, or at Count if none does;
            // in sorted order point i-1 then has an input at or below the source, so input1 is
            // greater than input0 and alpha never divides by zero inside the list.
            int i = 0;
            for (; i < ControlPoints.Count; i++)
            {
                if (sourceValue < ControlPoints[i].InputValue)
                {
                    break;
                }
            }
            // With inputs 0, 1, 2, 3 and a source of 1.5, i is 2, the four indexes are 0, 1, 2, 3
            // and alpha is (1.5 - 1) / (2 - 1) = 0.5.
            int i0 = Utility.ClampValue(i - 2, 0, ControlPoints.Count - 1);
            int i1 = Utility.ClampValue(i - 1, 0, ControlPoints.Count - 1);
            int i2 = Utility.ClampValue(i, 0, ControlPoints.Count - 1);
            int i3 = Utility.ClampValue(i + 1, 0, ControlPoints.Count - 1);
            // Below the first point, or at or after the last, the index bounds pull i1 and i2 onto
            // the same end point, and that point's output is returned unchanged.
            if (i1 == i2)
            {
                return ControlPoints[i1].OutputValue;
            }
            double input0 = ControlPoints[i1].InputValue;
            double input1 = ControlPoints[i2].InputValue;
            double alpha = (sourceValue - input0) / (input1 - input0);

            return Utility.CubicInterp(
                ControlPoints[i0].OutputValue,
                ControlPoints[i1].OutputValue,
                ControlPoints[i2].OutputValue,
                ControlPoints[i3].OutputValue,
                alpha);
        }

        public void AddControlPoint(double inputValue, double outputValue)
        {

            // A point whose input equals existing ones goes after them, because only a strictly
            // larger input stops the search.
            int insertionPos = FindInsertionPos(inputValue);
            InsertAtPos(insertionPos, inputValue, outputValue);
        }

        public void ClearAllControlPoints()
        {
            ControlPoints.Clear();
        }

        protected int FindInsertionPos(double inputValue)
        {
            int insertionPos;
            for (insertionPos = 0; insertionPos < ControlPoints.Count; insertionPos++)
            {
                if (inputValue < ControlPoints[insertionPos].InputValue)
                {
                    break;
                }
            }
            return insertionPos;
        }

        protected void InsertAtPos(
        int insertionPos,
        double inputValue,
        double outputValue)
        {

            ControlPoint newPoint = new ControlPoint();

            newPoint.InputValue = inputValue;
            newPoint.OutputValue = outputValue;

            ControlPoints.Insert(insertionPos, newPoint);
        }
    }
}
