/*
 * Vertex pairing a position vector with a color. Each field is tagged with an attribute marking
 * its role as position or color.
 */
using CRUISE.Math3D;
using CRUISE.Rendering.Entities;
using System.Drawing;

namespace CRUISE.Rendering.Voxel
{
    public struct VoxelVertex
    {
        [VertexMemberAttrib(VertexMemberType.Position)]
        public Vector _Position;
        [VertexMemberAttrib(VertexMemberType.Color)]
        public Color _Color;

        public VoxelVertex(Vector pos, Color col)
        {
            _Position = pos;
            _Color = col;
        }
    }
}
