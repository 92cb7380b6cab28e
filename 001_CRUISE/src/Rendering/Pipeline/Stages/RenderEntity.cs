/*
 * A pipeline stage that draws one entity: Render sets the current color from BaseColor, white
 * unless changed, then renders the entity, and SetRotated is passed on to it.
 */
using CRUISE.Rendering.Entities;
using Tao.OpenGl;
using CRUISE.Math3D;


namespace CRUISE.Rendering.Pipeline.Stages
{
	public class RenderEntity : Stage
	{
		#region Constructors
		public RenderEntity()
		{
		}
		/// <summary>
		/// Only this constructor makes the stage the entity's parent; the Entity setter does not.
		/// </summary>
		public RenderEntity(Entity entity)
		{
			this._Entity = entity;
			this._Entity.Parent = this;
		}
		#endregion
		
		#region Trancendent
		private Entity _Entity;
		public Entity Entity
		{
			get { return this._Entity; }
			set { this._Entity = value; }
		}
		
		public override void Render()
		{
			Gl.glColor4fv(BaseColor.ToArray());
			this.Entity.Render();
		}
		
		public override void SetRotated ()
		{
			base.SetRotated ();
			this._Entity.SetRotated();
		}
		#endregion
		
		#region Members
		private Color _BaseColor = new Color(1,1,1,1);
		public Color BaseColor
		{
			get { return this._BaseColor; }
			set { this._BaseColor = value; }
		}
		#endregion
	}
}
