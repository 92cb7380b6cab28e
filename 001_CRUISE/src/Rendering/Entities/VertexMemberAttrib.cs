using System;

namespace CRUISE.Rendering.Entities
{
    /// <summary>
    /// What a tagged vertex field feeds when a VertexBuffer draws. Location and TexCoords1 are
    /// other names for Position and TexCoord.
    /// </summary>
    public enum VertexMemberType
    {
        Position,
        Color,
        EdgeFlag,
        Normal,
        TexCoord,
        Location = Position,
        TexCoords1 = TexCoord
    }

    /// <summary>
    /// Tags a field of a vertex struct with the role VertexBindInfo binds it to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VertexMemberAttrib : Attribute
    {
        private VertexMemberType _MemberType;

        public VertexMemberAttrib(VertexMemberType memberType)
        {
            _MemberType = memberType;
        }

        public VertexMemberType MemberType
        {
            get { return _MemberType; }
        }
    }
}
