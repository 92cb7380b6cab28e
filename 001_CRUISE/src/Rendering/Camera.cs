/*
 * Scene entity that draws nothing itself. It sets up the OpenGL projection and view from its
 * global location and rotation, turns screen positions into world rays, and moves itself along its
 * own axes. ApplyCamera resets both matrices and leaves the modelview matrix current, so geometry
 * drawn after it is seen from the camera. It also overwrites AspectRatio from the render target,
 * and GetRayFromScreen then uses that value.
 */
namespace CRUISE.Rendering
{
    using CRUISE.Math3D;
    using Tao.OpenGl;

    public class Camera : Entities.Entity
    {
        private float _AspectRatio = 1.333333333333f;

        public float AspectRatio
        {
            get { return _AspectRatio; }
            set { _AspectRatio = value; }
        }
        private float _NearDistance = 1.0f;

        public float NearDistance
        {
            get { return _NearDistance; }
            set { _NearDistance = value; }
        }
        private float _FarDistance = float.MaxValue;

        public float FarDistance
        {
            get { return _FarDistance; }
            set { _FarDistance = value; }
        }
        private bool _Orthogonal;

        public bool Orthogonal
        {
            get { return _Orthogonal; }
            set { _Orthogonal = value; }
        }
        /// <summary>
        /// Vertical field of view in degrees, as gluPerspective takes it.
        /// </summary>
        private float _FieldOfView = 45.0f;

        public float FieldOfView
        {
            get { return _FieldOfView; }
            set { _FieldOfView = value; }
        }
        private bool _DefaultApply = false;

        public bool DefaultApply
        {
            get { return _DefaultApply; }
            set { _DefaultApply = value; }
        }

        protected override void _Render()
        {
        }

        public void ApplyCamera(RenderTarget target)
        {
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();

            // Any aspect ratio set earlier is replaced by the target's width over height; for
            // example, 800 by 600 gives 1.333.
            _AspectRatio = (float)target.Width / (float)target.Height;

            // The orthographic projection maps pixels with top at 0 and bottom at Height, so y
            // grows downward.
            if (_Orthogonal)
                Gl.glOrtho(0, target.Width, target.Height, 0, _NearDistance, _FarDistance);
            else
                Glu.gluPerspective(FieldOfView, _AspectRatio, _NearDistance, _FarDistance);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();

            // Turning to the followed entity first makes the rotation read below current.
            if (_AutoFollow != null)
                LookAt(_AutoFollow);

            // The view matrix undoes the camera's transform. glRotatef then glTranslatef act on a
            // vertex as R^-1 (p - location), with the translation applied first.
            Quaternion invq = GlobalRotation.Invert();
            Vector mloc = GlobalLocation.Negify();

            Angle angle = new Angle(0f, false);
            Vector axis = new Vector();
            invq.GetAngleAxis(ref angle, ref axis);

            Gl.glRotatef(angle.Degrees, axis.X, axis.Y, axis.Z);
            Gl.glTranslatef(mloc.X, mloc.Y, mloc.Z);
        }

        private Entities.Entity _AutoFollow = null;

        /// <summary>
        /// An entity the camera turns to face each time it is applied; null to stop following.
        /// </summary>
        public Entities.Entity AutoFollow
        {
            get { return _AutoFollow; }
            set { _AutoFollow = value; }
        }

        /// <summary>
        /// Moves the current matrix to the camera: what is drawn next sits at the camera's place,
        /// turned as the camera is. The rotate argument is ignored; the rotation is always applied.
        /// </summary>
        public void MoveToCamera(bool rotate)
        {
            // Rotate first, then translate, so the location itself is not turned.
            Matrix moveto = Matrix.Translate(GlobalLocation) * ((Matrix)GlobalRotation);
            moveto[3, 3] = 1;

            moveto.GLMultiply();
        }

        /// <summary>
        /// Screen coordinates run from 0 to 1 with y downward; centring and flipping y makes (0.5,
        /// 0.5) the view centre, aimed along -z before rotation. h and w are the near plane's
        /// height and width. With a 90 degree field of view and NearDistance 1, d = 1 and h = 2, so
        /// (1, 0) gives the corner direction (aspect, 1, -1). The ray starts on the near plane.
        /// </summary>
        public Ray GetRayFromScreen(float screenx, float screeny)
        {
            //center
            float x = screenx - (0.5f);
            float y = (0.5f) - screeny;

            float d = Utility.Tan(Utility.DegreesToRadians(FieldOfView * 0.5f));
            float h = d * NearDistance * 2;
            float w = h * _AspectRatio;

            Vector dire = new Vector(x * w, y * h, -NearDistance);

            dire = GlobalRotation * dire;
            dire.NormalizeSelf();

            Vector v = GlobalLocation + (dire * NearDistance);

            return new Ray(v, dire);
        }

        /// <summary>
        /// Adds the rotated offset to the local Location, so (0, 0, -1) moves one unit along the
        /// view direction.
        /// </summary>
        public void MoveRelative(Vector vector)
        {
            Location += GetRelativeMovementDelta(vector);
        }

        public Vector GetRelativeMovementDelta(Vector vector)
        {
            return GlobalRotation * vector;
        }
    }
}
