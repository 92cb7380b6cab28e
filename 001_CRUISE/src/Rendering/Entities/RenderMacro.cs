/*
 * Records OpenGL calls into a display list and replays that list when the entity renders.
 */
using Tao.OpenGl;

namespace CRUISE.Rendering.Entities
{
    public class RenderMacro : Entity
    {
        int _ListID;
        
        /// <summary>
        /// Reserves the list id, so a current GL context is needed at construction.
        /// </summary>
        public RenderMacro()
        {
            _ListID = Gl.glGenLists(1);
        }

        /// <summary>
        /// Calls made until EndMacro are compiled into the list rather than drawn; calling
        /// BeginMacro again replaces the earlier contents.
        /// </summary>
        public void BeginMacro()
        {
            Gl.glNewList(_ListID, Gl.GL_COMPILE);
        }

        public void EndMacro()
        {
            Gl.glEndList();
        }

        protected override void _Render()
        {
            Gl.glCallList(_ListID);
        }

        ~RenderMacro()
        {
        }
    }
}
