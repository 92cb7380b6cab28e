/*
 * Holds the vertex layout for the textured quads and the state shared by every game object.
 * TexturedVertex tags its fields with the engine's vertex member attributes, so a VertexBuffer
 * knows which field is location, texture coordinates or colour. GameObject carries position,
 * radius, speed, heading, age, the dead flag and the start of its vertices. Each subclass supplies
 * Collide for ObjectRenderer to call.
 */
using CRUISE.Math3D;
using CRUISE.Rendering;

namespace OBROLIX.UnexperimentalShooter.Slimed
{
    public struct TexturedVertex
    {
        [CRUISE.Rendering.Entities.VertexMemberAttrib(CRUISE.Rendering.Entities.VertexMemberType.Location)]
        public Vector _Location;
        [CRUISE.Rendering.Entities.VertexMemberAttrib(CRUISE.Rendering.Entities.VertexMemberType.TexCoords1)]
        public Point _Tex1;
        [CRUISE.Rendering.Entities.VertexMemberAttrib(CRUISE.Rendering.Entities.VertexMemberType.Color)]
        public Color _Color;

        public TexturedVertex(Vector position, Point tex1)
        {
            _Location = position;
            _Tex1 = tex1;
            // The default colour is white at half alpha, which slime quads use. The player's quad
            // passes red instead.
            _Color = new CRUISE.Rendering.Color(1, 1, 1, .5f);
        }

        public TexturedVertex(Vector position, Point tex1, Color c)
        {
            _Location = position;
            _Tex1 = tex1;
            _Color = c;
        }
    }

    public abstract class GameObject
    {
        public float _Radius = .005f;
        public float _Speed = 1;
        public Color _Color;

        public bool _Dead;
        public int _Index = 0;

        private Vector _Position;
        /// <summary>
        /// The setter signals a debugger break whenever a position off the Z = 0 plane is assigned.
        /// </summary>
        public Vector Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
                if (_Position.Z != 0)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }
        public float _Age;
        public Vector _Direction;
        public abstract void Collide(GameObject gameObject, ObjectRenderer renderer);
    }

    public class Player : GameObject
    {
        public Player()
        {
            _Color = new Color(1, 0, 0);
            _Radius = .05f;
        }

        public override void Collide(GameObject gameObject, ObjectRenderer renderer)
        {
            if(gameObject is Bullet){
                // Each frame of contact with a bullet costs the player 2 points.
                Game.Score-=2;
            }
        }
    }
}
