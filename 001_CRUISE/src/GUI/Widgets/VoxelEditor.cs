/*
 * Shows a voxel mesh in the model viewer through one stage in the target's pipeline.
 */
using System.Collections.Generic;
using CRUISE.Rendering.Voxel;
using CRUISE.GUI.Widgets;
using CRUISE.Rendering.Entities;
using CRUISE.Rendering.Pipeline;
using CRUISE.Rendering.Pipeline.Stages;


namespace CRUISE.GUI.Widgets
{
	public class VoxelEditor : ModelViewer
	{
		private VoxelMesh _Mesh;
		private CRUISE.Rendering.Pipeline.Stage _Stage;

		public VoxelMesh Mesh
		{
			set
			{
				// Removes the old stage before adding one for the new mesh; null only removes, and
				// either way the widget redraws.
				if(this._Stage != null)
					this.Target.Pipe.Remove(this._Stage);
				this._Mesh = value;
				this._Stage = null;
				if(this._Mesh != null)
				{
					this._Stage = this.Target.Pipe.Add(_Mesh);
				}
				Invalidate();
			}
			get
			{
				return this._Mesh;
			}
		}
	}
}
