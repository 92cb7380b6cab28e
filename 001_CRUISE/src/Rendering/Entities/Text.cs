/*
 * An entity holding a string and a font; rendering draws the string with that font, does nothing
 * without a font, and Font.Render itself skips a null string.
 */
using System;

namespace CRUISE.Rendering.Entities
{
	public class Text : Entity
	{
		#region Members
		private Font _Font;
		private String _Value;
		#endregion
		
		#region Properties
		public Font Font
		{
			get { return this._Font; }
			set { this._Font = value; }
		}
		public String Value
		{
			get { return this._Value; }
			set { this._Value = value; }
		}
		#endregion
		
		public Text ()
		{
			
		}
		#region Methods
		protected override void _Render()
		{
			if(this._Font != null)
				this._Font.Render(this._Value);
		}
		#endregion
	}
}
