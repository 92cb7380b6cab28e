using System.Collections.Generic;
using CRUISE.Math3D;
using CRUISE.Physics;
using CRUISE.Rendering.Pipeline;
using Tao.OpenGl;

namespace CRUISE.Rendering.Entities
{
    /// <summary>
    /// Something drawable with a place, rotation and scale. Render applies the transform and the
    /// textures around _Render, which subclasses fill with their own drawing.
    /// </summary>
    public class Entity : MoveableObject
    {
        #region Members
        private Vector _Scale = new Vector(1, 1, 1);
        private bool _Visible = true;
        private bool _Debug;
        private Stage _Parent;
        private List<Texture> _Textures = new List<Texture>();
        #endregion

        #region Properties
        public Vector Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        /// <summary>
        /// Debug entities draw as wireframes where the subclass supports it.
        /// </summary>
        public virtual bool Debug
        {
            get { return _Debug; }
            set { _Debug = value; }
        }

        /// <summary>
        /// The stage this entity is drawn under; its transform encloses this one.
        /// </summary>
        public Stage Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Bound to texture slots 0, 1, 2 in list order while the entity draws.
        /// </summary>
        public List<Texture> Textures
        {
            get { return _Textures; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws the entity itself, in its own space; the transform and textures are already set.
        /// </summary>
        protected virtual void _Render()
        {
        }

        /// <summary>
        /// Translates, then rotates, then scales, so Location is in the parent's units and Scale
        /// only sizes what _Render draws.
        /// </summary>
        public virtual void Render()
        {
            if (!_Visible)
                return;

            Gl.glPushMatrix();
            Gl.glTranslatef(Location.X, Location.Y, Location.Z);
            Angle angle = new Angle(0f, false);
            Vector axis = new Vector();
            Rotation.GetAngleAxis(ref angle, ref axis);
            Gl.glRotatef(angle.Degrees, axis.X, axis.Y, axis.Z);
            Gl.glScalef(_Scale.X, _Scale.Y, _Scale.Z);
            for (int i = 0; i < _Textures.Count; i++)
                _Textures[i].Bind(i);

            _Render();

            for (int i = 0; i < _Textures.Count; i++)
                _Textures[i].UnBind(i);
            Gl.glPopMatrix();
        }

        /// <summary>
        /// Called when the rotation of this entity or a stage above it has changed.
        /// </summary>
        public virtual void SetRotated()
        {
        }

        /// <summary>
        /// Turns the entity so its forward axis (0,0,-1) points at the other entity.
        /// </summary>
        public void LookAt(Entity target)
        {
            Vector forward = new Vector(0, 0, -1);
            Vector direction = (target.GlobalLocation - GlobalLocation).Normalize();
            Vector axis = forward.Cross(direction);
            float cos = forward.Dot(direction);
            if (axis.Length < 0.000001f)
                axis = new Vector(0, 1, 0);
            GlobalRotation = Quaternion.GetRotation(axis.Normalize(), new Angle((float)System.Math.Acos(System.Math.Max(-1f, System.Math.Min(1f, cos))), false));
            SetRotated();
        }
        #endregion
    }
}
