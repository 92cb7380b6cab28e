/*
 * Rotates the sample point by three angles in degrees before passing it to one source module.
 * SetAngles builds a 3x3 matrix from the angles' sines and cosines and stores the angles. The
 * property setters store only the angle and raise _Dirty, so GetValue rebuilds the matrix from all
 * three angles before sampling. Load goes through the setters, so loaded angles take effect on the
 * next GetValue.
 */
using System.IO;

namespace CRUISE.Math3D.Noise.Modules
{
    public class RotatePoint : InputModule
    {
        private bool _Dirty;
        protected override int InputCount
        {
            get{ return (1); }
        }

        public RotatePoint()
        {
            SetAngles(0, 0, 0);
        }

        /// <summary>
        /// Each digit names an output row and each letter the input coordinate it multiplies: nx =
        /// x1*x + y1*y + z1*z.
        /// </summary>
        private double m_x1Matrix;
        private double m_x2Matrix;
        private double m_x3Matrix;

        double _AngleX;
        public double AngleX
        {
            get { return _AngleX; }
            set { _AngleX = value; _Dirty = true; }
        }

        private double m_y1Matrix;
        private double m_y2Matrix;
        private double m_y3Matrix;

        double _AngleY;
        public double AngleY
        {
            get { return _AngleY; }
            set { _AngleY = value; _Dirty = true; }
        }

        private double m_z1Matrix;
        private double m_z2Matrix;
        private double m_z3Matrix;

        double _AngleZ;
        public double AngleZ
        {
            get { return _AngleZ; }
            set { _AngleZ = value; _Dirty = true; }
        }

        public void SetAngles(double xAngle, double yAngle, double zAngle)
        {
            double xCos = Utility.Cos(Utility.DegreesToRadians(xAngle));
            double yCos = Utility.Cos(Utility.DegreesToRadians(yAngle));
            double zCos = Utility.Cos(Utility.DegreesToRadians(zAngle));
            double xSin = Utility.Sin(Utility.DegreesToRadians(xAngle));
            double ySin = Utility.Sin(Utility.DegreesToRadians(yAngle));
            double zSin = Utility.Sin(Utility.DegreesToRadians(zAngle));
            // All angles zero give the identity matrix; zAngle 90 alone gives nx = y, ny = -x, nz
            // = z (up to rounding), so (1, 0, 0) is sampled at (0, -1, 0).
            m_x1Matrix = ySin * xSin * zSin + yCos * zCos;
            m_y1Matrix = xCos * zSin;
            m_z1Matrix = ySin * zCos - yCos * xSin * zSin;
            m_x2Matrix = ySin * xSin * zCos - yCos * zSin;
            m_y2Matrix = xCos * zCos;
            m_z2Matrix = -yCos * xSin * zCos - ySin * zSin;
            m_x3Matrix = -ySin * xCos;
            m_y3Matrix = xSin;
            m_z3Matrix = yCos * xCos;
            _AngleX = xAngle;
            _AngleY = yAngle;
            _AngleZ = zAngle;
        }

        public override void Save(BinaryWriter w)
        {
            base.Save(w);
            // Only the three angles are written; the matrix is not stored and is rebuilt from them
            // after Load.
            w.Write(AngleX);
            w.Write(AngleY);
            w.Write(AngleZ);
        }

        public override void Load(BinaryReader r)
        {
            base.Load(r);
            AngleX = r.ReadDouble();
            AngleY = r.ReadDouble();
            AngleZ = r.ReadDouble();
        }

        public override double GetValue(double x, double y, double z)
        {
            if(_Dirty)
                SetAngles(AngleX, AngleY, AngleZ);
            double nx, ny, nz;
            nx = (m_x1Matrix * x + m_y1Matrix * y + m_z1Matrix * z);
            ny = (m_x2Matrix * x + m_y2Matrix * y + m_z2Matrix * z);
            nz = (m_x3Matrix * x + m_y3Matrix * y + m_z3Matrix * z);
            return SourceModules[0].GetValue(nx, ny, nz);
        }
    }
}
