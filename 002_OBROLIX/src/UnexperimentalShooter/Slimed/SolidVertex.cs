/*
 * A vertex with a location and a colour, tagged for the engine's vertex format and used for the
 * wall quads and bullet points.
 */
using CRUISE.Rendering.Entities;
using CRUISE.Math3D;
using CRUISE.Rendering;

namespace OBROLIX.UnexperimentalShooter.Slimed
{
    public struct SolidVertex
    {
        [VertexMemberAttrib(VertexMemberType.Location)]
        public Vector _Location;
        [VertexMemberAttrib(VertexMemberType.Color)]
        public Color _Color;


        public SolidVertex(Vector position, Color color)
        {
            _Location = position;
            _Color = color;
        }
    }
}
